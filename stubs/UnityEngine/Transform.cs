// Stand-in for Unity's UnityEngine.Transform and RectTransform (plain values: world = parent world + local).
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, le, ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 position
        {
            // World position is the parent's position plus the local one, without the parent's
            // rotation or scale, unlike Unity, which applies the parent's full transform.
            get => _parent == null ? lp : _parent.position + lp;
            set => lp = _parent == null ? value : value - _parent.position;
        }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => le; set => le = value; }
        public Vector3 eulerAngles
        {
            get => _parent == null ? le : _parent.eulerAngles + le;
            set => le = _parent == null ? value : value - _parent.eulerAngles;
        }
        public Quaternion localRotation { get => Quaternion.Euler(le); set => le = value.eulerAngles; }
        public Vector3 up
        {
            // Only the summed z angle is used, so tilts about x or y have no effect here, unlike
            // Unity.
            get { double a = eulerAngles.z * Math.PI / 180; return new Vector3((float)-Math.Sin(a), (float)Math.Cos(a), 0); }
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var seg in n.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go._name == seg) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var wp = position; var we = eulerAngles;
            bool was = go.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this); else StandIn.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else { go.template = false; StandIn.roots.Add(go); }
            if (worldPositionStays) { position = wp; eulerAngles = we; }
            bool now = go.activeInHierarchy;
            if (was != now) StandIn.ActiveChanged(go, now);
        }

        public void SetAsLastSibling()
        {
            var list = _parent != null ? _parent.children : null;
            if (list != null) { list.Remove(this); list.Add(this); }
            else if (StandIn.roots.Remove(go)) StandIn.roots.Add(go);
        }

        public void Rotate(Vector3 eulers) => le = le + eulers;
        /// <summary>
        /// This only adds the world position, without the rotation or scale that Unity's
        /// TransformPoint applies.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector2 offsetMin => anchoredPosition - sizeDelta * pivot;
        public Vector2 offsetMax => anchoredPosition + sizeDelta * (Vector2.one - pivot);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
