/*
 * Abstract image file API whose four operations each take a parameter object carrying inputs and
 * callbacks.
 */
namespace TTSDK
{
    public abstract class TTImageFileManager
    {
        public abstract void SaveImageToPhotosAlbum(TTSaveImageToPhotosAlbumParam param);
        public abstract void ChooseImage(TTChooseImageParam param);
        public abstract void PreviewImage(TTPreviewImageParam param);
        public abstract void GetImageInfo(TTGetImageInfoParam param);
    }
}
