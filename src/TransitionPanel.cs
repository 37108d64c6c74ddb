/*
 * Runs a panel transition. Start caches the alpha tween, the first child position tween and the
 * child texture. ShowPanel then sets the texture, tints three sprites and plays three position
 * tweens together. ShowPanel writes to the cached texture, so it must not run before Start.
 */
using UnityEngine;

public class TransitionPanel : MonoBehaviour
{
	private UITweener _tweenAlpha;

	private TweenPosition _tweenPosition;

	private UITexture _texture;

	public UISprite backSprite;

	public UISprite frontSprite;

	public UISprite frontFrontSprite;

	public Vector3 showPosStart;

	public Vector3 hidePosEnd;

	public TweenPosition backTween;

	public TweenPosition frontTween;

	public TweenPosition mainTween;

	public AudioClip transitionIntSound;

	public AudioClip transitionOutSound;

	private void Start()
	{
		_tweenAlpha = GetComponent<TweenAlpha>();
		_tweenPosition = GetComponentInChildren<TweenPosition>();
		_texture = GetComponentInChildren<UITexture>();
	}

	/// <summary>
	/// Shows the texture in the given colours and sweeps the panel across, from showPosStart to
	/// hidePosEnd, with the intro sound.
	/// </summary>
	public void ShowPanel(Texture texture, Color back, Color front, Color frontFront)
	{
		_texture.mainTexture = texture;
		backSprite.color = back;
		frontSprite.color = front;
		frontFrontSprite.color = frontFront;
		// Each tween's ends are overwritten on every call, so any from and to values set on them
		// beforehand are replaced.
		foreach (TweenPosition tween in new TweenPosition[] { backTween, frontTween, mainTween })
		{
			tween.from = showPosStart;
			tween.to = hidePosEnd;
			tween.PlayForward_FromBeginning();
		}
		AudioManager.instance.PlaySFXClip(transitionIntSound);
	}
}
