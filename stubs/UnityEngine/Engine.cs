// A plain stand-in for Unity's engine services (preferences, resources, time, input, physics
// triggers, camera, audio, animator, scenes), written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    /// <summary>
    /// Values live only in memory for the run, whereas Unity's PlayerPrefs are stored on the
    /// device.
    /// </summary>
    public static class PlayerPrefs {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.ContainsKey(key) ? (int)values[key] : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.ContainsKey(key) ? (string)values[key] : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public static class Resources {
        public static Object Load(string path, Type systemTypeInstance = null) {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            if (Host.prefabs.ContainsKey(path)) return Host.prefabs[path];
            // Unity's Resources.Load gives null for any missing asset. Here a missing GameObject
            // path instead gets a blank registered prefab.
            if (systemTypeInstance != typeof(GameObject)) return null;
            // Prefabs are not written: a blank placeholder stands for one the host did not register.
            return Host.RegisterPrefab(path, new GameObject(Path.GetFileName(path)));
        }
    }

    public static class JsonUtility {
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public static class Debug {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application {
        public static string version { get { return "1.0"; } }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static string lastOpenedURL { get; internal set; }

        public static void OpenURL(string url) {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Nothing quits here: the stub sends OnApplicationQuit to the scene's scripts and logs,
        /// where Unity stops the player.
        /// </summary>
        public static void Quit() {
            foreach (MonoBehaviour mb in Host.objects.Where(go => go.inScene).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
                Host.Send(mb, "OnApplicationQuit");
            Debug.Log("Application.Quit");
        }
    }

    public static class Input {
        internal static bool pressed, down;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Behaviour {
        public static Camera main {
            get { return Host.Scene().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
        }

        // A camera looking straight down: screen x is world x and screen y is world z.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + position.x, eye.y - position.z, eye.z + position.y);
        }
    }

    public class Collider : Component {
        public bool isTrigger;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        internal virtual Vector3 WorldCenter() { return transform.position; }
        internal virtual Vector3 Extents() { return new Vector3(0.5f, 0.5f, 0.5f); }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 WorldCenter() { return transform.position + center; }
        internal override Vector3 Extents() { return size / 2; }
    }

    public class SphereCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 WorldCenter() { return transform.position + center; }
        internal override Vector3 Extents() { return new Vector3(radius, radius, radius); }
    }

    public class CharacterController : Collider {
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 Extents() { return new Vector3(radius, height / 2, radius); }
    }

    public class Rigidbody : Component {
    }

    public class AudioClip : Object {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The delay is ignored and the source counts as playing at once. It also never stops by
        /// itself at the clip's end, unlike Unity.
        /// </summary>
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo {
        internal string state;
        /// <summary>
        /// Every state lasts one second here; Unity gives the state's own length.
        /// </summary>
        public float length { get { return 1; } }
        public bool IsName(string name) { return state == name; }
    }

    // No controller asset: a trigger or Play enters the state of that name; the host does the rest.
    public class Animator : Behaviour {
        string state = "Idle";
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
        public void SetTrigger(string name) { state = name; }
        public void ResetTrigger(string name) { }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.ContainsKey(name) ? floats[name] : 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }
}

namespace UnityEngine.SceneManagement {

    public struct Scene {
        public string name { get; internal set; }
        public string path { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager {
        static Scene active = new Scene { name = "", path = "" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>
        /// The scene is swapped at once and built only by sceneLoaded handlers, while Unity
        /// finishes a load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) {
            foreach (GameObject go in Host.objects.Where(go => go.transform.parent == null && !go.keep).ToList()) Host.DestroyNow(go);
            active = new Scene { name = Path.GetFileName(sceneName), path = sceneName };
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset() {
            active = new Scene { name = "", path = "" };
            sceneLoaded = null;
        }
    }
}
