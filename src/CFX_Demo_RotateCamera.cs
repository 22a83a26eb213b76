/*
 * Orbits the object around rotationCenter about world up; the static rotating flag pauses every
 * instance at once.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	public static bool rotating = true;
	
	public float speed = 30.0f;
	public Transform rotationCenter;

	void Update ()
	{
		if (rotating == true)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
