// Stand-in for the Unity engine: the player loop (lifecycle messages, coroutines, deferred Destroy,
// scene loading). Engine itself is not Unity's API: it is the stand-in's own door for the host,
// which builds scenes, runs frames and quits, as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly HashSet<Behaviour> Awoken = new HashSet<Behaviour>();
        internal static bool Loading;
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<double, Object>> toDestroy = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int phase;

        /// <summary>Registers how the scene of this name is built, for Application.LoadLevelAdditiveAsync.</summary>
        public static void RegisterScene(string sceneName, Action build) { scenes[sceneName] = build; }

        /// <summary>Runs the builder with every object it makes held asleep, as Unity's loader sets fields
        /// before Awake; then wakes the active ones.</summary>
        public static void LoadScene(Action build)
        {
            int first = Objects.Count;
            Loading = true;
            try { build(); } finally { Loading = false; }
            foreach (var go in Objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy) go.GetComponents<Behaviour>().ToList().ForEach(Wake);
            }
        }

        internal static void LoadScene(string sceneName) { LoadScene(scenes[sceneName]); }

        /// <summary>Marks an object as an asset (a prefab): never live itself, only copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject go) { go.prefab = true; return go; }

        /// <summary>Runs frames of 1/60 s until this much game time has passed.</summary>
        public static void Run(float seconds)
        {
            // Every frame advances the clock by exactly 1/60 s, so Run(0.5f) gives 30 frames.
            // Under Unity, frame time varies with the device and load.
            for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.now += 1d / 60d;
            foreach (var b in toStart.ToList())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                toStart.Remove(b);
                started.Add(b);
                Call(b, "Start");
            }
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            Broadcast("Update");
            Resume(c => c.wait == null || c.wait is WaitForSeconds && Time.now >= c.resumeAt
                || c.wait is Coroutine && ((Coroutine)c.wait).done || c.wait is AsyncOperation && ((AsyncOperation)c.wait).isDone);
            Broadcast("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in toDestroy.Where(d => d.Key <= Time.now + 1e-9).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.Value);
            }
            foreach (var op in loads.ToList())
            {
                // A queued load reports 0.9 progress. On the first frame that finds
                // allowSceneActivation set, it builds the whole scene at once and finishes. Unity
                // spreads loading over several frames in the background.
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit() { Broadcast("OnApplicationQuit"); }

        /// <summary>Destroys every object and sets the clock back to zero, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            Objects.Where(g => g.transform.parent == null).ToList().ForEach(DestroyNow);
            coroutines.Clear();
            toDestroy.Clear();
            loads.Clear();
            toStart.Clear();
            started.Clear();
            Time.now = Time.fixedNow = 0;
            Time.frameCount = 0;
        }

        internal static void Walk(GameObject go, Action<GameObject> visit)
        {
            visit(go);
            foreach (var child in go.transform.children.ToList()) Walk(child.gameObject, visit);
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject go)
        {
            var list = new List<Behaviour>();
            if (Loading) return list;
            Walk(go, g => { if (g.activeInHierarchy) list.AddRange(g.GetComponents<Behaviour>()); });
            return list;
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            if (Loading) return;
            var after = ActiveBehaviours(go);
            foreach (var b in before.Except(after).Where(Awoken.Contains))
            {
                if (b.enabled) Call(b, "OnDisable");
                StopCoroutines(b);
            }
            foreach (var b in after.Except(before))
            {
                if (!Awoken.Contains(b)) Wake(b);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null || Awoken.Contains(b) || b.destroyed) return;
            Awoken.Add(b);
            Call(b, "Awake");
            if (b.enabled) Call(b, "OnEnable");
            if (!started.Contains(b)) toStart.Add(b);
        }

        internal static void Call(Behaviour b, string message)
        {
            MethodInfo method;
            if (!Messages(b.GetType()).TryGetValue(message, out method)) return;
            try
            {
                var routine = method.Invoke(b, null) as IEnumerator;
                if (routine != null) StartCoroutine((MonoBehaviour)b, routine);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        static Dictionary<string, MethodInfo> Messages(Type type)
        {
            Dictionary<string, MethodInfo> found;
            if (messages.TryGetValue(type, out found)) return found;
            found = new Dictionary<string, MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.GetParameters().Length == 0 && !found.ContainsKey(m.Name)) found[m.Name] = m;
                }
            }
            return messages[type] = found;
        }

        static void Broadcast(string message)
        {
            var live = Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Behaviour>())
                .Where(b => b.enabled && started.Contains(b) && Messages(b.GetType()).ContainsKey(message)).ToList();
            foreach (var b in live)
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Behaviour owner) { coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList().ForEach(c => c.done = true); }

        internal static IEnumerator InvokeLater(MonoBehaviour target, string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            int now = ++phase;
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                if (co.done) coroutines.Remove(co);
                else if (co.stamp < now && ready(co)) Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = current is YieldInstruction ? current : null;
                var seconds = current as WaitForSeconds;
                if (seconds != null) co.resumeAt = Time.now + seconds.seconds;
                co.stamp = phase;
                return;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) toDestroy.Add(new KeyValuePair<double, Object>(Time.now + t, obj));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                Dispose(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
                return;
            }
            var all = new List<GameObject>();
            Walk(go, all.Add);
            var active = all.Where(g => g.activeInHierarchy).ToList();
            all.ForEach(g => { g.destroyed = true; Objects.Remove(g); });
            all.ForEach(g => g.components.ToList().ForEach(c => Dispose(c, active.Contains(g))));
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void Dispose(Component c, bool active)
        {
            var b = c as Behaviour;
            if (b != null && Awoken.Remove(b))
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static GameObject Copy(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = Loading;
            Loading = true;
            var copy = Clone(source, map);
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Loading = wasLoading;
            if (!Loading && copy.activeInHierarchy) ActivationChanged(copy, new List<Behaviour>());
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            map[source.transform] = copy.transform;
            foreach (var c in source.GetComponents<Component>().Skip(1))
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            if (!source.activeSelf) copy.SetActive(false);
            foreach (Transform child in source.transform) Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field is copied if it is public or marked SerializeField. Any struct
                    // counts as serializable here, even one without [Serializable], which Unity's
                    // serializer would skip.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsInitOnly || !Serialized(f.FieldType)) continue;
                    var value = f.GetValue(from);
                    var obj = value as Object;
                    Object mapped;
                    if (obj != null && map.TryGetValue(obj, out mapped)) value = mapped;
                    // Values are assigned as they stand, so the original and the copy share an
                    // array, a List or a [Serializable] class instance. Unity's Instantiate gives
                    // the copy its own copy of that data. References to objects inside the copied
                    // hierarchy are remapped to their copies, as in Unity.
                    f.SetValue(to, value);
                }
            }
        }

        static bool Serialized(Type type)
        {
            if (type.IsArray) return Serialized(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)
                || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
