// Stands in for Unity's UnityEngine.WWWForm: form fields and files, encoded as
// application/x-www-form-urlencoded, or as multipart/form-data once a file is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> _parts = new List<(string, byte[], string, string)>();
        private readonly string _boundary = "----UnityForm" + Guid.NewGuid().ToString("N");
        private bool _containsFiles;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e) =>
            _parts.Add((fieldName, e.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"" + e.WebName + "\""));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            _containsFiles = true;
            if (mimeType == null)
            {
                mimeType = contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4E && contents[3] == 0x47
                    ? "image/png" : "application/octet-stream";
            }
            _parts.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = _containsFiles
                ? "multipart/form-data; boundary=\"" + _boundary + "\""
                : "application/x-www-form-urlencoded",
        };

        public byte[] data
        {
            get
            {
                if (!_containsFiles)
                {
                    var pairs = new List<string>();
                    foreach (var part in _parts)
                        pairs.Add(WebUtility.UrlEncode(part.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(part.data)));
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }

                var stream = new MemoryStream();
                void Write(string s)
                {
                    byte[] b = Encoding.UTF8.GetBytes(s);
                    stream.Write(b, 0, b.Length);
                }
                foreach (var part in _parts)
                {
                    Write("--" + _boundary + "\r\n");
                    Write("Content-Type: " + part.mimeType + "\r\n");
                    Write("Content-disposition: form-data; name=\"" + part.name + "\"");
                    if (part.fileName != null) Write("; filename=\"" + part.fileName + "\"");
                    Write("\r\n\r\n");
                    stream.Write(part.data, 0, part.data.Length);
                    Write("\r\n");
                }
                Write("--" + _boundary + "--\r\n");
                return stream.ToArray();
            }
        }
    }
}
