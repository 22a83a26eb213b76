/*
 * Cutscene action that freezes the player and switches the active story camera by name through
 * VirtualCameraController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using Newtonsoft.Json;
using Teldavia;

public class VirtualCamAction : ActionBase {
	
	public string selectedVT;
	public float duration = 0;
	public bool unfreeze = false;
	public override ActionBase DeepClone () {
		var action = ScriptableObject.CreateInstance<VirtualCamAction> ();
		action.waitFinish = waitFinish;
		action.delayBeforeExecution = delayBeforeExecution;
		action.selectedVT = selectedVT; 
		(action.duration, action.unfreeze) = (duration, unfreeze);
		return action;
	}
	public override IEnumerator Execute () {
		if (mute) yield break;
		yield return base.Execute ();
		PlayerController.instance.Freeze();
		bool changed = VirtualCameraController.Instance.SetVTActive (selectedVT);
		// The 1.5 second wait only happens when waitFinish is set and the camera really changed,
		// which gives the switch time before the next step.
		if (waitFinish && changed) {
			yield return new WaitForSeconds (1.5f);
		}
		// A positive duration holds the shot that long, then returns to the player camera and
		// unfreezes. With zero duration the player stays frozen unless unfreeze is set.
		if (duration > 0) {
			yield return new WaitForSeconds (duration);
			VirtualCameraController.Instance.SetVTActive ();
			if (waitFinish && changed) {
				yield return new WaitForSeconds (1.5f);
			}
            PlayerController.instance.Unfreeze();
        }
        if (unfreeze)
        {
            PlayerController.instance.Unfreeze();
        }
    }
}
