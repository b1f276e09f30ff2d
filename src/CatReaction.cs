/// <summary>
/// The reactions the cat shows above its head.
/// </summary>
public enum CatReaction
{
    Heart,
    Heartbreak,
    DirtyLitterbox,
    WaitingForPets,
    DeadCat
}
