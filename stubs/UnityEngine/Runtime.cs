// Stand-in for Unity's runtime statics: Screen, Application, Time and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation,
    }

    /// <summary>1280 x 800 unless the player or a test sets another size.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 800;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class Application
    {
        /// <summary>The game's target device.</summary>
        public static RuntimePlatform platform
        {
            // Always Android here; Unity reports the platform that is actually running.
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hamster-wheels");

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static int targetFrameRate { get; set; }

        /// <summary>The player ends after the current frame.</summary>
        public static void Quit()
        {
            World.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the link; Unity opens it with the system's handler.
            World.Log("[OpenURL] " + url);
        }
    }

    public static class Time
    {
        /// <summary>The player's frame time.</summary>
        public const float FRAME_TIME = 1f / 60f;

        public static float deltaTime
        {
            // Fixed at 1/60 s; Unity gives the measured time of the last frame.
            get { return FRAME_TIME; }
        }

    }

    public static class Debug
    {
        public static void Log(object message)
        {
            World.Log(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            World.Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            World.Log("Error: " + message);
        }
    }
}
