/*
 * Fills one settings row for a single asset bundle. The row shows the bundle's display name, local
 * hash, file size, and whether it is up to date, not up to date, or not found. It also sets the
 * update and delete buttons to match. Initialize reads the bundle's file state and returns its
 * size to the caller. The update and delete actions change the file and then re-run Initialize,
 * which refreshes the row and reports the new size to AssetbundlesSettings. That settings screen
 * is disabled while an update runs and re-enabled afterwards.
 */
using Teldavia;
using Teldavia.Assetbundle;
using Teldavia.UI.Assetbundle;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BundleSettingsRow : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI m_bundleNameLbl;
    [SerializeField] private TextMeshProUGUI m_bundleStateLbl;
    [SerializeField] private TextMeshProUGUI m_bundleHashLbl;
    [SerializeField] private Button m_updateButton;
    [SerializeField] private Button m_deleteButton;
    [SerializeField] private TextMeshProUGUI m_bundleSizeLbl;
    [SerializeField] private Color m_updatedColor;
    [SerializeField] private Color m_notUpdatedColor;
    [SerializeField] private Color m_notFoundColor;
    [Header("Debug purpose")]
    [SerializeField] private string m_bundleName;
    private long m_size;

    /// <summary>
    /// Can be called again at any time to refresh the row; size is the local file length in bytes,
    /// or 0 when the file is missing.
    /// </summary>
    public void Initialize(string bundleName, out long size) {
        m_bundleName = bundleName;
        m_bundleNameLbl.text = GetUserFriendlyName(m_bundleName);
        m_bundleHashLbl.text = AssetbundlesManager.Instance.GetBundleLocalHash(m_bundleName);
        UpdateBundleStats();
        size = m_size;
    }

    /// <summary>
    /// Names are checked in this order, so "essentials" never reaches the later tests. Any other
    /// name without "intro" or "e0" loses its first three characters; for example, "abc12" becomes
    /// "Episódio 12". That last branch needs names of at least three characters.
    /// </summary>
    private string GetUserFriendlyName(string bundleName) {
        if (bundleName.Equals("essentials"))
            return "Básico";
        else if (bundleName.Contains("intro"))
            return "Introdução";
        else if (bundleName.Contains("e0"))
            return "Tutorial";
        else
            return "Episódio " + bundleName.Substring(3, bundleName.Length - 3);
    }

    void UpdateBundleStats() {
        var localPath = AssetbundlesManager.Instance.GetLocalBundleFilePath(m_bundleName);
        // A missing local file makes the row "not found": size 0, delete disabled, update enabled.
        if (File.Exists(localPath)) {
            FillExistBundle(m_bundleName, localPath);
        } else {
            FillNoExistBundle(m_bundleName);
        }
    }

    private void FillNoExistBundle(string bundleName) {
        m_size = 0;
        m_bundleSizeLbl.text = "";
        m_bundleStateLbl.text = "Não encontrado";
        SetTextsColor(m_notFoundColor);

        m_deleteButton.interactable = false;
        m_updateButton.interactable = true;
    }

    private void SetTextsColor(Color currentColor) {
        m_bundleStateLbl.color = currentColor;
        m_bundleNameLbl.color = currentColor;
        m_bundleSizeLbl.color = currentColor;
    }

    private void FillExistBundle(string bundleName, string localPath) {
        var localFileInfo = new FileInfo(localPath);
        m_size = localFileInfo.Length;
        m_bundleSizeLbl.text = Helper.GetBytesReadable(m_size);
        // An existing file can always be deleted, but it can only be updated when the manager
        // reports it as out of date.
        var isUpdated = AssetbundlesManager.Instance.IsBundleUpdated(bundleName);
        var currentColor = isUpdated ? m_updatedColor : m_notUpdatedColor;
        m_bundleStateLbl.text = isUpdated ? "Atualizado" : "Desatualizado";

        SetTextsColor(currentColor);

        m_deleteButton.interactable = true;
        m_updateButton.interactable = !isUpdated;
    }

    public void OnUpdatedButtonClicked() {
        StartCoroutine(ForceUpdate());
    }

    internal void ForceDelete() {
        OnDeleteButtonClicked();
    }

    public IEnumerator ForceUpdate() {
        // The whole settings screen is locked before the download starts; UpdateBundleSize unlocks
        // it again whether or not the update succeeded.
        AssetbundlesSettings.Instance.SetInteractable(false);
        yield return StartCoroutine(AssetbundlesManager.Instance.UpdateAssetbundle(m_bundleName, success => {
            UpdateBundleSize(success);
            // After a successful update of the essentials bundle, that bundle is loaded again
            // through the manager.
            if (success && m_bundleName.Equals("essentials")) {
                StartCoroutine(AssetbundlesManager.Instance.LoadEssentialBundle());
            }
        }));
    }

    private void UpdateBundleSize(bool success) {
        if (success) {
            long size;
            // Re-running Initialize reads the new file from disk, so the label, hash, state and
            // colours all match what was just written.
            Initialize(m_bundleName, out size);
            AssetbundlesSettings.Instance.SetBundleSize(m_bundleName, size);
        }
        AssetbundlesSettings.Instance.SetInteractable(true);
    }

    public void OnDeleteButtonClicked() {
        var localBundle = AssetbundlesManager.Instance.GetLocalBundleFilePath(m_bundleName);
        if (File.Exists(localBundle)) {
            File.Delete(localBundle);
        }
        // Passing true refreshes the row even if no file existed, so it ends up as "not found"
        // with size 0 and the screen unlocked.
        UpdateBundleSize(true);
    }
}
