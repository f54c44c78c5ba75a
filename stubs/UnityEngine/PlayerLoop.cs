// Stand-in for the Unity engine: the loop a host drives (frames, messages, coroutines, scene loads). No part of the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int afterFrame;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static string activeScene = "", pendingScene;
        internal static bool quitRequested;
        static List<Routine> routines = new List<Routine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static long counter;
        static int frame;

        /// <summary>Set once the game has quit: every object is destroyed.</summary>
        public static bool hasQuit;

        /// <summary>The objects at the top of the hierarchy, in sibling order.</summary>
        public static GameObject[] Roots() { return roots.ToArray(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Starts afresh: destroys whatever is left, resets time and input, then loads the first scene.</summary>
        public static void Boot(string firstScene)
        {
            Shutdown();
            hasQuit = quitRequested = false;
            frame = 0;
            Time.time = Time.fixedTime = Time.deltaTime = 0;
            Input.Reset();
            Screen.Reset();
            LoadNow(firstScene);
        }

        /// <summary>Runs one frame; beforeUpdate is the host's input step, after the Starts and before the Updates.</summary>
        public static void RunFrame(Action beforeUpdate = null)
        {
            if (hasQuit) return;
            frame++;
            // Every frame lasts exactly 1/30 second here, unlike Unity's measured frame time, and
            // no FixedUpdate is ever sent.
            Time.deltaTime = 1f / 30f;
            Time.time += Time.deltaTime;
            Time.fixedTime = Time.time;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            if (beforeUpdate != null) beforeUpdate();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frame > r.afterFrame && Time.time >= r.resumeAt - 0.0001f) Step(r);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, "LateUpdate");
            DestroyPending();
            if (quitRequested) Quit();
            else if (pendingScene != null) LoadNow(pendingScene);
            Input.EndFrame();
        }

        /// <summary>Quits as Application.Quit does: every object is destroyed.</summary>
        public static void Quit()
        {
            Shutdown();
            hasQuit = true;
        }

        /// <summary>Sends a message such as OnApplicationFocus to every awake behaviour of an active object.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, args);
        }

        static void Shutdown()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            DestroyPending();
            roots.Clear();
            behaviours.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static long NextOrder() { return ++counter; }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.order = NextOrder();
                behaviours.Add(mb);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            Type type = mb.GetType();
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                // The most derived declaration wins, so a subclass's message hides its base's.
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(mb, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (building || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            // No OnEnable follows Awake anywhere in this stub, unlike Unity, which sends it right
            // after Awake to an enabled behaviour.
            Send(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Awake(mb);
            foreach (Transform child in go.transform.children.ToArray())
                AwakeTree(child.gameObject);
        }

        /// <summary>Sends OnDisable through a tree that has just left the active hierarchy.</summary>
        internal static void DisableTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) Send(mb, "OnDisable");
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DisableTree(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            // Only WaitForSeconds delays; any other yielded value, WaitForFixedUpdate or a nested
            // IEnumerator included, resumes on the next frame, whereas Unity waits for a nested
            // routine to finish.
            r.resumeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            r.afterFrame = frame;
            if (!routines.Contains(r)) routines.Add(r);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it with an
            // error.
            if (o.destroyed || o is Transform) return;
            if (o is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)o;
            DestroyTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Kill(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void LoadNow(string name)
        {
            pendingScene = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in roots.ToArray())
                if (!go.kept) DestroyNow(go);
            DestroyPending();
            activeScene = name;
            long from = counter;
            // As in the engine, every field of the scene is set before any Awake runs.
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.order > from && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            if (parent != null)
            {
                roots.Remove(go);
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            go.SetActiveRaw(source.activeSelf);
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)go.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localScale = st.localScale;
            ct.eulerAngles = st.eulerAngles;
            ct.sizeDelta = st.sizeDelta;
            ct.pivot = st.pivot;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // Every field, private ones too, is copied as it stands, so a list that Remap does
                // not replace stays shared with the source; Unity copies serialized fields only
                // and gives the rest their fresh defaults.
                var copy = (Component)c.CopyFields();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.awoken = mb.started = false;
                go.components.Add(copy);
                Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                Clone(child.gameObject, ct, map);
            return go;
        }

        /// <summary>Points a clone's fields at the clone's own objects; listeners are not copied.</summary>
        internal static void Remap(Dictionary<Object, Object> map)
        {
            foreach (Object o in new List<Object>(map.Values))
            {
                if (!(o is MonoBehaviour)) continue;
                for (Type t = o.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        object v = f.GetValue(o);
                        if (v is Events.UnityEventBase) f.SetValue(o, Activator.CreateInstance(v.GetType()));
                        else if (v is Object r) f.SetValue(o, Mapped(map, r));
                        else if (v is IList list && v.GetType().IsArray && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
                        {
                            var copy = Array.CreateInstance(v.GetType().GetElementType(), list.Count);
                            for (int i = 0; i < list.Count; i++) copy.SetValue(Mapped(map, list[i]), i);
                            f.SetValue(o, copy);
                        }
                        else if (v is IList items && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                        {
                            var copy = (IList)Activator.CreateInstance(v.GetType());
                            foreach (object item in items) copy.Add(Mapped(map, item));
                            f.SetValue(o, copy);
                        }
                    }
            }
        }

        static object Mapped(Dictionary<Object, Object> map, object item)
        {
            Object found;
            return item is Object o && map.TryGetValue(o, out found) ? found : item;
        }
    }
}
