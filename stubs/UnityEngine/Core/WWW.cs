// Stand-in for Unity's WWW: file:// URLs read the local file (text, bytes, texture); any other URL ends with an error (no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly int _frame;
        private byte[] _bytes;
        private string _error;
        private bool _read;

        public WWW(string url) { this.url = url; _frame = Time.frameCount; }
        /// <summary>
        /// The form here and the postData in the next constructor are ignored, so the request
        /// behaves like a plain GET. Unity sends them as a POST.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url) { }
        public WWW(string url, byte[] postData) : this(url) { }

        public string url { get; private set; }
        public bool isDone { get { return Time.frameCount > _frame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : 0f; } }

        private void Read()
        {
            if (_read) return;
            _read = true;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
                else _error = "Couldn't open file " + path;
            }
            else _error = "Cannot connect to destination host";
        }
        public string error { get { Read(); return _error; } }
        public byte[] bytes { get { Read(); return _bytes ?? new byte[0]; } }
        public string text { get { Read(); return _bytes == null ? string.Empty : Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); if (bytes.Length > 0) t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (bytes.Length > 0) tex.LoadImage(bytes); }
        public AudioClip GetAudioClip() { return GetAudioClip(false); }
        public AudioClip GetAudioClip(bool threeD) { return Placeholder.CreateAsset(typeof(AudioClip), Path.GetFileName(url ?? "")) as AudioClip; }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
        public AssetBundle assetBundle { get { return url != null && url.StartsWith("file://") ? AssetBundle.LoadFromFile(Uri.UnescapeDataString(url.Substring(7))) : null; } }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
        public void Dispose() { }
    }

    public class WWWForm
    {
        public void AddField(string fieldName, string value) { }
        public void AddField(string fieldName, int i) { }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { }
    }
}
