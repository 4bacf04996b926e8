/*
 * File hashing for the package: the MD5 of a file's bytes as hex text.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace StarkWebGL
{
    public static class FileUtils
    {
        /// <summary>
        /// lowerCase picks lower-case hex (used in file names) or upper-case hex.
        /// </summary>
        public static string CalculateMD5(string filePath, bool lowerCase)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                var hash = md5.ComputeHash(stream);
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    sb.Append(b.ToString(lowerCase ? "x2" : "X2"));
                return sb.ToString();
            }
        }
    }
}
