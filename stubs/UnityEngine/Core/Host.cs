// Host API of the engine stand-in (no Unity counterpart): used by tests and the example to reset the world, step frames and set input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        // Other stand-ins register here to clear their statics on Reset (run after the world is cleared).
        public static readonly List<Action> ResetHooks = new List<Action>();
        public static string LastOpenedUrl;
        public static bool QuitRequested;

        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static string s_Root;

        static Host()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => DeleteRoot();
        }

        // A fresh world. keepData = the next start of the app: same folders, PlayerPrefs as last saved
        // (unsaved values are saved first, as a normal quit would).
        public static void Reset(bool keepData = false)
        {
            if (keepData && s_Root != null) PlayerPrefs.Save();
            World.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.ResetState();
            Resources.Reset();
            Random.InitState(0);
            s_Scenes.Clear();
            Log.Clear();
            LastOpenedUrl = null;
            QuitRequested = false;
            if (keepData && s_Root != null) PlayerPrefs.LoadFromFile();
            else
            {
                DeleteRoot();
                s_Root = null;
                PlayerPrefs.Clear();
            }
            foreach (var hook in ResetHooks.ToArray()) hook();
        }

        public static void Step(float dt = 1f / 30f) { World.Frame(dt); }
        public static void StepFrames(int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Step(dt); }
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            StepFrames(Math.Max(n, 1), dt);
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes.RemoveAll(kv => kv.Key == name);
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }
        // A GameObject prefab is taken out of the scene (no lifecycle, not found by Find); Instantiate makes live copies.
        public static void RegisterPrefab(string path, Object prefab) { Resources.Register(path, prefab); }
        // Built lazily at the first Resources.Load, as an asset (its objects never get lifecycle calls).
        public static void RegisterPrefab(string path, Func<Object> make) { Resources.Register(path, make); }

        public static void SetMouse(Vector3 pos, bool down) { Input.SetMouse(pos, down, 0); }
        public static void SetMouse(Vector3 pos, bool down, int button) { Input.SetMouse(pos, down, button); }
        // GetKeyDown is true during the next frame only.
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
        public static void SetKeyDown(KeyCode key) { Input.PressKey(key); }
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
        public static void SetLanguage(SystemLanguage language) { Application.systemLanguage = language; }
        public static void SetInternet(NetworkReachability reachability) { Application.internetReachability = reachability; }

        // OnApplicationPause(bool) / OnApplicationQuit on every active component, as the player sends them.
        public static void ApplicationPause(bool paused) { World.Broadcast("OnApplicationPause", paused, true); }
        public static void ApplicationQuit() { World.Broadcast("OnApplicationQuit", null, false); }

        // ---- internals for Application ----
        internal static Action SceneBuilder(string name)
        {
            foreach (var kv in s_Scenes) if (kv.Key == name) return kv.Value;
            return null;
        }
        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_Scenes.Count; i++) if (s_Scenes[i].Key == name) return i;
            return -1;
        }
        internal static string SceneName(int index) { return index >= 0 && index < s_Scenes.Count ? s_Scenes[index].Key : ""; }

        internal static string Folder(string sub)
        {
            if (s_Root == null) s_Root = Path.Combine(Path.GetTempPath(), "unity-host-" + Guid.NewGuid().ToString("N"));
            var p = Path.Combine(s_Root, sub);
            Directory.CreateDirectory(p);
            return p;
        }

        static void DeleteRoot()
        {
            if (s_Root == null) return;
            try { Directory.Delete(s_Root, true); } catch (Exception) { }
        }
    }
}
