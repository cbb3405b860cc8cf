// NOT Unity API. The engine stand-in's own small entry and its player loop: the host and the
// tests register scene builders, load a scene and run N seconds of frames through this class.
// Inside, it plays Unity's rules: Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/
// OnDestroy in Unity's order, coroutines, Invoke, Destroy at the end of the frame, scenes with
// DontDestroyOnLoad, the serialized-field defaults a loaded scene would leave, and Instantiate
// copying a whole hierarchy with its references remapped. Time is simulated: each frame is a
// fixed step, scaled by Time.timeScale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        // ----- the entry -----
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested;
        public static readonly List<string> Errors = new List<string>();

        /// Destroys everything, resets the clock and reloads PlayerPrefs from GAME_SAVE_DIR.
        public static void Reset()
        {
            foreach (var go in s_Objects.Where(g => g._Transform._Parent == null).ToArray()) DestroyNow(go);
            s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            s_PendingScene = null; s_PendingAsync = null; s_Active = new SceneSlot { Name = "" };
            Time.ResetClock();
            QuitRequested = false; Errors.Clear();
            PlayerPrefs.Reload();
        }

        /// Loads a scene at once, as the editor would open it.
        public static void LoadScene(string name) { s_PendingScene = null; DoLoad(name); }

        /// Runs frames until that much game time has passed (real time while the game is paused).
        public static void Run(float seconds)
        {
            double t0 = Time.s_Time, r0 = Time.s_Real;
            while (!QuitRequested)
            {
                double game = Time.s_Time - t0, real = Time.s_Real - r0;
                if (game >= seconds - Eps || (Time.timeScale <= 0f && real >= seconds - Eps) || real >= seconds * 100) break;
                Frame();
            }
        }

        /// A prefab asset: outside every scene, never updated, copied by Instantiate.
        public static GameObject Prefab(string name)
        {
            s_AssetMode++;
            try { var go = new GameObject(name); s_BuildPrefabs?.Add(go); return go; }
            finally { s_AssetMode--; }
        }

        /// The root objects of the loaded scenes, the kept ones last.
        public static GameObject[] Roots() => LiveObjects().Where(g => g._Transform._Parent == null).OrderBy(g => g._Slot == s_Kept).ToArray();

        // ----- state -----
        internal sealed class SceneSlot { public string Name; }
        static SceneSlot s_Active = new SceneSlot { Name = "" };
        static readonly SceneSlot s_Kept = new SceneSlot { Name = "DontDestroyOnLoad" };
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static List<GameObject> s_Building;
        static List<GameObject> s_BuildPrefabs;
        static int s_AssetMode;
        static SceneSlot s_CloneSlot;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static string s_PendingScene;
        static AsyncOperation s_PendingAsync;
        static string s_PendingAsyncName;
        static double s_AsyncStart, s_FixedAccumulator;
        const float AsyncLoadSeconds = 0.5f;
        const double FrameStep = 0.02, Eps = 1e-6;   // a frame of real time; times within Eps are due

        sealed class InvokeEntry { public MonoBehaviour Owner; public string Method; public double Due; }
        sealed class Timed { public double Until; }

        internal static SceneSlot ActiveSlot => s_Active;
        internal static IEnumerable<GameObject> LiveObjects() => s_Objects.Where(g => !g._Destroyed).ToArray();
        static bool IsAsset(GameObject go) => go._Slot == null;

        // ----- objects -----
        internal static void Created(GameObject go)
        {
            if (s_AssetMode > 0) return;
            go._Slot = s_CloneSlot ?? s_Active;
            s_Objects.Add(go);
            s_Building?.Add(go);
        }

        internal static void Reparented(GameObject go)
        {
            var root = go._Transform.root.gameObject;
            if (root != go) SetSlot(go, root._Slot);
        }

        static void SetSlot(GameObject go, SceneSlot slot)
        {
            if (go._Slot == null && slot != null) { s_Objects.Add(go); s_Building?.Add(go); }
            else if (go._Slot != null && slot == null) s_Objects.Remove(go);
            go._Slot = slot;
            foreach (var child in go._Transform._Children) SetSlot(child.gameObject, slot);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || IsAsset(go)) return;
            SetSlot(go._Transform.root.gameObject, s_Kept);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go._Transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c._GameObject = go;
            go._Components.Add(c);
            if (!IsEngineType(type)) Fill(c, null, null);
            if (c is MonoBehaviour mb && !IsAsset(go) && s_Building == null && s_CloneSlot == null && go.activeInHierarchy)
            {
                Awaken(mb);
                EnableCall(mb);
            }
            return c;
        }

        // ----- life cycle -----
        static void Awaken(MonoBehaviour mb)
        {
            if (mb._Awoken || mb._Destroyed) return;
            mb._Awoken = true;
            Call(mb, "Awake");
        }

        static void EnableCall(MonoBehaviour mb)
        {
            if (mb._Destroyed || !mb._Awoken || !mb._Enabled || mb._OnEnableCalled || !mb.gameObject.activeInHierarchy) return;
            mb._OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void DisableCall(MonoBehaviour mb)
        {
            if (!mb._OnEnableCalled) return;
            mb._OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go._ActiveSelf = value;
            if (IsAsset(go) || s_Building != null || s_CloneSlot != null) return;
            if (!was && go.activeInHierarchy) ActivateTree(go);
            else if (was && !go.activeInHierarchy) DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var mb in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(mb);
                EnableCall(mb);
            }
            foreach (var child in go._Transform._Children.ToArray())
                if (child.gameObject._ActiveSelf && go.activeInHierarchy) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var mb in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                DisableCall(mb);
                StopCoroutines(mb, c => true);
            }
            foreach (var child in go._Transform._Children.ToArray())
                if (child.gameObject._ActiveSelf) DeactivateTree(child.gameObject);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b._Enabled == value) return;
            b._Enabled = value;
            if (b is MonoBehaviour mb && !IsAsset(b.gameObject))
            {
                if (value) EnableCall(mb); else DisableCall(mb);
            }
        }

        // ----- destroy -----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is GameObject g && IsAsset(g) || obj is Component c && IsAsset(c.gameObject))
            {
                Debug.LogError("Destroying assets is not permitted: " + obj.name);
                return;
            }
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
            else obj._Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go._Destroyed) return;
            foreach (var c in go._Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var child in go._Transform._Children.ToArray()) DestroyTree(child.gameObject);
            go._Transform._Parent?._Children.Remove(go._Transform);
            go._Transform._Parent = null;
            go._Destroyed = true;
            go._Transform._Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c._Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                DisableCall(mb);
                if (mb._Awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                s_Invokes.RemoveAll(i => i.Owner == mb);
            }
            c._Destroyed = true;
            c.gameObject._Components.Remove(c);
        }

        // ----- the frame -----
        static void Frame()
        {
            if (s_PendingScene != null) { var n = s_PendingScene; s_PendingScene = null; DoLoad(n); }
            Time.Advance(FrameStep);

            foreach (var mb in Behaviours())
                if (!mb._Started && mb._Awoken && Running(mb))
                {
                    mb._Started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }

            s_FixedAccumulator += Time.deltaTime;
            for (int n = 0; Time.fixedDeltaTime > 0 && s_FixedAccumulator >= Time.fixedDeltaTime - Eps; n++)
            {
                if (n == 10) { s_FixedAccumulator = 0; break; }
                s_FixedAccumulator -= Time.fixedDeltaTime;
                foreach (var mb in Behaviours()) if (mb._Started && Running(mb)) Call(mb, "FixedUpdate");
            }

            foreach (var mb in Behaviours()) if (mb._Started && Running(mb)) Call(mb, "Update");

            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.Due > Time.s_Time + Eps || !s_Invokes.Remove(inv) || inv.Owner._Destroyed) continue;
                var m = FindMethod(inv.Owner.GetType(), inv.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                else CallMethod(inv.Owner, m, null);
            }

            StepCoroutines();
            foreach (var mb in Behaviours()) if (mb._Started && Running(mb)) Call(mb, "LateUpdate");

            if (s_PendingAsync != null)
            {
                double elapsed = Time.s_Real - s_AsyncStart;
                s_PendingAsync._Progress = (float)Math.Min(0.9, elapsed / AsyncLoadSeconds * 0.9);
                if (elapsed >= AsyncLoadSeconds)
                {
                    var op = s_PendingAsync; s_PendingAsync = null;
                    s_PendingScene = s_PendingAsyncName;
                    op._Progress = 1f; op._IsDone = true;
                }
            }

            foreach (var entry in s_DestroyQueue.ToArray())
                if (entry.Value <= Time.s_Time + Eps)
                {
                    s_DestroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
            => s_Objects.ToArray().SelectMany(g => g._Components.OfType<MonoBehaviour>().ToArray());
        static bool Running(MonoBehaviour mb) => !mb._Destroyed && mb._Enabled && mb.gameObject.activeInHierarchy;

        // ----- messages -----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount);
            return s_Methods[key] = m;
        }

        static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : CallMethod(mb, m, null);
        }

        static object CallMethod(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (var mb in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                var m1 = FindMethod(mb.GetType(), name, 1);
                var m0 = FindMethod(mb.GetType(), name, 0);
                if (m1 != null && (value != null || m0 == null))
                {
                    found = true;
                    Type p = m1.GetParameters()[0].ParameterType;
                    object arg = value == null || p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p);
                    CallMethod(mb, m1, new[] { arg });
                }
                else if (m0 != null) { found = true; CallMethod(mb, m0, null); }
            }
            return found;
        }

        // ----- invoke -----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
            => s_Invokes.Add(new InvokeEntry { Owner = mb, Method = method, Due = Time.s_Time + time });
        internal static void CancelInvoke(MonoBehaviour mb, string method)
            => s_Invokes.RemoveAll(i => i.Owner == mb && i.Method == method);

        // ----- coroutines -----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _Owner = mb };
            c._Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines.Where(c => c._Owner == mb && which(c)).ToArray()) c._Done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c._Done)
            {
                var top = c._Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c._Done = true; break; }
                if (c._Done) break;
                if (!moved)
                {
                    c._Stack.Pop();
                    if (c._Stack.Count == 0) c._Done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { c._Stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) cur = new Timed { Until = Time.s_Time + w._Seconds };
                c._Wait = cur;
                return;
            }
            s_Coroutines.Remove(c);
        }

        static void StepCoroutines()
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c._Done || c._Owner._Destroyed || !c._Owner.gameObject.activeInHierarchy) { c._Done = true; s_Coroutines.Remove(c); continue; }
                bool ready = c._Wait switch
                {
                    Timed t => t.Until <= Time.s_Time + Eps,
                    CustomYieldInstruction y => !y.keepWaiting,
                    Coroutine other => other._Done,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Step(c);
            }
        }

        // ----- scenes -----
        internal static void RequestLoad(string name) => s_PendingScene = name;

        internal static AsyncOperation RequestLoadAsync(string name)
        {
            s_PendingAsync = new AsyncOperation();
            s_PendingAsyncName = name;
            s_AsyncStart = Time.s_Real;
            return s_PendingAsync;
        }

        static void DoLoad(string name)
        {
            if (!Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in s_Objects.Where(g => g._Slot == s_Active && g._Transform._Parent == null).ToArray()) DestroyTree(go);
            s_Active = new SceneSlot { Name = name };
            Output("[scene] " + name);
            var built = s_Building = new List<GameObject>();
            var prefabs = s_BuildPrefabs = new List<GameObject>();
            try
            {
                build();
                var pending = new Queue<Component>();
                foreach (var go in built.Concat(prefabs.SelectMany(p => p.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))).ToArray())
                    foreach (var c in go._Components.ToArray())
                        if (!IsEngineType(c.GetType())) pending.Enqueue(c);
                while (pending.Count > 0) Fill(pending.Dequeue(), built, pending);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = null; s_BuildPrefabs = null; }
            foreach (var go in built.ToArray())
                if (!go._Destroyed && go._Slot != null && go.activeInHierarchy)
                    foreach (var mb in go._Components.OfType<MonoBehaviour>().ToArray())
                    {
                        Awaken(mb);
                        EnableCall(mb);
                    }
        }

        // ----- serialized fields -----
        internal static bool IsEngineType(Type t) => t.Assembly == typeof(StandIn).Assembly && !typeof(MonoBehaviour).IsAssignableFrom(t);

        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Serialized.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && IsSerializableType(f.FieldType))
                        list.Add(f);
            return s_Serialized[type] = list.ToArray();
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || IsPlainSerializable(t);
        }

        static bool IsPlainSerializable(Type t)
            => !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
               && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);

        // Gives every unset serialized field the value a loaded scene would leave in it. With a
        // scene (built), object references get blank objects of their own, or the scene's instance.
        static void Fill(object target, List<GameObject> built, Queue<Component> pending)
        {
            var owner = target as Component;
            foreach (var f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (t == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                else if (t.IsArray)
                {
                    var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null) a.SetValue(MakeValue(t.GetElementType(), f.Name + "[" + i + "]", owner, built, pending, true), i);
                        else if (IsPlainSerializable(a.GetValue(i).GetType()) && !t.GetElementType().IsValueType) Fill(a.GetValue(i), null, null);
                    f.SetValue(target, a);
                }
                else if (t.IsGenericType) { if (v == null) f.SetValue(target, Activator.CreateInstance(t)); }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    if (v == null && built != null && owner != null && !f.IsDefined(typeof(HideInInspector), false))
                        f.SetValue(target, MakeValue(t, f.Name, owner, built, pending, false));
                }
                else if (IsPlainSerializable(t) && !t.IsValueType)
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(t));
                    Fill(v, null, null);
                }
            }
        }

        static object MakeValue(Type t, string name, Component owner, List<GameObject> built, Queue<Component> pending, bool element)
        {
            if (!typeof(Object).IsAssignableFrom(t))
                return t == typeof(string) ? "" : IsPlainSerializable(t) && !t.IsValueType ? Activator.CreateInstance(t) : null;
            if (built == null || owner == null || t.IsAbstract) return null;
            if (typeof(Component).IsAssignableFrom(t) && !IsEngineType(t) && !element)
            {
                var found = built.Where(g => !g._Destroyed).SelectMany(g => g._Components).FirstOrDefault(t.IsInstanceOfType);
                if (found != null) return found;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name);
                go._Transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                if (!IsEngineType(t)) go._ActiveSelf = false;
                var c = AddComponent(go, t);
                if (!IsEngineType(t)) pending?.Enqueue(c);
                return c;
            }
            var asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        // ----- instantiate -----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var prevSlot = s_CloneSlot;
            s_CloneSlot = parent != null ? parent.root.gameObject._Slot : s_Active;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map, pairs);
                root.name = srcGo.name + "(Clone)";
                if (parent != null) root._Transform.SetParent(parent, false);
                if (position.HasValue) root._Transform.position = position.Value;
                if (rotation.HasValue) root._Transform.rotation = rotation.Value;
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally { s_CloneSlot = prevSlot; }
            if (root._Slot == null) SetSlot(root, s_Active);
            if (s_Building == null && root.activeInHierarchy) ActivateTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go._ActiveSelf = src._ActiveSelf;
            map[src] = go;
            map[src._Transform] = go._Transform;
            pairs.Add(new KeyValuePair<Component, Component>(src._Transform, go._Transform));
            foreach (var c in src._Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._GameObject = go;
                go._Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src._Transform._Children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc._Transform._Parent = go._Transform;
                go._Transform._Children.Add(cc._Transform);
            }
            return go;
        }

        static readonly HashSet<string> s_NotCopied = new HashSet<string> { "_Parent", "_Children", "_GameObject", "_Destroyed", "_Awoken", "_Started", "_OnEnableCalled" };

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst)._Enabled = b._Enabled;
            if (IsEngineType(src.GetType()))
            {
                for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!s_NotCopied.Contains(f.Name) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
                            f.SetValue(dst, CopyValue(f.GetValue(src), map));
                return;
            }
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) l.Add(CopyValue(x, map));
                    return l;
                case IDictionary dict:
                    var d = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = CopyValue(e.Value, map);
                    return d;
            }
            Type t = v.GetType();
            if (t.IsValueType || !IsPlainSerializable(t)) return v;
            var copy = Activator.CreateInstance(t);
            foreach (var f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }
}
