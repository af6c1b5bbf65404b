// Stand-in for the Unity engine's player loop (no Unity here): the driver the start calls. It keeps
// the scene's objects, wakes them, runs frames, sends messages by name, copies objects for
// Instantiate and carries out Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();   // in creation order
        internal static List<Component> comps = new List<Component>();       // in creation order
        internal static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static List<(MonoBehaviour mb, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();
        static bool running;

        public static bool quitRequested { get; internal set; }

        // Exceptions thrown by the scripts' messages, Invokes and coroutines: each is printed to
        // standard error and kept here, and the frame goes on (as Unity logs and goes on).
        public static readonly List<Exception> Errors = new List<Exception>();

        // Live, non-prefab GameObjects in creation order.
        public static IEnumerable<GameObject> SceneObjects
        {
            get { foreach (var g in objects.ToArray()) if (!g.destroyed && !g.prefab) yield return g; }
        }

        // go and its children become a template: never woken, updated or found; only copied.
        public static void MakePrefab(GameObject go)
        {
            foreach (var g in Tree(go)) g.prefab = true;
            SyncTree(go);
        }

        // One frame. The first one first wakes every object made so far (Awake, OnEnable).
        public static void RunFrame(float frameTime)
        {
            if (!running)
            {
                running = true;
                foreach (var c in comps.ToArray()) if (c is MonoBehaviour m) Sync(m);
            }
            Input.BeginFrame();
            Time.frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;

            for (bool again = true; again;)
            {
                again = false;
                foreach (var m in Behaviours())
                    if (m.engOn && !m.engStarted) { m.engStarted = again = true; Send(m, "Start"); }
            }
            // Unlike Unity, which moves 2D bodies in fixed time steps with gravity, drag and
            // collision response, this stub only shifts each live body's position by velocity x
            // deltaTime once per frame.
            foreach (var c in comps.ToArray())
                if (c is Rigidbody2D rb && Live(rb)) rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            Triggers();
            foreach (var m in Behaviours()) if (m.engOn && m.engStarted) Send(m, "Update");

            foreach (var i in invokes.ToArray())
                if (i.mb.destroyed || Time.time >= i.due)
                {
                    invokes.Remove(i);
                    if (!i.mb.destroyed) Send(i.mb, i.method);
                }
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
                else if (!co.done && Time.frameCount > co.frame && Time.time >= co.until) Step(co);
            }
            coroutines.RemoveAll(co => co.done);

            for (bool again = true; again;)
            {
                again = false;
                foreach (var d in destroys.ToArray())
                    if (Time.time >= d.due) { destroys.Remove(d); DestroyNow(d.obj); again = true; }
            }
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            Input.EndFrame();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var m in Behaviours()) if (m.engOn) Send(m, "OnApplicationPause", paused);
        }

        // OnApplicationQuit to every woken MonoBehaviour, then every object is destroyed (OnDestroy
        // called), unsaved PlayerPrefs are saved, and the engine is as new: time 0, no objects,
        // nothing registered in Resources.
        public static void Shutdown()
        {
            foreach (var m in Behaviours()) if (m.engAwake) Send(m, "OnApplicationQuit");
            foreach (var g in objects.ToArray()) if (g.transform.par is null) DestroyNow(g);
            if (PlayerPrefs.dirty) PlayerPrefs.Save();
            objects.Clear(); comps.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear(); touching.Clear();
            running = quitRequested = false;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Input.Reset();
            Resources.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed && !m.go.prefab) list.Add(m);
            return list;
        }

        static bool Live(Component c) => !c.destroyed && !c.go.prefab && c.go.activeInHierarchy;

        internal static IEnumerable<Object> Found(Type type)
        {
            foreach (var c in comps.ToArray()) if (type.IsInstanceOfType(c) && Live(c)) yield return c;
        }

        static List<GameObject> Tree(GameObject g, List<GameObject> list = null)
        {
            list = list ?? new List<GameObject>();
            list.Add(g);
            foreach (var k in g.transform.kids) Tree(k.go, list);
            return list;
        }

        // Brings a MonoBehaviour's Awake/OnEnable/OnDisable up to date with its object's state.
        internal static void Sync(MonoBehaviour m)
        {
            bool live = running && !m.destroyed && !m.go.prefab && m.go.activeInHierarchy;
            if (live && !m.engAwake) { m.engAwake = true; Send(m, "Awake"); }
            bool on = running && !m.destroyed && !m.go.prefab && m.go.activeInHierarchy && m.isEnabled;
            if (on != m.engOn) { m.engOn = on; Send(m, on ? "OnEnable" : "OnDisable"); }
        }

        internal static void SyncTree(GameObject g)
        {
            if (!running) return;
            foreach (var o in Tree(g))
                foreach (var c in o.comps.ToArray()) if (c is MonoBehaviour m) Sync(m);
        }

        // ---- messages: found by name, private or public, also on base classes ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Send(MonoBehaviour m, string name, params object[] args)
        {
            var key = (m.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var t = key.Item1; t != null && found == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == args.Length) { found = mi; break; }
                methods[key] = found;
            }
            if (found == null) return;
            // The method's return value is dropped, so a Start written to return IEnumerator only
            // creates its iterator here and none of its body runs, whereas Unity runs such a Start
            // as a coroutine.
            try { found.Invoke(m, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, m, name); }
        }

        internal static void Report(Exception e, MonoBehaviour m, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + " in " + m.GetType().Name + "." + where + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Step(Coroutine co)
        {
            try { co.done = !co.routine.MoveNext(); }
            catch (Exception e) { co.done = true; Report(e, co.owner, "coroutine"); }
            co.frame = Time.frameCount;
            co.until = !co.done && co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        // ---- triggers: boxes that overlap, at least one of the two with a Rigidbody2D ----

        static void Triggers()
        {
            var cols = new List<BoxCollider2D>();
            foreach (var c in comps) if (c is BoxCollider2D b && b.isEnabled && Live(b)) cols.Add(b);
            var now = new List<(BoxCollider2D, BoxCollider2D)>();
            // Every overlapping pair gets trigger messages here whether or not a collider is
            // marked as a trigger, and no OnTriggerStay2D is ever sent; Unity sends trigger
            // messages only when one of the colliders is a trigger, sends collision messages
            // otherwise, and sends OnTriggerStay2D each step while the pair keeps overlapping.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].GetComponent<Rigidbody2D>() != null || cols[j].GetComponent<Rigidbody2D>() != null)
                        && cols[i].go != cols[j].go && cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
            var before = touching;
            touching = now;
            foreach (var p in before) if (!now.Contains(p)) Tell(p, "OnTriggerExit2D");
            foreach (var p in now) if (!before.Contains(p)) Tell(p, "OnTriggerEnter2D");
        }

        // The message goes to the active, enabled MonoBehaviours of both objects.
        static void Tell((BoxCollider2D a, BoxCollider2D b) p, string message)
        {
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
                foreach (var c in self.go.comps.ToArray()) if (c is MonoBehaviour m && m.engOn) Send(m, message, other);
        }

        // ---- destroy ----

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform) return;
            var gos = o is GameObject g ? Tree(g) : new List<GameObject>();
            var list = new List<Component>();
            if (o is Component c) list.Add(c);
            foreach (var x in gos) list.AddRange(x.comps);
            foreach (var x in list) if (x is MonoBehaviour m && m.engOn) { m.engOn = false; Send(m, "OnDisable"); }
            foreach (var x in list) if (x is MonoBehaviour m && m.engAwake) Send(m, "OnDestroy");
            foreach (var x in list) x.destroyed = true;
            foreach (var x in gos) x.destroyed = true;
            o.destroyed = true;
            if (o is GameObject root && !(root.transform.par is null)) root.transform.par.kids.Remove(root.transform);
            if (o is Component comp) comp.go.comps.Remove(comp);
        }

        // ---- Instantiate ----

        // Copies the object (with its whole GameObject and children for a GameObject or Component).
        // Every field is copied; fields, arrays and lists pointing at objects inside the copied tree
        // are re-pointed into the copy, and [Serializable] plain classes (outside System) are copied
        // the same way; other collections are copied as they are, anything else is shared.
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation = null)
        {
            var src = original as GameObject ?? (original as Component)?.go;
            if (src is null) return original.Copy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<Object>();
            foreach (var g in Tree(src))
            {
                // Every field is copied here, private and non-serialized ones included, unlike
                // Unity's Instantiate, which copies only serialized fields and leaves the others
                // at their defaults in the clone.
                made.Add((Object)(map[g] = g.Copy()));
                foreach (var c in g.comps) made.Add((Object)(map[c] = c.Copy()));
            }
            foreach (var o in made) RemapFields(o, map);
            foreach (var o in made)
                if (o is GameObject g) { g.prefab = false; objects.Add(g); }
                else { comps.Add((Component)o); if (o is MonoBehaviour m) m.engAwake = m.engOn = m.engStarted = false; }
            var copy = (GameObject)map[src];
            copy.name += "(Clone)";
            Transform t = copy.transform;
            t.par = null;
            if (position.HasValue) { t.localPosition = position.Value; t.rotation = rotation.Value; }
            else if (parent is null) t.localPosition = src.transform.position;
            if (parent is null) SyncTree(copy); else t.SetParent(parent, worldStays);
            return (Object)map[original];
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        static void RemapFields(object o, Dictionary<object, object> map)
        {
            var type = o.GetType();
            if (!fieldCache.TryGetValue(type, out var fields))
            {
                fieldCache[type] = fields = new List<FieldInfo>();
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) fields.Add(f);
            }
            foreach (var f in fields) f.SetValue(o, Remap(f.GetValue(o), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out var r)) return r;
            var t = v.GetType();
            if (v is Object || t.IsValueType) return v;
            if (v is Array a && a.Rank == 1)
            {
                var na = (Array)(map[v] = a.Clone());
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)(map[v] = Activator.CreateInstance(t));
                foreach (var x in (IList)v) nl.Add(Remap(x, map));
                return nl;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
                return map[v] = Activator.CreateInstance(t, v);   // Dictionary, HashSet, Queue: a copy
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                var n = map[v] = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                RemapFields(n, map);
                return n;
            }
            return v;
        }
    }
}
