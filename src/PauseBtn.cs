/*
 * Handles the in-game pause and defeat screens by setting Time.timeScale and toggling panels. Exit
 * returns to the Home scene with normal time, and Settings and CloseSettings swap pausePanel2 with
 * the settings panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseBtn : MonoBehaviour
{
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject pausePanel2;
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject defeatPanel;

    void Start()
    {

    }

    void Update()
    {

    }
    public void PauseGame()
    {
        Time.timeScale = 0; // Dừng thời gian
        pausePanel.SetActive(true);
    }
    public void Defeat()
    {
        // GameManager calls this when hearts reach zero. Time stays frozen until something sets
        // timeScale back to 1, as Exit does.
        Time.timeScale = 0;
        defeatPanel.SetActive(true);
    }
    public void ResumeGame()
    {
        Time.timeScale = 1; // Tiếp tục thời gian
        pausePanel.SetActive(false);
    }

    public void Exit()
    {
        SceneManager.LoadScene("Home");
        // Time scale is global, so without this reset it would stay 0 in the loaded scene.
        Time.timeScale = 1;
    }

    public void Settings()
    {
        pausePanel2.SetActive(false);
        settingsPanel.SetActive(true);
        
    }
    public void CloseSettings() { 
        pausePanel2.SetActive(true);
        settingsPanel.SetActive(false);
    }
}
