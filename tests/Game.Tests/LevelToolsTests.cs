/*
 * Tests level-authoring components in one long scenario, where each step depends on the state the
 * earlier steps left behind. It first runs a Polygon through its collection operations and its
 * geometry. It then builds a scene with Host.Build: a ColliderBuilder sharing its object with a
 * FenceBuilder and a PolygonAreaFiller, a fence chunk, a nested tree template and a
 * VegetationMaterialChanger. It checks the gizmo calls captured in Gizmos.Calls and moves the
 * builder to see its polygons follow. Finally it calls Place on the templates to check their
 * randomized offsets, scales and materials.
 */
using System.Linq;
using Example;
using Ixvaza.Tools;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
    public class LevelToolsTests : GameTest
    {
        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        [Fact]
        public void J33_LevelTools()
        {
            // After Clear and SetRoot(10,0,10), the test expects point 2 at (12,0,12). The
            // two-float IsInside accepts (1,1) and rejects (3,1), and the Vector3 overload accepts
            // a point whose y is 7.
            var p = new Polygon();
            p.Clear();
            p.SetRoot(V(10, 0, 10));
            Assert.Equal(V(12, 0, 12), p[2]);
            Assert.Equal((true, false, true), (p.IsInside(1, 1), p.IsInside(3, 1), p.IsInside(V(1.9f, 7, 0.1f))));
            p.Add(V(11, 5, 11));
            p.Insert(0, V(9, 1, 9));
            // Count 6 after one Add and one Insert means SetRoot left four points. IndexOf 5 shows
            // that Add appends at the end.
            Assert.Equal((6, 5, true), (p.Count, p.IndexOf(V(11, 5, 11)), p.Contains(V(9, 1, 9))));
            // Flat zeroes every y, so the inserted (9,1,9) becomes (9,0,9).
            p.Flat();
            Assert.Equal(new[] { V(9, 0, 9), V(10, 0, 10) }, p.ToArray().Take(2));
            // The enumerator's first value, (-1,0,-1), is the first stored point (9,0,9) minus the
            // root (10,0,10), while ToArray returns the stored values.
            var en = p.GetEnumerator();
            en.MoveNext();
            Assert.Equal(V(-1, 0, -1), en.Current);
            var arr = new Vector3[7];
            // With offset 1, the six points land in arr[1] to arr[6], which is why the array has
            // seven slots.
            p.CopyTo(arr, 1);
            Assert.Equal(V(9, 0, 9), arr[1]);
            p[0] = V(10, 0, 12);
            // Remove by value finds the point just written through the indexer. With the RemoveAt
            // below, the count goes from 6 to 4, so index 4 is now out of range.
            Assert.True(p.Remove(V(10, 0, 12)));
            p.RemoveAt(4);
            Assert.Equal(4, p.Count);
            Assert.Throws<System.IndexOutOfRangeException>(() => p[4]);

            // Declared outside the build lambda so it can assign them and the later assertions can
            // read them.
            ColliderBuilder cb = null; FenceBuilder fence = null; PolygonAreaFiller filler = null; FenceChunkTemplate chunk = null; TreeTemplate tree = null;
            Renderer[] rs = null; Material[] mats = { new Material((Shader)null), new Material((Shader)null) }; GameObject veg = null;
            Host.Build(() =>
            {
                cb = Build.Add<ColliderBuilder>("Walls");
                fence = cb.gameObject.AddComponent<FenceBuilder>();
                filler = cb.gameObject.AddComponent<PolygonAreaFiller>();
                // An open triangle of three points. Closed, it gives the three edges that the
                // gizmo checks below expect.
                cb.Polygon = new Polygon { V(0, 0, 0), V(0, 0, 4), V(4, 0, 4) };
                (cb.thickness, cb.height, cb.flood, cb.floodDirection, cb.isClosed) = (1, 2, 1, ColliderBuilder.FloodDirection.Forward, true);
                chunk = Build.Add<FenceChunkTemplate>("Chunk");
                (chunk.ginder, chunk.pole) = (Build.Go("G", chunk.transform).transform, new[] { Build.Go("P", chunk.transform).transform });
                tree = Build.Add<TreeTemplate>("Tree");
                var inner = Build.Add<TreeTemplate>("Inner", tree.transform);
                rs = new Renderer[] { Build.Add<MeshRenderer>("R0", inner.transform), Build.Add<MeshRenderer>("R1", inner.transform), Build.Add<MeshRenderer>("R2", inner.transform) };
                tree.nodes = new System.Collections.Generic.List<TreeTemplate.TreeNode>();
                (tree.materialRandomizer, inner.materialRandomizer) = (new System.Collections.Generic.List<TreeTemplate.MaterialRandomizer>(), new System.Collections.Generic.List<TreeTemplate.MaterialRandomizer> { new TreeTemplate.MaterialRandomizer { renderers = rs.ToList(), randomMaterialList = mats.ToList() } });
                inner.nodes = new System.Collections.Generic.List<TreeTemplate.TreeNode> { new TreeTemplate.TreeNode { transform = inner.transform } };
                veg = Build.Go("Veg");
                Build.Add<SkinnedMeshRenderer>("Mesh", veg.transform);
                // The test's Set helper assigns the changer's m_mats and m_targetObjects fields by
                // name.
                Build.Add<VegetationMaterialChanger>("Changer").Set("m_mats", mats).Set("m_targetObjects", new[] { veg });
            });
            Host.Step();
            // One step is enough for the changer to give the skinned mesh under Veg one of the two
            // materials.
            Assert.Contains(veg.GetComponentInChildren<SkinnedMeshRenderer>().material, mats);
            // OnDrawGizmos is non-public, so it is called through reflection.
            typeof(ColliderBuilder).GetMethod("OnDrawGizmos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(cb, null);
            Assert.Equal(3, Gizmos.Calls.Count);
            var (kind, center, size, color, m) = Gizmos.Calls[1];
            // The second edge, (0,0,4) to (4,0,4), gives a cube 1 wide, 2 high (the height) and 5
            // long (edge length 4 plus thickness 1). Its center is stored in local space and
            // mapped to world by the recorded matrix.
            Assert.Equal(("Cube", V(1, 2, 5), cb.gizmoColor, true), (kind, size, color, m.MultiplyPoint3x4(center) == V(2.5f, 1, 3.5f)));
            Assert.True(Gizmos.Calls[0].matrix.MultiplyPoint3x4(Gizmos.Calls[0].center) == V(0.5f, 1, 2.5f));
            // The closing edge runs from (4,0,4) back to (0,0,0), so its length is 4√2 plus
            // thickness 1.
            Assert.Equal(4 * (float)System.Math.Sqrt(2) + 1, Gizmos.Calls[2].size.z, 4);
            // Drawing must restore the global gizmo matrix afterwards.
            Assert.Equal(Matrix4x4.identity, Gizmos.matrix);

            // Moving the builder by +10 in x shifts the first point from (0,0,0) to (10,0,0) on
            // the next step.
            cb.transform.position = V(10, 0, 0);
            Host.Step();
            Assert.Equal(V(10, 0, 0), cb.Polygon[0]);
            // The points added at (10,0,1) move by the same +10 delta to (20,0,1). The filler
            // creates no trees.
            fence.Polygon.Add(V(10, 0, 1));
            filler.Polygon.Add(V(10, 0, 1));
            cb.transform.position = V(20, 0, 0);
            Host.Step();
            Assert.Equal((V(20, 0, 1), V(20, 0, 1), 0), (fence.Polygon[0], filler.Polygon[0], filler.trees.Count));

            chunk._randomize = true;
            // Even with _randomize set, Place(false) leaves the girder at zero and the pole at
            // unit scale.
            chunk.Place(false);
            Assert.Equal((Vector3.zero, Vector3.one), (chunk.ginder.localPosition, chunk.pole[0].localScale));
            // Place(true) puts the girder's y in 0.45–0.65 and the pole's x scale in 1–1.2.
            chunk.Place(true);
            Assert.InRange(chunk.ginder.localPosition.y, 0.45f, 0.65f);
            Assert.InRange(chunk.pole[0].localScale.x, 1, 1.2f);
            // The tree's first child, Inner, gets a scale in 1–1.2 that is not exactly 1, and the
            // root gets a non-zero rotation. The material randomizer gives R0 and R2 the same
            // material and R1 a different one.
            tree.Place(true);
            var s = tree.transform.GetChild(0).localScale;
            Assert.True(s.x >= 1 && s.x <= 1.2f && s.x != 1);
            Assert.Equal(rs[0].material, rs[2].material);
            Assert.NotEqual(rs[0].material, rs[1].material);
            Assert.NotEqual(Vector3.zero, tree.transform.localEulerAngles);
        }
    }
}
