/*
 * Destroys its own game object at once when Kill is called.
 */
using UnityEngine;

public class KillMe : MonoBehaviour
{
	public void Kill()
	{
		Object.DestroyImmediate(base.gameObject);
	}
}
