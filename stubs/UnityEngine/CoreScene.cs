/*
 * Stand-in for Unity's scenes, Resources and Instantiate. Scenes and prefabs are built by setups
 * that the host registers; text resources are the files under the game's Resources folder; art
 * (sprites, clips, textures, effects) is a blank placeholder named after its path. Serialized
 * fields still empty after a setup get blank objects, as the editor would have filled them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string mText;
        public TextAsset(string text) { mText = text; }
        public string text { get { return mText; } }
        /// <summary>
        /// Unlike Unity's TextAsset, which returns the file's raw bytes, this gives the UTF-8
        /// encoding of the text read from the file, so a binary resource does not come back
        /// unchanged.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(mText); } }
    }

    public static class Resources
    {
        private static Dictionary<string, string> sFiles;
        private static readonly Dictionary<string, Func<GameObject>> sPrefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        /// <summary> The folder that holds the text resources; the game's build copies them beside it. </summary>
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary> Registers the setup that builds the prefab found at this path. </summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { sPrefabBuilders[path] = build; sAssets.Remove(path); }

        private static string FindText(string path)
        {
            if (sFiles == null)
            {
                sFiles = new Dictionary<string, string>();
                if (Directory.Exists(Root))
                {
                    foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                        int dot = rel.LastIndexOf('.');
                        if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
                        sFiles[rel] = f;
                    }
                }
            }
            string file;
            return sFiles.TryGetValue(path, out file) ? file : null;
        }

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindText(path);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            if (type != null && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(Object))
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                return blank;
            }
            Object asset;
            if (!sAssets.TryGetValue(path, out asset) || !asset)
            {
                Func<GameObject> build;
                bool registered = sPrefabBuilders.TryGetValue(path, out build);
                bool was = PlayerLoop.AssetBuilding;
                PlayerLoop.AssetBuilding = true;
                try
                {
                    // A path with no registered setup gives an empty GameObject named after the
                    // path, here and also when no type is given and no text file matches; Unity's
                    // Resources.Load returns null for a path it cannot find.
                    GameObject go = registered ? build() : new GameObject(Path.GetFileName(path));
                    go.mAsset = true;
                    go.mPlaceholder = !registered;
                    foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                    {
                        foreach (Component c in t.gameObject.mComponents.ToArray()) Serialized.Fill(c, 0);
                    }
                    asset = go;
                }
                finally
                {
                    PlayerLoop.AssetBuilding = was;
                }
                sAssets[path] = asset;
            }
            if (type != null && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
            return asset;
        }

        /// <summary>
        /// The body is empty, so nothing is unloaded; Unity frees the asset's memory here.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// The operation is already done when it is returned; Unity's UnloadUnusedAssets runs over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    /// <summary> Fills serialized fields that a setup left empty, as the editor would have. </summary>
    public static class Serialized
    {
        private const int MAX_DEPTH = 2;
        private static readonly Dictionary<GameObject, int> sDepth = new Dictionary<GameObject, int>();

        /// <summary> Gives a serialized array field of this object's components its length. </summary>
        public static void Length(GameObject go, string field, int length)
        {
            if (go.mArrayLengths == null) go.mArrayLengths = new Dictionary<string, int>();
            go.mArrayLengths[field] = length;
        }

        /// <summary> Keeps a serialized field of this object's components empty, as the editor left it. </summary>
        public static void Empty(GameObject go, string field) { Length(go, field, -1); }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        internal static void Fill(Component c, int depth)
        {
            if (!(c is MonoBehaviour)) return;
            int d;
            if (sDepth.TryGetValue(c.gameObject, out d)) depth = d;
            if (depth > MAX_DEPTH) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                int kept;
                if (c.gameObject.mArrayLengths != null && c.gameObject.mArrayLengths.TryGetValue(f.Name, out kept) && kept < 0) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, string.Empty);
                else if (ft.IsArray)
                {
                    int n = 0;
                    if (c.gameObject.mArrayLengths != null) c.gameObject.mArrayLengths.TryGetValue(f.Name, out n);
                    Array a = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; ++i) a.SetValue(Blank(ft.GetElementType(), c, f.Name + i, depth), i);
                    f.SetValue(c, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Blank(ft, c, f.Name, depth));
            }
        }

        private static object Blank(Type type, Component owner, string name, int depth)
        {
            if (!typeof(Object).IsAssignableFrom(type)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsAbstract || type == typeof(Object) || type == typeof(Component)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.mPlaceholder = true;
                sDepth[go] = depth + 1;
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                Component c = go.AddComponent(type);
                if (PlayerLoop.AssetBuilding) Fill(c, depth + 1);
                return type == typeof(Transform) ? go.transform : c;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void FillBuilt(List<MonoBehaviour> built)
        {
            for (int i = 0; i < built.Count; ++i) Fill(built[i], 0);
        }
    }

    /// <summary> Copies an object tree for Instantiate, pointing references inside the tree at the copies. </summary>
    internal static class Clone
    {
        internal static Object Copy(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation, bool parented = false, bool placed = false)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Only the name is carried over to a new blank instance; Unity's Instantiate
                // copies the original's serialized data into the clone.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<MonoBehaviour> made = new List<MonoBehaviour>();
            bool was = PlayerLoop.AssetBuilding;
            PlayerLoop.AssetBuilding = false;
            GameObject root;
            try
            {
                root = CopyTree(src, null, map);
                root.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> p in map.ToList())
                {
                    if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
                }
                if (parent != null || parented) root.transform.SetParent(parent, worldSpace);
                if (placed)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                PlayerLoop.AssetBuilding = was;
            }
            if (was) return Result(original, root, map);
            PlayerLoop.Build(() =>
            {
                foreach (Transform t in root.transform.SelfAndDescendants().ToList())
                {
                    foreach (Component c in t.gameObject.mComponents.ToArray()) PlayerLoop.Added(c);
                }
                return 0;
            }, false);
            return Result(original, root, map);
        }

        private static Object Result(Object original, GameObject root, Dictionary<Object, Object> map)
        {
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.mActive = src.mActive;
            go.mPlaceholder = src.mPlaceholder;
            go.mArrayLengths = src.mArrayLengths;
            Transform st = src.transform;
            if (st is RectTransform)
            {
                RectTransform rt = (RectTransform)go.AddComponentInternal(typeof(RectTransform), false);
                RectTransform srt = (RectTransform)st;
                // Only sizeDelta and pivot are copied from the source RectTransform, whereas
                // Unity's Instantiate copies every RectTransform property, anchors included.
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
            }
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[src] = go;
            map[st] = go.transform;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.mGameObject = go;
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.mChildren.ToArray())
            {
                if (Object.IsAlive(child)) CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // A game script's copy keeps only its serialized fields, as the engine's does; an engine component is copied whole.
                List<FieldInfo> serialized = t.Assembly == typeof(Object).Assembly ? null : Serialized.Fields(t).ToList();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (serialized != null && !serialized.Contains(f))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour && to is Behaviour) SetEnabled((Behaviour)to, ((Behaviour)from).enabled);
        }

        private static void SetEnabled(Behaviour b, bool value)
        {
            typeof(Behaviour).GetField("mEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(b, value);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : value;
            }
            Array a = value as Array;
            if (a != null && !a.GetType().GetElementType().IsValueType)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; ++i) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in (IList)value) list.Add(Remap(e, map));
                return list;
            }
            return value is Array ? ((Array)value).Clone() : value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { PlayerLoop.QueueLoad(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return PlayerLoop.QueueLoad(sceneName, true); }
    }
}
