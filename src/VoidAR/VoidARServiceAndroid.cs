/*
 * Extends the default service so that, on Android, the video playback and video capture extension
 * methods go to the native plugin, while the core tracking calls are inherited unchanged. The
 * constructor registers a callback object with a Java helper class before any other call can be
 * made on the instance. Most playback state lives on the native side; this class keeps only the
 * last URL and one shared texture. Capture depends on call order: VideoCaptureInit fills the
 * directory prefix that StartVideoCapturing later puts in front of the file name, so starting
 * first leaves the prefix empty.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
	public class VoidARServiceAndroid : VoidARServiceDefault
	{
		/// <summary>
		/// when play local video, it indicate the video file save path
		/// </summary>
		private string _videoFileSavePath = string.Empty;

		/// <summary>
		/// last set video play url
		/// </summary>
		private string _lastVideoPlayURL;

		/// <summary>
		/// Created on the first VideoPlayInit call and reused after that, so every later init call
		/// returns the same texture object.
		/// </summary>
		private Texture2D _videoPlayShareTexture;

		/// <summary>
		/// Constructor
		/// <para>set voidar android callback</para>
		/// </summary>
		public VoidARServiceAndroid ()
		{
			// The Java object is created only so its class's static setCallBack can be reached,
			// and it is disposed right away to release the Java-side reference.
			AndroidJavaObject javaClass = new AndroidJavaObject ("cn.voidar.engine.UnityActivityHelper");
			javaClass.CallStatic ("setCallBack", new VoidARCallbackAndroid ());
			javaClass.Dispose ();
		}

		public override int GetVideoWidth ()
		{
			// Width and height are read from native code on every call and are never cached here.
			return _videoGetVideoWidth();
		}

		public override string GetVideoPlayURL ()
		{
			return this._lastVideoPlayURL;
		}

		public override int GetVideoPlayStatus ()
		{
			return _videoGetStatus();
		}

		public override int GetVideoHeight ()
		{
			return _videoGetVideoHeight();
		}

		public override void SetVideoPlayURL (string url)
		{
			// GetVideoPlayURL returns this cached value and does not query native code for it.
			this._lastVideoPlayURL = url;
			_videoSetVideoURL(url);
		}

		public override void StartVideoCapturing (MediaPath path, string videoFileName, int frameWidth, int frameHeight, int frameRate, int textureId)
		{
			// Native capture is initialised before it is started; the path argument is ignored,
			// and the file name is joined to the saved directory by plain concatenation with no
			// separator added.
			_initCapturing(frameWidth, frameHeight, frameRate, textureId);
			_startCapturing(this._videoFileSavePath + videoFileName);
		}

		public override void StopVideoCapturing ()
		{
			_stopCapturing();
		}

		public override void VideoCaptureFrame (int textureId)
		{
			_captureFrame(textureId);
		}

		public override void VideoCaptureInit ()
		{
			using (AndroidJavaObject javaClass = new AndroidJavaObject ("cn.voidar.engine.VideoCapture")) {
				// The directory comes from the Java class's static getDirectoryDCIM and is kept
				// for later StartVideoCapturing calls.
				this._videoFileSavePath = javaClass.CallStatic<string>("getDirectoryDCIM");
			}
		}

		public override void VideoPlayerExit ()
		{
			_videoOnExit();
			// The cached URL is cleared only after the native exit, so GetVideoPlayURL returns
			// null from then on.
			this._lastVideoPlayURL = null;
		}

		public override Texture2D VideoPlayInit ()
		{
			if (this._videoPlayShareTexture == null) {
				// Created at zero size with no mipmaps; its size is not set here.
				this._videoPlayShareTexture = new Texture2D (0, 0, TextureFormat.RGBA32, false);
				this._videoPlayShareTexture.filterMode = FilterMode.Bilinear;
				this._videoPlayShareTexture.wrapMode = TextureWrapMode.Clamp;
			}
			return this._videoPlayShareTexture;
		}

		public override void VideoPlaySeekTo (float position)
		{
			_vedioSeekTo(position);
		}

		public override bool UpdateVideoTexture (int nativeTextureId)
		{
			// The native result is passed back unchanged.
			return _videoUpdateVideoTexture(nativeTextureId);
		}

		public override void VideoPause ()
		{
			_videoPause();
		}

		public override void VideoPlay ()
		{
			_videoPlay();
		}

		#region dynamic link library native method


		/// <summary>
		/// Every import in this region binds by name to the same native plugin library, which has
		/// to ship in the build or the first call fails.
		/// </summary>
		[DllImport ("VoidAR-Plugin")]
		private static extern void _captureFrame (int textureID);

		[DllImport ("VoidAR-Plugin")]
		private static extern void _getDirectoryDCIM (byte[] path, ref int len);

		[DllImport ("VoidAR-Plugin")]
		private static extern void _initCapturing (int width, int height, int rate, int textureId);

		[DllImport ("VoidAR-Plugin")]
		private static extern void _startCapturing (string name);

		[DllImport ("VoidAR-Plugin")]
		private static extern void _stopCapturing ();

		[DllImport ("VoidAR-Plugin")]
		private static extern void _vedioSeekTo (float pos);
		
		[DllImport ("VoidAR-Plugin")]
		private static extern int _videoGetStatus ();

		[DllImport ("VoidAR-Plugin")]
		private static extern int _videoGetVideoHeight ();

		[DllImport ("VoidAR-Plugin")]
		private static extern int _videoGetVideoWidth ();

		[DllImport ("VoidAR-Plugin")]
		private static extern void _videoOnExit ();

		[DllImport ("VoidAR-Plugin")]
		private static extern void _videoPause ();
		
		[DllImport ("VoidAR-Plugin")]
		private static extern void _videoPlay ();

		[DllImport ("VoidAR-Plugin")]
		private static extern void _videoSetVideoURL (string path);

		[DllImport ("VoidAR-Plugin")]
		private static extern bool _videoUpdateVideoTexture (int nativeTextureID);

		[DllImport ("VoidAR-Plugin")]
		private static extern void _setAPPKey (string appkey, ref int result);

		/// <summary>
		/// The native function writes its outcome into result through the ref, and the caller reads
		/// it after the call.
		/// </summary>
		public override void SetAppKey (string appKey, ref int result)
		{
			_setAPPKey (appKey, ref result);
		}

		#endregion
	}
}
