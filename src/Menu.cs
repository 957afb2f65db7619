/*
 * Drives the main menu. Each switch method toggles one panel and shows the main button group only
 * while that panel is hidden. QuitGame exits the application and PlayGame loads the InGame scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField] private GameObject Setting;
    [SerializeField] private GameObject MenuBtn;
    [SerializeField] private GameObject Credits;
    [SerializeField] private GameObject HighScore;

    public void CreditsSwitch()
    {
        // The panel's own active state decides which way to toggle, so one button can both open
        // and close it.
        if (Credits.activeSelf)
        {
            Credits.SetActive(false);
            MenuBtn.SetActive(true);
        }
        else
        {
            Credits.SetActive(true);
            MenuBtn.SetActive(false);
        }

    }
    public void SettingSwitch() { 
        if (Setting.activeSelf)
        {
            Setting.SetActive(false);
            MenuBtn.SetActive(true);
        }
        else
        {
            Setting.SetActive(true);
            MenuBtn.SetActive(false);
        }

    }
    public void HighScoreSwicth()
    {
        if (HighScore.activeSelf)
        {
            HighScore.SetActive(false);
            MenuBtn.SetActive(true);
        }
        else
        {
            HighScore.SetActive(true);
            MenuBtn.SetActive(false);
        }
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    public void PlayGame()
    {
        SceneManager.LoadScene("InGame");
        // Time scale is global and survives scene loads. Pause and defeat set it to 0, so it is
        // put back to 1 here.
        Time.timeScale = 1;
    }

}
