// Stand-in for UnityEngine.GameObject (Unity engine): a named node of components with activation, tags and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal SceneData sceneData;
        internal bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(typeof(Transform), name) { }
        public GameObject(string name, params Type[] components) : this(typeof(Transform), name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.go = this;
            comps.Add(t);
            transform = t;
            sceneData = Engine.Cur;
            Engine.gos.Add(this);
            if (Engine.depth > 0) Engine.deferred.Add(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when a tag not
        /// defined in the Tag Manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check is made here, whereas Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This is a plain string comparison, whereas Unity logs an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public Scene scene => new Scene(sceneData);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) return transform.ToRect();
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name); return null;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public T GetComponentInParent<T>() => (T)(object)InParent(typeof(T)).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> InChildren(Type type, bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (Transform ch in transform)
                foreach (var c in ch.gameObject.InChildren(type, inactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type, bool inactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
                if (inactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.GetComponents(type)) yield return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (var c in comps.ToArray())
            {
                if (c.destroyed) continue;
                var m = Engine.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                got = true;
                Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static IEnumerable<GameObject> Live() => Engine.gos.ToArray().Where(g => !g.destroyed && g.sceneData != null && g.sceneData.isLoaded && g.activeInHierarchy);
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Live().FirstOrDefault(g => g.name == name);
            var p = name.TrimStart('/').Split(new[] { '/' }, 2);
            return Live().Where(g => g.transform.parent == null && g.name == p[0])
                .Select(g => g.transform.Find(p[1])).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        }
        /// <summary>
        /// An undefined tag just gives null or an empty array here, whereas Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
    }
}
