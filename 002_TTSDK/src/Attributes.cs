using System;
namespace TTSDK
{
    /// <summary>
    /// 给定义的结构体用的，一个结构体只能有一个
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    class JObjectAttribute : Attribute
    {
        /// <summary>
        /// 这个结构体写之前执行哪个方法，格式：方法名 或者 类名.方法名，当二个名字相同时只支持第1种写法
        /// </summary>
        public string BeforeWrite { get; set; }
        
        /// <summary>
        /// 这个结构体写之后执用哪个方法，格式：方法名 或者 类名.方法名，当二个名字相同时只支持第1种写法
        /// </summary>
        public string AfterWrite { get; set; }
        
        /// <summary>
        /// 这个结构体读之前执用哪个方法，格式：方法名 或者 类名.方法名，当二个名字相同时只支持第1种写法
        /// </summary>
        public string BeforeRead { get; set; }
        
        /// <summary>
        /// 这个结构体读之后执用哪个方法，格式：方法名 或者 类名.方法名，当二个名字相同时只支持第1种写法
        /// </summary>
        public string AfterRead { get; set; }
    }

    /// <summary>
    /// 给定义的结构体内部的字段用的
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    class JFieldAttribute : Attribute
    {
        /// <summary>
        /// 字段名称，如果设置了这个将用这里的名字来取代字段实际的名字
        /// </summary>
        public string Name { get; set; }
    }

	/// <summary>
	/// 方法所在的接口需要标这个
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface)]
	class NativeModuleAttribute : Attribute
	{
		/// <summary>
		/// 是否仅生成测试用的
		/// </summary>
		public bool ForTest { get; set; } = false;
	}

	/// <summary>
	/// 对于一些特殊的method参数，需要修改一下timeout
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	class NativeMethodTimeoutAttribute : Attribute
	{

	}

	/// <summary>
	/// 对于一些特殊的method参数，需要修改一下param传递和返回方式
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	class NativeMethodParamAttribute : Attribute
	{

	}

}
