/*
 * Implements the file manager with synchronous bridge calls through TTStorage.CallSync, one
 * container method per operation, and every path goes through FixFilePath first. Binary content
 * travels as base64 text in both directions. Operations that change files report through
 * CallForError, which returns a string reply as the error and gives string.Empty for any other
 * reply. Queries return null or false when the reply is missing or is the wrong kind of JSON.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 容器内的文件管理器：每个同步接口经桥同步调用容器的文件系统接口。二进制内容按 base64 传递；
    /// 写、改名、删除、建目录的返回值是容器给出的错误信息，null 或空字符串表示成功。
    /// </summary>
    public class TTFileSystemManagerWebGL : TTFileSystemManager
    {
        private const string TAG = "TTFileSystemManagerWebGL";

        public static readonly TTFileSystemManagerWebGL Instance = new TTFileSystemManagerWebGL();

        /// <summary>
        /// A string reply is the error message; anything else (null included) counts as success.
        /// </summary>
        private static string CallForError(string method, JsonData param)
        {
            var result = TTStorage.CallSync(method, param);
            // Example: a reply of "no such file" is logged and returned. A reply of "" is returned
            // with no log. A null reply, which CallSync also gives when the bridge call throws,
            // becomes string.Empty and so reads as success.
            if (result != null && result.IsString)
            {
                var error = (string)result;
                if (!string.IsNullOrEmpty(error))
                {
                    TTSDKLog.Error(TAG, method + " failed: " + error);
                }
                return error;
            }
            return string.Empty;
        }

        public override bool AccessSync(string path)
        {
            var result = TTStorage.CallSync("accessSync", new JsonData { ["path"] = FixFilePath(path) });
            // Only a JSON boolean true counts as existing; a null, non-boolean or false reply all
            // give false.
            return result != null && result.IsBoolean && (bool)result;
        }

        public override TTStatInfo StatSync(string path, bool recursive = false)
        {
            var result = TTStorage.CallSync("statSync", new JsonData
            {
                ["path"] = FixFilePath(path),
                ["recursive"] = recursive
            });
            // A reply with no size field is treated as no stat info.
            if (result == null || !result.IsObject || !result.ContainsKey("size"))
            {
                return null;
            }
            // Only size is filled in; any other TTStatInfo field keeps its default.
            return new TTStatInfo { size = result.OptGetLong("size", -1) };
        }

        public override string WriteFileSync(string filePath, byte[] data)
        {
            return CallForError("writeFileSync", new JsonData
            {
                ["filePath"] = FixFilePath(filePath),
                ["data"] = Convert.ToBase64String(data ?? Array.Empty<byte>()),
                ["encoding"] = "base64"
            });
        }

        public override byte[] ReadFileSync(string filePath)
        {
            var result = TTStorage.CallSync("readFileSync", new JsonData
            {
                ["filePath"] = FixFilePath(filePath),
                ["encoding"] = "base64"
            });
            // The container was asked for base64 text, so any reply that is not a string counts as
            // a failed read.
            if (result == null || !result.IsString)
            {
                TTSDKLog.Error(TAG, "readFileSync failed: " + filePath);
                return null;
            }
            try
            {
                // Malformed base64 throws FormatException, which is caught below so callers get
                // null, the same as any other failed read.
                return Convert.FromBase64String((string)result);
            }
            catch (FormatException e)
            {
                TTSDKLog.Error(TAG, "readFileSync failed: " + e.Message);
                return null;
            }
        }

        public override string RenameFileSync(string srcPath, string destPath)
        {
            return CallForError("renameSync", new JsonData
            {
                ["oldPath"] = FixFilePath(srcPath),
                ["newPath"] = FixFilePath(destPath)
            });
        }

        public override string UnlinkSync(string filePath)
        {
            return CallForError("unlinkSync", new JsonData { ["filePath"] = FixFilePath(filePath) });
        }

        public override string MkdirSync(string dirPath, bool recursive = false)
        {
            return CallForError("mkdirSync", new JsonData
            {
                ["dirPath"] = FixFilePath(dirPath),
                ["recursive"] = recursive
            });
        }

        public override string[] ReadDirSync(string dirPath)
        {
            var result = TTStorage.CallSync("readDirSync", new JsonData { ["dirPath"] = FixFilePath(dirPath) });
            if (result == null || !result.IsArray)
            {
                // A null result, not an empty array, signals a failed or malformed reply.
                return null;
            }
            var names = new string[result.Count];
            for (var i = 0; i < result.Count; i++)
            {
                // Entries are converted with ToString, not a string cast, so there is no string
                // check per entry.
                names[i] = result[i].ToString();
            }
            return names;
        }
    }
}
