using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#if TTSDK_WEBGL_ENABLED
#endif
 
namespace TTSDK
{
    /// <summary>
    /// 小游戏gameObject工具类
    /// </summary>
    internal class GameObjectUtils
    {
        public static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
 
        public static void SetText(Transform transform, string text)
        {
            if(transform == null)
            {
                return;
            }
            Text textObj = transform.GetComponent<Text>();
            if (textObj == null)
            {
                textObj = transform.GetComponentInChildren<Text>();
            }
            if (textObj != null)
            {
                textObj.text = text;
            }
        }
 
        public static void SetText(GameObject obj, string text)
        {
            SetText(obj.transform, text);
        }
 
        public static void SetText(GameObject obj, string path, string text)
        {
            if (path == null || path == "")
            {
                SetText(obj, text);
            }
            else
            {
                Transform target = obj.transform.Find(path);
                SetText(target, text);
            }
        }
    }
}
