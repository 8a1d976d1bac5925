/*
 * Declares the calls of an AR engine: camera control, image target registration, frame matching
 * and tracking status, video playback into a texture, and video capture.
 */
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
    public interface IVoidARService
    {
        void AddImageBinaryTarget(string path, byte[] data, int size);
        void AddImageTarget(string path, byte[] data, int width, int height);
        void CloseCamera();
        void EnabledExtensionTracking(bool enabled);
        void FinishAddImageTargets();
        /// <summary>
        /// Results come back through the ref arguments fovx, scalex and scaley, so callers read
        /// them after the call.
        /// </summary>
        void GetFOV(int width, int height, ref float fovx, ref float scalex, ref float scaley);
        /// <summary>
        /// Scalar results return through the ref arguments; matrix, markers and scores are not ref,
        /// so any output must go into arrays the caller allocates beforehand.
        /// </summary>
        void GetMatchResult(System.IntPtr frame, ref int width, ref int height, ref int flip, double[] matrix, byte[] markers, ref int mainMarker, int[] scores);
        int GetTrackingStatus();
        int GetVideoWidth();
        int GetVideoHeight();
        int GetVideoPlayStatus();
        string GetVideoPlayURL();
        void SetVideoPlayURL(string url);
        Texture2D VideoPlayInit();
        void VideoPlaySeekTo(float position);
        bool UpdateVideoTexture(int nativeTextureId);
        void VideoCaptureFrame(int textureId);
        void VideoCaptureInit();
        void VideoPause();
        void VideoPlay();
        void VideoPlayerExit();
        void Init(int markerType, bool enableExtensionTracking, int trackMax);
        /// <summary>
        /// Both texture ids and the size are returned through ref arguments.
        /// </summary>
        void InitBGTexture(ref int textureId1, ref int textureId2, ref int width, ref int height);
        void Match();

        bool OpenCamera(int cameraIndex, int cameraWidth, int camerHeight, int focusMode);
        void RemoveImageTarget(string targetName);
        void Reset();
        /// <summary>
        /// errorCode is ref, so a status can be written back to the caller.
        /// </summary>
        void ResetMarkerless(ref int errorCode);
        void SaveImageTargetDescriptor(string path);
        void SetUser(string accessKey, string secretKey, int useCloud);

        void SetAppKey(string appKey, ref int result);
        void StartCapture();
        void StartMarkerlessTracking(ref int errorCode);
        void StartVideoCapturing(MediaPath path, string videoFileName, int frameWidth, int frameHeight, int frameRate, int textureId);
        void StopCapture();
        void StopVideoCapturing();
        void UnloadResource();


    }
}
