// Stand-in for the Unity engine's built-in components and assets (no Unity here): Camera,
// AudioSource, ParticleSystem, renderers, Sprite, Material, Rigidbody2D and BoxCollider2D. They
// keep their state for the scripts and the start to read; Engine.RunFrame moves rigidbodies and
// raises trigger messages between box colliders.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        // The first live camera tagged "MainCamera", else the first live camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.Found(typeof(Camera)))
                    if (c.go.tag == "MainCamera") return c; else first = first ?? c;
                return first;
            }
        }
    }

    // Play only counts: playCount says how often the source was played.
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public int playCount;
        public void Play() => playCount++;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float time;   // seconds simulated ahead
        internal MinMaxCurve lifetime = 5, rate = 10;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() => time = 0;
        public void Simulate(float t) { time = t; isPlaying = false; }

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve startLifetime { get => ps.lifetime; set => ps.lifetime = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Color color) { this.color = color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    // Each frame the engine moves the transform by velocity x deltaTime; nothing else acts on it.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour { }

    // An axis-aligned box of size x lossyScale, centred on the transform's position.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal bool Overlaps(BoxCollider2D o)
        {
            Vector3 s1 = transform.lossyScale, s2 = o.transform.lossyScale, d = transform.position - o.transform.position;
            return Math.Abs(d.x) < (Math.Abs(size.x * s1.x) + Math.Abs(o.size.x * s2.x)) / 2
                && Math.Abs(d.y) < (Math.Abs(size.y * s1.y) + Math.Abs(o.size.y * s2.y)) / 2;
        }
    }
}
