// Stand-in for Unity's Component, Behaviour and MonoBehaviour: forwarders to the GameObject, enabled state and coroutines.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go?.name; } set { go.name = value; } }
        /// <summary>
        /// Any string is accepted and compared as a tag here, while Unity rejects tags that are not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;

        public bool enabled
        {
            get { return enabledRaw; }
            set
            {
                if (value == enabledRaw)
                {
                    return;
                }
                enabledRaw = value;
                if (go != null && go.activeInHierarchy && awoken)
                {
                    if (value)
                    {
                        PlayerLoop.Call(this, "OnEnable");
                    }
                    else
                    {
                        PlayerLoop.Call(this, "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(c => c == routine && c.owner == this); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(c => c.owner == this); }
    }
}
