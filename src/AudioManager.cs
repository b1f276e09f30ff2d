/*
 * Keeps one audio hub alive across scene loads. The first instance registers itself as Instance
 * and listens for scene loads, and later copies remove themselves. On each load it looks for a
 * SceneMusic and, if that has a clip, switches the music source to it and remembers it. The lose
 * track temporarily replaces that music, and MusicOnNormal brings back the remembered clip. Short
 * effects share one source through PlayOneShot, while the puddle scrub has its own source that is
 * started and paused rather than fired once.
 */
using UI_and_Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scene loads. Plays the sound effects the scripts ask for, and on every scene load
/// the music of that scene's SceneMusic.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the surviving instance in Awake; other scripts reach the sounds through it.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource fireSfxSource;
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioSource cleanPuddleSource; // looping

    [Header("Music")]
    [SerializeField] private AudioClip loseMusic;

    [Header("Grandma")]
    [SerializeField] private AudioClip stoveClip;
    [SerializeField] private AudioClip toiletClip;
    [SerializeField] private AudioClip bathtubClip;
    [SerializeField] private AudioClip exclamationClip;

    [Header("Cat")]
    [SerializeField] private AudioClip catHungryClip;
    [SerializeField] private AudioClip catWantsPetsClip;
    [SerializeField] private AudioClip catSatisfiedClip;
    [SerializeField] private AudioClip catPeeClip;
    [SerializeField] private AudioClip catDeathClip;

    [Header("Objects")]
    [SerializeField] private AudioClip springSnapClip;
    [SerializeField] private AudioClip insertClip;

    [Header("UI")]
    [SerializeField] private AudioClip hoverClip;
    [SerializeField] private AudioClip clickClip;
    [SerializeField] private AudioClip turnPageClip;

    /// <summary>
    /// Holds the last scene music that was started; MusicOnLoose never overwrites it, which is what
    /// lets MusicOnNormal go back to it.
    /// </summary>
    private AudioClip sceneMusicClip;

    void Awake()
    {
        // The first instance survives scene loads; the copy in a later scene removes its whole
        // GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Only the surviving instance gets this far, so the handler is registered once, however
        // many scenes carry a copy.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        // A destroyed duplicate also runs this; it removes only its own delegate, which it never
        // added, so the surviving instance keeps its handler.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// A scene without SceneMusic leaves the current music playing.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // If a scene holds several SceneMusic objects, any one of them may be returned.
        SceneMusic sceneMusic = FindAnyObjectByType<SceneMusic>();
        if (sceneMusic == null || sceneMusic.musicClip == null)
        {
            Debug.Log($"No scene music in {scene.name}, keeping the current music.");
            return;
        }

        sceneMusicClip = sceneMusic.musicClip;
        musicSource.clip = sceneMusicClip;
        // Play restarts from the beginning, so a scene that reuses the current clip starts it
        // over.
        musicSource.Play();
        Debug.Log($"Playing scene music {sceneMusicClip.name} in {scene.name}");
    }

    // ---------------- Music ----------------
    public void MusicOnLoose()
    {
        musicSource.clip = loseMusic;
        musicSource.Play();
    }

    /// <summary>
    /// Back to the music of the last loaded scene.
    /// </summary>
    public void MusicOnNormal()
    {
        // Null until some loaded scene had a SceneMusic with a clip; until then the call does
        // nothing and the lose music keeps playing.
        if (sceneMusicClip == null)
            return;

        musicSource.clip = sceneMusicClip;
        musicSource.Play();
    }

    // ---------------- Grandma ----------------
    public void PlayStove()
    {
        // PlayOneShot mixes into whatever sfxSource is already playing, so quick repeated effects
        // overlap instead of cutting each other off.
        sfxSource.PlayOneShot(stoveClip);
    }

    public void PlayToilet()
    {
        sfxSource.PlayOneShot(toiletClip);
    }

    public void PlayBathtub()
    {
        sfxSource.PlayOneShot(bathtubClip);
    }

    public void PlayExclamation()
    {
        sfxSource.PlayOneShot(exclamationClip);
    }

    // ---------------- Cat ----------------
    public void PlayCatHungry()
    {
        sfxSource.PlayOneShot(catHungryClip);
    }

    public void PlayCatWantsPets()
    {
        sfxSource.PlayOneShot(catWantsPetsClip);
    }

    public void PlayCatSatisfied()
    {
        sfxSource.PlayOneShot(catSatisfiedClip);
    }

    public void PlayCatPee()
    {
        sfxSource.PlayOneShot(catPeeClip);
    }

    public void PlayCatDeath()
    {
        sfxSource.PlayOneShot(catDeathClip);
    }

    // ---------------- Objects ----------------
    public void PlaySpringSnap()
    {
        sfxSource.PlayOneShot(springSnapClip);
    }

    public void PlayInsertSound()
    {
        sfxSource.PlayOneShot(insertClip);
    }

    /// <summary>
    /// Resumes the looping scrub sound; a call while it plays changes nothing.
    /// </summary>
    public void PlayCleanPuddle()
    {
        // Without the check, every repeated call would restart the scrub clip from its start.
        if (!cleanPuddleSource.isPlaying)
        {
            cleanPuddleSource.Play();
        }
    }

    public void PauseCleanPuddle()
    {
        cleanPuddleSource.Pause();
    }

    // ---------------- UI ----------------
    public void PlayHoverSound()
    {
        sfxSource.PlayOneShot(hoverClip);
    }

    public void PlayClickSound()
    {
        sfxSource.PlayOneShot(clickClip);
    }

    public void PlayTurnPageSound()
    {
        sfxSource.PlayOneShot(turnPageClip);
    }
}
