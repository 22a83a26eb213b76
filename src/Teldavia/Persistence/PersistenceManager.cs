/*
 * Local storage over PlayerPrefs: plain settings, plus per user the LoginInfo and password hash of
 * the last online login and a local copy of the concept map, both as JSON.
 */
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Teldavia.Persistence
{
    public class PersistenceManager : PersistentSingleton<PersistenceManager>
    {
        /// <summary>
        /// Missing keys give the default, "" here, which the Load methods below read as nothing
        /// stored.
        /// </summary>
        public string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        /// <summary>
        /// Each setter calls PlayerPrefs.Save at once, so every value is written out as it is set,
        /// at the cost of one write per key.
        /// </summary>
        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            // Bools are kept as the ints 1 and 0, and any other stored int reads as false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Gives the MD5 of the UTF-8 bytes as 32 lowercase hex digits, two per byte, so byte 10
        /// becomes "0a".
        /// </summary>
        public string GetMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The profile and the hash go under two keys per user, "PROFILE_" and "PROFILE_HASH_"
        /// followed by the name, and each is saved on its own.
        /// </summary>
        public void SaveLocalUserProfile(string user, LoginInfo info, string hash)
        {
            SetString("PROFILE_" + user, JsonConvert.SerializeObject(info));
            SetString("PROFILE_HASH_" + user, hash);
        }

        //null quando o usuario nunca fez login online neste aparelho
        public LoginInfo LoadLocalUserProfile(string user, ref string hash)
        {
            string json = GetString("PROFILE_" + user);
            // With no profile stored, the hash argument is left as the caller passed it.
            if (json == "") return null;
            hash = GetString("PROFILE_HASH_" + user);
            return JsonConvert.DeserializeObject<LoginInfo>(json);
        }

        public void SaveLocalConceptMap(string user, ConceptMap map)
        {
            SetString("CONCEPTS_" + user, JsonConvert.SerializeObject(map));
        }

        public ConceptMap LoadLocalConceptMap(string user)
        {
            string json = GetString("CONCEPTS_" + user);
            // An empty stored string counts as no map, and null is returned.
            return json == "" ? null : JsonConvert.DeserializeObject<ConceptMap>(json);
        }
    }
}
