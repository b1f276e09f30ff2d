using UnityEngine;
using UnityEngine.SceneManagement;  // for loading scenes
using Managers;

public class MainMenuController : MonoBehaviour
{
    public string gameSceneName = "IntroScene";       // Make sure the exact scene name is typed
    public string introSceneName = "IntroTextScene";

    // Called when the Start button is clicked
    public void OnStartButton()
    {
        // The intro text scene plays until GlobalData.doorIntroAlreadyPlayed is set. After that,
        // Start goes straight to gameSceneName.
        if (!GlobalData.doorIntroAlreadyPlayed)
        {
            SceneManager.LoadScene(introSceneName);
        }
        else
        {
            SceneManager.LoadScene(gameSceneName);
        }
    }

    // Called when the Settings button is clicked
    public void OnSettingsButton()
    {
    }

    // Called when the Exit button is clicked
    public void OnExitButton()
    {
        Application.Quit();
    }
}
