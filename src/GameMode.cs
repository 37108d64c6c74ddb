/// <summary>
/// The three ways to play a round; the harder two are unlocked by badges.
/// </summary>
public enum GameMode
{
    Basic,
    Expert,
    Heroic
}
