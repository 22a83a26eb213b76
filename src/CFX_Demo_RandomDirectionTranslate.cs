/*
 * Moves the object every frame in a random direction, masked per axis and shifted by a base
 * direction, with optional gravity drift.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public float speed = 30.0f;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;
	
	private Vector3 dir;

	void Start()
	{
		dir = new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f)).normalized;
		// Scale zeroes each component whose axis entry is zero, so the default forward axis keeps
		// only the random z before baseDir is added.
		dir.Scale(axis);
		dir += baseDir;
	}

	void Update ()
	{
		transform.Translate(dir * speed * Time.deltaTime);
		
		if (gravity == true)
		{
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
