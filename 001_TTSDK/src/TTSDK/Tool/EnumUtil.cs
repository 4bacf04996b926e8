/*
 * Builds the string arrays that settings screens show as option lists, one entry for each value of
 * an enum, in the order System.Enum.GetValues returns them, which is ascending numeric value.
 * GetValues and GetStringValues work for any enum, while the specific helpers map each value
 * through a private naming switch that swaps some values for display labels and falls back to the
 * value's name. Because the arrays follow enum order, an index picked in a list lines up with the
 * matching position in GetValues, except for the build framework list, which leaves one value out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor;

namespace TTSDK.Tool
{
    public static class EnumUtil
    {
        /// <summary>
        /// Cast throws InvalidCastException if T is not the enum type itself, and Enum.GetValues
        /// throws ArgumentException when T is not an enum.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static string[] GetStringValues<T>()
        {
            var values = GetValues<T>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(value.ToString());
            }

            return strings.ToArray();
        }

        public static string[] GetAppHostStringValues()
        {
            var values = GetValues<AppHost>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetAppHostName(value));
            }

            return strings.ToArray();
        }

        public static string[] GetRuntimeVersionStringValues()
        {
            var values = GetValues<RuntimeEnv>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetRuntimeVersionName(value));
            }

            return strings.ToArray();
        }

        public static string[] GetFrameworkStringValues()
        {
            var values = GetValues<Framework>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetFrameworkName(value));
            }

            return strings.ToArray();
        }

        /// <summary>
        /// Leaves out Framework.UnityInstantGame, so a selected index in this list can differ from
        /// the same value's position in GetValues&lt;Framework&gt;.
        /// </summary>
        public static string[] GetBuildFrameworkStringValues()
        {
            var values = GetValues<Framework>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                if (value != Framework.UnityInstantGame) //微信参数，隐藏
                {
                    strings.Add(GetFrameworkName(value));
                }
            }

            return strings.ToArray();
        }

        public static string[] GetBuildWasmSubFrameworkStringValues()
        {
            var values = GetValues<WasmSubFramework>();
            var strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetSubFrameworkName(value));
            }

            return strings.ToArray();
        }

        /// <summary>
        /// BuildOptions is a flags enum, so GetValues also yields values whose ToString joins
        /// several flag names with commas, and each is shortened by GetBuildOptionName.
        /// </summary>
        public static string[] GetBuildOptionsStringValues()
        {
            IEnumerable<BuildOptions> values = GetValues<BuildOptions>();
            List<string> strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetBuildOptionName(value));
            }

            return strings.ToArray();
        }

        public static string[] GetCleanCacheVersionStringValues()
        {
            IEnumerable<CleanCacheType> values = GetValues<CleanCacheType>();
            List<string> strings = new List<string>();
            foreach (var value in values)
            {
                strings.Add(GetCleanCacheVersionName(value));
            }

            return strings.ToArray();
        }

        private static string GetAppHostName(AppHost host)
        {
            switch (host)
            {
                case AppHost.TouTiao:
                    return "头条";
                case AppHost.TouTiaoLite:
                    return "头条Lite";
                case AppHost.ObbeVan:
                    return "抖音";
                case AppHost.ObbeVanLite:
                    return "抖音Lite";
                case AppHost.MoMoYu:
                    return "摸摸鱼";
                case AppHost.DongCheDi:
                    return "懂车帝";
                default:
                    return host.ToString();
            }
        }

        private static string GetRuntimeVersionName(RuntimeEnv env)
        {
            switch (env)
            {
                case RuntimeEnv.Latest:
                    return "Latest (测试版)";
                default:
                    return env.ToString();
            }
        }

        /// <summary>
        /// Returns the same label for every Framework value, so the framework arrays differ only in
        /// how many entries they have.
        /// </summary>
        private static string GetFrameworkName(Framework framework)
        {
            return "WebGL";
        }

        private static string GetSubFrameworkName(WasmSubFramework framework)
        {
            switch (framework)
            {
                case WasmSubFramework.WebGL:
                    return "基于 WebGL 转换";
                case WasmSubFramework.MiniGame:
                    return "团结引擎小游戏";
                // Any unlisted value shows the plain name of WasmSubFramework.WebGL rather than
                // its own name or the display label above.
                default:
                    return WasmSubFramework.WebGL.ToString();
            }
        }

        /// <summary>
        /// Enum.ToString writes a combined flags value as names separated by commas; only the text
        /// after the last comma is kept. A value that prints as two names joined by a comma is
        /// listed under the second name alone, while a single-name value is returned as it is.
        /// </summary>
        private static string GetBuildOptionName(BuildOptions options)
        {
            string option = options.ToString();
            int lastIndex = option.LastIndexOf(",");
            if (lastIndex < 0)
            {
                return option;
            }
            else
            {
                option = option.Substring(lastIndex + 1, option.Length - lastIndex - 1);
                return option;
            }
        }

        private static string GetCleanCacheVersionName(CleanCacheType type)
        {
            switch (type)
            {
                case CleanCacheType.Latest:
                    return "Latest (测试版)";
                case CleanCacheType.All:
                    return "所有版本";
                default:
                    return type.ToString();
            }
        }
    }
}
