/*
 * Implements the service interface for iOS against native functions linked into the app binary,
 * rather than extending the default class. The core region mirrors the default service call for
 * call. In the extension region, every playback call, including the status and size getters, goes
 * through getVideoPlayer, which creates the native player on first use; even a width query can
 * therefore create a player. VideoPlayerExit releases the player and clears the pointer and the
 * cached URL, so the next playback call starts a fresh player. Capture is started with the file
 * name, frame settings and texture id in a single call, and VideoCaptureInit has nothing to do.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
	public class VoidARServiceIOS : IVoidARService
	{
		/// <summary>
		/// "__Internal" resolves these functions from code statically linked into the app itself,
		/// as Unity requires on iOS, instead of from a separate library file.
		/// </summary>
		private const string LibName = "__Internal";
		#region core part

		[DllImport (LibName)]
		private static extern bool _addBinaryTarget (string path, byte[] data, int size);

		[DllImport (LibName)]
		private static extern bool _addTarget (string path, byte[] data, int width, int height);

		[DllImport (LibName)]
		private static extern void _closeCamera ();
		
		[DllImport (LibName)]
		private static extern bool _finishAddTarget ();

		[DllImport (LibName)]
		private static extern void _getFOV (int width, int height, ref float fovx, ref float scalex, ref float scaley);

		[DllImport (LibName)]
		private static extern void _getMatchResult (System.IntPtr frame, ref int width, ref int height, ref int flip, double[] matrix, byte[] markers, ref int mainMarker, int[] scores);

		[DllImport (LibName)]
		private static extern void _getTrackStatus (int[] status);
		
		[DllImport (LibName)]
		private static extern void _initBGTexture (ref int textureY, ref int textureCbCr, ref int width, ref int height);
		
		[DllImport (LibName)]
		private static extern void _initLibrary (int type, int trackmax);
		
		[DllImport (LibName)]
		private static extern void _match ();
		
		[DllImport (LibName)]
		private static extern void _openCamera (int cameraIndex, ref int opened);
		
		[DllImport (LibName)]
		private static extern bool _removeImageTarget (string targetName);
		
		[DllImport (LibName)]
		private static extern void _reset ();
		
		[DllImport (LibName)]
		private static extern void _resetMarkerless (ref int errorCode);
		
		[DllImport (LibName)]
		private static extern void _saveImageTargetDescriptor (string path);
		
		[DllImport (LibName)]
		private static extern void _setUser (string accessKey, string secretKey, int useCloud);
		
		[DllImport (LibName)]
		private static extern void _startCapture ();
		
		[DllImport (LibName)]
		private static extern void _startMarkerlessTracking (ref int errorCode);
		
		[DllImport (LibName)]
		private static extern void _stopCapture ();
		
		[DllImport (LibName)]
		private static extern void _unloadResource ();
		
		[DllImport (LibName)]
		private static extern bool _useExtensionTracking (bool use);

		public void AddImageBinaryTarget (string path, byte[] data, int size)
		{
			// The native bool result is discarded, as are those of the finish, remove and
			// extension tracking calls below.
			_addBinaryTarget (path, data, size);
		}

		public void AddImageTarget (string path, byte[] data, int width, int height)
		{
			_addTarget (path, data, width, height);
		}

		public void CloseCamera ()
		{
			_closeCamera ();
		}

		public void EnabledExtensionTracking (bool enabled)
		{
			_useExtensionTracking (enabled);
		}

		public void FinishAddImageTargets ()
		{
			_finishAddTarget ();
		}

		public void GetFOV (int width, int height, ref float fovx, ref float scalex, ref float scaley)
		{
			_getFOV (width, height, ref fovx, ref scalex, ref scaley);
		}

		public void GetMatchResult (System.IntPtr frame, ref int width, ref int height, ref int flip, double[] matrix, byte[] markers, ref int mainMarker, int[] scores)
		{
			_getMatchResult (frame, ref width, ref height, ref flip, matrix, markers, ref mainMarker, scores);
		}

		public int GetTrackingStatus ()
		{
			// The native function writes into an array, so a one-element buffer is used and only
			// its first element is returned.
			var trackingStates = new int[1];
			_getTrackStatus (trackingStates);
			return trackingStates [0];
		}

		/// <summary>
		/// Library setup comes first, then the extension tracking flag.
		/// </summary>
		public void Init (int markerType, bool enableExtensionTracking, int trackmax)
		{
			_initLibrary (markerType, trackmax);
			_useExtensionTracking (enableExtensionTracking);
		}

		public void InitBGTexture (ref int textureY, ref int textureCbCr, ref int width, ref int height)
		{
			_initBGTexture (ref textureY, ref textureCbCr, ref width, ref height);
		}
		
		public void Match ()
		{
			_match ();
		}

		/// <summary>
		/// The width, height and focus mode are ignored; only a native result of exactly 1 counts
		/// as opened.
		/// </summary>
		public bool OpenCamera (int cameraIndex, int cameraWidth, int cameraHeight, int focusMode)
		{
			var result = 0;
			_openCamera (cameraIndex, ref result);
			return result == 1;
		}

		public void RemoveImageTarget (string targetName)
		{
			_removeImageTarget (targetName);
		}

		public void Reset ()
		{
			_reset ();
		}

		public void ResetMarkerless (ref int errorCode)
		{
			_resetMarkerless (ref errorCode);
		}

		public void SaveImageTargetDescriptor (string path)
		{
			_saveImageTargetDescriptor (path);
		}

		public void SetUser (string accessKey, string secretKey, int useCloud)
		{
			_setUser (accessKey, secretKey, useCloud);
		}

		public void StartCapture ()
		{
			_startCapture ();
		}

		public void StartMarkerlessTracking (ref int errorCode)
		{
			_startMarkerlessTracking (ref errorCode);
		}

		public void StopCapture ()
		{
			_stopCapture ();
		}

		public void UnloadResource ()
		{
			_unloadResource ();
		}

		#endregion

		#region extension part

		/// <summary>
		/// Set by SetVideoPlayURL and cleared by VideoPlayerExit, but only when a player existed at
		/// exit time.
		/// </summary>
		private string _lastVideoPlayURL;
		
		[DllImport (LibName)]
		private static extern void setVideoURL (System.IntPtr videoPlayerPtr, string videoURL);
		
		[DllImport (LibName)]
		private static extern void _setAPPKey (string appkey, ref int result);

		public void SetVideoPlayURL (string url)
		{
			_lastVideoPlayURL = url;
			// The URL is cached before the native call, and getVideoPlayer creates a player here
			// if none exists yet.
			setVideoURL (getVideoPlayer(), url);
		}
		
		[DllImport (LibName)]
        private static extern void captureFrame ();
		
		[DllImport (LibName)]
        private static extern int updateVideoTexture (System.IntPtr videoPlayerPtr, int textureID);
		
		[DllImport (LibName)]
        private static extern void pauseVideo (System.IntPtr videoPlayerPtr);
		
		[DllImport (LibName)]
        private static extern void play (System.IntPtr videoPlayerPtr);

		/// <summary>
		/// Zero means there is no live native player; getVideoPlayer sets this field and
		/// VideoPlayerExit resets it.
		/// </summary>
		private System.IntPtr _videoPlayerPtr = System.IntPtr.Zero;

		[DllImport (LibName)]
        private static extern void onExit (System.IntPtr videoPlayerPtr);

		/// <summary>
		/// dispose video resource
		/// </summary>
		public void VideoPlayerExit ()
		{
			// When there is no player, exit does nothing; calling getVideoPlayer unguarded would
			// create a player only to destroy it.
			if (_videoPlayerPtr != System.IntPtr.Zero) {
				// The pointer is already non-zero here, so getVideoPlayer returns the existing
				// player and does not create a new one.
				onExit (getVideoPlayer ());
				// Resetting the pointer makes the next playback call create a new player instead
				// of reusing the released one.
				_videoPlayerPtr = System.IntPtr.Zero;
				this._lastVideoPlayURL = null;
			}
		}

		[DllImport (LibName)]
        private static extern int seekTo (System.IntPtr videoPlayerPtr, float position);

		[DllImport (LibName)]
        private static extern System.IntPtr initVideoPlayer ();

		[DllImport (LibName)]
        private static extern int getState (System.IntPtr videoPlayerPtr);

		[DllImport (LibName)]
        private static extern int getHeight (System.IntPtr videoPlayerPtr);

		[DllImport (LibName)]
        private static extern int getWidth (System.IntPtr videoPlayerPtr);

		private Texture2D _videoPlayShareTexture;

		public Texture2D VideoPlayInit ()
		{
			if (_videoPlayShareTexture == null) {
				// Created at zero size and reused after that, the same as on Android.
				_videoPlayShareTexture = new Texture2D (0, 0, TextureFormat.RGBA32, false);
				_videoPlayShareTexture.filterMode = FilterMode.Bilinear;
				_videoPlayShareTexture.wrapMode = TextureWrapMode.Clamp;
			}
			return _videoPlayShareTexture;
		}

		/// <summary>
		/// The seek position goes to the native player, which is created first if it does not
		/// exist; the native int result is discarded.
		/// </summary>
		public void VideoPlaySeekTo (float position)
		{
			seekTo (getVideoPlayer (), position);
		}

		/// <summary>
		/// should call by render thread
		/// </summary>
		public bool UpdateVideoTexture (int nativeTextureID)
		{
			// The native int is turned into a bool, so any non-zero value counts as an updated
			// texture.
			return updateVideoTexture (getVideoPlayer (), nativeTextureID) != 0;
		}

		public void VideoPause ()
		{
			// Pausing or playing before any URL is set still creates a player through
			// getVideoPlayer.
			pauseVideo (getVideoPlayer ());
		}

		public void VideoPlay ()
		{
			play (getVideoPlayer ());
		}

		public int GetVideoHeight ()
		{
			// Read from the native player on each call; it may create a player with no URL set,
			// and the same holds for width and status.
			return getHeight (getVideoPlayer ());
		}

		private System.IntPtr getVideoPlayer ()
		{
			// If initVideoPlayer returns zero, the pointer stays zero and the next call tries to
			// create a player again.
			if (_videoPlayerPtr == System.IntPtr.Zero) {
				_videoPlayerPtr = initVideoPlayer ();
			}
			return _videoPlayerPtr;
		}

		public int GetVideoPlayStatus ()
		{
			return getState (getVideoPlayer ());
		}

		public string GetVideoPlayURL ()
		{
			// Null before any URL has been set and after an exit that released a player.
			return _lastVideoPlayURL;
		}

		public int GetVideoWidth ()
		{
			return getWidth (getVideoPlayer ());
		}

		[DllImport (LibName)]
		private static extern void startCapturing (string videoName, int frameWidth, int frameHeight, int frameRate, int glTextureID);

		/// <summary>
		/// Only ever called with an action of 0 in this class; its int result is discarded.
		/// </summary>
		[DllImport (LibName)]
		private static extern int stopCapturing (int action);

		public void SetAppKey (string appKey, ref int result)
		{
			_setAPPKey (appKey, ref result);
		}
		
		public void VideoCaptureFrame (int textureID)
		{
			// The texture id argument is not used, because native captureFrame takes no
			// parameters.
			captureFrame();
		}
		
		/// <summary>
		/// Nothing needs preparing, because StartVideoCapturing passes every capture setting to
		/// native code at once.
		/// </summary>
		public void VideoCaptureInit ()
		{
		}
		
		/// <summary>
		/// Only the file name goes to native code, without any directory prefix; the path is not used,
		/// unlike the Android version.
		/// </summary>
		public void StartVideoCapturing (MediaPath path, string videoFileName, int frameWidth, int frameHeight, int frameRate, int textureId)
		{
			// Unlike Android, where capture is initialised and started in two native calls, frame
			// size, rate and texture id go in the same call that starts capture.
			startCapturing (videoFileName, frameWidth, frameHeight, frameRate, textureId);
		}

		public void StopVideoCapturing ()
		{
			stopCapturing (0);
		}

		#endregion
	}
}
