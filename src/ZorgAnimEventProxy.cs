/*
 * Forwards TryHitPlayer to the linked Zorg's HitPlayer damage check.
 */
using Teldavia;
using UnityEngine;


public class ZorgAnimEventProxy : TeldaviaBehaviour
{
    [SerializeField] private Zorg _zorg;

    public void TryHitPlayer()
    {
        _zorg.HitPlayer();
    }
}
