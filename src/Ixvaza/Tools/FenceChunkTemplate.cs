/*
 * Describes one fence piece: its spacing radius, a tolerance, and the ginder and pole transforms
 * that Place may vary. When called with randomize set, Place draws values from
 * Teldavia.Helper.Vector3Random between each min and max vector and writes them straight to the
 * local transforms.
 */
using UnityEngine;

namespace Ixvaza.Tools
{
    [ExecuteInEditMode]
    public class FenceChunkTemplate : MonoBehaviour, IPlaceable
    {
        [SerializeField]
        private float _distance = 1.5f;
        [SerializeField]
        private float _tolerance = 0.15f;

        public bool placeNow;

        public Transform ginder;
        public Transform[] pole;
        public Vector3 minGinderLocalPosition = new Vector3(0, 0.45f, -0.1f);
        public Vector3 maxGinderLocalPosition = new Vector3(0, 0.65f, 0.1f);
        public Vector3 minGinderLocalAngle = new Vector3(-10, -10, -3);
        public Vector3 maxGinderLocalAngle = new Vector3(10, 10, 3);

        public bool _randomize = false;

        public Vector3 minPoleLocalAngle = new Vector3(-3, -3, -3);
        public Vector3 maxPoleLocalAngle = new Vector3(3, 3, 3);

        public Vector3 minPoleLocalScale = Vector3.one;
        public Vector3 maxPoleLocalScale = Vector3.one * 1.2f;

        /// <summary>
        /// Radius reads and writes the serialized _distance, so the 1.5 default is the spacing
        /// unless changed.
        /// </summary>
        public float Radius { get {return _distance ;} set { _distance = value; } }
        public float Tolerance { get { return _tolerance; } }
        public void Place(bool randomize)
        {
            // Nothing is changed unless randomize is set.
            if(randomize)
            {
                var ginderPosition = Teldavia.Helper.Vector3Random(minGinderLocalPosition, maxGinderLocalPosition);
                var ginderAngle = Teldavia.Helper.Vector3Random(minGinderLocalAngle, maxGinderLocalAngle);

                // Vector3Random is called separately for each pole, giving every pole its own
                // angle and scale.
                for (int i = 0; i < pole.Length; i++)
                {
                     pole[i].localEulerAngles = Teldavia.Helper.Vector3Random(minPoleLocalAngle, maxPoleLocalAngle);
                     pole[i].localScale = Teldavia.Helper.Vector3Random(minPoleLocalScale, maxPoleLocalScale);
                }

                // The ginder values are drawn before the pole loop but only applied here.
                ginder.localPosition = ginderPosition;
                ginder.localEulerAngles = ginderAngle;
            }
        }
    }
}
