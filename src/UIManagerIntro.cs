/*
 * Handles pausing in scenes without a level UIManager. The first instance persists across scene
 * loads and later copies destroy themselves. Escape toggles pause only when no UIManager.Instance
 * exists, and pausing always sets timeScale. Restart and main menu unpause before loading, so the
 * next scene starts at normal speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManagerIntro : MonoBehaviour
{
    public static UIManagerIntro Instance;

    public GameObject pauseMenu;

    public bool isPaused = false;

    void Awake()
    {
        // A scene that brings its own copy loses that copy, and the persisted one stays in charge.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        SetPaused(false);

        if (pauseMenu) pauseMenu.SetActive(false);
    }

    void Update()
    {
        // A level's UIManager answers Escape there.
        if (Input.GetKeyDown(KeyCode.Escape) && UIManager.Instance == null)
            TogglePause();
    }

    public void TogglePause()
    {
        SetPaused(!isPaused);
    }

    public void SetPaused(bool paused)
    {
        isPaused = paused;

        if (pauseMenu) pauseMenu.SetActive(paused);

        // Unlike UIManager, this freezes time whatever the tutorial state.
        Time.timeScale = paused ? 0f : 1f;
    }

    // UI Button handlers
    public void OnUnpauseButton()
    {
        SetPaused(false);
    }

    public void OnRestartButton()
    {
        SetPaused(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnMainMenuButton(string mainMenuSceneName)
    {
        SetPaused(false);
        SceneManager.LoadScene(mainMenuSceneName);
    }
    public bool GetIsPaused()
    {
        return isPaused;
    }
    
    
}
