/*
 * Cross-fades between two texture widgets: the new texture goes onto whichever one is hidden,
 * which fades in while the other fades out.
 */
using System.Collections;
using UnityEngine;

public class SwapTexture : MonoBehaviour
{
	private UITexture _mTexture;

	private TweenAlpha _mTweenAlpha;

	private Texture currentTexture;

	private Texture nextTexture;

	public TweenAlpha secondaryTween;

	public UITexture secondaryTexture;

	public float swapTime;

	private void Awake()
	{
		_mTexture = GetComponent<UITexture>();
		_mTweenAlpha = GetComponent<TweenAlpha>();
	}

	public void SwapTexures(Texture newTexture)
	{
		nextTexture = newTexture;
		StartCoroutine(swapTexutures());
	}

	private IEnumerator swapTexutures()
	{
		// An alpha of exactly 1 means the main widget is showing, so the secondary widget gets the
		// texture; any other alpha, even mid-fade, sends it to the main widget.
		if (_mTexture.alpha == 1f)
		{
			secondaryTexture.mainTexture = nextTexture;
			_mTweenAlpha.PlayReverse_FromBeginning();
			secondaryTween.PlayForward_FromBeginning();
			yield return new WaitForSeconds(secondaryTween.duration);
			currentTexture = nextTexture;
		}
		else
		{
			_mTexture.mainTexture = nextTexture;
			secondaryTween.PlayReverse_FromBeginning();
			_mTweenAlpha.PlayForward_FromBeginning();
			yield return new WaitForSeconds(_mTweenAlpha.duration);
			currentTexture = nextTexture;
		}
	}
}
