/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using Cinemachine;
using UnityEngine;

public class DialogCameraController : MonoBehaviour {
}
