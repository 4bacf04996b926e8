/*
 * Reads the first build.js.symbols file found under the project's Library folder and turns it into
 * a JSON object that maps each numeric id to its decoded name. Each line of that file has the form
 * id:name, and names may contain backslash-hex escapes. ConvertWasmSymbols drives the work:
 * GetWasmSymbolsFilePath finds the input, GetFuncIdFromString and GetRealSymbol parse each line
 * without throwing, and the result replaces any existing file at the output path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Tool
{
    /// <summary>
    /// 把wasm导出的symbols文件转换为函数id到函数名的json文件
    /// </summary>
    internal static class WasmSymbolsHelper
    {
        /// <summary>
        /// File name searched for recursively under the Library folder by GetWasmSymbolsFilePath.
        /// </summary>
        private const string WasmSymbolsFileName = "build.js.symbols"; // wasm导出的文件
        static void ConvertWasmSymbols()
        {
            string outputPath = "/Users/developer/Workspace/sample_unity_tools/Library/webgl.symbols.json"; // 生成的文件名, 这个是作为对应resouces文件
            ConvertWasmSymbols(outputPath);
        }

        /// <summary>
        /// 转换Wasm Symbols
        /// </summary>
        /// <param name="outputPath"></param>
        /// <returns>返回转换的symbol数量, -1 表明exception</returns>
        internal static int ConvertWasmSymbols(string outputPath)
        {
            string wasmSymbolsFile = GetWasmSymbolsFilePath();
            var isDevelopmentBuild =  EditorUserBuildSettings.development;
            if (string.IsNullOrEmpty(wasmSymbolsFile))
            {
                // The warning is logged only when neither Debug.isDebugBuild nor the development
                // build setting is on; -1 is returned whenever no file is found.
                if (!Debug.isDebugBuild && !isDevelopmentBuild)
                {
                    UnityEngine.Debug.LogWarning("wasm symbols file missing: The build cannot be used for wasm split. (Development Build likely enabled)");
                }
                return -1;
            }
            // Counts accepted lines, so a repeated id is counted each time while the dictionary
            // keeps the last name seen for it.
            int count = 0;
            string[] allLines = File.ReadAllLines(wasmSymbolsFile);
            Dictionary<int, string> funcIdNameDict = new Dictionary<int, string>();
            int lineCount = allLines.Length;
            for (var j = 0; j < lineCount; j++)
            {
                // Blank lines are skipped without counting, as are lines with no colon, an id that
                // is non-numeric, negative or out of range, or an empty name.
                var lineString = allLines[j].Trim();
                if (string.IsNullOrEmpty(lineString))
                {
                    continue;
                }
                // 原来的symbol表冒号左边是数字, 表示第几个symbol, 冒号右边是symbol, 这个symbol可能含有转义的字符
                int index = lineString.IndexOf(':');
                if (index < 0)
                {
                    continue;
                }
                string funcIdStr = lineString.Substring(0, index);
                int funcId = GetFuncIdFromString(funcIdStr);
                if (funcId < 0)
                {
                    continue;
                }
                lineString = lineString.Substring(index + 1).Trim();
                if (string.IsNullOrEmpty(lineString))
                {
                    continue;
                }
                // Decodes escapes made of a backslash plus two hex digits, so \41 becomes 'A'. An
                // invalid hex pair becomes '_', and a backslash with fewer than two characters
                // after it is copied along with the rest of the text as is.
                index = lineString.IndexOf('\\');
                string realFuncName = "";
                while (index >= 0) {
                    if (index + "\\XX".Length > lineString.Length) {
                        realFuncName += lineString;
                        break;
                    }
                    string unicode = lineString.Substring(index, "\\XX".Length);
                    realFuncName += lineString.Substring(0, index);
                    realFuncName += GetRealSymbol(unicode.Substring(1));
                    lineString = lineString.Substring(index + "\\XX".Length);
                    index = lineString.IndexOf('\\');
                    if (index < 0) {
                        realFuncName += lineString;
                    }
                }
                // No escape was found, so the whole text after the colon is the name.
                if (realFuncName.Length < 1) {
                    realFuncName = lineString;
                }
                funcIdNameDict[funcId] = realFuncName.Trim();
                count++;
        }
            try
            {
                // Missing output directories are created and an existing file is deleted before
                // writing. Any exception from serialising or writing is logged and makes the
                // result -1.
                string funcIdNameDictJson = JsonMapper.ToJson(funcIdNameDict);
                // 生成对应的文件
                var dir = Path.GetDirectoryName(outputPath);
                if (dir != null && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (File.Exists(outputPath))
                {
                    File.Delete(outputPath);
                }
                File.WriteAllText(outputPath, funcIdNameDictJson);
                return count;
            }
            catch (Exception)
            {
                Debug.Log($"can not write file to {outputPath}");
                return -1;
            }
        }

        private static int GetFuncIdFromString(string funcIdStr)
        {
            try
            {
                // Convert.ToInt32 throws on non-numeric or overflowing text, which maps to -1 so
                // the caller skips the line.
                return Convert.ToInt32(funcIdStr);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private static char GetRealSymbol(string hex)
        {
            try
            {
                // Parses the two characters as hex; a parse failure yields '_' instead of
                // throwing.
                int ci = Convert.ToInt32(hex, 16);
                return Convert.ToChar(ci);
            }
            catch (Exception)
            {
                return '_';
            }
        }

        private static string GetWasmSymbolsFilePath()
        {
            // Application.dataPath is the Assets folder, so this searches the sibling Library
            // folder and all its subfolders. The first match returned by Directory.GetFiles is
            // used, and an empty string means none was found.
            string searchFilePathDir = Path.Combine(Application.dataPath, "../Library");
            var allMatches = Directory.GetFiles(searchFilePathDir, WasmSymbolsFileName, SearchOption.AllDirectories);
            if (allMatches != null && allMatches.Length > 0)
            {
                return allMatches[0];
            }

            return "";
        }
    }
}
