namespace DialogueSystem.Diary
{
    /// <summary>
    /// Which past diary days DiaryManager loads: each level adds its day.
    /// </summary>
    public enum DiaryLoadMode
    {
        None,
        Level1,
        Level2,
        Level3
    }
}
