/*
 * Randomizes a tree template and any templates nested under it. Each template's nodes get a random
 * local rotation and scale within their own ranges, and each renderer group gets materials from a
 * shuffled list. Place calls InternalPlace on every template found, then turns the root about Y
 * when nested templates exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ixvaza.Tools;

namespace Ixvaza.Tools {
    [ExecuteInEditMode]
    public class TreeTemplate : PlaceableBase
    {
        /// <summary>
        /// One branch to vary; its angles and scale are drawn through Teldavia.Helper.Vector3Random
        /// between the min and max vectors.
        /// </summary>
        [Serializable]
        public class TreeNode
        {
            public Transform transform;
            public string name;

            public Vector3 minLocalAngle = new Vector3(-3, -3, -3);
            public Vector3 maxLocalAngle = new Vector3(3, 3, 3);

            public Vector3 minLocalScale = Vector3.one;
            public Vector3 maxLocalScale = Vector3.one * 1.2f; 
        }

        [Serializable]
        public class MaterialRandomizer
        {
            public List<Renderer> renderers;
            public List<Material> randomMaterialList;
        }

        public List<TreeNode> nodes;
        public List<MaterialRandomizer> materialRandomizer;

        public override void Place(bool randomize) {
            // The result includes this template itself, so a Length above 1 means nested templates
            // are present.
            TreeTemplate[] list = GetComponentsInChildren<TreeTemplate>();
            foreach (TreeTemplate t in list) {
                t.InternalPlace(randomize);
            }

            // The Y turn happens even when randomize is false.
            if (list.Length > 1)
            {
                // random rotation for y axis
                transform.localEulerAngles = Teldavia.Helper.Vector3Random(Vector3.zero, new Vector3(0,359,0));
            }
        }

        private void InternalPlace(bool randomize) {
            if (randomize) {
                for (int i = 0; i < nodes.Count; i++) {
                    nodes[i].transform.localEulerAngles = Teldavia.Helper.Vector3Random(nodes[i].minLocalAngle, nodes[i].maxLocalAngle);
                    nodes[i].transform.localScale = Teldavia.Helper.Vector3Random(nodes[i].minLocalScale, nodes[i].maxLocalScale);
                }

                // Materials wrap around with the modulo, so 5 renderers and 3 materials get
                // indices 0,1,2,0,1; the list must be non-empty whenever there are renderers.
                foreach(MaterialRandomizer mr in materialRandomizer) {
                    List<Material> mats = Teldavia.Helper.Shuffle(mr.randomMaterialList).ToList();
                    int count = mats.Count;
                    int index = 0;
                    foreach(Renderer r in mr.renderers) {
                        r.material = mats[index++ % count];
                    }
                }
            }
        }
    }
}
