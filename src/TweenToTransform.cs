/*
 * Moves, rotates and optionally scales this object toward a target Transform, keeping its starting
 * pose in a temporary GameObject made on the first update and destroyed when the tween finishes or
 * is disabled; it can reparent itself under the target at the end.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween To Transform")]
public class TweenToTransform : UITweener 
{
	public bool parentWhenFinished;
	public bool ignoreScale;
	public Transform to;
	private Transform from;
	
	private Transform			mTrans;
	private Vector3				mPos;
	private Quaternion			mRot;
	private Vector3				mScale;
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (to != null) 
		{

			if (mTrans == null)
			{
				mTrans			= transform;
				mPos			= mTrans.position;
				mRot			= mTrans.rotation;
				mScale			= mTrans.localScale;
			}

			// The start pose is wherever the object is at its first sampled update; Begin clears
			// it so each new run starts from the current pose.
			if(from == null)
			{
				GameObject f = new GameObject("from");
				f.transform.position = transform.position;
				f.transform.rotation = transform.rotation;
				if(!ignoreScale)
				{
					f.transform.localScale = transform.localScale;
				}
				from = f.transform;
			}
	
			// The target's position is read every frame, so a moving target is followed.
			mTrans.position	= from.position * (1f - factor) + to.position * factor;

			if(!ignoreScale)
			{
				// Scale blends localScale values, not world scale.
				mTrans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
			}
			
			mTrans.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
			if(isFinished)
			{
				Destroy(from.gameObject);
				if(parentWhenFinished)
				{
					mTrans.parent = to;
				}
			}
		}
	}
	
	void OnDisable() 
	{
		if(from != null)
		{
			Destroy(from.gameObject);
		}
	}
	
	static public TweenToTransform Begin (GameObject go, float duration, Transform to)
	{
		TweenToTransform comp	= UITweener.Begin<TweenToTransform>(go, duration);
		comp.from				= null;
		comp.to					= to;
		
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled		= false;
		}
		
		return comp;
	}
}
