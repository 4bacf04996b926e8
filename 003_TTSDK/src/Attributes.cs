/*
 * Declares marker attributes for native module interfaces and their method parameters. They hold
 * no logic, only an optional test flag.
 */
using System;

namespace TTSDK
{
    [AttributeUsage(AttributeTargets.Interface)]
    internal class NativeModuleAttribute : Attribute
    {
        public bool ForTest { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    internal class NativeMethodTimeoutAttribute : Attribute
    {
    }


    [AttributeUsage(AttributeTargets.Parameter)]
    internal class NativeMethodParamAttribute : Attribute
    {
    }
}
