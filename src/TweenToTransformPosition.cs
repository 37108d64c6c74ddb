/*
 * Moves this object in world space toward a target Transform's current position, keeping its start
 * in a temporary GameObject that is destroyed when the tween finishes or is disabled.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween To Transform Position")]
public class TweenToTransformPosition : UITweener 
{
	public bool parentWhenFinished;
	public Transform to;
	private Transform from;
	
	private Transform			mTrans;
	private Vector3				mPos;
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (to != null) 
		{

			if (mTrans == null)
			{
				mTrans			= transform;
				mPos			= mTrans.position;
			}

			if(from == null)
			{
				GameObject f = new GameObject("from");
				f.transform.position = transform.position;
				from = f.transform;
			}
	
			// At factor 0.5 the object sits midway between its start and where the target is this
			// frame.
			mTrans.position	= from.position * (1f - factor) + to.position * factor;

			if(isFinished)
			{
				Destroy(from.gameObject);
				if(parentWhenFinished)
				{
					// Reparents under the target only once the tween has completed.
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
	
	static public TweenToTransformPosition Begin (GameObject go, float duration, Transform to)
	{
		TweenToTransformPosition comp	= UITweener.Begin<TweenToTransformPosition>(go, duration);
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
