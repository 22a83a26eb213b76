/*
 * Shows the player's energy bar and fades it in or out. The canvas fades in when any Zorg raises
 * StartAggro, and fades out once the count of aggroed Zorgs falls back to zero. Each change to the
 * player's energy tweens the bar's fill and colour. A drop blinks a background flash; a rise shows
 * the bar briefly and then fades it. Handlers are added in OnEnable and removed either just before
 * a scene load or in OnDisable, whichever happens first.
 */
using Teldavia;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AventureiroEnergyBar : TeldaviaBehaviour {

    [SerializeField] private CanvasGroup _canvas;
    [SerializeField] private Image _energyBarImage;
    [SerializeField] private CanvasGroup _canvasBG;
    [SerializeField] private Gradient _healthColor;
    private Coroutine _updateEnergyBarCo;
    /// <summary>
    /// Number of Zorgs currently aggroed on the player; raised on StartAggro, lowered on StopAggro,
    /// and clamped back to 0 when it goes below.
    /// </summary>
    private int _zorgsAggro;


    private void OnEnable() {
        Zorg.StartAggro += Zorg_OnStartAggro;
        Zorg.StopAggro += Zorg_OnStopAggro;

        PlayerController.instance.OnEnergyChanged.AddListener(UpdateEnergyBar);
        SceneLoader.Instance.BeforeLoadScene += OnBeforeSceneLoad;
    }

    /// <summary>
    /// Set once the scene-load handler has removed every subscription, so OnDisable does not remove
    /// them a second time.
    /// </summary>
    private bool _isLoadingNewScene;
    private void OnBeforeSceneLoad() {
        SceneLoader.Instance.BeforeLoadScene -= OnBeforeSceneLoad;
        _isLoadingNewScene = true;
        Zorg.StartAggro -= Zorg_OnStartAggro;
        Zorg.StopAggro -= Zorg_OnStopAggro;

        PlayerController.instance.OnEnergyChanged.RemoveListener(UpdateEnergyBar);
    }


    private void OnDisable() {
        if (isApplicationQuitting || _isLoadingNewScene)
            return;

        Zorg.StartAggro -= Zorg_OnStartAggro;
        Zorg.StopAggro -= Zorg_OnStopAggro;

        PlayerController.instance.OnEnergyChanged.RemoveListener(UpdateEnergyBar);
        SceneLoader.Instance.BeforeLoadScene -= OnBeforeSceneLoad;
    }

    private void Zorg_OnStartAggro(Zorg obj) {
        _zorgsAggro++;

        // Only the first aggro starts the fade-in; later ones just raise the count while the
        // canvas is already visible or fading in.
        if (_canvas.alpha > 0)
            return;

        DOTween.To(() => _canvas.alpha, (x) => _canvas.alpha = x, 1, 0.5f);
    }

    private void Zorg_OnStopAggro(Zorg obj) {
        _zorgsAggro--;

        // The fade-out starts only from a fully shown canvas and only once no aggroed Zorgs are
        // left, so a fade-out already in progress is not restarted.
        if (_canvas.alpha < 1)
            return;

        if (_zorgsAggro <= 0) {
            _zorgsAggro = 0;
            DOTween.To(() => _canvas.alpha, (x) => _canvas.alpha = x, 0, 3).SetEase(Ease.InQuint);
        }
    }

    void UpdateEnergyBar() {

        var currentValue = _energyBarImage.fillAmount;
        var percentage = PlayerController.instance.CurrentEnergyPercent;

        // The new value is compared with the bar's current fill, which may still be mid-tween. For
        // example, fill 0.8 and energy 0.5 blinks the background, and so does energy at 0. A rise
        // instead shows the bar at full alpha and fades it out over 2 seconds after a 0.5 second
        // delay.
        if (percentage < currentValue || percentage < float.Epsilon) {
            BlinkBG();
        } else {
            _canvas.alpha = 1;
            DOTween.To(() => _canvas.alpha, (x) => _canvas.alpha = x, 0, 2).SetEase(Ease.OutQuad).SetDelay(0.5f);
        }

        // The colour is picked from the gradient at the new percentage, and the fill tweens there
        // over the same 0.3 seconds.
        _energyBarImage.CrossFadeColor(_healthColor.Evaluate(percentage), 0.3f, false, true, true);
        DOTween.To(() => _energyBarImage.fillAmount, (x) => _energyBarImage.fillAmount = x, percentage, 0.3f);
    }

    void BlinkBG() {
        // Flashes the background canvas: up to full alpha in 0.2 s, then back to 0 in 0.3 s,
        // played in that order.
        var s = DOTween.Sequence();
        s.Append(DOTween.To(() => _canvasBG.alpha, (x) => _canvasBG.alpha = x, 1, 0.2f).SetEase(Ease.InQuad));
        s.Append(DOTween.To(() => _canvasBG.alpha, (x) => _canvasBG.alpha = x, 0, 0.3f).SetEase(Ease.OutQuad));
        s.PlayForward();
    }

}
