// Stand-in for the Unity engine's object model: Object (fake-null), GameObject, Component,
// Transform, Behaviour and MonoBehaviour, with Instantiate, Destroy and component search.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : objName; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objName = value; }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// The delay t is ignored, so the object goes at the end of the current frame, unlike
        /// Unity, which waits t seconds first.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.DestroyLater(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Cloner.Clone(original, null);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
        public static T FindObjectOfType<T>() where T : Object => Engine.AllObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => c && ((c as Component).gameObject.activeInHierarchy));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform, unlike Unity, which gives a plain Transform to
            // objects outside a UI.
            components.Add(new RectTransform { go = this });
            Engine.Register(this);
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        internal bool asset;
        internal bool ActiveChain => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        public bool activeInHierarchy => !destroyed && ActiveChain && !transform.root.gameObject.asset;

        /// <summary>
        /// Only Awake is sent here; no OnEnable or OnDisable message is ever sent, unlike Unity,
        /// which sends them when the active state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            if (value && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Serializer.FillEmpty(c);
            if (!(c is Transform) && activeInHierarchy && !Cloner.Cloning) Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        // As in Unity, the object itself is searched whatever its active state.
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponent<T>() ?? GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.ActiveChain) return;
            list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        public static GameObject Find(string name) => Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            bool wasRoot = Engine.IsRoot(gameObject);
            if (p == null && !wasRoot) Engine.Register(gameObject);
            if (p != null && wasRoot) Engine.Unregister(gameObject);
            if (p != null && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
        }
        public Vector3 position
        {
            // Only the parents' positions are added; their rotation and scale are ignored, unlike
            // Unity, which applies the parent's full transform.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        /// <summary>
        /// Both getting and setting act on the local rotation, unlike Unity, where rotation is the
        /// world rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>The way the object faces: yaw about y, then pitch (positive looks down).</summary>
        public Vector3 forward
        {
            get
            {
                double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
        }
        public void Rotate(Vector3 euler) => localRotation = Quaternion.Euler(localRotation.eulerAngles + euler);
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            localRotation = Quaternion.Euler(new Vector3(pitch, yaw, 0));
        }
        public void LookAt(Transform target) => LookAt(target.position);
        /// <summary>
        /// Only direct children are searched, by exact name, unlike Unity, which also follows a
        /// path of names separated by slashes.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1);
        public void InvokeRepeating(string method, float time, float repeat) => Engine.AddInvoke(this, method, time, repeat);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
    }
}
