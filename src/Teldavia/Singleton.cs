/*
 * Gives each type T one shared instance, found lazily with FindObjectOfType and cached in a static
 * field per T. When none exists, an error is logged and null is returned. A destroyed cached
 * object compares equal to null, so the next access searches again.
 */
using UnityEngine;

namespace Teldavia
{
    //apenas herdar da classe, sendo T a propria classe
    public class Singleton<T> : TeldaviaBehaviour where T : TeldaviaBehaviour
    {
        private static T m_Instance = null;
        private static object m_Lock = new object();

        public static T Instance
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = (T)FindObjectOfType(typeof(T));
                        if (m_Instance == null)
                        {
                            Debug.LogErrorFormat("Instancia de {0} não encontrada!!", typeof(T).Name);
                        }
                    }
                    return m_Instance;
                }
            }
        }      
    }
}
