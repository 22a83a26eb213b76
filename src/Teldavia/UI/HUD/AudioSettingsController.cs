/*
 * Mirrors four stored volume levels (master, background music, sound effects, dialogue) onto
 * sliders and applies changes to them. OnEnable reads each level from PersistenceManager,
 * defaulting to 100 when nothing is stored, and puts it on its slider. Each SetVolume method
 * updates its label, passes the level to AudioManager and saves it under the same key that
 * OnEnable reads, so the level survives until the next enable.
 */
using Teldavia.Assetbundle;
using Teldavia.Persistence;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Teldavia.UI.HUD
{
    public class AudioSettingsController : MonoBehaviour
	{
        [SerializeField] TextMeshProUGUI _volumeLabel;
        [SerializeField] Slider _volumeSliderMaster;

        [SerializeField] TextMeshProUGUI _volumeBGMLabel;
        [SerializeField] Slider _volumeSliderBGM;

        [SerializeField] TextMeshProUGUI _volumeSFXLabel;
        [SerializeField] Slider _volumeSliderSFX;

        [SerializeField] TextMeshProUGUI _volumeDialogueLabel;
        [SerializeField] Slider _volumeSliderDialogue;

        private void OnEnable()
        {
            // The key names here must match the ones written by the setters below; a mismatch
            // would make the slider fall back to 100 every time.
            var volume = Singleton<PersistenceManager>.Instance.GetFloat("S_VOLUME_MASTER", 100f);
            _volumeSliderMaster.value = volume;

			volume = Singleton<PersistenceManager>.Instance.GetFloat("S_VOLUME_BGM", 100f);
            _volumeSliderBGM.value = volume;

			volume = Singleton<PersistenceManager>.Instance.GetFloat("S_VOLUME_SFX", 100f);
            _volumeSliderSFX.value = volume;

            volume = Singleton<PersistenceManager>.Instance.GetFloat("S_VOLUME_DIALOGUE", 100f);
            _volumeSliderDialogue.value = volume;
        }
        public void SetVolumeMaster(float volume)
        {
            // The label shows the raw float text: 75 appears as "75" and 72.5 as "72.5".
            _volumeLabel.text = volume.ToString();
            Singleton<AudioManager>.Instance.SetMasterVolume(volume);
            // The level is saved on every call, so the last value set is the one restored the next
            // time the panel is enabled.
            Singleton<PersistenceManager>.Instance.SetFloat("S_VOLUME_MASTER", volume);
        }

        public void SetVolumeBGM(float volume)
        {
            _volumeBGMLabel.text = volume.ToString();
            Singleton<AudioManager>.Instance.SetBGMVolume(volume);
            Singleton<PersistenceManager>.Instance.SetFloat("S_VOLUME_BGM", volume);
        }

        public void SetVolumeSFX(float volume)
        {
            _volumeSFXLabel.text = volume.ToString();
            Singleton<AudioManager>.Instance.SetSFXVolume(volume);
            Singleton<PersistenceManager>.Instance.SetFloat("S_VOLUME_SFX", volume);
        }

        public void SetVolumeDialogue(float volume)
        {
            _volumeDialogueLabel.text = volume.ToString();
            Singleton<AudioManager>.Instance.SetDialogueVolume(volume);
            Singleton<PersistenceManager>.Instance.SetFloat("S_VOLUME_DIALOGUE", volume);
        }
    }
}
