// Stand-in for UnityEngine.CanvasGroup (Unity engine): alpha and interaction flags of a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable = true, blocksRaycasts = true;
    }
}
