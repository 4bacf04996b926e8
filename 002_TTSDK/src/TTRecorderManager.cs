/*
 * Abstract contract for the audio recorder. Games drive recording with Start, Pause, Resume and
 * Stop, and follow its progress by adding listeners through paired On/Off methods for start, stop,
 * error, pause, resume and recorded frames. To remove a listener, pass Off the same delegate
 * instance that was given to On. ClearCallbacks drops every registered listener at once. Results
 * reach listeners through the types declared alongside: OnStopCallbackResult carries the temporary
 * file path, and OnFrameRecordedCallbackResult marks the last frame.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// Subclasses supply all behaviour; the class holds no state of its own. Because start, pause
    /// and resume listeners take no arguments, a game can learn only from the stop, error and frame
    /// events what happened.
    /// </summary>
    public abstract class TTRecorderManager
    {
		#region 公开方法
		/// <summary>
		/// 开始录音
		/// </summary>
		public abstract void Start(TTStartRecordParam param);

        /// <summary>
		/// 停止录音
		/// </summary>
		public abstract void Stop();
        
        /// <summary>
		/// 暂停录音
		/// </summary>
		public abstract void Pause();

        /// <summary>
		/// 继续录音
		/// </summary>
		public abstract void Resume();
		#endregion

		#region 监听相关方法
		#region OnStart
		/// <summary>
		/// 监听录音开始事件
		/// </summary>
		public abstract void OnStart(Action onStart);

        /// <summary>
		/// 取消监听录音开始事件
		/// </summary>
		public abstract void OffStart(Action onStart);
		#endregion
		#region OnStop
		/// <summary>
		/// 监听录音结束事件
		/// </summary>
		public abstract void OnStop(Action<OnStopCallbackResult> onStop);

        /// <summary>
		/// 取消监听录音结束事件
		/// </summary>
		public abstract void OffStop(Action<OnStopCallbackResult> onStop);
		#endregion
		#region OnError
		/// <summary>
		/// 监听录音错误事件
		/// </summary>
		public abstract void OnError(Action<OnErrorCallbackResult> onError);

        /// <summary>
		/// 取消监听录音错误事件
		/// </summary>
		public abstract void OffError(Action<OnErrorCallbackResult> onError);
		#endregion
		#region OnPause
		/// <summary>
		/// 监听录音暂停事件
		/// </summary>
		public abstract void OnPause(Action onPause);

        /// <summary>
		/// 取消监听录音暂停事件
		/// </summary>
		public abstract void OffPause(Action onPause);
		#endregion
		#region OnResume
		/// <summary>
		/// 监听录音 resume 事件
		/// </summary>
		public abstract void OnResume(Action onResume);

        /// <summary>
		/// 取消监听录音 resume 事件
		/// </summary>
		public abstract void OffResume(Action onResume);
		#endregion
		#region OnFrameRecorded
		/// <summary>
		/// 监听录音帧数据事件
		/// </summary>
		public abstract void OnFrameRecorded(Action<OnFrameRecordedCallbackResult> onFrameRecorded);

        /// <summary>
		/// 取消监听录音帧数据事件
		/// </summary>
		public abstract void OffFrameRecorded(Action<OnFrameRecordedCallbackResult> onFrameRecorded);
		#endregion
		#region ClearCallbacks
		/// <summary>
		/// 清除监听列表
		/// </summary>
		public abstract void ClearCallbacks();
		#endregion
		#endregion
	}
}
