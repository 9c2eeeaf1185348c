// A plain stand-in for Unity's UI, events, Analytics, Advertisements and Android bridge, written
// from what the game's scripts call; the services record what is sent to them and do no more.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0> {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI {
    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class Button : MonoBehaviour {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour {
        public float value;
    }

    public class ScrollRect : MonoBehaviour {
        public float verticalNormalizedPosition = 1;
    }

    public class Toggle : MonoBehaviour {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn {
            get { return on; }
            set {
                if (value == on) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }
        void OnEnable() { current = this; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class EventTrigger : MonoBehaviour {
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Returns nothing here, unlike Unity, which returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            Debug.Log("Analytics " + customEventName + (eventData == null ? "" : ": " + string.Join(", ", eventData)));
        }
    }
}

namespace UnityEngine.Advertisements {
    // The scripts only open this namespace; no ad service is rebuilt.
    public static class Advertisement {
    }
}

namespace UnityEngine {
    // The Android bridge: no Java runs here, each call is recorded as "class.method(arguments)".
    public class AndroidJavaObject : System.IDisposable {
        public static readonly List<string> calls = new List<string>();
        protected string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
            if (!(this is AndroidJavaClass)) Record("<init>", args);
        }

        void Record(string method, object[] args) {
            calls.Add(className + "." + method + "(" + string.Join(", ", args) + ")");
            Debug.Log("Java call: " + calls.Last());
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        /// <summary>
        /// Any result type other than AndroidJavaObject gives its default (0, false or null) here,
        /// while Unity returns what the Java method returns.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) {
            Record(methodName, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaClass(className) : default(T);
        }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaClass(className + "." + fieldName); }

        /// <summary>
        /// Does nothing here, while Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }

        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
