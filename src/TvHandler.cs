using UnityEngine;

/// <summary>
/// The TV grandma watches from the couch. A TV that needs repair shows nothing.
/// </summary>
public class TvHandler : MonoBehaviour
{
    public static TvHandler Instance { get; private set; }

    [SerializeField] private bool needsRepair;
    [SerializeField] private SpriteRenderer screenRenderer;
    [SerializeField] private Sprite[] channelSprites;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns false while the TV needs repair. Otherwise shows a random channel and returns true.
    /// </summary>
    public bool PlayRandomChannel()
    {
        if (needsRepair)
        {
            Debug.Log("TV needs repair, no channel shown.");
            return false;
        }

        if (channelSprites.Length > 0)
        {
            screenRenderer.sprite = channelSprites[Random.Range(0, channelSprites.Length)];
        }
        return true;
    }
}
