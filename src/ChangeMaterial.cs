/*
 * Swaps the mesh renderer's material to a wrecked or a new ship look, depending on which method is
 * called.
 */
using UnityEngine;
using Teldavia;

public class ChangeMaterial : MonoBehaviour
{
    public MeshRenderer meshRenderer;

    public Material wreckedShipMaterial;
    public Material newShipMaterial;

    public void WreckedShip()
    {
        meshRenderer.material = wreckedShipMaterial;
    }

    public void NewShip()
    {
        meshRenderer.material = newShipMaterial;
    }
}
