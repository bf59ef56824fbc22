using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Version stamping for the Google Play Games Plugin for Unity.  Used to ensure that the
    /// Android Library and the loaded Unity runtime stay in sync.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// The version as an int for runtime comparison.
        /// </summary>
        public const int VersionInt = 2304;

        /// <summary>
        /// The version string is used by both the Android player and the Unity Editor.
        /// It specifies the version of the Java library which is to be loaded by
        /// the library.
        /// </summary>
        public const string VersionString = "0.9.00";

        /// <summary>
        /// The minimum Google Play Services APK versionCode required to use this version
        /// of the library.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4234030L;
    }
}
