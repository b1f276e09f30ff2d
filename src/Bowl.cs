/*
 * Tracks whether a food bowl is full, swapping its sprite and running a looping scale pulse while
 * it is empty; eating empties it and clicking an empty bowl refills it.
 */
using UnityEngine;

public class Bowl : MonoBehaviour
{
    public bool IsEmpty { get; private set; }
    [SerializeField] private SpriteRenderer renderer;
    [SerializeField] private Sprite fullSprite, emptySprite;
    [SerializeField] private LoopingScale loopingScale;

    private void Start()
    {
        Debug.Log($"Bowl Awake called. GameObject active: {gameObject.activeSelf}");
        SetFull();
    }

    /// <summary>
    /// Only a full bowl can be eaten from, so repeated calls leave it empty.
    /// </summary>
    public void Eat()
    {
        if (IsEmpty) return;
        SetEmpty();
    }
    void OnDestroy()
    {
        Debug.Log("Bowl destroyed by: " + new System.Diagnostics.StackTrace());
    }
    public void Refill()
    {
        SetFull();
    }

    void SetEmpty()
    {
        IsEmpty = true;
        renderer.sprite = emptySprite;
        loopingScale.StartLoop();
    }

    void SetFull()
    {
        IsEmpty = false;
        renderer.sprite = fullSprite;
        loopingScale.StopLoop();
    }
    /// <summary>
    /// Clicks on a full bowl do nothing.
    /// </summary>
    void OnMouseDown()
    {
        if (IsEmpty) Refill();
    }
}
