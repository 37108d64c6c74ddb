/*
 * Plays its tweens one after another: each tween's onFinished calls PlayNext, which advances the
 * index and restarts the next tween from its beginning, optionally wrapping around.
 */
using UnityEngine;

public class TweenSequence : MonoBehaviour
{
    public UITweener[] tweens;
    public bool playOnAwake = true;
    public bool loop = false;
    private int _currentTween = -1;

    void Awake()
    {
        // Add all tweens so that multplie tween sequences don't
        // conflict with each other
        foreach (UITweener tween in tweens)
        {
            // The duplicate check is per target, so a tween shared by two sequences gets one
            // PlayNext for each.
            if (tween.onFinished.Find(
                delegate(EventDelegate eD)
                { return eD.target == this && eD.methodName == "PlayNext"; }) == null)
            {
                tween.onFinished.Add(new EventDelegate(this, "PlayNext"));
            }
        }

        if (playOnAwake)
            PlayNext();
    }

    public void PlayNext()
    {
        _currentTween++;
        // The index starts at -1 so the first call plays tweens[0]; with three tweens and loop on,
        // index 3 wraps to 0, otherwise nothing more plays.
        if (_currentTween >= tweens.Length && loop)
        {
            _currentTween = 0;
        }
        if (_currentTween < tweens.Length)
        {
            tweens[_currentTween].PlayForward_FromBeginning();
        }
    }



}
