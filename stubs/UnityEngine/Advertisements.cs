// Stand-in for Unity Ads: no video plays here. Initialize makes it ready and Show answers
// ShowResult.Finished at once. A plain replacement, not Unity's code.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool ready_;

        public static void Initialize(string appId, bool testMode)
        {
            ready_ = true;
        }

        public static bool IsReady()
        {
            return ready_;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }

        internal static void ResetAll()
        {
            ready_ = false;
        }
    }
}
