/*
 * Holds a flat set of string values, one per named entry: essentials, plus an intro and 33
 * numbered entries for each of the g4 and g5 groups. There is no logic here, only public get/set
 * properties. That shape suits Newtonsoft.Json, which the file imports. Json.NET matches JSON keys
 * to property names regardless of case, and leaves a property null when its key is absent.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Teldavia.Assetbundle
{
    public class AssetbundlesVersion
    {
        /// <summary>
        /// essentials stands apart from both numbered groups.
        /// </summary>
        public string essentials { get; set; }

        /// <summary>
        /// The g4 group is g4_intro followed by g4e0 through g4e32, 33 numbered properties. A
        /// renamed property no longer matches its JSON key.
        /// </summary>
        public string g4_intro { get; set; }
        public string g4e0 { get; set; }
        public string g4e1 { get; set; }
        public string g4e2 { get; set; }
        public string g4e3 { get; set; }
        public string g4e4 { get; set; }
        public string g4e5 { get; set; }
        public string g4e6 { get; set; }
        public string g4e7 { get; set; }
        public string g4e8 { get; set; }
        public string g4e9 { get; set; }
        public string g4e10 { get; set; }
        public string g4e11 { get; set; }
        public string g4e12 { get; set; }
        public string g4e13 { get; set; }
        public string g4e14 { get; set; }
        public string g4e15 { get; set; }
        public string g4e16 { get; set; }
        public string g4e17 { get; set; }
        public string g4e18 { get; set; }
        public string g4e19 { get; set; }
        public string g4e20 { get; set; }
        public string g4e21 { get; set; }
        public string g4e22 { get; set; }
        public string g4e23 { get; set; }
        public string g4e24 { get; set; }
        public string g4e25 { get; set; }
        public string g4e26 { get; set; }
        public string g4e27 { get; set; }
        public string g4e28 { get; set; }
        public string g4e29 { get; set; }
        public string g4e30 { get; set; }
        public string g4e31 { get; set; }
        public string g4e32 { get; set; }

        /// <summary>
        /// The g5 group mirrors g4 name for name under the g5 prefix: g5_intro, then g5e0 through
        /// g5e32.
        /// </summary>
        public string g5_intro { get; set; }
        public string g5e0 { get; set; }
        public string g5e1 { get; set; }
        public string g5e2 { get; set; }
        public string g5e3 { get; set; }
        public string g5e4 { get; set; }
        public string g5e5 { get; set; }
        public string g5e6 { get; set; }
        public string g5e7 { get; set; }
        public string g5e8 { get; set; }
        public string g5e9 { get; set; }
        public string g5e10 { get; set; }
        public string g5e11 { get; set; }
        public string g5e12 { get; set; }
        public string g5e13 { get; set; }
        public string g5e14 { get; set; }
        public string g5e15 { get; set; }
        public string g5e16 { get; set; }
        public string g5e17 { get; set; }
        public string g5e18 { get; set; }
        public string g5e19 { get; set; }
        public string g5e20 { get; set; }
        public string g5e21 { get; set; }
        public string g5e22 { get; set; }
        public string g5e23 { get; set; }
        public string g5e24 { get; set; }
        public string g5e25 { get; set; }
        public string g5e26 { get; set; }
        public string g5e27 { get; set; }
        public string g5e28 { get; set; }
        public string g5e29 { get; set; }
        public string g5e30 { get; set; }
        public string g5e31 { get; set; }
        public string g5e32 { get; set; }

    }
}
