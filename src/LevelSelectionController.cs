/*
 * Loads scenes from level-select buttons. Level two opens once GlobalData.lastCompletedLevel is at
 * least 1 and level three once it is at least 2; a locked button does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Managers;   // for GlobalData

public class LevelSelectionController : MonoBehaviour
{
    public string levelOneSceneName = "Level1";
    public string levelTwoSceneName = "Level2";
    public string levelThreeSceneName = "Level3";
    public string mainMenuSceneName = "MainMenu";
    public string introSceneName = "IntroScene";

    public void OnLevelOneButton()
    {
        SceneManager.LoadScene(levelOneSceneName);
    }

    public void OnLevelTwoButton()
    {
        // Example: after level one is recorded as completed, level two loads while level three
        // still ignores clicks.
        if (GlobalData.lastCompletedLevel >= 1)
        {
            SceneManager.LoadScene(levelTwoSceneName);
        }
    }

    public void OnLevelThreeButton()
    {
        if (GlobalData.lastCompletedLevel >= 2)
        {
            SceneManager.LoadScene(levelThreeSceneName);
        }
    }

    public void OnMainMenuButton()
    {
        SceneManager.LoadScene(mainMenuSceneName);
    }

    public void OnIntroSceneButton()
    {
        SceneManager.LoadScene(introSceneName);
    }
}
