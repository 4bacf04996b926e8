/*
 * Small null-tolerant helpers for toggling a GameObject and writing a string into a UI Text. The
 * GameObject and path overloads each resolve a Transform and funnel into the Transform overload,
 * which does the actual lookup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TTSDK {
    internal class GameObjectUtils {
        public static void SetActive(GameObject obj, bool active) {
            if (obj != null) {
                obj.SetActive(active);
            }
        }

        /// <summary>
        /// Looks on the transform itself first, then on its children, and writes to the first Text
        /// found. A null transform or no Text anywhere means nothing is written.
        /// </summary>
        public static void SetText(Transform transform, string text) {
            if (transform == null) {
                return;
            }
            Text textComp = transform.GetComponent<Text>();
            if (textComp == null) {
                textComp = transform.GetComponentInChildren<Text>();
            }
            if (textComp != null) {
                textComp.text = text;
            }
        }

        public static void SetText(GameObject obj, string text) {
            SetText(obj.transform, text);
        }

        public static void SetText(GameObject obj, string path, string text) {
            if (path == null || path == "") {
                SetText(obj, text);
                return;
            }
            // A path naming no child makes Find yield null, which the Transform overload treats as
            // a no-op.
            SetText(obj.transform.Find(path), text);
        }
    }
}
