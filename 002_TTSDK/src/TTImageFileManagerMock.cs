/*
 * Implements the image file manager for mock mode: each of the four operations reports failure
 * through the param's fail callback with a fixed not-supported message, and does nothing when that
 * callback is null.
 */
namespace TTSDK
{
    internal class TTImageFileManagerMock : TTImageFileManager
    {
        public static TTImageFileManagerMock Instance = new TTImageFileManagerMock();

        public override void SaveImageToPhotosAlbum(TTSaveImageToPhotosAlbumParam param)
        {
            param.fail?.Invoke("not support on mock mode");
        }

        public override void ChooseImage(TTChooseImageParam param)
        {
            param.fail?.Invoke("not support on mock mode");
        }

        public override void PreviewImage(TTPreviewImageParam param)
        {
            param.fail?.Invoke("not support on mock mode");
        }

        public override void GetImageInfo(TTGetImageInfoParam param)
        {
            param.fail?.Invoke("not support on mock mode");

        }
    }
}
