// Stand-in for the Unity engine's GameObject (no Unity here): a named, activatable holder of
// components, the first of which is always its Transform (a RectTransform for UI objects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool act = true, prefab;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.go = this;
            comps.Add(t);
            Engine.objects.Add(this);
            Engine.comps.Add(t);
            foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => act;
        public bool activeInHierarchy => act && (transform.par is null || transform.par.go.activeInHierarchy);

        // Activating runs Awake/OnEnable (once the engine runs); deactivating runs OnDisable.
        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            Engine.SyncTree(this);
        }

        // Awake (and OnEnable) run at once when the object is active and the engine runs.
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.comps.Add(c);
            if (c is MonoBehaviour m) Engine.Sync(m);
            return c;
        }

        // GetComponent(s) find derived types too.
        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // Searches this object and its children, depth first, skipping inactive objects unless asked.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t) list.Add(t);
            foreach (var k in g.transform.kids) Collect(k.go, inactive, list);
        }
    }
}
