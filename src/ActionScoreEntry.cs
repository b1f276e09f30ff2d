/// <summary>
/// Serializable record pairing an advertiser name and a need name with a score.
/// </summary>
[System.Serializable]
public class ActionScoreEntry
{
    public string advertiserName;
    public string needName;
    public float score;
}
