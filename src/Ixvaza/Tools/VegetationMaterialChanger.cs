/*
 * Gives each target's first child SkinnedMeshRenderer a random material from m_mats, once at
 * Start, which also runs in the editor.
 */
using UnityEngine;
using Ixvaza.Tools;

namespace Ixvaza.Tools {
    [ExecuteInEditMode]
    public class VegetationMaterialChanger : MonoBehaviour
    {
        [SerializeField]
        Material[] m_mats;

        [SerializeField]
        GameObject[] m_targetObjects;

        private void Start()
        {
            RandomizeMaterial();
        }

        void RandomizeMaterial() {
            foreach(GameObject go in m_targetObjects)
            {
                // The integer Range excludes its upper bound, so any index in m_mats can be
                // picked.
                int index = UnityEngine.Random.Range(0, m_mats.Length);
                go.GetComponentInChildren<SkinnedMeshRenderer>().material = m_mats[index];
            }
        }
    }
}
