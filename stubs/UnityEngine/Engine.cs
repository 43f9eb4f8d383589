// Stand-in for Unity's player loop (no Unity engine here): the host drives simulated frames, scene loads and application messages through this class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Set by the host: builds the objects of scene buildIndex in the active scene. Awake runs after it returns.</summary>
        public static Action<int> SceneBuilder;

        /// <summary>Raised each frame after Update and the coroutine/Invoke steps, before LateUpdate, with Time.deltaTime.</summary>
        public static event Action<float> OnFrame;

        /// <summary>Incremented by Reset, so stand-ins that subscribe to OnFrame know to subscribe again.</summary>
        public static int Generation;

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested;

        public const float FrameSeconds = 0.02f;

        internal static double s_Time, s_Realtime;
        internal static int s_FrameCount;
        internal static long s_Tick;
        internal static float s_DeltaTime;
        internal static int s_ActiveScene;

        static readonly List<GameObject> s_SceneRoots = new List<GameObject>();
        static readonly List<GameObject> s_KeptRoots = new List<GameObject>();
        static readonly List<GameObject> s_AssetRoots = new List<GameObject>();

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_Updates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_FixedUpdates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_LateUpdates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartPending = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();

        static readonly List<Component> s_PendingAwake = new List<Component>();
        static int s_BuildDepth;
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static bool s_ListsDirty;
        static int s_PendingLoad = -1;

        sealed class Timer
        {
            public MonoBehaviour Owner;
            public double Due;
            public int Frame;
            public Action Action;
            public bool Done;
        }

        static readonly List<Timer> s_Timers = new List<Timer>();

        // ---------------------------------------------------------------- host API

        /// <summary>Destroys every object (no OnDestroy), clears registries, input, time, PlayerPrefs cache, pending loads and OnFrame subscribers.</summary>
        public static void Reset()
        {
            foreach (List<GameObject> roots in new[] { s_SceneRoots, s_KeptRoots, s_AssetRoots })
            {
                foreach (GameObject go in roots.ToArray()) MarkDestroyed(go);
                roots.Clear();
            }
            Resources.Clear();
            s_Behaviours.Clear(); s_Updates.Clear(); s_FixedUpdates.Clear(); s_LateUpdates.Clear(); s_StartPending.Clear();
            s_Colliders.Clear(); s_Cameras.Clear(); s_PendingAwake.Clear(); s_DestroyQueue.Clear(); s_Timers.Clear();
            Coroutines.Clear();
            Physics2DWorld.Clear();
            Input.Clear();
            PlayerPrefs.Unload();
            ScreenCapture.Clear();
            s_Time = s_Realtime = 0;
            s_FrameCount = 0;
            s_DeltaTime = 0f;
            s_BuildDepth = 0;
            s_PendingLoad = -1;
            s_ActiveScene = 0;
            s_ListsDirty = false;
            OnFrame = null;
            QuitRequested = false;
            Generation++;
        }

        /// <summary>Now: destroys the scene objects not kept by DontDestroyOnLoad, makes index active and calls SceneBuilder(index).</summary>
        public static void LoadSceneNow(int index)
        {
            s_PendingLoad = -1;
            foreach (GameObject root in s_SceneRoots.ToArray()) DestroyNow(root);
            s_SceneRoots.Clear();
            s_ActiveScene = index;
            CompactLists();
            Build(() => SceneBuilder?.Invoke(index));
        }

        /// <summary>Runs build with Awake held back until it returns (as a scene's objects wake after the scene is loaded).</summary>
        public static void Build(Action build)
        {
            s_BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BuildDepth--;
            }
            if (s_BuildDepth == 0)
            {
                for (int i = 0; i < s_PendingAwake.Count; i++) DoAwake(s_PendingAwake[i]);
                s_PendingAwake.Clear();
            }
        }

        /// <summary>The roots kept by DontDestroyOnLoad.</summary>
        public static GameObject[] DontDestroyRoots() => s_KeptRoots.ToArray();

        /// <summary>Calls that private or public method on every active and enabled behaviour.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            args ??= Array.Empty<object>();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Awoken || b.m_Destroyed || !b.m_Enabled || b.m_GameObject.m_Kind == SceneKind.Asset || !b.m_GameObject.activeInHierarchy) continue;
                MethodInfo m = Lifecycle.FindMessage(b.GetType(), method, args.Length);
                if (m != null) Call(() => m.Invoke(b, args));
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame of 0.02 s: Start, FixedUpdate, triggers, Update, coroutines, Invoke, OnFrame, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            s_FrameCount++;
            // Every frame gets the same 0.02 s deltaTime. In Unity, Time.deltaTime follows the
            // actual frame time and changes from frame to frame.
            s_DeltaTime = FrameSeconds;
            s_Time += s_DeltaTime;
            // Real time advances by the same fixed step as game time, not by the wall clock as
            // Unity's realtime does. This keeps WaitForSecondsRealtime in step with
            // WaitForSeconds.
            s_Realtime += FrameSeconds;
            Input.BeginFrame();

            RunStarts();

            // Exactly one FixedUpdate pass and one Physics2DWorld.Step run per frame. Unity
            // instead runs as many fixed steps as the elapsed time needs, which may be zero or
            // several in a frame.
            long fixedTick = ++s_Tick;
            RunHook(s_FixedUpdates, 1);
            Physics2DWorld.Step();
            Coroutines.Resume(Coroutines.Wait.FixedUpdate, fixedTick);

            RunHook(s_Updates, 0);
            long updateTick = ++s_Tick;
            Coroutines.Resume(Coroutines.Wait.Null, updateTick);
            RunTimers();

            Action<float> onFrame = OnFrame;
            if (onFrame != null) Call(() => onFrame(s_DeltaTime));

            RunHook(s_LateUpdates, 2);

            long endTick = ++s_Tick;
            Coroutines.Resume(Coroutines.Wait.EndOfFrame, endTick);
            ++s_Tick;

            ProcessDestroyQueue();
            ScreenCapture.WritePending();
            Input.EndFrame();
            if (s_PendingLoad >= 0) LoadSceneNow(s_PendingLoad);
        }

        // ---------------------------------------------------------------- internals used by the stand-in

        internal static List<GameObject> RootList(SceneKind kind) =>
            kind == SceneKind.Scene ? s_SceneRoots : kind == SceneKind.DontDestroy ? s_KeptRoots : s_AssetRoots;

        internal static GameObject[] SceneRoots() => s_SceneRoots.ToArray();

        internal static void RequestLoad(int index) => s_PendingLoad = index;

        internal static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Register(Component c)
        {
            if (c.m_Registered || c.m_Destroyed || c.m_GameObject.m_Kind == SceneKind.Asset) return;
            c.m_Registered = true;
            switch (c)
            {
                case MonoBehaviour b:
                    Lifecycle info = Lifecycle.Get(b.GetType());
                    s_Behaviours.Add(b);
                    if (info.Update != null) { b.m_Update = (Action)Delegate.CreateDelegate(typeof(Action), b, info.Update); s_Updates.Add(b); }
                    if (info.FixedUpdate != null) { b.m_FixedUpdate = (Action)Delegate.CreateDelegate(typeof(Action), b, info.FixedUpdate); s_FixedUpdates.Add(b); }
                    if (info.LateUpdate != null) { b.m_LateUpdate = (Action)Delegate.CreateDelegate(typeof(Action), b, info.LateUpdate); s_LateUpdates.Add(b); }
                    break;
                case Collider2D col:
                    s_Colliders.Add(col);
                    break;
                case Camera cam:
                    s_Cameras.Add(cam);
                    break;
            }
        }

        internal static void RequestAwake(Component c)
        {
            if (s_BuildDepth > 0) s_PendingAwake.Add(c);
            else DoAwake(c);
        }

        static void DoAwake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed || c is Transform) return;
            GameObject go = c.m_GameObject;
            if (go.m_Kind == SceneKind.Asset || !go.activeInHierarchy) return;
            c.m_Awoken = true;
            c.EngineAwake();
            if (c is MonoBehaviour b && !b.m_Destroyed) s_StartPending.Add(b);
        }

        /// <summary>An object became active or inactive in the hierarchy: wake its components, or stop its coroutines.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.m_Kind == SceneKind.Asset) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active) { if (!c.m_Awoken) RequestAwake(c); }
                else if (c is MonoBehaviour b) Coroutines.StopAll(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) ActiveChanged(child.m_GameObject, active);
        }

        /// <summary>A tree moved between the scene, the kept objects and the assets.</summary>
        internal static void ChangeKind(GameObject go, SceneKind kind)
        {
            SceneKind old = go.m_Kind;
            go.m_Kind = kind;
            if (old == SceneKind.Asset && kind != SceneKind.Asset)
            {
                foreach (Component c in go.m_Components) Register(c);
                if (go.activeInHierarchy) foreach (Component c in go.m_Components.ToArray()) RequestAwake(c);
            }
            else if (kind == SceneKind.Asset)
            {
                s_ListsDirty = true;
                foreach (Component c in go.m_Components) if (c is MonoBehaviour b) Coroutines.StopAll(b);
            }
            foreach (Transform child in go.m_Transform.m_Children) ChangeKind(child.m_GameObject, kind);
        }

        /// <summary>Makes a tree an asset: out of every scene, no lifecycle, not found, kept over scene loads.</summary>
        internal static void MakeAsset(GameObject go)
        {
            if (go.m_Kind == SceneKind.Asset && go.m_Transform.m_Parent == null) return;
            if (go.m_Transform.m_Parent != null)
            {
                go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            else RootList(go.m_Kind).Remove(go);
            s_AssetRoots.Add(go);
            ChangeKind(go, SceneKind.Asset);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if ((object)go == null || go.m_Destroyed || go.m_Kind != SceneKind.Scene) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            s_SceneRoots.Remove(go);
            s_KeptRoots.Add(go);
            ChangeKind(go, SceneKind.DontDestroy);
        }

        internal static Object[] FindSceneObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (List<GameObject> roots in new[] { s_SceneRoots, s_KeptRoots })
            {
                foreach (GameObject root in roots.ToArray())
                {
                    Collect(root, type, found, firstOnly);
                    if (firstOnly && found.Count > 0) return found.ToArray();
                }
            }
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, List<Object> found, bool firstOnly)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            if (type.IsInstanceOfType(go)) found.Add(go);
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
            if (firstOnly && found.Count > 0) return;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, type, found, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (delay > 0f) AddTimer(null, delay, () => QueueDestroy(obj, 0f));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (s_ListsDirty) CompactLists();
        }

        /// <summary>Destroys now: the object leaves its parent, OnDestroy runs on woken behaviours, then everything in it reads as null.</summary>
        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            s_ListsDirty = true;
            if (o is GameObject go)
            {
                Transform t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else RootList(go.m_Kind).Remove(go);
                List<GameObject> tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        CallOnDestroy(c);
                foreach (GameObject g in tree) MarkDestroyed(g);
            }
            else if (o is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                CallOnDestroy(c);
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                if (c is MonoBehaviour b) Coroutines.StopAll(b);
            }
            else o.m_Destroyed = true;
        }

        static void CallOnDestroy(Component c)
        {
            if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed)
            {
                MethodInfo m = Lifecycle.Get(b.GetType()).OnDestroy;
                if (m != null) Call(() => m.Invoke(b, null));
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Subtree(child.m_GameObject, into);
        }

        static void MarkDestroyed(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour b) Coroutines.StopAll(b);
                }
            }
        }

        static void CompactLists()
        {
            s_ListsDirty = false;
            Predicate<Component> gone = c =>
            {
                if (!c.m_Destroyed && c.m_GameObject.m_Kind != SceneKind.Asset) return false;
                c.m_Registered = false;
                return true;
            };
            s_Behaviours.RemoveAll(gone);
            s_Updates.RemoveAll(gone);
            s_FixedUpdates.RemoveAll(gone);
            s_LateUpdates.RemoveAll(gone);
            s_StartPending.RemoveAll(gone);
            s_Colliders.RemoveAll(gone);
            s_Cameras.RemoveAll(gone);
            s_Timers.RemoveAll(t => t.Done || ((object)t.Owner != null && t.Owner.m_Destroyed));
            Coroutines.Compact();
        }

        static bool Runnable(MonoBehaviour b) =>
            !b.m_Destroyed && b.m_Enabled && b.m_GameObject.m_Kind != SceneKind.Asset && b.m_GameObject.activeInHierarchy;

        static void RunStarts()
        {
            bool any = false;
            for (int i = 0; i < s_StartPending.Count; i++)
            {
                MonoBehaviour b = s_StartPending[i];
                if (b.m_Started) { any = true; continue; }
                if (!Runnable(b)) continue;
                b.m_Started = true;
                any = true;
                MethodInfo start = Lifecycle.Get(b.GetType()).Start;
                if (start == null) continue;
                if (start.ReturnType == typeof(void)) Call(() => start.Invoke(b, null));
                else Call(() => b.StartCoroutine((System.Collections.IEnumerator)start.Invoke(b, null)));
            }
            if (any) s_StartPending.RemoveAll(b => b.m_Started || b.m_Destroyed);
        }

        static void RunHook(List<MonoBehaviour> list, int hook)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = list[i];
                if (!b.m_Started || !Runnable(b)) continue;
                Action a = hook == 0 ? b.m_Update : hook == 1 ? b.m_FixedUpdate : b.m_LateUpdate;
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void AddTimer(MonoBehaviour owner, float delay, Action action)
        {
            s_Timers.Add(new Timer { Owner = owner, Due = s_Time + delay, Frame = s_FrameCount, Action = action });
        }

        static void RunTimers()
        {
            int n = s_Timers.Count;
            bool fired = false;
            for (int i = 0; i < n; i++)
            {
                Timer t = s_Timers[i];
                if (t.Done || s_FrameCount <= t.Frame || s_Time < t.Due - 1e-5) continue;
                t.Done = true;
                fired = true;
                if ((object)t.Owner != null && t.Owner.m_Destroyed) continue;
                Call(t.Action);
            }
            if (fired) s_Timers.RemoveAll(t => t.Done);
        }
    }
}
