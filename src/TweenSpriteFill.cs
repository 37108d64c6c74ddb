/*
 * Tweens a UISprite's fillAmount linearly between the from and to values.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Sprite Fill")]
[RequireComponent(typeof(UISprite))]
public class TweenSpriteFill : UITweener
{
    public float from;
    public float to;

    private UISprite mSprite;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // The sprite is looked up on the first update and cached.
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        // With from 0, to 1 and factor 0.25 the fill is 0.25.
        mSprite.fillAmount = from * (1f - factor) + to * factor;
    }

    static public TweenSpriteFill Begin(GameObject go, float duration, float from, float to)
    {
        TweenSpriteFill comp = UITweener.Begin<TweenSpriteFill>(go, duration);
        comp.from = from;
        comp.to = to;

        // A zero or negative duration jumps straight to the end value and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
