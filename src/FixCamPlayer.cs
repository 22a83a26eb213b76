/*
 * Makes the player and Flix virtual cameras follow their singletons; both singletons must already
 * exist in Awake.
 */
using Teldavia;
using Cinemachine;
using UnityEngine;

public class FixCamPlayer : MonoBehaviour {

    [SerializeField] CinemachineVirtualCamera _playerCam, _flixCam;

    void Awake() {
        _playerCam.Follow = PlayerController.instance.transform;
        _flixCam.Follow = Flix.instance.transform;
    }
}
