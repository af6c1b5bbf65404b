// Stand-in for the Unity engine's Object (no Unity here): the base of every engine object. A
// destroyed object compares equal to null, as in Unity. Instantiate copies (Engine.Clone); Destroy
// happens at the end of the frame (Engine.RunFrame).
using System;

namespace UnityEngine
{
    public class Object
    {
        string nm = "";
        internal bool destroyed;

        public virtual string name { get => nm; set => nm = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal Object Copy() => (Object)MemberwiseClone();

        // A GameObject or Component is copied with its whole object and children; an asset alone.
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
            (T)Engine.Clone(original, parent, worldPositionStays, null);

        // Carried out at the end of the frame in which the delay (game time) has passed.
        public static void Destroy(Object obj, float t = 0)
        {
            if (!(obj is null)) Engine.destroys.Add((obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.Found(type)) return o;
            return null;
        }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
}
