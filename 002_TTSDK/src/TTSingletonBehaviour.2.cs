/*
 * Lazily finds or creates one component of type T. The first access looks for an existing T in the
 * loaded scenes. If none is found, it creates a GameObject named "(singleton) " plus the type
 * name, adds T to it, and marks it DontDestroyOnLoad. HasInstance reports whether an instance is
 * cached without creating one.
 */
using UnityEngine;

namespace TTSDK
{
    public class TTSingletonBehaviour<T>: MonoBehaviour where T: MonoBehaviour
    {
        private static T instance;
    
        public static T Instance
        {
            get
            {
                // Because T is a MonoBehaviour, this uses Unity's null comparison, so a destroyed
                // instance counts as null and a new lookup runs.
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));

                    if (instance == null)
                    {                        
                        var obj = new GameObject();
                        instance = obj.AddComponent<T>();
                        obj.name = "(singleton) " + typeof(T);
                        // DontDestroyOnLoad keeps the created object alive across scene loads.
                        DontDestroyOnLoad(obj);
                    }
                }
    
                return instance;
            }
        }
    
        /// <summary>
        /// Unlike Instance, this never searches or creates, and a destroyed instance reports false.
        /// </summary>
        public static bool HasInstance => instance != null;    
    }
}
