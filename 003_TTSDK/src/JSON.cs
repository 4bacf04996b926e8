/*
 * Declares attributes that mark classes or structs as JSON objects, and that name optional hook
 * methods run around writing and reading. JFieldAttribute gives each field its JSON key name.
 */
namespace TTSDK
{
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    internal class JObjectAttribute : Attribute
    {
        public string BeforeWrite { get; set; }
        public string AfterWrite { get; set; }
        public string BeforeRead { get; set; }
        public string AfterRead { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    internal class JFieldAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
