/*
 * Declares internal marker attributes for classes, structs, fields, interfaces and parameters.
 * They hold only string hook names, a field name or a test flag, and contain no logic of their
 * own.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK {
	#region Attributes

	/// <summary>
	/// JObject 类型标记
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	internal class JObjectAttribute : Attribute {
		/// <summary>
		/// Hook names are plain strings, so the compiler never checks that they name a real member.
		/// </summary>
		public string BeforeWrite { get; set; }

		public string AfterWrite { get; set; }

		public string BeforeRead { get; set; }

		public string AfterRead { get; set; }
	}

	/// <summary>
	/// JObject 成员变量标记
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class JFieldAttribute : Attribute {
		public string Name { get; set; }
	}

	/// <summary>
	/// 标记 INativeModule 接口类型，为这个模块生成辅助代码
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	internal class NativeModuleAttribute : Attribute {
		/// <summary>
		/// 生成完整的「可 Mock 版」，主要用于自动化测试
		/// 带有此选项的模块，会实现一些事件系统 / 接口触发「假成功」 / 返回不同结果等能力
		/// @warning 启用此选项可能导致生成时间大大增加（因为代码量猛增，Editor 可能会变卡一些）
		/// </summary>
		public bool ForTest { get; set; }
	}

	/// <summary>
	/// Has no properties, so on a parameter it carries meaning only by being present.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	internal class NativeMethodTimeoutAttribute : Attribute {
	}

	/// <summary>
	/// Like the timeout marker, it is a bare flag with no data.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	internal class NativeMethodParamAttribute : Attribute {
	}

	#endregion
}
