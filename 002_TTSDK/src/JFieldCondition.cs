/*
 * Declares two empty marker attributes nested inside an internal static class.
 */
using System;

namespace TTSDK
{
	internal static class JFieldCondition {
		internal class NotNullAttribute : Attribute {
		}
		internal class StringNotNullOrEmptyAttribute : Attribute {
		}
	}
}
