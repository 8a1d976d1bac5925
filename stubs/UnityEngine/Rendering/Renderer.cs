// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer and LineRenderer: they keep their materials, sprite,
// colors and points; nothing is drawn. Renderer.material gives the renderer its own copy of the shared material.
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        private Material[] _shared;
        private int _ownCopiesFor; // instance id of the renderer whose own copies _shared holds (0: shared as assigned)

        public bool enabled { get; set; } = true;
        /// <summary>No renderer: an enabled renderer on an active object counts as seen.</summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>A unit box scaled and placed by the transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        /// <summary>A renderer from a blank prefab has one default material, as the engine's assets have.</summary>
        public Material[] sharedMaterials
        {
            get { if (_shared == null) _shared = new[] { new Material() }; return (Material[])_shared.Clone(); }
            set { _shared = value == null ? new Material[0] : (Material[])value.Clone(); _ownCopiesFor = 0; }
        }
        public Material sharedMaterial
        {
            get { var m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
            set { var m = sharedMaterials; if (m.Length == 0) m = new Material[1]; m[0] = value; sharedMaterials = m; }
        }

        public Material[] materials
        {
            get
            {
                var m = sharedMaterials;
                if (_ownCopiesFor != GetInstanceID())
                {
                    for (int i = 0; i < m.Length; i++)
                        if (m[i] != null) m[i] = new Material(m[i]) { name = m[i].name + " (Instance)" };
                    _shared = m;
                    _ownCopiesFor = GetInstanceID();
                }
                return (Material[])_shared.Clone();
            }
            set { sharedMaterials = value; _ownCopiesFor = GetInstanceID(); }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; _ownCopiesFor = GetInstanceID(); }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _points = new Vector3[0];
        private int _pointsFor; // instance id owning _points (a cloned renderer copies them on its first change)

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return _points.Length; }
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(_points, p, Math.Min(p.Length, _points.Length)); _points = p; _pointsFor = GetInstanceID(); }
        }
        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _points.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            if (_pointsFor != GetInstanceID()) { _points = (Vector3[])_points.Clone(); _pointsFor = GetInstanceID(); }
            _points[index] = position;
        }
        public Vector3 GetPosition(int index) { return _points[index]; }
        public void SetPositions(Vector3[] positions)
        {
            _points = new Vector3[_points.Length];
            Array.Copy(positions, _points, Math.Min(positions.Length, _points.Length));
            _pointsFor = GetInstanceID();
        }
    }
}
