/*
 * Copies the rotation of the object named "3D Camera" onto this object every frame.
 */
using UnityEngine;

public class RotateWithCamera : MonoBehaviour 
{
	private Camera m_Camera;

	void Start () 
	{
		m_Camera = GameObject.Find("3D Camera").GetComponent<Camera>();
	}
	
	void Update () 
	{
		transform.rotation = m_Camera.transform.rotation;
	}
}
