/*
 * Declares a Zenject signal that requests a share and carries two strings.
 */
using System;
using Zenject;
namespace RENNOTIA.Town.Signals
{
    public static class ShareSignals
    {
        public class RequestShare : Signal<RequestShare, String, String> { }
    }
}
