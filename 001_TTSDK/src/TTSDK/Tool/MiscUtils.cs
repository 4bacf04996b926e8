/*
 * Small checks shared by the tool: null-or-empty tests for strings and sequences (also callable as
 * extension methods), and whether a file is a Brotli stream that starts with the Unity marker
 * comment (a metadata block right after the stream header, as the Brotli tool's --comment writes).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TTSDK.Tool
{
    internal static class MiscUtils
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Reads the Brotli stream header (RFC 7932: WBITS, then the first meta-block header) and
        /// checks that the first meta-block is a metadata block whose bytes equal the marker.
        /// </summary>
        public static bool HasBrotliUnityMarker(string path)
        {
            if (!File.Exists(path)) return false;
            var expected = Encoding.ASCII.GetBytes(Builder.CompressionMarkerBrotli);
            byte[] head;
            using (var fs = File.OpenRead(path))
            {
                head = new byte[System.Math.Min(fs.Length, 64 + expected.Length)];
                fs.ReadExactly(head);
            }

            int bitPos = 0;
            int ReadBits(int count)
            {
                int value = 0;
                for (int i = 0; i < count; i++, bitPos++)
                {
                    if ((bitPos >> 3) >= head.Length) return -1;
                    value |= ((head[bitPos >> 3] >> (bitPos & 7)) & 1) << i;
                }
                return value;
            }

            // WBITS: 1, 4 or 7 bits
            if (ReadBits(1) == 1)
            {
                if (ReadBits(3) == 0) ReadBits(3);
            }
            // ISLAST must be 0 and MNIBBLES must be 3 (0 nibbles: metadata)
            if (ReadBits(1) != 0) return false;
            if (ReadBits(2) != 3) return false;
            if (ReadBits(1) != 0) return false; // reserved
            int skipBytes = ReadBits(2);
            if (skipBytes <= 0) return false;
            int skipLength = 0;
            for (int i = 0; i < skipBytes; i++)
            {
                int b = ReadBits(8);
                if (b < 0) return false;
                skipLength |= b << (8 * i);
            }
            skipLength += 1;
            if (skipLength != expected.Length) return false;
            int start = (bitPos + 7) >> 3;
            if (start + expected.Length > head.Length) return false;
            for (int i = 0; i < expected.Length; i++)
            {
                if (head[start + i] != expected[i]) return false;
            }
            return true;
        }
    }
}
