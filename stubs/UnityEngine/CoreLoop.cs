/*
 * Stand-in for the Unity player loop: Awake, OnEnable, Start (also as a coroutine) before the first
 * Update, Update every frame, Invoke, coroutines with their yield instructions, OnDestroy at the
 * end of the frame, and scene changes. Time advances a fixed 1/60 s a frame, so runs repeat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 60f;
        public static float timeScale = 1f;
        /// <summary>
        /// The frame time here is always 1/60 s scaled by timeScale, unlike Unity, where deltaTime
        /// is the measured time of the last frame, so every run of the same input gives the same
        /// times.
        /// </summary>
        public static float deltaTime { get { return FrameStep * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameStep; } }
        public static float time { get; internal set; }
        /// <summary>
        /// This clock moves a fixed 1/60 s per Frame call, unlike Unity, where realtimeSinceStartup
        /// follows the wall clock. WaitForSecondsRealtime therefore counts frames here, and 1 s is
        /// 60 frames.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float mUntil;
        public WaitForSecondsRealtime(float time) { mUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < mUntil - 0.0001f; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        internal string mScene;
    }

    /// <summary> A running coroutine: a stack of enumerators, the innermost on top. </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool mDone;
        private object mWait;
        private Coroutine mWaiter;
        private float mWakeAt;
        private int mYieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mStack.Push(routine);
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return mWait is WaitForEndOfFrame; } }

        /// <summary> Runs until the next yield that must wait; endOfFrame marks the end-of-frame pass. </summary>
        internal void Resume(bool endOfFrame)
        {
            if (mDone) return;
            if (mWait != null && !Ready(endOfFrame)) return;
            mWait = null;
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (mDone) return;
                if (!more)
                {
                    mStack.Pop();
                    if (mStack.Count == 0)
                    {
                        Stop();
                        // A coroutine that waits for this one goes on in the same frame.
                        if (mWaiter != null) mWaiter.Resume(false);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction)
                {
                    if (!((CustomYieldInstruction)y).keepWaiting) continue;
                    mWait = y;
                    return;
                }
                if (y is IEnumerator)
                {
                    mStack.Push((IEnumerator)y);
                    continue;
                }
                if (y is Coroutine && ((Coroutine)y).mDone) continue;
                if (y is Coroutine) ((Coroutine)y).mWaiter = this;
                if (y is AsyncOperation && ((AsyncOperation)y).isDone) continue;
                if (y is WaitForSeconds) mWakeAt = Time.time + ((WaitForSeconds)y).mSeconds;
                mWait = y ?? this;
                mYieldFrame = Time.frameCount;
                return;
            }
        }

        private bool Ready(bool endOfFrame)
        {
            object w = mWait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == this) return Time.frameCount > mYieldFrame;
            if (w is WaitForSeconds) return Time.time >= mWakeAt - 0.0001f;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is Coroutine) return ((Coroutine)w).mDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }
    }

    /// <summary>
    /// Runs the frames. The host registers each scene's setup, then calls LoadScene and Frame.
    /// </summary>
    public static class PlayerLoop
    {
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<Object> sDestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> sDelayed = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> sLoads = new List<AsyncOperation>();
        private static List<MonoBehaviour> sDeferred;
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> sMethods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static bool AssetBuilding;
        public static string ActiveScene { get; private set; } = string.Empty;
        public static IEnumerable<string> Scenes { get { return sScenes.Keys; } }

        public static void RegisterScene(string name, Action setup) { sScenes[name] = setup; }

        /// <summary> Builds an object tree with Awake held back until the whole tree exists; a scene setup (fill) also gets its empty serialized fields filled. </summary>
        public static T Build<T>(Func<T> build, bool fill = true)
        {
            bool outer = sDeferred == null;
            if (outer) sDeferred = new List<MonoBehaviour>();
            T result = build();
            if (!outer) return result;
            if (fill) Serialized.FillBuilt(sDeferred);
            List<MonoBehaviour> list = sDeferred;
            sDeferred = null;
            foreach (MonoBehaviour mb in list) Added(mb);
            return result;
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.IsAsset) return;
            if (!sBehaviours.Contains(mb)) sBehaviours.Add(mb);
            if (sDeferred != null) { sDeferred.Add(mb); return; }
            if (!c.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled && Object.IsAlive(mb)) Call(mb, "OnEnable");
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.mAwoken) return;
            mb.mAwoken = true;
            Call(mb, "Awake");
        }

        /// <summary> Wakes or puts to sleep the behaviours of an object and of its active children, as its activity changes. </summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.IsAsset) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (!sBehaviours.Contains(mb) || (sDeferred != null && sDeferred.Contains(mb))) continue;
                if (active)
                {
                    Awake(mb);
                    if (mb.enabled) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.mAwoken && mb.enabled) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform c in go.transform.mChildren.ToList())
            {
                if (Object.IsAlive(c) && c.gameObject.activeSelf) ActiveChanged(c.gameObject, active);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (sBehaviours.Contains(mb) && mb.mAwoken) Call(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            Coroutine c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.mDone = true;
                return c;
            }
            owner.mCoroutines.Add(c);
            c.Resume(false);
            return c;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (!sMethods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                sMethods[key] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(mb, null);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included. Unity starts Start as a coroutine but reports an error for
                // a coroutine Awake or Update.
                if (r is IEnumerator && Object.IsAlive(mb) && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary> Sends a message such as OnApplicationPause or OnApplicationQuit to every live behaviour. </summary>
        public static void Broadcast(string name, object value = null)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!Object.IsAlive(mb) || !mb.gameObject.activeInHierarchy) continue;
                try { mb.CallByName(name, value); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        /// <summary> Runs one frame. </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!Runs(mb) || mb.mStarted) continue;
                mb.mStarted = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (Runs(mb) && mb.mStarted) Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!Runs(mb) || mb.mInvokes.Count == 0) continue;
                foreach (KeyValuePair<string, float> inv in mb.mInvokes.ToArray())
                {
                    if (inv.Value > Time.time + 0.0001f || !mb.mInvokes.Remove(inv)) continue;
                    try { mb.CallByName(inv.Key, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!Object.IsAlive(mb)) continue;
                foreach (Coroutine c in mb.mCoroutines.ToArray()) if (!c.WaitsForEndOfFrame) c.Resume(false);
            }
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (Runs(mb)) Call(mb, "LateUpdate");
            }
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!Object.IsAlive(mb)) continue;
                foreach (Coroutine c in mb.mCoroutines.ToArray()) if (c.WaitsForEndOfFrame) c.Resume(true);
            }
            foreach (KeyValuePair<Object, float> d in sDelayed.ToArray())
            {
                if (d.Value > Time.time + 0.0001f) continue;
                sDelayed.Remove(d);
                Object.Destroy(d.Key);
            }
            FlushDestroyed();
            AdvanceLoads();
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return Object.IsAlive(mb) && mb.mAwoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void MarkDestroy(Object obj) { if (!sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj); }
        internal static void DestroyLater(Object obj, float t) { sDelayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        private static void FlushDestroyed()
        {
            while (sDestroyQueue.Count > 0)
            {
                Object o = sDestroyQueue[0];
                sDestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            // Destroying a Transform here destroys its whole game object and subtree, unlike
            // Unity, which refuses to destroy a Transform component and logs an error instead.
            if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList()) DestroyOne(t.gameObject);
                if (go.transform.parent != null) go.transform.parent.mChildren.Remove(go.transform);
                GameObject.RootChanged(go, false);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                bool active = c.gameObject.activeInHierarchy;
                if (c is MonoBehaviour mb) Finish(mb, active);
                c.mDestroyed = true;
                c.gameObject.mComponents.Remove(c);
                return;
            }
            obj.mDestroyed = true;
        }

        private static void DestroyOne(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Finish(mb, active);
            foreach (Component c in go.mComponents) c.mDestroyed = true;
            go.mDestroyed = true;
        }

        private static void Finish(MonoBehaviour mb, bool active)
        {
            if (!sBehaviours.Remove(mb)) return;
            if (active && mb.enabled) Call(mb, "OnDisable");
            mb.StopAllCoroutines();
            if (mb.mAwoken) Call(mb, "OnDestroy");
        }

        internal static AsyncOperation QueueLoad(string name, bool async)
        {
            AsyncOperation op = new AsyncOperation();
            op.mScene = name;
            if (!async) op.progress = 0.9f;
            sLoads.Add(op);
            return op;
        }

        /// <summary> A load moves on every frame: 0.3 a frame up to 0.9, then, once allowed, the scene changes. </summary>
        private static void AdvanceLoads()
        {
            foreach (AsyncOperation op in sLoads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    // Progress climbs a fixed 0.3 per frame, whatever the scene holds, unlike
                    // Unity, where progress follows the real loading work. An async load goes 0.3,
                    // 0.6, 0.9 over three frames, and on the fourth frame it switches if
                    // allowSceneActivation is set.
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                    continue;
                }
                if (!op.allowSceneActivation) continue;
                sLoads.Remove(op);
                LoadNow(op.mScene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary> Destroys every object that is not kept, then builds the named scene. </summary>
        public static void LoadNow(string name)
        {
            Action setup;
            if (!sScenes.TryGetValue(name, out setup)) throw new ArgumentException("Scene '" + name + "' is not registered in the host.");
            foreach (GameObject root in GameObject.Roots())
            {
                if (!root.IsAsset && !root.mKeep) DestroyNow(root);
            }
            FlushDestroyed();
            ActiveScene = name;
            Build(() => { setup(); return 0; });
        }
    }
}
