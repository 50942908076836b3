// Stand-in for the ad service, not the service itself: it shows nothing and reports the outcome that the
// host chose last (Finished until one is chosen).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static ShowResult Next = ShowResult.Finished;

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Log("ad: " + (placementId ?? "default placement") + ", " + Next);
            options.resultCallback(Next);
        }
    }
}
