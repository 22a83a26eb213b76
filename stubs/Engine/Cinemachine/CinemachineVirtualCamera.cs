// Stand-in for Cinemachine.CinemachineVirtualCamera (Cinemachine plug-in): plain camera-rig state.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int m_Priority = 10;
        public Transform m_Follow;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public Transform Follow { get => m_Follow; set => m_Follow = value; }
    }
}
