/*
 * On button click, writes both dropdowns' selected indexes into a text label, or shows an error
 * when the placeholder dropdown's value is -1 or less.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        text.text = dropdownWithPlaceholder.value > -1
            ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " +
              dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}
