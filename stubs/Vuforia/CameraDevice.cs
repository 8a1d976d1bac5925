// Stand-in for Vuforia's CameraDevice, the phone camera: keeps the focus mode and torch state it is given; both succeed.
namespace Vuforia
{
    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        private static readonly CameraDevice _instance = new CameraDevice();
        public static CameraDevice Instance { get { return _instance; } }

        internal FocusMode Focus { get; private set; }
        /// <summary>The torch state, for the host and tests (the device has no getter).</summary>
        public bool Torch { get; private set; }

        public bool SetFocusMode(FocusMode mode) { Focus = mode; return true; }
        public bool SetFlashTorchMode(bool on) { Torch = on; return true; }
    }
}
