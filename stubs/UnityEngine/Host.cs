// A plain stand-in for the Unity engine's player loop, written from what the game's scripts call:
// the one static entry through which the example and the tests play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    public static class Host {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }
        internal class Invoke { public MonoBehaviour owner; public string method; public float next, rate; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame;
        internal static float gameTime;

        /// <summary>Runs one frame of the given seconds, as the engine's player loop would.</summary>
        public static void Frame(float seconds) {
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.realtimeSinceStartup += seconds;
            gameTime += Time.deltaTime;
            Input.down = Input.pressed;
            Input.pressed = false;

            foreach (MonoBehaviour mb in Running().Where(mb => !mb.started).ToList()) {
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in Running().Where(mb => mb.started).ToList())
                if (mb && mb.isEnabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (Routine r in routines.ToList())
                if (r.frame < Time.frameCount && r.until <= gameTime && routines.Remove(r) && r.owner && r.owner.gameObject.activeInHierarchy) Resume(r);
            foreach (Invoke i in invokes.ToList())
                while (invokes.Contains(i) && i.owner && i.next <= gameTime) {
                    i.next += i.rate;
                    Send(i.owner, i.method);
                }
            CheckTriggers();
            while (toDestroy.Count > 0) {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.down = false;
            inFrame = false;
        }

        /// <summary>Presses the pointer at a screen point; the press is seen in the next frame.</summary>
        public static void Press(float x, float y) {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.pressed = true;
        }

        /// <summary>Makes the object an asset that Resources.Load finds under the path.</summary>
        public static GameObject RegisterPrefab(string path, GameObject prefab) {
            prefab.asset = true;
            objects.Remove(prefab);
            prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Forgets every object, preference, event and clock, as a new run would start.</summary>
        public static void Reset() {
            inFrame = false;
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            toDestroy.Clear(); routines.Clear(); invokes.Clear(); prefabs.Clear(); touching.Clear();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1; Time.deltaTime = 0; Time.realtimeSinceStartup = 0; Time.frameCount = 0; gameTime = 0;
            Input.pressed = Input.down = false;
            Debug.isDebugBuild = false;
            Random.generator = new System.Random(0);
            Application.lastOpenedURL = null;
            Analytics.Analytics.sent.Clear();
            AndroidJavaObject.calls.Clear();
            SceneManager.Reset();
        }

        internal static IEnumerable<GameObject> Scene() { return objects.Where(go => go.inScene && go.activeInHierarchy).ToList(); }

        static IEnumerable<MonoBehaviour> Running() {
            return Scene().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken && mb.isEnabled);
        }

        /// <summary>Calls the script's method of that name, private ones too, as Unity's messages do.</summary>
        internal static void Send(MonoBehaviour mb, string name, object argument = null) {
            MethodInfo method;
            if (!messages.TryGetValue((mb.GetType(), name), out method)) {
                for (Type t = mb.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                messages[(mb.GetType(), name)] = method;
            }
            if (method == null) return;
            object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
            method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Wake(GameObject go) {
            if (!go.inScene || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
                if (mb && mb.gameObject.activeInHierarchy) WakeScript(mb);
        }

        internal static void WakeScript(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isEnabled && mb) Send(mb, "OnEnable");
        }

        internal static void Resume(Routine r) {
            if (!r.body.MoveNext()) return;
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.until = wait == null ? 0 : gameTime + wait.seconds;
            r.frame = Time.frameCount;
            routines.Add(r);
        }

        internal static void DestroyNow(Object o) {
            if (!o) return;
            GameObject go = o as GameObject;
            if (go == null) {
                Component c = (Component)o;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            go.SetActive(false);
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
            routines.RemoveAll(r => r.owner.gameObject == go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
        }

        /// <summary>Copies an object and its children; references into the copy point into the copy.</summary>
        internal static GameObject Clone(GameObject original, Transform parent) {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, original.name + "(Clone)", map);
            copy.transform.SetParent(parent, false);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component)) {
                // Only public fields are copied, where Unity's Instantiate also copies private
                // fields marked SerializeField.
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                    object value = f.GetValue(pair.Key);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
                    f.SetValue(pair.Value, value);
                }
                ((Component)pair.Value).isEnabled = ((Component)pair.Key).isEnabled;
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, string name, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1)) {
                Component made = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, child.name, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Trigger messages fire for any overlapping pair where one collider is a trigger, with no
        /// Rigidbody needed, unlike Unity. Overlap is tested on axis-aligned boxes, so spheres
        /// count as cubes.
        /// </summary>
        static void CheckTriggers() {
            List<Collider> colliders = Scene().SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && (colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach ((Collider a, Collider b) in now.Except(touching).ToList()) Touch(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching.Except(now).ToList())
                if (a && b && a.enabled && b.enabled) Touch(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Touch(Collider a, Collider b, string message) {
            foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (a) Send(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (b) Send(mb, message, a);
        }

        static bool Overlap(Collider a, Collider b) {
            Vector3 d = a.WorldCenter() - b.WorldCenter(), ea = a.Extents(), eb = b.Extents();
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y && Math.Abs(d.z) < ea.z + eb.z;
        }
    }
}
