/*
 * Lazily provides one shared instance of a MonoBehaviour type T. Instance returns the cached
 * reference, otherwise searches the loaded scene for an existing component, and only if none
 * exists creates a named GameObject, adds T and keeps it across scene loads. HasInstance only
 * reads the cache and never creates an instance.
 */
using System;
using UnityEngine;

namespace TTSDK
{
    public class TTSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // The casts make the comparison use UnityEngine.Object equality, so a destroyed
                // component also counts as null and gets replaced.
                if ((UnityEngine.Object)TTSingletonBehaviour<T>.instance == (UnityEngine.Object)null)
                {
                    TTSingletonBehaviour<T>.instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
                    if ((UnityEngine.Object)TTSingletonBehaviour<T>.instance == (UnityEngine.Object)null)
                    {
                        GameObject gameObject = new GameObject();
                        TTSingletonBehaviour<T>.instance = gameObject.AddComponent<T>();
                        gameObject.name = "(singleton) " + typeof(T).ToString();
                        UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)gameObject);
                    }
                }
                return TTSingletonBehaviour<T>.instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return (UnityEngine.Object)TTSingletonBehaviour<T>.instance != (UnityEngine.Object)null;
            }
        }

    }
}
