/*
 * Plain data classes for choosing, previewing, inspecting and saving images. Request objects carry
 * inputs plus success, fail and complete callbacks, and result objects carry what a success
 * callback receives. Unity's Preserve attribute keeps these types from being removed by code
 * stripping.
 */
namespace TTSDK
{
    [UnityEngine.Scripting.Preserve]
    public class TTImageFile
    {
        public string path;

        public double size;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTChooseImageParam
    {
        /// <summary>
        /// Defaults to 9 when the caller does not set a count.
        /// </summary>
        public int count = 9;

        /// <summary>
        /// Both "album" and "camera" are listed by default, and each new instance gets its own
        /// array, so changing one instance's array leaves the others alone.
        /// </summary>
        public string[] sourceType = { "album", "camera" };

        public System.Action<TTChooseImageSuccessCallbackResult> success;

        public System.Action<string> fail;

        public System.Action complete;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTChooseImageSuccessCallbackResult
    {
        public TTImageFile[] tempFiles;

        public string[] tempFilePaths;

        public string errMsg;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTPreviewImageParam
    {
        public string current;

        public string[] urls;

        public System.Action<string> success;

        public System.Action<string> fail;

        public System.Action complete;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTGetImageInfoParam
    {
        public string src;

        public System.Action<TTGetImageInfoSuccessCallbackResult> success;

        public System.Action<string> fail;

        public System.Action complete;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTGetImageInfoSuccessCallbackResult
    {
        public string path;

        public string type;

        public double width;

        public double height;

        public string errMsg;
    }

    [UnityEngine.Scripting.Preserve]
    public class TTSaveImageToPhotosAlbumParam
    {
        public string filePath;

        public System.Action<string> success;

        public System.Action<string> fail;
        public System.Action complete;
    }
}
