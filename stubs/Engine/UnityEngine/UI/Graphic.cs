// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image and Text (Unity UI): state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        [SerializeField] Material m_Material;
        /// <summary>
        /// Unity returns its default UI material when none is set; this stub makes a plain one once
        /// and keeps it.
        /// </summary>
        public virtual Material material { get => m_Material ??= new Material((Shader)null); set => m_Material = value; }

        // Unity fades a separate renderer tint; here the fade moves color itself, over the duration.
        Color fadeFrom, fadeTo;
        float fadeTime, fadeDuration;

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var c = color;
            fadeFrom = c;
            fadeTo = useRGB ? new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : c.a) : new Color(c.r, c.g, c.b, targetColor.a);
            fadeTime = 0;
            fadeDuration = duration;
            if (duration <= 0 || !gameObject.activeInHierarchy) { fadeDuration = 0; color = fadeTo; }
        }

        void Update()
        {
            if (fadeDuration <= 0) return;
            // The ignoreTimeScale argument is ignored: the fade always uses scaled Time.deltaTime,
            // where Unity can use unscaled time.
            fadeTime += Time.deltaTime;
            float k = Mathf.Clamp01(fadeTime / fadeDuration);
            color = new Color(Mathf.Lerp(fadeFrom.r, fadeTo.r, k), Mathf.Lerp(fadeFrom.g, fadeTo.g, k), Mathf.Lerp(fadeFrom.b, fadeTo.b, k), Mathf.Lerp(fadeFrom.a, fadeTo.a, k));
            if (k >= 1) fadeDuration = 0;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        [SerializeField] bool m_PreserveAspect;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
