// Stand-in for Unity's Material and Shader: a material keeps its shader and its named colors, floats, vectors and
// textures; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private int _renderQueue = -1;

        internal Material() { name = "Default-Material"; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _renderQueue = source._renderQueue;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Shader shader { get; set; }
        /// <summary>-1 means the shader's queue (Geometry, 2000).</summary>
        public int renderQueue { get { return _renderQueue < 0 ? 2000 : _renderQueue; } set { _renderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>No shader source to read: a property is known once it has been set.</summary>
        public bool HasProperty(string name)
        {
            return _colors.ContainsKey(name) || _floats.ContainsKey(name) || _vectors.ContainsKey(name) || _textures.ContainsKey(name);
        }

        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { Color c; return _colors.TryGetValue(name, out c) ? c : (name == "_Color" ? Color.white : Color.clear); }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { float f; return _floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { _vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return _vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return _textures.TryGetValue(name, out t) ? t : null; }
    }

    public partial class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();
        internal Shader() { }

        /// <summary>No shader list to look in: every name gives a shader of that name.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_found.TryGetValue(name, out s)) _found[name] = s = new Shader { name = name };
            return s;
        }
        /// <summary>
        /// Always true here, so no effect is ever turned off for lack of support; in Unity the
        /// result depends on whether the shader can run on the current graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
    }
}
