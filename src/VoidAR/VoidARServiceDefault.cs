/*
 * Implements the tracking service interface by forwarding each core call straight to exported
 * functions of the VoidAR-Plugin native library, and provides do-nothing defaults for the video
 * playback and capture extension, which the Android service overrides. The wrappers drop the bool
 * results of the native target and tracking calls, so callers cannot see from these methods
 * whether adding, finishing or removing targets succeeded. Only OpenCamera and GetTrackingStatus
 * turn native output into a return value; other outputs come back through ref parameters or
 * caller-owned arrays. Init sets up the library first and then applies the extension tracking
 * flag.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
	public class VoidARServiceDefault : IVoidARService
	{
		#region Core part

		/// <summary>
		/// Protected so that subclasses can bind their own imports to the same native library.
		/// </summary>
		protected const string LibName = "VoidAR-Plugin";

		[DllImport (LibName)]
		private static extern bool _addBinaryTarget (string path, byte[] data, int size);

		[DllImport (LibName)]
		private static extern bool _addTarget (string path, byte[] data, int width, int height);

		[DllImport (LibName)]
		private static extern void _closeCamera ();
		
		[DllImport (LibName)]
		private static extern bool _finishAddTarget ();

		[DllImport (LibName)]
		private static extern bool _useExtensionTracking (bool use);

		[DllImport (LibName)]
		private static extern void _getFOV (int width, int height, ref float fovx, ref float scalex, ref float scaley);

		/// <summary>
		/// The arrays are allocated by the caller and filled in place by native code; a double
		/// buffer in blocks of 16 values is the layout that VoidARUtility.GetMatrix reads.
		/// </summary>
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

		/// <summary>
		/// The native bool result is discarded, so a target that fails to load goes unreported
		/// here.
		/// </summary>
		public void AddImageBinaryTarget (string path, byte[] data, int size)
		{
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
			// The native bool result is discarded.
			_useExtensionTracking (enabled);
		}

		public void FinishAddImageTargets ()
		{
			// The native bool result is discarded, so a failed finish goes unreported.
			_finishAddTarget ();
		}

		/// <summary>
		/// The field of view and the two scale factors come back through the three ref parameters.
		/// </summary>
		public void GetFOV (int width, int height, ref float fovx, ref float scalex, ref float scaley)
		{
			_getFOV (width, height, ref fovx, ref scalex, ref scaley);
		}

		/// <summary>
		/// The array arguments must be sized by the caller before the call; the frame size, flip
		/// flag and main marker are written back through the refs.
		/// </summary>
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

		public void Init (int markerType, bool enableExtensionTracking, int trackMax)
		{
			// Gives the same result as initialising the library and then calling
			// EnabledExtensionTracking.
			_initLibrary (markerType, trackMax);
			_useExtensionTracking (enableExtensionTracking);
		}

		/// <summary>
		/// The native import names the two texture ids Y and CbCr; both ids and the frame size are
		/// written back through the refs.
		/// </summary>
		public void InitBGTexture (ref int textureId1, ref int textureId2, ref int width, ref int height)
		{
			_initBGTexture (ref textureId1, ref textureId2, ref width, ref height);
		}

		public void Match ()
		{
			_match ();
		}

		/// <summary>
		/// Only cameraIndex reaches native code, so the width, height and focus mode are ignored;
		/// the camera counts as opened only when native code writes 1, and any other value,
		/// including an untouched 0, returns false.
		/// </summary>
		public bool OpenCamera (int cameraIndex, int cameraWidth, int camerHeight, int focusMode)
		{
			var result = 0;
			_openCamera (cameraIndex, ref result);
			return result == 1;
		}

		public void RemoveImageTarget (string targetName)
		{
			// The native bool result is discarded.
			_removeImageTarget (targetName);
		}

		public void Reset ()
		{
			_reset ();
		}

		/// <summary>
		/// errorCode is written by native code, and the caller inspects it after the call.
		/// </summary>
		public void ResetMarkerless (ref int errorCode)
		{
			_resetMarkerless (ref errorCode);
		}

		public void SaveImageTargetDescriptor (string path)
		{
			_saveImageTargetDescriptor (path);
		}

		/// <summary>
		/// The cloud switch is passed to native code as an int, not a bool.
		/// </summary>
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
			// As with ResetMarkerless, the error code comes back through the ref.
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

		#region Extension part

		/// <summary>
		/// play a local video file or url network video
		/// </summary>
		/// <param name="url"></param>
		public virtual void SetVideoPlayURL (string url)
		{}

		/// <summary>
		/// return videoplay url
		/// </summary>
		/// <returns>The video play URL.</returns>
		public virtual string GetVideoPlayURL ()
		{return string.Empty;}

		/// <summary>
		/// return the native video play status code
		/// </summary>
		/// <returns>The video play status.</returns>
		public virtual int GetVideoPlayStatus ()
		{return 0;}

		/// <summary>
		/// return video height
		/// </summary>
		/// <returns>The video height.</returns>
		public virtual int GetVideoHeight ()
		{return 0;}

		/// <summary>
		/// return video width
		/// </summary>
		/// <returns>The video width.</returns>
		public virtual int GetVideoWidth ()
		{return 0;}

		/// <summary>
		/// Returns Unity's built-in white texture instead of creating one, so callers on platforms
		/// without playback still get a texture they can draw.
		/// </summary>
		public virtual Texture2D VideoPlayInit ()
		{
			return Texture2D.whiteTexture;
		}

		public virtual void VideoPlaySeekTo (float position)
		{
		}

		public virtual bool UpdateVideoTexture (int nativeTextureId)
		{
			// Reports that no frame was written, because there is no native player in this
			// default.
			return false;
		}

		public virtual void VideoPause ()
		{
		}

		public virtual void VideoPlay ()
		{
		}

		public virtual void VideoPlayerExit ()
		{}

		/// <summary>
		/// set app key
		/// </summary>
		public virtual void SetAppKey (string appKey, ref int result)
		{}
		
		/// <summary>
		/// The capture defaults below do nothing, so capture calls on platforms that do not
		/// override them are silently ignored.
		/// </summary>
		public virtual void VideoCaptureFrame (int textureId)
		{
		}
		
		public virtual void VideoCaptureInit ()
		{
		}
		
		public virtual void StartVideoCapturing (MediaPath path, string videoFileName, int frameWidth, int frameHeight, int frameRate, int textureId)
		{
		}
		
		public virtual void StopVideoCapturing ()
		{
		}

		#endregion
	}
}
