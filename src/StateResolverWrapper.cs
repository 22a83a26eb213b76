/*
 * Forwards IStateResolver calls to a StateMachineInteractable on the same object, or else to a
 * LeverState, and throws if neither exists. The resolver is found in Awake, and found again on
 * demand if a call arrives first.
 */
using UnityEngine;
using Teldavia.Challenge;
using System;

public class StateResolverWrapper : MonoBehaviour, IStateResolver
{
    IStateResolver _resolver;

    private void GetResolver()
    {
        _resolver = GetComponent<Teldavia.StateMachineInteractable>();
        // The cast makes the check use Unity's own null test, which is what detects that
        // GetComponent found nothing.
        if ((UnityEngine.Object)_resolver == null)
            _resolver = GetComponent<LeverState>();
        if ((UnityEngine.Object)_resolver == null)
            throw new Exception("No IStateResolver found");
    }

    void Awake()
    {
        GetResolver();
    }

    public string [] GetAllStates(){
        if(_resolver == null)
            GetResolver();
        return _resolver.GetAllStates();
    }

    public string GetState()
    {
        if(_resolver == null)
            GetResolver();
        return _resolver.GetState();
    }
}
