/*
 * Stand-in for the Unity engine's object model: Object with Unity's null semantics, GameObject,
 * Component, Behaviour, MonoBehaviour and the Transform hierarchy. Positions, rotations (about any
 * axis, the game uses z) and scales are kept locally and combined through the parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a scene graph in memory. Each GameObject holds its Transform at index 0 of its
    /// component list. Root objects sit in a static list that SetParent updates through
    /// RootChanged, and scene searches walk those roots parents first, skipping asset trees.
    /// Liveness is the mDestroyed flag, which the == operator and the bool conversion test, so a
    /// destroyed object compares equal to null. Adding components, enabling, activation, destroying
    /// and coroutines are handed on to PlayerLoop.
    /// </summary>
    public class Object
    {
        private static int sNextId = 1;
        private readonly int mId = sNextId++;
        private string mName = string.Empty;
        internal bool mDestroyed;
        internal bool mDestroyPending;

        public virtual string name { get { return mName; } set { mName = value ?? string.Empty; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return mId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool la = IsAlive(a), lb = IsAlive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) { PlayerLoop.DestroyLater(obj, t); return; }
            obj.mDestroyPending = true;
            PlayerLoop.MarkDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            PlayerLoop.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its root as kept, unlike Unity, which acts only on
            // root objects and warns otherwise.
            if (go != null) go.transform.root.gameObject.mKeep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public static Object Instantiate(Object original) { return Clone.Copy(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone.Copy(original, parent, instantiateInWorldSpace, Vector3.zero, Quaternion.identity, true);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone.Copy(original, null, true, position, rotation, false, true);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone.Copy(original, parent, true, position, rotation, false, true);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object { return (T)Instantiate((Object)original, parent, worldSpace); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> sRoots = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true;
        internal bool mKeep;
        internal bool mAsset;       // a prefab or placeholder held by Resources, outside the scene
        internal bool mPlaceholder; // answers GetComponent for engine types with a blank one
        internal Dictionary<string, int> mArrayLengths;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform), false);
            if (PlayerLoop.AssetBuilding) mAsset = true;
            sRoots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy
        {
            get { return mActive && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool IsAsset { get { return mAsset || (transform.parent != null && transform.parent.gameObject.IsAsset); } }

        internal static void RootChanged(GameObject go, bool isRoot)
        {
            sRoots.Remove(go);
            if (isRoot) sRoots.Add(go);
        }
        internal static List<GameObject> Roots() { return sRoots.Where(g => IsAlive(g)).ToList(); }

        /// <summary> Every live object of the scene, parents before children, in creation order. </summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in Roots())
            {
                if (root.IsAsset) continue;
                foreach (Transform t in root.transform.SelfAndDescendants()) yield return t.gameObject;
            }
        }

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool before = activeInHierarchy;
            mActive = value;
            bool after = activeInHierarchy;
            if (before != after) PlayerLoop.ActiveChanged(this, after);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public Component AddComponent(Type type) { return AddComponentInternal(type, true); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponentInternal(Type type, bool awake)
        {
            if (type == typeof(Transform) && mComponents.Count > 0 && type != typeof(RectTransform)) return transform;
            if (type == typeof(RectTransform) && mComponents.Count > 0)
            {
                if (transform is RectTransform) return transform;
                RectTransform rt = new RectTransform();
                rt.CopyFrom(transform);
                rt.mGameObject = this;
                mComponents[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (awake) PlayerLoop.Added(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            }
            // A placeholder adds and returns a blank component of any concrete engine type it
            // lacks, unlike Unity, which returns null for a missing component.
            if (mPlaceholder && type.Assembly == typeof(Object).Assembly && !type.IsAbstract && type != typeof(Component))
            {
                return AddComponent(type);
            }
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return mComponents.Where(c => IsAlive(c) && c is T).Cast<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// With no method of that name on any behaviour, nothing happens here, whereas Unity's
        /// default SendMessage logs an error when it finds no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in mComponents.ToArray())
            {
                if (c is MonoBehaviour mb && IsAlive(mb)) mb.CallByName(methodName, value);
            }
        }

        /// <summary> Finds an active object by name, or by a path such as "Canvas/Panel/Button". </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; --i)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public bool CompareTag(string tag) { return mGameObject.tag == tag; }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy) PlayerLoop.EnabledChanged(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> mInvokes = new List<KeyValuePair<string, float>>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { foreach (Coroutine c in mCoroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { mInvokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void CancelInvoke() { mInvokes.Clear(); }
        public void CancelInvoke(string methodName) { mInvokes.RemoveAll(p => p.Key == methodName); }


        /// <summary> Calls a method of this behaviour by name, private ones included, as Unity's messages do. </summary>
        internal object CallByName(string methodName, object value)
        {
            // Only the first method of that name with a usable parameter count is called on each
            // behaviour. A one-parameter method is skipped when value is null.
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        object r = m.Invoke(this, null);
                        return r;
                    }
                    if (ps.Length == 1 && value != null)
                    {
                        object arg = value;
                        if (!ps[0].ParameterType.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, ps[0].ParameterType);
                        return m.Invoke(this, new[] { arg });
                    }
                }
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Vector3 mLocalPosition = Vector3.zero;
        private Quaternion mLocalRotation = Quaternion.identity;
        private Vector3 mLocalScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            mParent = other.mParent;
            mChildren.AddRange(other.mChildren);
            foreach (Transform c in mChildren) c.mParent = this;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(other)] = this;
            mLocalPosition = other.mLocalPosition;
            mLocalRotation = other.mLocalRotation;
            mLocalScale = other.mLocalScale;
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mChildren.Count(c => IsAlive(c)); } }
        public Transform GetChild(int index) { return mChildren.Where(c => IsAlive(c)).ElementAt(index); }
        public IEnumerator GetEnumerator() { return mChildren.Where(c => IsAlive(c)).ToList().GetEnumerator(); }
        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Math.Max(0, Math.Min(index, mParent.mChildren.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            if (mParent != null) mParent.mChildren.Remove(this);
            mParent = p;
            if (p != null) p.mChildren.Add(this);
            GameObject.RootChanged(gameObject, p == null);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool after = gameObject.activeInHierarchy;
            if (before != after) PlayerLoop.ActiveChanged(gameObject, after);
        }
        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        private static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        public Vector3 lossyScale
        {
            // Scales are multiplied axis by axis and parent rotation is ignored. Unity derives
            // lossyScale from the whole world matrix, so the two differ under a rotated parent
            // with unequal scales.
            get { return mParent == null ? mLocalScale : Mul(mParent.lossyScale, mLocalScale); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Inverse(mParent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        private static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }


        public void Rotate(Vector3 eulers) { mLocalRotation = mLocalRotation * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) { mLocalRotation = mLocalRotation * Quaternion.AngleAxis(angle, axis); }

        /// <summary> Finds a child by name or by a path of names below this transform, inactive ones included. </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => IsAlive(c) && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in mChildren.ToArray())
            {
                if (!IsAlive(c)) continue;
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Here this is simply the local x and y, since there are no anchors, while Unity measures
        /// it from the anchor reference point. The two agree only when the anchors sit at the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }
}
