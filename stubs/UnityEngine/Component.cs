// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (no Unity here), with
// Invoke and coroutines run by Engine.RunFrame in game time.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour m) Engine.Sync(m); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Engine state: Awake done, counted as enabled (OnEnable sent), Start done.
        internal bool engAwake, engOn, engStarted;

        // Calls the method (by name, private or not) once the game time has passed.
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add((this, methodName, Time.time + time));

        // Runs the routine at once up to its first yield; `yield return null` goes on next frame,
        // WaitForSeconds once that much game time has passed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Engine.Report(new InvalidOperationException("Coroutine couldn't be started because '" + name + "' is inactive"), this, "StartCoroutine");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float until;
    }

    // Waits in game time (Time.time), so it stands still while Time.timeScale is 0.
    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
