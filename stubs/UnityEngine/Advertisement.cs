// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): no ad network, it prints what it was asked to show.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static bool allowPrecache { get; set; }

        public static bool isShowing
        {
            get { return false; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
        }

        /// <summary>An ad is ready once the service is initialized.</summary>
        public static bool isReady()
        {
            return isInitialized;
        }

        public static void Show()
        {
            World.Log("[ads] Show");
        }

        internal static void Reset()
        {
            isInitialized = false;
        }
    }
}
