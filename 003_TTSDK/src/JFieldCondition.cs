/*
 * Groups two member-less marker attributes, named for not-null and non-empty-string field
 * conditions.
 */
using System;

namespace TTSDK
{
    internal static class JFieldCondition
    {
        internal class NotNullAttribute : Attribute
        {
        }

        internal class StringNotNullOrEmptyAttribute : Attribute
        {
        }
    }
}
