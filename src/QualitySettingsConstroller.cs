/*
 * Links the quality menu toggles to QualityManager. Each time the menu is enabled, the toggles are
 * set from the manager's current level and auto-adjust flag. Toggle callbacks then write the
 * player's choice back to the manager.
 */
using Teldavia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsConstroller : MonoBehaviour {

    [SerializeField] private Toggle _low, _medium, _high, _ultra, _autoAdjust;

    public void OnEnable() {

        // All four levels are cleared first, so only the case matching the current level turns on;
        // a level outside the four leaves every toggle off.
        _low.isOn = false;
        _medium.isOn = false;
        _high.isOn = false;
        _ultra.isOn = false;
        _autoAdjust.isOn = QualityManager.Instance.AutoAdjust;

        switch (QualityManager.Instance.Quality) {
            case QualityManager.QualityLevel.Low:
                _low.isOn = true;
                break;
            case QualityManager.QualityLevel.Medium:
                _medium.isOn = true;
                break;
            case QualityManager.QualityLevel.High:
                _high.isOn = true;
                break;
            case QualityManager.QualityLevel.Ultra:
                _ultra.isOn = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only a true value acts, so the callback a toggle sends when it turns off changes nothing;
    /// the same holds for the other three levels.
    /// </summary>
    public void SetLowQuality(bool set) {
        if (set) {
            QualityManager.Instance.SetLowQuality();
        }
    }

    public void SetMediumQuality(bool set) {
        if (set) {
            QualityManager.Instance.SetMediumQuality();
        }
    }

    public void SetHighQuality(bool set) {
        if (set) {
            QualityManager.Instance.SetHighQuality();
        }
    }

    public void SetUltraQuality(bool set) {
        if (set) {
            QualityManager.Instance.SetUltraQuality();
        }
    }

    /// <summary>
    /// Unlike the level setters, this passes both true and false on to the manager.
    /// </summary>
    public void SetAutoAdjust(bool set) {
        QualityManager.Instance.AutoAdjust = set;
    }

}
