// Stand-in for UnityEngine.Application: host-set folders (dataPath: the shipped Assets beside the binaries), platform, language and network; LoadLevel runs host-registered scene builders.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Russian = 30 }

    public class Application
    {
        public static string persistentDataPath { get { return Host.Folder("persistent"); } }
        public static string temporaryCachePath { get { return Host.Folder("cache"); } }
        // The project's Assets folder, as in Unity: the art the game ships, copied beside the binaries.
        public static string dataPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        public static RuntimePlatform platform { get; internal set; }
        public static SystemLanguage systemLanguage { get; internal set; }
        public static NetworkReachability internetReachability { get; internal set; }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        // As in Unity, a load happens at the next frame: the caller's frame (and the listeners of
        // the dispatch that asked for it) still run in the old scene.
        public static bool isLoadingLevel { get { return pendingLoad != null; } }
        static string pendingLoad;
        static int pendingIndex;

        static Application() { ResetState(); }

        internal static void ResetState()
        {
            platform = RuntimePlatform.WindowsPlayer;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            loadedLevelName = "";
            loadedLevel = 0;
            pendingLoad = null;
        }

        // At the next frame, as in Unity: destroys everything not kept by DontDestroyOnLoad, then builds the scene
        // (an unknown name gives an empty scene).
        public static void LoadLevel(string name) { pendingLoad = name ?? ""; pendingIndex = Host.SceneIndex(name); }
        public static void LoadLevel(int index) { pendingLoad = Host.SceneName(index) ?? ""; pendingIndex = index; }

        // Called by the frame step before the frame's Starts.
        internal static void RunPendingLoad()
        {
            if (pendingLoad == null) return;
            string name = pendingLoad;
            pendingLoad = null;
            Load(name, pendingIndex);
        }

        static void Load(string name, int index)
        {
            World.DestroySceneObjects();
            loadedLevelName = name ?? "";
            loadedLevel = index;
            var build = Host.SceneBuilder(name);
            if (build == null) return;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void OpenURL(string url) { Host.LastOpenedUrl = url; }
        public static void Quit() { Host.QuitRequested = true; }
    }
}
