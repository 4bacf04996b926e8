/*
 * Compares Unity version strings by major, minor and the leading digits of the patch part, using
 * System.Version ordering.
 */
using System;
using UnityEngine;

namespace TTSDK
{
    class UnityVersion
    {
        internal static bool IsGraterOrEqual(String targetVersion)
        {
            return IsGraterOrEqual(Application.unityVersion, targetVersion);
        }

        internal static bool IsGraterOrEqual(String versionA, String versionB)
        {
            Version a = Parse(versionA);
            Version b = Parse(versionB);
            return a >= b;
        }

        private static Version Parse(String version)
        {
            var parts = version.Split('.');
            // A missing minor or patch counts as 0, and anything after the patch digits is
            // dropped, so 2021.3.5f1 parses as 2021.3.5.
            return new Version(int.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 0,
                parts.Length > 2 ? ParseIntUntilChar(parts[2]) : 0);
        }

        private static int ParseIntUntilChar(String version)
        {
            int i = 0;
            var varray = version.ToCharArray();
            while (i < varray.Length && char.IsDigit(varray[i]))
            {
                i++;
            }

            return int.Parse(version.Substring(0, i));
        }
    }
}
