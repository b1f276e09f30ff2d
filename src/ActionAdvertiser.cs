/*
 * Describes one action target and times how long it has existed since Awake, so viewers can ignore
 * it until it has been around long enough.
 */
using UnityEngine;

public class ActionAdvertiser : MonoBehaviour
{
    public string actionName;
    public string needName;
    public Sprite icon;
    public float effectAmount = 40f;
    public int progressDuration; // Duration in seconds for the action progress UI
    private float spawnTime;

    void Awake()
    {
        spawnTime = Time.time;
    }

    public bool CanBeSeenByGrandma(float minLifetime)
    {
        // Example: spawned at 10s with minLifetime 3, this turns true at 13s.
        return (Time.time - spawnTime) >= minLifetime;
    }
    public void SetProgressDuration(int duration)
    {
        this.progressDuration = duration;
    }
}
