/*
 * Handles a level's pause menu, win and lose screens and scene changes. Pausing sets the
 * observable isPaused and freezes time unless the dialogue tutorial is open; win and lose also set
 * timeScale to 0. Because timeScale is global, the restart, main menu and scene-load handlers set
 * it back to 1 and restore normal music before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    public GameObject pauseMenu;
    public GameObject winScreen;
    public GameObject loseScreen;

    public string loseMode = "Canvas"; // or "Scene"
    public string loseScene = "Outro";

    // Reactive flag
    public BoolReactiveProperty isPaused = new BoolReactiveProperty(false);

    /// <summary>
    /// An extra instance removes only this component, leaving its GameObject alive.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// All three panels start hidden and time runs normally.
    /// </summary>
    void Start()
    {
        SetPaused(false);

        if (pauseMenu) pauseMenu.SetActive(false);
        if (winScreen) winScreen.SetActive(false);
        if (loseScreen) loseScreen.SetActive(false);
    }

    void Update()
    {
        // Escape is ignored while the win or lose screen is visible, so an end screen cannot be
        // unpaused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Disable pause if Win or Lose screen is active
            if ((winScreen && winScreen.activeSelf) ||
                (loseScreen && loseScreen.activeSelf))
            {
                return;
            }

            TogglePause();
        }
    }

    public void TogglePause()
    {
        SetPaused(!isPaused.Value);
    }

    /// <summary>
    /// Requires DialogueManager.Instance; while the tutorial is open the pause menu still shows but
    /// time keeps running.
    /// </summary>
    public void SetPaused(bool paused)
    {
        isPaused.Value = paused;

        if (pauseMenu)
            pauseMenu.SetActive(paused);

        // If tutorial is currently open, don't ever freeze time
        var dm = DialogueSystem.DialogueManager.Instance;
        if (!dm.tutorialIsOpen.Value)
        {
            Time.timeScale = paused ? 0f : 1f;
        }
    }

    // UI Button handlers
    public void OnUnpauseButton()
    {
        SetPaused(false);
    }

    public void OnRestartButton()
    {
        Time.timeScale = 1f;
        AudioManager.Instance.MusicOnNormal();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnMainMenuButton(string mainMenuSceneName)
    {
        Time.timeScale = 1f;
        AudioManager.Instance.MusicOnNormal();
        SceneManager.LoadScene(mainMenuSceneName);
    }

    public void OnSceneLoad(string sceneName)
    {
        Time.timeScale = 1f;
        AudioManager.Instance.MusicOnNormal();
        SceneManager.LoadScene(sceneName);
    }

    public void ShowWin()
    {
        Time.timeScale = 0f;
        if (winScreen) winScreen.SetActive(true);
    }

    public void ShowLose()
    {
        
        Time.timeScale=0f;
        AudioManager.Instance.MusicOnLoose();

        // Any loseMode other than "Scene" shows the lose canvas instead of loading loseScene.
        if (loseMode == "Scene")
        {
            SceneManager.LoadScene(loseScene);
            return;
        }
        if (loseScreen) loseScreen.SetActive(true);
    }
}
