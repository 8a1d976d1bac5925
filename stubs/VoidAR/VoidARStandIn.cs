// Stand-in for the VoidAR SDK's Java classes (cn.voidar.engine.UnityActivityHelper and VideoCapture, in their Java
// package), answered through the AndroidJava stand-in once VoidARStandIn.Install() has run (the host and tests call
// it): they record what they are given and return plain values. The SDK's native part is native/voidar_plugin.c.
using System.IO;
using UnityEngine;

namespace cn.voidar.engine
{
    public static class VoidARStandIn
    {
        public static void Install()
        {
            AndroidJavaObject.Register("cn.voidar.engine.UnityActivityHelper", args => new UnityActivityHelper(), new UnityActivityHelper());
            AndroidJavaObject.Register("cn.voidar.engine.VideoCapture", args => new VideoCapture(), new VideoCapture());
        }
    }

    /// <summary>UnityActivityHelper: keeps the engine's callback; the stand-in engine raises no events.</summary>
    public class UnityActivityHelper
    {
        public static AndroidJavaProxy CallBack { get; private set; }
        public static void setCallBack(AndroidJavaProxy callBack) { CallBack = callBack; }
    }

    /// <summary>VideoCapture: the folder recorded videos go to (DCIM under the data folder).</summary>
    public class VideoCapture
    {
        public static string getDirectoryDCIM() { return Path.Combine(Application.persistentDataPath, "DCIM") + "/"; }
    }
}
