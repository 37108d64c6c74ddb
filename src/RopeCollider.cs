/*
 * Tracks contact with the object named "Cube (1)", keeping the first contact point of the latest
 * collision; exiting clears the flag but leaves the point.
 */
using UnityEngine;

public class RopeCollider : MonoBehaviour
{
	public Vector3 collisionPoint;
	public bool    isColliding;

    private void OnCollisionEnter(Collision other)
    {
		#region Collision Checks
		if(other.transform.name == "Cube (1)")
        {
            isColliding = true;
            collisionPoint = other.contacts[0].point;
        }
		#endregion
    }

    private void OnCollisionExit(Collision other)
    {
		#region Collision Checks
        if (other.transform.name == "Cube (1)")
            isColliding = false;
		#endregion
    }

}
