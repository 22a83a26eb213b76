/*
 * Gives the object a random starting rotation on the axes picked by rotation, then moves it along
 * axis in local space each frame.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
	public float speed = 30.0f;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;
	
	private Vector3 dir;

	void Start()
	{
		dir = new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f));
		// Each rotation component is a weight: 0 keeps that angle at zero, 1 allows up to 360
		// degrees.
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
	}

	void Update ()
	{
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
