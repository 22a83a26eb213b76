/*
 * On every enable, stops and clears all particle systems in this hierarchy, then plays them all
 * again one frame later from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;
	
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem system in systems)
		{
			system.Stop(true);
			system.Clear(true);
		}
		
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		// Waits one frame before restarting.
		yield return null;
		
		foreach (ParticleSystem system in systems)
		{
			system.Play(true);
		}
	}
}
