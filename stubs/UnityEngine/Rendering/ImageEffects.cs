// Stand-in for the legacy Standard Assets image-effect bases (global namespace): the effect makes its material from
// its shader as the asset does; no renderer, so the distortion copies nothing.
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material m_Material;

    /// <summary>An effect without a shader turns itself off.</summary>
    protected virtual void Start()
    {
        if (!shader || !shader.isSupported) enabled = false;
    }

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material) DestroyImmediate(m_Material);
    }
}

public class ImageEffects
{
    /// <summary>No renderer: nothing is drawn into destination.</summary>
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
    }
}
