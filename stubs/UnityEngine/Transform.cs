// Stand-in for the Unity engine's Transform and RectTransform (no Unity here): a hierarchy with
// local position and scale. Rotation is only stored (LookAt); it never turns positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Never composed with the parent's rotation, unlike Unity, where rotation is world-space
        /// and built from each level's local rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root => par is null ? this : par.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();   // a snapshot

        // Among the parent's children, or among the scene's root objects.
        public int GetSiblingIndex()
        {
            if (!(par is null)) return par.kids.IndexOf(this);
            var roots = new List<GameObject>();
            foreach (var g in Engine.objects) if (!g.destroyed && g.prefab == go.prefab && g.transform.par is null) roots.Add(g);
            return roots.IndexOf(go);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; !(t is null); t = t.par) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            if (!(par is null)) par.kids.Remove(this);
            par = p;
            if (!(p is null)) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                localScale = p is null ? ws : Div(ws, p.lossyScale);
            }
            Engine.SyncTree(go);
        }

        public Vector3 lossyScale => par is null ? localScale : Vector3.Scale(par.lossyScale, localScale);
        public Vector3 position
        {
            get => par is null ? localPosition : par.TransformPoint(localPosition);
            set => localPosition = par is null ? value : par.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Div(p - position, lossyScale);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        /// <summary>
        /// Uses the stub's LookRotation, which has no up vector, so the roll can differ from
        /// Unity's LookAt, which keeps the up axis toward world up.
        /// </summary>
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Size is sizeDelta plus the stretched part of the parent's rect (none when the anchors meet).
        public Rect rect
        {
            get
            {
                var p = par is RectTransform pr ? pr.rect.size : Vector2.zero;
                float w = sizeDelta.x + p.x * (anchorMax.x - anchorMin.x), h = sizeDelta.y + p.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
    }
}
