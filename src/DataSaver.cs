/// <summary>
/// Settings shared between scenes. muted is true when the sound is off.
/// </summary>
public static class DataSaver
{
    public static bool muted;
    public static bool skipIntro;
}
