using UnityEngine;

/// <summary>
/// Tracks whether the player is meddling with something right now; FieldOfView shows grandma's
/// cone only while this is true.
/// </summary>
public class PlayerInteraction : MonoBehaviour
{
    public static PlayerInteraction Instance { get; private set; }

    public bool IsInteracting { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void StartInteraction()
    {
        IsInteracting = true;
    }

    public void StopInteraction()
    {
        IsInteracting = false;
    }
}
