// Stand-in for the Unity engine: UnityEngine.WWW (local files only, read at once; sizes from a PNG header).
using System.IO;

namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
        }

        public byte[] bytes { get; }

        /// <summary>A new texture each time; its size is read from the PNG header, else 0 x 0.</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G';
                return png ? new Texture2D(ReadInt(16), ReadInt(20)) : new Texture2D(0, 0);
            }
        }

        public void Dispose()
        {
        }

        private int ReadInt(int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
