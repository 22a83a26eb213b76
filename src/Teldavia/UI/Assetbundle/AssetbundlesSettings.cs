/*
 * Builds a panel listing every bundle name that AssetbundlesManager reports, one row per bundle,
 * with a label showing their combined size. Opening the panel starts Refresh, which waits for a
 * non-null name list, clears the old rows, creates a row per name and records the size each row
 * reports. Rows report later size changes through SetBundleSize, which recomputes the total.
 * UpdateAll and DeleteAll work on the rows and sizes stored by the most recent Refresh.
 */
using Teldavia.Assetbundle;
using Teldavia.Persistence;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
namespace Teldavia.UI.Assetbundle
{
    public class AssetbundlesSettings : Singleton<AssetbundlesSettings>
	{
        [SerializeField] CanvasGroup m_assetbundleCanvasGroupPanel;

        [SerializeField] Transform m_scrollViewContent;
        [SerializeField] BundleSettingsRow m_bundleSettingRowPrefab;
        [SerializeField] TextMeshProUGUI m_bundleSizeLbl;

        List<string> m_assetBundlesNames;
        Dictionary<string, long> m_assetBundlesSizes;
        Dictionary<string, BundleSettingsRow> m_bundleSettingRows;

        IEnumerator Refresh()
        {
            // Both dictionaries are rebuilt on every refresh, so rows and sizes from an earlier
            // opening drop out and the Add calls below do not meet keys that are already present.
            m_assetBundlesSizes = new Dictionary<string, long>();
            m_bundleSettingRows = new Dictionary<string, BundleSettingsRow>();

            // The name list is fetched only while it is still null, so later refreshes reuse the
            // first list. Until the manager has its version data, it returns null and the fetch is
            // retried each frame.
            while (m_assetBundlesNames == null)
            {
                m_assetBundlesNames = Singleton<AssetbundlesManager>.Instance.GetAllBundlesNames();
                yield return null;
            }

            BundleSettingsRow bundleSettingsRow;
            long bundleSize = 0;

            // Destroy takes effect at the end of the frame, so the child stays in place until
            // then. Yielding one frame per destroy lets childCount drop; without the yield the
            // loop would keep finding the same child.
            while (m_scrollViewContent.childCount > 0)
            {
                Destroy(m_scrollViewContent.GetChild(0).gameObject);
                yield return null;
            }

            foreach (var item in m_assetBundlesNames)
            {
                bundleSettingsRow = Object.Instantiate(m_bundleSettingRowPrefab, m_scrollViewContent);
                // The row reports its own size through the out parameter, and that size seeds the
                // total shown in the label.
                bundleSettingsRow.Initialize(item, out bundleSize);
                m_assetBundlesSizes.Add(item, bundleSize);
                m_bundleSettingRows.Add(item, bundleSettingsRow);
            }

            UpdateTotalSize();

        }

        public void SetInteractable(bool interactable)
        {
            m_assetbundleCanvasGroupPanel.interactable = interactable;
        }

        public void SetBundleSize(string bundleName, long size)
        {
            // The indexer assignment overwrites the size of a known bundle, or adds the bundle if
            // it is new, and then refreshes the label.
            m_assetBundlesSizes[bundleName] = size;
            UpdateTotalSize();
        }

        void UpdateTotalSize()
        {
            m_bundleSizeLbl.text = GetTotalBundlesSize();
        }
        string GetTotalBundlesSize()
        {
            long sum = 0;
            // For example, sizes of 1024 and 2048 give a sum of 3072, which
            // Helper.GetBytesReadable formats for the label.
            foreach (var size in m_assetBundlesSizes.Values)
            {
                sum += size;
            }
            return Helper.GetBytesReadable(sum);
        }
        public void OpenAssetbundlesSettingsPanel()
        {
            // Refresh runs as a coroutine, so the 0.3 second fade-in starts at once while the rows
            // are built over the following frames.
            StartCoroutine(Refresh());
            m_assetbundleCanvasGroupPanel.interactable = true;
            m_assetbundleCanvasGroupPanel.blocksRaycasts = true;
            m_assetbundleCanvasGroupPanel.DOFade(1f, .3f);
        }

        public void CloseAssetbundlesSettingsPanel()
        {
            m_assetbundleCanvasGroupPanel.interactable = false;
            m_assetbundleCanvasGroupPanel.blocksRaycasts = false;
            m_assetbundleCanvasGroupPanel.DOFade(0f, .3f);
        }

        public void UpdateAllBtnHandler()
        {
            StartCoroutine(UpdateAll());
        }

        IEnumerator UpdateAll()
        {
            foreach (var item in m_bundleSettingRows)
            {
                // Each row's ForceUpdate result is yielded, so the rows update one after another
                // rather than all at once.
                yield return item.Value.ForceUpdate();
            }
        }

        public void DeleteAll()
        {
            // ForceDelete is called on each row synchronously, all within the window in which
            // interaction is switched off.
            SetInteractable(false);
            foreach (var item in m_bundleSettingRows)
            {
                item.Value.ForceDelete();
            }
            SetInteractable(true);
        }

    }
}
