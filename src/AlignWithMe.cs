/*
 * Copies this object's world rotation onto the given transform.
 */
using Teldavia;
using UnityEngine;

public class AlignWithMe : MonoBehaviour
{
    public void Align(Transform t)
    {
        t.rotation = transform.rotation;
    }
}
