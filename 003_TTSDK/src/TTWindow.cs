/*
 * Declares window-resize listening: OnWindowResize and OffWindowResize are left to subclasses.
 * OnWindowResizeCall passes the new width and height to the onWindowResize delegate.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
   /// <summary>
   /// 窗口状态变更监听结果。
   /// </summary>
   public class OnWindowResizeListenerResult
   {
      public int windowWidth;
      public int windowHeight;
   }

   /// <summary>
   /// 窗口相关能力。
   /// </summary>
   public abstract class TTWindowListener
   {
      protected Action<OnWindowResizeListenerResult> onWindowResize;

      public abstract void OnWindowResize(Action<OnWindowResizeListenerResult> action);
      public abstract void OffWindowResize(Action<OnWindowResizeListenerResult> action);

      internal void OnWindowResizeCall(OnWindowResizeListenerResult result)
      {
         // With no handler registered the delegate is null and nothing runs.
         onWindowResize?.Invoke(result);
      }
   }
}
