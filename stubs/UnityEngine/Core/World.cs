// Stand-in for Unity's player loop: the live scene, lifecycle messages found by reflection, Invoke, Destroy and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Finds message methods (Awake, Update, OnTriggerEnter ...) on the class hierarchy at any visibility; cached per type.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(All))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            s_Cache[key] = found;
            return found;
        }

        internal static MethodInfo FindCoroutineMethod(Type type, string name, bool withArg)
        {
            var m = Find(type, name, withArg ? 1 : 0) ?? Find(type, name, withArg ? 0 : 1);
            return m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) ? m : null;
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();      // live scene objects
        internal static readonly List<Component> s_Components = new List<Component>();     // live components (no Transforms)
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static int s_BuildingAssets;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; public bool dead; }

        internal static bool BuildingAssets { get { return s_BuildingAssets > 0; } }

        // Objects created inside build() are assets: outside the scene, no lifecycle calls.
        internal static T BuildAsset<T>(Func<T> build)
        {
            s_BuildingAssets++;
            try { return build(); }
            finally { s_BuildingAssets--; }
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.ToArray(); }

        internal static void Register(GameObject go) { if (!go.m_IsAsset) s_Objects.Add(go); }

        internal static void AttachTransform(GameObject go, Transform t)
        {
            t.m_GameObject = go;
            go.m_Transform = t;
            go.m_Components.Insert(0, t);
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in s_Objects)
            {
                if (go.m_Transform.m_Parent != null) continue;
                if (go.m_Transform == t) return i;
                i++;
            }
            return 0;
        }

        // ---- messages ----
        internal static bool Send(object target, string name, object arg, bool hasArg)
        {
            var type = target.GetType();
            MethodInfo m;
            object[] args = null;
            if (hasArg)
            {
                m = Messages.Find(type, name, 1);
                if (m != null && (arg == null ? m.GetParameters()[0].ParameterType.IsValueType : !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) m = null;
                if (m != null) args = new[] { arg };
                else m = Messages.Find(type, name, 0);
            }
            else m = Messages.Find(type, name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
        internal static bool Send(object target, string name) { return Send(target, name, null, false); }
        internal static void SendToPlain(object target, string name) { Send(target, name, null, false); }

        // Sends a message with one argument to every live, active component (e.g. OnApplicationPause).
        internal static void Broadcast(string name, object arg, bool hasArg)
        {
            foreach (var c in s_Components.ToArray())
                if (!c.m_Destroyed && c.m_Awoken && c.m_GameObject.activeInHierarchy) Send(c, name, arg, hasArg);
        }

        // ---- lifecycle ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (Object.IsNull(go) || type == null) return null;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a concrete Component");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceTransform(go, new RectTransform());
                return type.IsInstanceOfType(go.m_Transform) ? go.m_Transform : null;
            }
            // Only RequireComponent is read here; [DisallowMultipleComponent] is never checked, so
            // a second copy of such a component is added, whereas Unity refuses to add it.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset) s_Components.Add(c);
            if (go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        static void ReplaceTransform(GameObject go, Transform nt)
        {
            var old = go.m_Transform;
            nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
            nt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
            foreach (var ch in old.m_Children) { ch.m_Parent = nt; nt.m_Children.Add(ch); }
            old.m_Children.Clear();
            nt.m_GameObject = go;
            go.m_Components[go.m_Components.IndexOf(old)] = nt;
            go.m_Transform = nt;
            old.m_Destroyed = true;
        }

        static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                var mb = c as MonoBehaviour;
                if (mb != null && MonoBehaviour.BeforeAwakeHook != null)
                {
                    try { MonoBehaviour.BeforeAwakeHook(mb); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                Send(c, "Awake");
            }
            if (!c.m_Destroyed && c.MessagesEnabled && c.m_GameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (!(c is Transform)) AwakeAndEnable(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) ActivateTree(ch.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                if (c.m_Awoken && c.MessagesEnabled) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf) DeactivateTree(ch.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || Object.IsNull(b.m_GameObject) || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) AwakeAndEnable(b);
            else if (b.m_Awoken) Send(b, "OnDisable");
        }

        // Takes a tree out of the scene (prefab asset): no more lifecycle, not found by Find.
        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            s_Objects.Remove(go);
            foreach (var c in go.m_Components)
            {
                s_Components.Remove(c);
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); CancelInvoke(mb, null); }
            }
            foreach (var ch in go.m_Transform.m_Children) MakeAsset(ch.m_GameObject);
        }

        // Puts a freshly copied tree into the scene.
        internal static void MakeLive(GameObject go)
        {
            go.m_IsAsset = false;
            s_Objects.Add(go);
            foreach (var c in go.m_Components) if (!(c is Transform)) s_Components.Add(c);
            foreach (var ch in go.m_Transform.m_Children) MakeLive(ch.m_GameObject);
        }

        internal static void Activate(GameObject go) { ActivateTree(go); }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (var p in s_PendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                s_PendingDestroy.Remove(p);
                if (!Object.IsNull(p.Key)) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                var t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            }
            else if (obj is Transform tr)
            {
                if (!tr.m_GameObject.m_Destroyed) Debug.LogError("Destroying the Transform is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                var owner = c.m_GameObject;
                if (c.m_Awoken && c.MessagesEnabled && owner.activeInHierarchy) Send(c, "OnDisable");
                if (c.m_Awoken) Send(c, "OnDestroy");
                KillComponent(c);
                owner.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (c.m_Awoken && !(c is Transform)) Send(c, "OnDestroy");
                KillComponent(c);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            c.m_Destroyed = true;
            s_Components.Remove(c);
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); CancelInvoke(mb, null); }
        }

        // Application.LoadLevel: everything not kept with DontDestroyOnLoad goes.
        internal static void DestroySceneObjects()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
        }

        // Host.Reset: drop the whole world without messages.
        internal static void Clear()
        {
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear();
            s_Components.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            Coroutines.s_All.Clear();
            s_BuildingAssets = 0;
        }

        internal static List<Object> FindObjects(Type type)
        {
            var res = new List<Object>();
            foreach (var go in s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
            }
            return res;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (Messages.Find(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (var e in s_Invokes) if (e.owner == (object)mb && (method == null || e.method == method)) e.dead = true;
            s_Invokes.RemoveAll(e => e.dead);
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (var e in s_Invokes) if (!e.dead && e.owner == (object)mb && (method == null || e.method == method)) return true;
            return false;
        }
        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.dead || e.time > Time.time) continue;
                if (Object.IsNull(e.owner)) { e.dead = true; continue; }
                if (e.rate > 0f) e.time += e.rate; else e.dead = true;
                Send(e.owner, e.method);
            }
            s_Invokes.RemoveAll(e => e.dead);
        }

        // ---- the frame ----
        static bool Runs(Component c)
        {
            return !c.m_Destroyed && c.m_Awoken && c.MessagesEnabled && c.m_GameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (var c in s_Components.ToArray())
                if (!c.m_Started && Runs(c)) { c.m_Started = true; Send(c, "Start"); }
        }

        static void RunPass(string message)
        {
            foreach (var c in s_Components.ToArray())
                if (c.m_Started && Runs(c)) Send(c, message);
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Application.RunPendingLoad();
            RunStarts();
            try { Physics.Step(); } catch (Exception e) { Debug.LogException(e); }   // fires trigger/collision messages
            // FixedUpdate is sent exactly once per Frame call, whatever dt is, and after
            // Physics.Step; Unity sends FixedUpdate zero or more times per frame by the fixed
            // timestep and runs the physics step with its trigger and collision messages after
            // each FixedUpdate.
            RunPass("FixedUpdate");
            RunPass("Update");
            RunInvokes();
            Coroutines.RunFramePass();
            RunPass("LateUpdate");
            ProcessDestroys();          // destroyed objects are gone before the end of the frame
            Coroutines.RunEndOfFramePass();
            Input.EndFrame();
        }
    }

    // Copies objects for Object.Instantiate.
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            var map = new Dictionary<object, object>(ReferenceComparer.Instance);
            if (srcGo == null) return ClonePlain(original, map);

            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(srcGo, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.m_Name = srcGo.m_Name + "(Clone)";

            var rt = root.m_Transform;
            var st = srcGo.m_Transform;
            if (hasPose) { rt.m_LocalPosition = pos; rt.m_LocalRotation = rot; }
            else if (parent != null && worldStays) { rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; rt.m_LocalScale = st.lossyScale; }
            if (parent != null)
            {
                // root is still an asset here, so parenting does not run the lifecycle
                rt.SetParent(parent, hasPose || worldStays);
            }
            if (!World.BuildingAssets)
            {
                World.MakeLive(root);
                World.Activate(root);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = World.BuildAsset(() => new GameObject(src.m_Name, false));
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component nc;
                try { nc = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); continue; }
                map[c] = nc;
                if (c is Transform t)
                {
                    World.AttachTransform(go, (Transform)nc);
                    var n = (Transform)nc;
                    n.m_LocalPosition = t.m_LocalPosition; n.m_LocalRotation = t.m_LocalRotation; n.m_LocalScale = t.m_LocalScale;
                }
                else
                {
                    nc.m_GameObject = go;
                    go.m_Components.Add(nc);
                }
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                if (ch.m_GameObject.m_Destroyed) continue;
                var cg = CopyTree(ch.m_GameObject, map, pairs);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal); }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        // Unity serialization rule for script fields: public or [SerializeField], not static/readonly/[NonSerialized].
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsCoreBase(t)) continue;
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    object v;
                    if (CopyValue(f.GetValue(src), engine, map, depth, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool CopyValue(object v, bool engine, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            // A delegate is passed on by reference, even from a public script field, so the clone
            // calls the same targets as the original; Unity does not serialize delegates, so its
            // clone keeps the field's constructed value.
            if (v == null || v is string || v is Delegate) return true;
            var type = v.GetType();
            // Every struct is copied whole here, even one not marked [Serializable] and including
            // its non-serialized inner fields; Unity's serializer copies only serializable structs
            // and only their serialized fields.
            if (type.IsValueType) return true;
            object mapped;
            if (map.TryGetValue(v, out mapped)) { result = mapped; return true; }
            if (v is Object) return true;                                  // outside the copied tree: same reference
            if (depth > 10) return engine;
            if (v is Array arr)
            {
                if (type.GetElementType().IsValueType) { result = arr.Clone(); return true; }
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    if (!CopyValue(arr.GetValue(i), engine, map, depth + 1, out e)) { map.Remove(v); return engine; }
                    na.SetValue(e, i);
                }
                result = na; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var item in (IList)v)
                {
                    object e;
                    if (!CopyValue(item, engine, map, depth + 1, out e)) { map.Remove(v); return engine; }
                    nl.Add(e);
                }
                result = nl; return true;
            }
            if (engine && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(type);
                map[v] = nd;
                foreach (DictionaryEntry de in (IDictionary)v)
                {
                    object e;
                    CopyValue(de.Value, true, map, depth + 1, out e);
                    nd[de.Key] = e;
                }
                result = nd; return true;
            }
            bool copyable = engine ? IsEngineType(type) : type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract;
            if (!copyable) return engine;                                  // engine: share; script: not serialized, keep the ctor value
            // The copy takes the value's runtime type, so a derived class stored in a field of a
            // base type keeps its derived type; Unity's serializer, without [SerializeReference],
            // rebuilds the value as the field's declared type.
            object copy = engine ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type) : NewOf(type);
            map[v] = copy;
            if (engine) CopyAllFields(v, copy, map, depth + 1); else CopyFields(v, copy, map, depth + 1);
            result = copy; return true;
        }

        static object NewOf(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }

        static void CopyAllFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    object v;
                    CopyValue(f.GetValue(src), true, map, depth, out v);
                    f.SetValue(dst, v);
                }
        }

        // Non-GameObject assets (Material, Texture2D ...): a field-by-field copy with its own arrays.
        static Object ClonePlain(Object original, Dictionary<object, object> map)
        {
            var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
            map[original] = copy;
            CopyAllFields(original, copy, map, 0);
            copy.m_InstanceID = new Object().m_InstanceID;
            copy.m_Destroyed = false;
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
