/*
 * Obsolete wrapper that forwards level-named log calls to TTSDKLog. V, D and W are marked
 * Conditional on TTSDK_LOG_DEBUG, so calls to them are compiled out unless that symbol is defined,
 * while E always forwards to TTSDKLog.Error.
 */
using System;
using System.Diagnostics;

namespace TTSDK.UNBridgeLib
{
	using UnityEngine;
	using TTSDK;

	[Obsolete(
		"Use TTSDK.TTSDKLog.Debug / Warning / Error instead. " +
		"LogUtils is kept only for backward compatibility.")]
	public class LogUtils
	{
		#region Log Level -- Initialize

		/// <summary>
		/// The numeric levels rise with severity, from LV at 1 to LE at 4.
		/// </summary>
		public static readonly int LV = 1;
		public static readonly int LD = 2;
		public static readonly int LW = 3;
		public static readonly int LE = 4;

		public static bool DEBUG = false;

		public static int LogLevel = LD;

		#endregion

		[Conditional("TTSDK_LOG_DEBUG")]
		public static void V(string msg)
		{
			TTSDKLog.Debug(msg);
		}

		[Conditional("TTSDK_LOG_DEBUG")]
		public static void D(string msg)
		{
			TTSDKLog.Debug(msg);
		}

		[Conditional("TTSDK_LOG_DEBUG")]
		public static void W(string msg)
		{
			TTSDKLog.Warning(msg);
		}

		public static void E(string msg)
		{
			TTSDKLog.Error(msg);
		}
	}
}
