/*
 * Declares parameter and result types for picking, previewing, inspecting and saving images, plus
 * the abstract TTImageFileManager that takes them. Each request object carries its inputs together
 * with success, fail and complete callbacks. A call returns nothing, and results arrive through
 * those delegates. [Preserve] keeps these types from being removed by Unity's code stripping.
 */
using System;
using UnityEngine.Scripting;

namespace TTSDK {
  /// <summary>
  /// 图片对象
  /// </summary>
  [Preserve]
  public class TTImageFile {
    public string path;
    public double size;
  }

  [Preserve]
  public class TTChooseImageParam {
    /// <summary>
    /// Defaults to 9 images per pick, and sourceType defaults to both album and camera.
    /// </summary>
    public int count = 9;
    /// <summary>
    /// 仅支持 album 参数，有一些头条可能不支持这个字段（例如头条海外 TikTok 不支持，会引起 app 层内部崩溃）
    /// </summary>
    public string[] sourceType = new string[] { "album", "camera" };
    /// <summary>
    /// A ChooseImage success arrives as a typed result object, while fail receives only a message
    /// string.
    /// </summary>
    public Action<TTChooseImageSuccessCallbackResult> success;
    public Action<string> fail;
    public Action complete;
  }
  [Preserve]
  public class TTChooseImageSuccessCallbackResult {
    public TTImageFile[] tempFiles;
    public string[] tempFilePaths;
    public string errMsg;
  }

  [Preserve]
  public class TTPreviewImageParam {
    public string current;
    public string[] urls;
    /// <summary>
    /// Preview reports success as a plain string rather than as a result object, and save does the
    /// same.
    /// </summary>
    public Action<string> success;
    public Action<string> fail;
    public Action complete;
  }

  [Preserve]
  public class TTGetImageInfoParam {
    public string src;
    public Action<TTGetImageInfoSuccessCallbackResult> success;
    public Action<string> fail;
    public Action complete;
  }
  [Preserve]
  public class TTGetImageInfoSuccessCallbackResult {
    public string path;
    public string type;
    public double width;
    public double height;
    public string errMsg;
  }

  [Preserve]
  public class TTSaveImageToPhotosAlbumParam {
    public string filePath;   //要保存的图片资源（本地路径）  ；=>  文件临时地址/本地文件路径/userPath
    public Action<string> success;
    public Action<string> fail;
    public Action complete;
  }

  public abstract class TTImageFileManager {
    /// <summary>
    /// 保存图片到系统相册(检查是否支持此API)
    /// </summary>
    public abstract void SaveImageToPhotosAlbum(TTSaveImageToPhotosAlbumParam param);
    /// <summary>
    /// 从本地相册选择图片或使用相机拍照。
    /// </summary>
    public abstract void ChooseImage(TTChooseImageParam param);
    /// <summary>
    /// 预览图片。
    /// </summary>
    public abstract void PreviewImage(TTPreviewImageParam param);
    /// <summary>
    /// 获取图片信息。
    /// </summary>
    public abstract void GetImageInfo(TTGetImageInfoParam param);
  }
}
