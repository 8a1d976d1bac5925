/*
 * Plays a looping URL video on this object's renderer through a material override and tells the
 * shader how to scale the frame. Zenject calls Constrcut once to set up the player and hide the
 * renderer. The renderer appears only when the video is both prepared and active, whichever
 * happens last. Tracking state is stored separately and plays no part in playback.
 */
using UnityEngine;
using Zenject;
using UnityEngine.Video;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidARVideoPlayer : VoidAREventDispatcher, IVoidARTracking
    {
        public class Factory : Factory<VoidARVideoPlayer> { }

        /// <summary>
        /// Sent to the shader as the integers 0 to 3 through _FillMode, so reordering the values
        /// changes what the shader receives.
        /// </summary>
        public enum ScaleMode
        {
            Fill,
            Fit,
            FitWidth,
            FitHeight
        }

        private const string FillModeKey = "_FillMode";
        private const string ScaleXKey = "_ScaleX";
        private const string ScaleYKey = "_ScaleY";
        public ScaleMode VideoScaleMode;
        
        private bool _isActive;
        private VideoPlayer _editorPlayer;
        /// <summary>
        /// Stays -1 until UpdateTracking is called, and any value passed in is stored unchanged.
        /// </summary>
        private int _stateCode = -1;

        public bool GetActive()
        {
            return _isActive;
        }

        public int GetTrackingState()
        {
            return _stateCode;
        }

        /// <summary>
        /// If activated before preparation finishes, the renderer stays hidden until OnPlayerReady
        /// shows it. Deactivating always pauses the video and hides the renderer.
        /// </summary>
        public void SetActive(bool value)
        {
            _isActive = value;
            if (value)
            {
                VideoPlay();
                GetComponent<Renderer>().enabled = IsPrepared();
            }
            else
            {
                VideoPause();
                GetComponent<Renderer>().enabled = false;
            }
        }

        public void UpdateTracking(int stateCode)
        {
            _stateCode = stateCode;
        }

        /// <summary>
        /// Zenject calls this after injection. The VideoPlayer must be on the same GameObject.
        /// </summary>
        [Inject]
        void Constrcut()
        {
            _editorPlayer = GetComponent<VideoPlayer>();
            VideoPlayerInit();
            GetComponent<Renderer>().enabled = false;
        }

        void Update()
        {
        }

        /// <summary>
        /// Runs on prepareCompleted, when the video size is known, so the shader scales are
        /// computed here.
        /// </summary>
        protected void OnPlayerReady(VideoPlayer player)
        {
            UpdateShaderProperties();
            if (_isActive)
            {
                GetComponent<Renderer>().enabled = true;
            }
        }

        public void SetVideoUrl(string url)
        {
            _editorPlayer.url = url;
        }

        /// <summary>
        /// Writes to sharedMaterial, so every renderer using that material gets these values. Fill
        /// sets only the mode and leaves _ScaleX and _ScaleY as they were.
        /// </summary>
        protected void UpdateShaderProperties()
        {
            int videoWidth = GetVideoWidth();
            int videoHeight = GetVideoHeight();
            float scaleX = gameObject.transform.localScale.x;
            float scaleZ = gameObject.transform.localScale.z;

            Material material = gameObject.GetComponent<Renderer>().sharedMaterial;
            material.SetInt(FillModeKey, (int)VideoScaleMode);
            switch (VideoScaleMode)
            {
                case ScaleMode.Fill:
                    break;
                // Take a 1920x1080 video on an object scaled x=2, z=1. Then scaleXFit = 1920 /
                // (1080*2/1) ≈ 0.889, so X shrinks to 0.889 and Y stays 1. A ratio of 1 or more
                // shrinks Y instead.
                case ScaleMode.Fit:
                    float scaleXFit = videoWidth / ((videoHeight * scaleX) / scaleZ);
                    float scaleYFit = videoHeight / ((videoWidth * scaleZ) / scaleX);
                    if (scaleXFit < 1.0f)
                    {
                        material.SetFloat(ScaleXKey, scaleXFit);
                        material.SetFloat(ScaleYKey, 1.0f);
                    }
                    else
                    {
                        material.SetFloat(ScaleXKey, 1.0f);
                        material.SetFloat(ScaleYKey, scaleYFit);
                    }
                    break;
                // Keeps full width and scales Y by (height/width) times (x/z). FitHeight mirrors
                // this for X.
                case ScaleMode.FitWidth:
                    float scaleYWidth = videoHeight / ((videoWidth * scaleZ) / scaleX);
                    material.SetFloat(ScaleXKey, 1.0f);
                    material.SetFloat(ScaleYKey, scaleYWidth);
                    break;
                case ScaleMode.FitHeight:
                    float scaleXHeight = videoWidth / ((videoHeight * scaleX) / scaleZ);
                    material.SetFloat(ScaleXKey, scaleXHeight);
                    material.SetFloat(ScaleYKey, 1.0f);
                    break;
            }

        }

        protected int GetVideoWidth()
        {
            return _editorPlayer.texture.width;
        }

        protected int GetVideoHeight()
        {
            return _editorPlayer.texture.height;
        }

        protected void VideoPlay()
        {
            _editorPlayer.Play();
        }

        protected void VideoPause()
        {
            _editorPlayer.Pause();
        }

        protected bool IsPrepared()
        {
            return _editorPlayer.isPrepared;
        }

        protected Texture GetTexture()
        {
            return _editorPlayer.texture;
        }

        /// <summary>
        /// The source is a URL, supplied through SetVideoUrl, and playback waits for an explicit
        /// Play.
        /// </summary>
        protected void VideoPlayerInit()
        {
            _editorPlayer.source = VideoSource.Url;
            _editorPlayer.playOnAwake = false;
            _editorPlayer.renderMode = VideoRenderMode.MaterialOverride;
            _editorPlayer.waitForFirstFrame = true;
            _editorPlayer.isLooping = true;
            _editorPlayer.prepareCompleted += OnPlayerReady;
        }
    }
}
