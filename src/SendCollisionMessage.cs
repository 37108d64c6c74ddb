/*
 * Sends messageToBroadcast up the hierarchy on collision with an object whose layer is in
 * collisionLayerToCheck, on every such collision or only the first when triggerOnce is set.
 */
using UnityEngine;

public class SendCollisionMessage : MonoBehaviour
{

	public LayerMask collisionLayerToCheck;
	public string messageToBroadcast;
	public bool triggerOnce;

	public bool triggered;

	void OnCollisionEnter (Collision col)
	{
		if (((int)collisionLayerToCheck & 1 << col.collider.gameObject.layer) > 0) {
			if (triggerOnce && !triggered) {
				triggered = true;
				SendMessageUpwards (messageToBroadcast, SendMessageOptions.DontRequireReceiver);
			} else if (!triggerOnce) {
				SendMessageUpwards (messageToBroadcast, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
