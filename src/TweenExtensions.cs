/// <summary>
/// Plays a tween from its first frame in either direction, whatever point it had reached.
/// </summary>
public static class TweenExtensions
{
    public static void PlayForward_FromBeginning(this UITweener tween)
    {
        tween.PlayForward();
        tween.ResetToBeginning();
    }

    public static void PlayReverse_FromBeginning(this UITweener tween)
    {
        tween.PlayReverse();
        tween.ResetToBeginning();
    }
}
