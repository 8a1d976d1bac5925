/*
 * Java proxy implementing the engine's Android callback interface; its call handler ignores every
 * command and message.
 */
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidARCallbackAndroid : AndroidJavaProxy
    {
        public VoidARCallbackAndroid() : base("cn.voidar.engine.IVoidARCallBack")
        {
        }

        void call(int command, string message)
        {
        }
    }
}
