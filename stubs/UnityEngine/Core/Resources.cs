// Stand-in for UnityEngine.Resources: host-registered assets by path; an unregistered path gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<Object>> s_Makers = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = Key(path);
            var type = systemTypeInstance ?? typeof(Object);
            var asset = Registered(key);
            if (asset != null)
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            }
            // Unity's Resources.Load returns null when the path has no asset of the asked type.
            // Here that case, including a registered asset of another type, gives a placeholder
            // named after the last path segment. It is cached per path and type and rebuilt once
            // destroyed.
            Object ph;
            if (!s_Placeholders.TryGetValue((key, type), out ph) || Object.IsNull(ph))
            {
                ph = MakePlaceholder(key, type);
                s_Placeholders[(key, type)] = ph;
            }
            return ph;
        }

        /// <summary>
        /// Does nothing here, so the object stays usable. Unity frees the asset and rejects
        /// GameObjects and components.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Unloads nothing. Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        internal static void Register(string path, Object asset)
        {
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null)
            {
                World.MakeAsset(go.transform.root.gameObject);
                asset = go;
            }
            s_Assets[Key(path)] = asset;
        }
        internal static void Register(string path, Func<Object> make) { s_Makers[Key(path)] = make; }

        internal static void Reset() { s_Assets.Clear(); s_Makers.Clear(); s_Placeholders.Clear(); }

        static Object Registered(string key)
        {
            Object a;
            if (s_Assets.TryGetValue(key, out a) && !Object.IsNull(a)) return a;
            Func<Object> make;
            if (!s_Makers.TryGetValue(key, out make)) return null;
            try { a = World.BuildAsset(make); }
            catch (Exception e) { Debug.LogException(e); return null; }
            if (a is Component c) a = c.gameObject;
            if (a != null) s_Assets[key] = a;
            return a;
        }

        static Object MakePlaceholder(string key, Type type)
        {
            string name = key.Substring(key.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject)) return World.BuildAsset(() => new GameObject(name));
            if (typeof(Component).IsAssignableFrom(type))
                return World.BuildAsset(() => new GameObject(name).AddComponent(type.IsAbstract ? Concrete(type) : type));
            try
            {
                var o = (Object)Activator.CreateInstance(type.IsAbstract ? Concrete(type) : type, true);
                o.name = name;
                return o;
            }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // For an abstract asked type (e.g. Texture) the concrete type with the shortest name (Texture2D).
        static Type Concrete(Type type)
        {
            Type best = null;
            foreach (var t in type.Assembly.GetTypes())
                if (!t.IsAbstract && type.IsAssignableFrom(t) && t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    && (best == null || t.Name.Length < best.Name.Length)) best = t;
            return best ?? type;
        }
    }
}
