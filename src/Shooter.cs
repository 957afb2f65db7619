/*
 * Calls Fire on the Shooting component in this object's children whenever the configured key is
 * pressed.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    [SerializeField] private KeyCode _keyCode;
    [SerializeField] private Shooting shooting;

    private void Start()
    {

        // This lookup replaces any reference assigned in the inspector.
        shooting = GetComponentInChildren<Shooting>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(_keyCode))
        {
            shooting.Fire();
        }
    }
}
