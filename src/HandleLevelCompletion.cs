using Managers;
using UnityEngine;

/// <summary>
/// One per level scene. Winning records the level as completed; a replay of an earlier level
/// never lowers the progress.
/// </summary>
public class HandleLevelCompletion : MonoBehaviour
{
    public static HandleLevelCompletion Instance { get; private set; }

    [SerializeField] private int levelNumber;

    void Awake()
    {
        Instance = this;
    }

    public void LevelWon()
    {
        if (GlobalData.lastCompletedLevel < levelNumber)
        {
            GlobalData.lastCompletedLevel = levelNumber;
        }
        Debug.Log($"Level {levelNumber} won. Last completed level: {GlobalData.lastCompletedLevel}");
    }
}
