/*
 * Declares Zenject signals for events received from native code: login finished, user info changed
 * and user logout take no arguments, and the share result carries one string.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Signals
{
    public static class SGNativeReceiverSignals
    {
        public class FinishedLoginSignal : Signal<FinishedLoginSignal>
        {

        }

        public class UserInfoChangedSignal : Signal<UserInfoChangedSignal>
        {
        }

        public class GetShareResultSignal : Signal<GetShareResultSignal, string>
        {

        }

        public class UserLogoutSignal : Signal<UserLogoutSignal>
        {

        }
    }
}
