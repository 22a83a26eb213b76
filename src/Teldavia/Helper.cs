/*
 * Static extension helpers shared across the game. They cover formatting byte counts, classifying
 * scenes by name, and destroying objects or children. They also cover random picks and ordering,
 * child lookup, reflection over subtypes, and plain textures. The methods keep no state, and only
 * the scene checks build on each other: a scene is an episode when none of the map, login or intro
 * checks match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Teldavia
{
    public static class Helper
    {
        /// <summary>
        /// Picks a unit by comparing the magnitude with binary thresholds, shifts by ten bits fewer
        /// than that unit, then divides by 1024 to keep one decimal. For example, 1536 gives
        /// 1536/1024 and "1.5 KB", and 3145728 shifts to 3072, then 3 and "3 MB". Values under 1024
        /// stay whole, as in "512 B".
        /// </summary>
        public static string GetBytesReadable(this long i)
        {
            // Get absolute value
            long absolute_i = (i < 0 ? -i : i);
            // Determine the suffix and readable value
            string suffix;
            double readable;
            if (absolute_i >= 0x1000000000000000) // Exabyte
            {
                suffix = "EB";
                readable = (i >> 50);
            }
            else if (absolute_i >= 0x4000000000000) // Petabyte
            {
                suffix = "PB";
                readable = (i >> 40);
            }
            else if (absolute_i >= 0x10000000000) // Terabyte
            {
                suffix = "TB";
                readable = (i >> 30);
            }
            else if (absolute_i >= 0x40000000) // Gigabyte
            {
                suffix = "GB";
                readable = (i >> 20);
            }
            else if (absolute_i >= 0x100000) // Megabyte
            {
                suffix = "MB";
                readable = (i >> 10);
            }
            else if (absolute_i >= 0x400) // Kilobyte
            {
                suffix = "KB";
                readable = i;
            }
            else
            {
                return i.ToString("0 B"); // Byte
            }
            // Divide by 1024 to get fractional value
            readable = (readable / 1024);
            // Return formatted number with suffix
            return readable.ToString("0.# ") + suffix;
        }

        public static Game GameID()
        {
            return Game.Teldavia4;
        }

        public static bool isMap(this Scene scene)
        {
            return scene.name.ToLower().Contains("map");
        }

        public static bool isLogin(this Scene scene)
        {
            return scene.name.ToLower().Contains("login");
        }

        public static bool isIntro(this Scene scene)
        {
            return scene.name.ToLower().Contains("intro");
        }

        public static bool isEpisode(this Scene scene)
        {
            return (!scene.isMap() && !scene.isLogin() && !scene.isIntro());
        }

        /// <summary>
        /// Slices the scene name after its first two characters, taking three characters when the
        /// name is longer than four. So "abE12x" yields "E12" and 12, and "abE7" yields "E7" and 7.
        /// A slice not starting with 'E' and a digit gives 0, and a non-digit third character is
        /// ignored. Names under four characters make Substring throw.
        /// </summary>
        public static int EpisodeID(this Scene scene)
        {
            int length = scene.name.Length > 4 ? 3 : 2;
            string subName = scene.name.Substring(2, length);
            int result = 0;

            if (subName[0] == 'E' && char.IsDigit(subName[1]))
            {
                result = int.Parse(subName[1].ToString());
                if (length == 3 && char.IsDigit(subName[2]))
                {
                    result = result * 10 + int.Parse(subName[2].ToString());  
                }
            }
            return result;
        }

        /// <summary>
        /// Destroys each non-null element at once instead of at frame end, and returns null so a
        /// caller can write array = array.ClearArray().
        /// </summary>
        public static T[] ClearArray<T>(this T[] array) where T : UnityEngine.Object
        {
            foreach (T data in array)
            {
                if (data != null)
                {
                    UnityEngine.Object.DestroyImmediate(data);
                }
            }

            return null;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the children stay attached while the
        /// loop enumerates them. Returns the same transform for chaining.
        /// </summary>
        public static Transform Clear(this Transform transform)
        {
            foreach (Transform item in transform)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }

            return transform;
        }

        public static Vector3 Vector3Random(Vector3 min, Vector3 max)
        {
            return new Vector3
                (
                UnityEngine.Random.Range(min.x, max.x),
                UnityEngine.Random.Range(min.y, max.y),
                UnityEngine.Random.Range(min.z, max.z)
                );
        }

        public static Vector3 Vector3Average(Vector3 min, Vector3 max)
        {
            return new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, (min.z + max.z) / 2);
        }

        /// <summary>
        /// Depth-first and pre-order: the node is checked before its children, and the first match
        /// in child order wins. Returns null when nothing in the subtree has the exact,
        /// case-sensitive name.
        /// </summary>
        public static Transform FindRecursively(this Transform p, string childName)
        {
            if (p.name.Equals(childName)) return p;
            Transform currentChild = null;
            for (int i = 0; i < p.childCount; i++)
            {
                currentChild = FindRecursively(p.GetChild(i), childName);
                if (currentChild != null) break;
            }
            return currentChild;
        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so the index stays within 0 to
        /// Count-1. An empty list makes the indexer throw.
        /// </summary>
        public static T GetRandom<T>(this IList<T> list)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            return list[index];
        }

        /// <summary>
        /// Tags every item with a random key and sorts by it, returning a built list rather than a
        /// deferred query. The seed is clock ticks truncated to int, so two calls in one tick give
        /// the same order.
        /// </summary>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> list)
        {
            var r = new System.Random((int)System.DateTime.Now.Ticks);
            return list.Select(x => new NumberedItem<int, T>(r.Next(), x)).OrderBy(x => x.Number).Select(x => x.Item).ToList();
        }

        public static void PlayClip(this AudioClip clip)
        {
        }

        /// <summary>
        /// Only the given type's own assembly is scanned. For an interface this includes interfaces
        /// derived from it, and for a class it excludes the class itself.
        /// </summary>
        public static List<Type> GetAllSubClasses(this Type type)
        {
            if (type.IsInterface)
            {
                return type.Assembly.GetTypes().Where(t => t.GetInterfaces().Contains(type)).ToList();
            }
            else
            {
                return type.Assembly.GetTypes().Where(t => t.IsSubclassOf(type)).ToList();
            }
        }

        /// <summary>
        /// Apply is needed so the SetPixels change on this 2 by 2 single-colour texture takes
        /// effect before use.
        /// </summary>
        public static Texture2D MakeBGTex(Color col)
        {
            int width = 2;
            int height = 2;

            var pix = new Color[width * height];

            for (int i = 0; i < pix.Length; i++)
                pix[i] = col;

            var result = new Texture2D(width, height);
            result.SetPixels(pix);
            result.Apply();

            return result;
        }
    }

    public class NumberedItem<TNumber, TItem>
    {
        public TNumber Number;
        public TItem Item;

        public NumberedItem(TNumber number, TItem item)
        {
            Number = number;
            Item = item;
        }
    }
}
