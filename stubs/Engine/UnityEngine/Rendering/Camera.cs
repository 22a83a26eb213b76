// Stand-in for UnityEngine.Camera (Unity engine): Camera.main by tag, orthographic size, aspect and pixel width from Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f;
        public int scaledPixelWidth => Screen.width;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }
}
