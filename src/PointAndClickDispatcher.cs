/*
 * Turns pointer presses on this mesh into movement. A press sends the player to the world point
 * hit by the raycast, and a release notifies the landmark manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Teldavia;

[RequireComponent(typeof(MeshCollider))]
public class PointAndClickDispatcher : TeldaviaBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        PlayerController.instance.MoveTo(eventData.pointerCurrentRaycast.worldPosition);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        LandMarkManager.instance.PointerUp();
    }

}
