/*
 * Makes the first found instance of T survive scene loads. Any other copy, such as one in a later
 * scene, destroys its own GameObject in Awake, so subclasses must call base.Awake.
 */
using UnityEngine;

namespace Teldavia
{
    public class PersistentSingleton<T> : Singleton<T>
        where T : TeldaviaBehaviour
    {
        protected virtual void Awake()
        {
            //se a instancia nao for este objeto (por causa do persisntecia) destruimos o objeto a mais
            if (Singleton<T>.Instance != this)
            {
                //esse gameobject ja existe em outra cena. destruimos
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
