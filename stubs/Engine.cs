// Stand-in for the Unity player's run time, headless: the frame loop (Awake, OnEnable/OnDisable,
// Start, Update, deferred Destroy and OnDestroy), messages found by name, coroutines, Invoke,
// Instantiate, scene loading through builders that the host registers, prefab builders for
// Resources paths, and the placeholder rule for missing scene and prefab content (DESIGN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<string, Object>> prefabs = new Dictionary<string, Func<string, Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<IEnumerable<string>>> folders = new Dictionary<string, Func<IEnumerable<string>>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static string pendingLevel;
        internal static bool buildingAsset, buildingPlaceholder;
        static int suspend;

        /// <summary>Called once a frame after the behaviours' Update (tweens of HOTween, EasyTouch).</summary>
        public static event Action OnFrame;
        /// <summary>Every line given to Debug.Log, in order.</summary>
        public static readonly List<string> log = new List<string>();
        public static Action<string> logHandler = Console.WriteLine;
        /// <summary>
        /// Fixed to a .game-data folder in the user's home directory until the host sets it, unlike
        /// Unity, where Application.persistentDataPath is chosen per platform from the company and
        /// product names.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
        /// <summary>
        /// Stays at a local area network connection until the host changes it, unlike Unity, where
        /// Application.internetReachability reports the device's current connection.
        /// </summary>
        public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;
        public static string loadedLevel = "";
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        class Invocation { public MonoBehaviour target; public string method; public float time, rate; }

        public static void Log(string line)
        {
            lock (log) log.Add(line);
            if (logHandler != null) logHandler(line);
        }

        // ---- registration by the host ----
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        /// <summary>A builder for a Resources path ("AppPanel/AppTipPanel") or, ending in '/', for every path under it.</summary>
        public static void RegisterPrefab(string path, Func<string, Object> builder) { prefabs[path] = builder; }

        /// <summary>Names the prefabs in a folder that Resources.LoadAll returns (built through RegisterPrefab).</summary>
        public static void RegisterFolder(string folder, Func<IEnumerable<string>> names) { folders[folder] = names; }

        /// <summary>Creates scene objects with the placeholder rule; their Awake runs once the builder is done.</summary>
        public static void Build(Action builder)
        {
            bool old = buildingPlaceholder;
            suspend++;
            buildingPlaceholder = true;
            int before = objects.Count;
            try { builder(); }
            finally { buildingPlaceholder = old; suspend--; }
            if (suspend == 0) ActivatePending(objects.Skip(before).ToArray());
        }

        /// <summary>Builds a prefab: an asset outside the scene whose missing parts are placeholders.</summary>
        public static GameObject BuildAsset(string name, params Type[] components) { return BuildAsset(name, null, components); }

        /// <summary>Builds a prefab; init wires it before its still missing parts become placeholders.</summary>
        public static GameObject BuildAsset(string name, Action<GameObject> init, params Type[] components)
        {
            bool a = buildingAsset, p = buildingPlaceholder;
            buildingAsset = buildingPlaceholder = true;
            suspend++;
            try
            {
                GameObject go = new GameObject(name);
                foreach (Type t in components) go.AddComponent(t);
                if (init != null) init(go);
                foreach (Component c in go.components.ToArray()) FillPlaceholders(c);
                return go;
            }
            finally { buildingAsset = a; buildingPlaceholder = p; suspend--; }
        }

        public static void LoadLevel(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            pendingLevel = name;
        }

        static void DoLoadLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.m_destroyed && !go.isAsset && go.transform.m_parent == null && !go.dontDestroy) DestroyNow(go);
            loadedLevel = name;
            Build(scenes[name]);
        }

        // ---- resources ----
        public static Object LoadResource(string path)
        {
            Object o;
            if (assets.TryGetValue(path, out o)) return o;
            // When no builder and no file match, a blank prefab named after the last part of the
            // path is built and cached, unlike Unity, whose Resources.Load returns null for a path
            // it cannot find.
            Func<string, Object> builder = FindBuilder(path);
            if (builder != null) o = builder(path);
            else
            {
                string file = FindResourceFile(path);
                // A matching file always loads as a TextAsset holding its raw bytes, whatever its
                // extension, unlike Unity, which returns the imported asset type, such as a
                // Texture2D for an image.
                if (file != null) o = new TextAsset(System.IO.File.ReadAllBytes(file)) { m_name = System.IO.Path.GetFileNameWithoutExtension(file) };
                else o = BuildAsset(path.Substring(path.LastIndexOf('/') + 1));
            }
            assets[path] = o;
            return o;
        }

        static Func<string, Object> FindBuilder(string path)
        {
            Func<string, Object> b;
            if (prefabs.TryGetValue(path, out b)) return b;
            string best = null;
            foreach (string k in prefabs.Keys)
                if (k.EndsWith("/") && path.StartsWith(k) && (best == null || k.Length > best.Length)) best = k;
            return best == null ? null : prefabs[best];
        }

        public static string ResourcesFolder { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindResourceFile(string path)
        {
            string full = System.IO.Path.Combine(ResourcesFolder, path);
            string dir = System.IO.Path.GetDirectoryName(full);
            if (!System.IO.Directory.Exists(dir)) return null;
            string baseName = System.IO.Path.GetFileName(full);
            foreach (string f in System.IO.Directory.GetFiles(dir))
                if (System.IO.Path.GetFileNameWithoutExtension(f) == baseName || System.IO.Path.GetFileName(f) == baseName) return f;
            return null;
        }

        /// <summary>Every registered prefab path and resource file under a folder.</summary>
        public static Object[] LoadAllResources(string folder, Type type)
        {
            folder = folder.TrimEnd('/') + "/";
            List<Object> list = new List<Object>();
            foreach (string k in prefabs.Keys.ToArray())
                if (k.StartsWith(folder) && !k.EndsWith("/")) list.Add(LoadResource(k));
            Func<IEnumerable<string>> names;
            if (folders.TryGetValue(folder, out names))
                foreach (string n in names()) list.Add(LoadResource(folder + n));
            string dir = System.IO.Path.Combine(ResourcesFolder, folder);
            if (System.IO.Directory.Exists(dir))
                foreach (string f in System.IO.Directory.GetFiles(dir).OrderBy(f => f))
                    list.Add(LoadResource(folder + System.IO.Path.GetFileNameWithoutExtension(f)));
            return list.Where(o => type == null || type.IsInstanceOfType(o)).ToArray();
        }

        // ---- objects and components ----
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.m_destroyed && !o.isAsset).ToArray(); }
        public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(o => o.transform.m_parent == null); }
        internal static IEnumerable<MonoBehaviour> Behaviours() { return behaviours.ToArray(); }

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            foreach (Transform t in go.transform.children) SetAsset(t.m_gameObject, asset);
        }

        internal static bool CanAdd(Type type)
        {
            return !type.IsAbstract && !type.IsInterface && type != typeof(Transform) && typeof(Component).IsAssignableFrom(type);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !go.isAsset) behaviours.Add(b);
            if (go.placeholder && c is IPlaceholderDisabled) b.m_enabled = false;
            if (go.placeholder && suspend == 0) FillPlaceholders(c);
            if (b != null && suspend == 0) RefreshActivation(go);
            return c;
        }

        internal static GameObject PlaceholderChild(GameObject parent, string name)
        {
            bool a = buildingAsset, p = buildingPlaceholder;
            buildingAsset = parent.isAsset;
            buildingPlaceholder = true;
            try
            {
                GameObject go = new GameObject(name);
                go.placeholderDepth = parent.placeholderDepth + 1;
                go.transform.m_parent = parent.transform;
                parent.transform.children.Add(go.transform);
                return go;
            }
            finally { buildingAsset = a; buildingPlaceholder = p; }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        /// <summary>A null serialized field of an Object type becomes a placeholder child named after it (so does a
        /// null entry of an array that the code sized); a null array or list, an empty one.</summary>
        static void FillPlaceholders(Component c)
        {
            // A null serialized reference on a component gets a placeholder here, unlike Unity,
            // which leaves an unassigned reference field null. Components of this assembly are
            // skipped. Filling stops once an object's placeholder depth passes 5, so placeholders
            // nested inside placeholders cannot recurse forever.
            if (c.GetType().Assembly == typeof(Engine).Assembly || c.m_gameObject.placeholderDepth > 5) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && Serializable(t) && t.IsArray) { f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                {
                    Array a = (Array)f.GetValue(c);
                    for (int i = 0; i < a.Length; i++)
                        if ((a.GetValue(i) as Object) == null) a.SetValue(Placeholder(c, t.GetElementType(), f.Name + i), i);
                    continue;
                }
                if (f.GetValue(c) == null && Serializable(t) && t.IsGenericType) { f.SetValue(c, Activator.CreateInstance(t)); continue; }
                if (!typeof(Object).IsAssignableFrom(t) || (f.GetValue(c) as Object) != null) continue;
                object value = Placeholder(c, t, f.Name);
                if (value != null) f.SetValue(c, value);
            }
        }

        /// <summary>A placeholder of a type for a component's field: a child, an asset or a blank object.</summary>
        static object Placeholder(Component c, Type t, string name)
        {
            object value = null;
            if (t == typeof(Object)) value = BuildAsset(name);
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform) && !CanAdd(t)) return null;
                GameObject child = PlaceholderChild(c.m_gameObject, name);
                if (t == typeof(GameObject)) value = child;
                else if (t == typeof(Transform)) value = child.transform;
                else FillPlaceholders((Component)(value = child.GetComponent(t)));
            }
            else if (!t.IsAbstract) value = Activator.CreateInstance(t, true);
            if (value is Object && !(value is Component) && !(value is GameObject)) ((Object)value).m_name = name;
            return value;
        }

        static void ActivatePending(GameObject[] built)
        {
            foreach (GameObject go in built)
                if (!go.m_destroyed && go.placeholder)
                    foreach (Component c in go.components.ToArray()) FillPlaceholders(c);
            foreach (GameObject go in objects.ToArray())
                if (!go.m_destroyed && !go.isAsset && go.transform.m_parent == null) RefreshActivation(go);
        }

        /// <summary>Brings the behaviours under go in line with their active state: Awake, OnEnable, OnDisable.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (suspend > 0 || go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake", null);
                }
                bool should = active && b.m_enabled && !b.m_destroyed && go.activeInHierarchy;
                if (should && !b.onEnableCalled)
                {
                    b.onEnableCalled = true;
                    Send(b, "OnEnable", null);
                }
                else if (!should && b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Send(b, "OnDisable", null);
                    if (!go.activeInHierarchy) StopCoroutines(b, null);
                }
            }
            foreach (Transform t in go.transform.children.ToArray()) RefreshActivation(t.m_gameObject);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methodCache[key] = m;
            }
            return m;
        }

        /// <summary>Calls the most derived method of that name, with or without its one parameter; false if there is none.</summary>
        public static bool Send(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new object[] { Convert(arg, m.GetParameters()[0].ParameterType) } : new object[0];
            Call(b, m, args);
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        public static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Runs an action as the engine runs game code: an exception is logged, not thrown.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e is TargetInvocationException ? e.InnerException : e); }
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.waitFor = c.routine.Current;
            WaitForSeconds w = c.waitFor as WaitForSeconds;
            if (w != null) c.resumeAt = Time.time + w.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner && (routine == null || c.routine == routine)) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if ((object)c.owner != null && (c.owner.m_destroyed || !c.owner.gameObject.activeInHierarchy)) { c.done = true; coroutines.Remove(c); continue; }
                object w = c.waitFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt;
                else if (w is WWW) ready = ((WWW)w).isDone;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = true;
                if (ready) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
        {
            invokes.Add(new Invocation { target = b, method = method, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => i.target == b && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour b, string method) { return invokes.Any(i => i.target == b && i.method == method); }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.target.m_destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.time += Math.Max(i.rate, 0.0001f);
                if (!Send(i.target, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.m_gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.m_parent != null) go.transform.m_parent.children.Remove(go.transform);
                go.m_destroyed = true;
                objects.Remove(go);
                return;
            }
            if (obj is Component && !(obj is Transform)) { DestroyComponent((Component)obj); ((Component)obj).m_gameObject.components.Remove((Component)obj); }
            else if (!(obj is Component)) obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.onEnableCalled) { b.onEnableCalled = false; Send(b, "OnDisable", null); }
                if (b.awoken) Send(b, "OnDestroy", null);
                StopCoroutines(b, null);
                CancelInvoke(b, null);
                behaviours.Remove(b);
            }
            c.m_destroyed = true;
        }

        // ---- the frame ----
        /// <summary>One frame of dt seconds: Start, invokes, Update, coroutines, end of frame, destruction, level load.</summary>
        public static void Frame(float dt)
        {
            WWW.WaitPending();
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && b.onEnableCalled && !b.m_destroyed) { b.started = true; any = true; Send(b, "Start", null); }
                if (!any) break;
            }
            RunInvokes();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.onEnableCalled && !b.m_destroyed) Send(b, "Update", null);
            RunCoroutines(false);
            if (OnFrame != null) Guard(OnFrame);
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (Time.time >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            keysUp.Clear();
            if (pendingLevel != null) DoLoadLevel();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.m_destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit", null);
            foreach (GameObject go in Roots()) DestroyNow(go);
            quitRequested = true;
        }

        public static void PressKey(KeyCode k) { keysUp.Add(k); }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                // A shallow memberwise copy that keeps the original name, unlike Unity, which
                // copies the object's serialized data and appends "(Clone)" to the name.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            suspend++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, null, map);
                clone.m_name = src.m_name + "(Clone)";
                foreach (KeyValuePair<Object, Object> p in map.ToArray())
                    if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            }
            finally { suspend--; }
            if (suspend == 0) RefreshActivation(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            bool a = buildingAsset, p = buildingPlaceholder;
            buildingAsset = false;
            buildingPlaceholder = src.placeholder;
            GameObject go;
            try { go = new GameObject(src.m_name); }
            finally { buildingAsset = a; buildingPlaceholder = p; }
            go.m_active = src.m_active;
            go.layer = src.layer;
            go.tag = src.tag;
            go.placeholderDepth = src.placeholderDepth;
            map[src] = go;
            Transform t = go.transform;
            map[src.transform] = t;
            t.m_localPosition = src.transform.m_localPosition;
            t.m_localRotation = src.transform.m_localRotation;
            t.m_localScale = src.transform.m_localScale;
            if (parent != null) { t.m_parent = parent; parent.children.Add(t); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = go;
                go.components.Add(n);
                if (n is MonoBehaviour)
                {
                    behaviours.Add((MonoBehaviour)n);
                    ((MonoBehaviour)n).m_enabled = ((MonoBehaviour)c).m_enabled;
                }
                else if (n is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
                map[c] = n;
            }
            foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.m_gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (Serializable(f.FieldType) || f.DeclaringType.Assembly == typeof(Engine).Assembly) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>The kinds of value that Unity serializes, and so copies on Instantiate.</summary>
        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array arr = v as Array;
            if (arr != null)
            {
                Array n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(CopyValue(arr.GetValue(i), map), i);
                return n;
            }
            IList list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) n.Add(CopyValue(e, map));
                return n;
            }
            // Any other value is returned as the same reference, so a serializable class field
            // ends up shared between the original and the clone, unlike Unity, which copies such
            // fields by value on Instantiate.
            return v;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        // ---- looking at the scene (the host's tree command) ----
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject root in Roots())
            {
                if (root.m_name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.m_gameObject.m_name == parts[i] && !c.m_destroyed);
                if (t != null) return t.m_gameObject;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>A component that a placeholder holds switched off until the code switches it on (a tween the code plays).</summary>
    public interface IPlaceholderDisabled { }
}
