/*
 * Reports the lever's state as one of two configurable names, the on name when the lever is on and
 * the off name otherwise.
 */
using Teldavia;
using UnityEngine;

public class LeverState : MonoBehaviour, Teldavia.Challenge.IStateResolver
{
    [SerializeField]
    private Lever _lever;

    public string OnState = "ON";
    public string OffState = "OFF";

    public string[] GetAllStates()
    {
        return new string[] { OnState, OffState };
    }

    public string GetState()
    {
        if (!_lever.IsOn) return OffState;
        return OnState;
    }

}
