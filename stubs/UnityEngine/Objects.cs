// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour): not the engine. Objects live in scenes, are found by name while
// active, and get their messages from Host (Host.cs), which runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        static bool IsNull(Object o) { return o is null || o.destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Host.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null) { Debug.Log("DontDestroyOnLoad only works for root GameObjects: " + go.name); return; }
            go.MoveToScene(Host.ddol);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Host.Copy(original, parent);
            Host.Activate(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal SceneData scene;

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, null) { }

        /// <summary>A RectTransform among the types replaces the Transform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.Created(this);
            if (components != null)
                foreach (Type t in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
                    AddComponent(t);
        }

        /// <summary>A detached object, in no scene, as a prefab asset is (host side).</summary>
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf) return false;
                Transform p = transform.parent;
                return p == null ? scene != null && scene.loaded : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            bool now = activeInHierarchy;
            if (was && !now) Host.Deactivate(this);
            else if (!was && now) Host.Activate(this);
        }

        internal void MoveToScene(SceneData target)
        {
            scene?.roots.Remove(this);
            scene = target;
            target?.roots.Add(this);
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        internal T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serializer.Fill(c, 0);
            components.Add(c);
            if (c is MonoBehaviour mb) Host.Register(mb);
            if (activeInHierarchy) Host.Activate(this);
            return c;
        }

        /// <summary>The first active object with this name, in any loaded scene.</summary>
        public static GameObject Find(string name)
        {
            // Names are matched only as whole names here, so a name containing '/' finds only an
            // object with that exact name, unlike Unity's GameObject.Find, which reads such a name
            // as a path through the hierarchy.
            foreach (SceneData s in Host.LoadedScenes())
                foreach (GameObject root in s.roots.ToList())
                {
                    GameObject found = FindIn(root, name);
                    if (found != null) return found;
                }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindIn(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject?.name ?? ""; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    /// <summary>
    /// Behaviour here has no enabled property, unlike Unity's Behaviour, where turning enabled off
    /// stops Update and sends OnDisable.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, enabledNow, enableSent, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Transform parent => parentTransform;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public int GetSiblingIndex() { return parentTransform == null ? gameObject.scene?.roots.IndexOf(gameObject) ?? 0 : parentTransform.children.IndexOf(this); }

        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else gameObject.MoveToScene(null);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else gameObject.MoveToScene(Host.active);
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Host.Deactivate(gameObject);
            else if (!was && now) Host.Activate(gameObject);
        }
    }

    public class RectTransform : Transform { }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeAt;
        internal int stepFrame;
        internal bool done;
    }
}
