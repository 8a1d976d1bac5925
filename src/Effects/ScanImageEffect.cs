/*
 * Full-screen image effect that sweeps a horizontal band back and forth along the vertical axis.
 * On each rendered frame it advances the band offset and a wrapping time value. It then passes
 * these, together with the colour amplifiers, the threshold and the screen size, to ScanMaterial
 * and blits the camera image through it. Without a material the image is copied through unchanged,
 * and on hardware without image-effect support the component disables itself at Start.
 */
using RENNOTIA.Town.Common;
using UnityEngine;

namespace RENNOTIA.Town.Effects
{
    public class ScanImageEffect : MonoBehaviour
    {
        public Material ScanMaterial;
        /// <summary>
        /// Time sent to the shader as _TimeX; it wraps to 0 once it exceeds 100.
        /// </summary>
        private float TimeX = 1.0f;
        [Range(0, 10)] public float RedAmplifier = 0f;
        [Range(0, 10)] public float GreenAmplifier = 2f;
        [Range(0, 10)] public float BlueAmplifier = 0f;
        [Range(0, 1)] public float Speed = 0.2f;
        [Range(0, 1)] public float Width = 0.2f;
        /// <summary>
        /// The lower edge of the band in normalised screen height; the upper edge is _offset +
        /// Width.
        /// </summary>
        private float _offset = 0f;
        [Range(0, 1)] public float Threshold = 0.2f;
        /// <summary>
        /// Either +1 or -1, setting the sweep direction.
        /// </summary>
        private float _factor = 1f;

        // Use this for initialization
        private void Start()
        {
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
                Debug.Log("No supportsImageEffects");
                return;
            }
        }

        private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (ScanMaterial != null)
            {
                TimeX += Time.deltaTime;
                if (TimeX > 100) TimeX = 0;
                _offset += Time.deltaTime * Speed * _factor;
                // Bounces the band. With Width 0.2, the offset turns back once it passes 0.8 and
                // turns forward again once it drops below 0, so it can overshoot either end by at
                // most one frame's step of deltaTime × Speed.
                if (_offset > (1 - Width))
                {
                    _factor = -1f;
                }

                if (_offset < 0f)
                {
                    _factor = 1f;
                }

                ScanMaterial.SetVector("_Rect", new Vector4(0, _offset, 1, _offset + Width));
                ScanMaterial.SetFloat("_TimeX", TimeX);
                ScanMaterial.SetFloat("_RedAmplifier", RedAmplifier);
                ScanMaterial.SetFloat("_GreenAmplifier", GreenAmplifier);
                ScanMaterial.SetFloat("_BlueAmplifier", BlueAmplifier);
                ScanMaterial.SetVector("_ScreenResolution",
                    new Vector2(Screen.width, Screen.height));
                ScanMaterial.SetFloat("_Threshold", Threshold);
                Graphics.Blit(sourceTexture, destTexture, ScanMaterial);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }
    }
}
