using UnityEngine;

/// <summary>
/// Tweens that play together, set up in the inspector.
/// </summary>
[System.Serializable]
public class TweenGroup
{
    public UITweener[] tweens = new UITweener[0];

    /// <summary>
    /// The time until the last tween of the group has finished.
    /// </summary>
    public float LongestTween
    {
        get
        {
            float longest = 0;
            foreach (UITweener tween in tweens)
            {
                if (tween.delay + tween.duration > longest)
                {
                    longest = tween.delay + tween.duration;
                }
            }
            return longest;
        }
    }

    public UITweener[] Tweens()
    {
        return tweens;
    }

    public void Play()
    {
        foreach (UITweener tween in tweens)
        {
            tween.PlayForward_FromBeginning();
        }
    }
}
