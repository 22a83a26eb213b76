/*
 * Copies the title label's text into a static property on start, then destroys this object after
 * the animation time.
 */
using Teldavia;
using TMPro;
using UnityEngine;

public class Title : MonoBehaviour
{
    const float ANIMATION_TIME = 3.2f;
    
    [SerializeField] private Animator _animator;
    [SerializeField] private TextMeshProUGUI _textTitle;

    public static string TitleText { get; private set; }

    void Start()
    {
        TitleText = _textTitle.text;
        Destroy(gameObject, ANIMATION_TIME);
    }
}
