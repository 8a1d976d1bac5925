// Stand-in for Unity's LayerMask: a bit mask of layers, with the layer name table. The project's own layers live in
// its TagManager asset, which is not written here, so a new name gets the next free user layer (8..31) when first asked.

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];
        static LayerMask()
        {
            _names[0] = "Default"; _names[1] = "TransparentFX"; _names[2] = "Ignore Raycast"; _names[4] = "Water"; _names[5] = "UI";
        }

        private int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? _names[layer] ?? string.Empty : string.Empty; }

        /// <summary>The layer's number; an unknown name is given the next free user layer, or -1 when all are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (_names)
            {
                int i = System.Array.IndexOf(_names, layerName);
                if (i >= 0) return i;
                for (i = 8; i < 32; i++) if (_names[i] == null) { _names[i] = layerName; return i; }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
