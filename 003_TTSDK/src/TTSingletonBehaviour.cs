/*
 * Gives a MonoBehaviour type T one instance, found or created on first access.
 */
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    ///Add this class to implement singleton mode
    /// 公共单例模式 MonoBehaviour扩展
    /// </summary>
    public class TTSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {

        static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // An existing T in the scene is reused before a new one is made. Only a newly
                    // created GameObject, named "(singleton) " plus T's full type name, is marked
                    // DontDestroyOnLoad.
                    instance = (T)FindObjectOfType(typeof(T));
                    if (instance == null)
                    {
                        GameObject obj = new GameObject();
                        instance = obj.AddComponent<T>();
                        obj.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(obj);

                    }

                }
                return instance;
            }
        }

        /// <summary>
        /// Reads only the cached field, so it never searches the scene or creates an instance.
        /// </summary>
        public static bool HasInstance => instance != null;
    }
}
