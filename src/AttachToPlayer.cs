/*
 * On start, parents this object to the player and puts it at the offset.
 */
using Teldavia;
using UnityEngine;

public class AttachToPlayer : TeldaviaBehaviour
{
    public Vector3 offset;

    void Start()
    {
        transform.SetParent(PlayerController.instance.transform);
        transform.localPosition = offset;
    }
}
