/*
 * Camera image effect that blends the rendered frame with NextTexture by Progress; it switches
 * itself off where image effects are unsupported.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.GameShootSun
{
    public class TransportTransition : MonoBehaviour
    {
        [Range(0f, 1f)]
        public float Progress;
        public Material TransitionMaterial;
        public Texture NextTexture;

        // Use this for initialization
        void Start()
        {
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
            }
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            TransitionMaterial.SetTexture("_PrevTex", source);
            TransitionMaterial.SetFloat("_Progress", Progress);
            // The camera's own frame reaches the shader only as _PrevTex; NextTexture is the blit
            // source.
            Graphics.Blit(NextTexture, destination, TransitionMaterial);
        }
    }
}
