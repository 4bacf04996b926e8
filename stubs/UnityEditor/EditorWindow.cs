namespace UnityEditor { public class EditorWindow : UnityEngine.Object {} }
