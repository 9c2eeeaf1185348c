// A plain stand-in for Unity's objects, components and scripts, written from what the game's
// scripts call; it is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object o) {
            if (!o) return;
            if (Host.inFrame) Host.toDestroy.Add(o);
            else Host.DestroyNow(o);
        }

        /// <summary>
        /// Marks the root of the object's hierarchy as kept, so it also works for a child or for a
        /// child's component; Unity accepts only root objects or their components here and only
        /// logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        /// <summary>
        /// Only a GameObject can be cloned here, since a component fails the cast; Unity instead
        /// copies the component's object and returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            GameObject copy = Host.Clone((GameObject)(Object)original, null);
            Host.Wake(copy);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object {
            GameObject copy = Host.Clone((GameObject)(Object)original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool keep, asset;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get; internal set; }

        public GameObject(string name = "New Game Object") {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.asset; } }

        public void SetActive(bool value) {
            if (value == activeSelf) return;
            if (!value) foreach (MonoBehaviour mb in Live(this)) if (mb.isEnabled) Host.Send(mb, "OnDisable");
            activeSelf = value;
            if (value) Host.Wake(this);
        }

        // The awake scripts of an object and its children that run while it is active.
        static List<MonoBehaviour> Live(GameObject go) {
            return go.GetComponentsInChildren<MonoBehaviour>().Where(mb => mb.awoken && mb.gameObject.activeInHierarchy).ToList();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type);
            if (c is Transform) {
                Transform old = transform;
                Transform t = (Transform)c;
                t.gameObject = this;
                t.localPosition = old.localPosition; t.rotation = old.rotation; t.localScale = old.localScale;
                t.children = old.children;
                foreach (Transform child in t.children) child.parentTransform = t;
                t.parentTransform = old.parentTransform;
                if (t.parentTransform != null) t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
                components[0] = transform = t;
                return t;
            }
            Attach(c);
            if (c is MonoBehaviour && inScene && activeInHierarchy) Host.WakeScript((MonoBehaviour)c);
            return c;
        }

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            // As Unity's serializer does, no public array field of a script is left null.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive children and their components are included here, while Unity's default overload
        /// skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() {
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children.ToList()) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null) {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList()) Host.Send(mb, methodName, value);
        }

        public static GameObject Find(string name) { return Host.Scene().FirstOrDefault(go => go.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Scene().Where(go => go.tag == tag).ToArray(); }
    }

    public class Component : Object {
        internal bool isEnabled = true;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component {
        public bool enabled {
            get { return isEnabled; }
            set {
                if (value == isEnabled) return;
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy) Host.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) { Host.Resume(new Host.Routine { owner = this, body = routine }); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Host.invokes.Add(new Host.Invoke { owner = this, method = methodName, next = Host.gameTime + time, rate = repeatRate });
        }

        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// World position here is only the sum of local positions up the chain of parents, so
        /// parent rotation and scale are ignored, unlike in Unity. For example, a parent at (1, 0,
        /// 0) with scale 2 and a child at local (1, 0, 0) gives (2, 0, 0), where Unity gives (3, 0,
        /// 0).
        /// </summary>
        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Only direct children are matched, by exact name, so a path such as "a/b" finds nothing
        /// here, though Unity follows it.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition) {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }
}
