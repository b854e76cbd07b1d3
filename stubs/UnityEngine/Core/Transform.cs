// Plain stand-in for Unity's engine parts Transform and RectTransform: hierarchy and real TRS maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform parentTr;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 lpos = Vector3.zero;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        internal Transform() { }

        // Hierarchy
        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Enumerates a copy of the child list taken when the loop starts, so reparenting children
        /// inside the loop still visits each original child once; Unity's enumerator reads the
        /// children by index as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        internal bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasActive = go.activeInHierarchy;
            Detach();
            parentTr = p;
            if (p != null) p.children.Add(this);
            else if (!go.assetRoot) SceneManagement.SceneManager.roots.Add(go);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) Lifecycle.SyncTree(go);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }
        internal void Detach()
        {
            if (parentTr != null) parentTr.children.Remove(this);
            else SceneManagement.SceneManager.roots.Remove(go);
            parentTr = null;
        }
        public void SetAsLastSibling()
        {
            List<Transform> siblings = parentTr != null ? parentTr.children : null;
            // A root object returns here without moving, unlike Unity, which also reorders root
            // objects in the scene hierarchy.
            if (siblings == null) return;
            siblings.Remove(this);
            siblings.Add(this);
        }

        // Local values
        public virtual Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Quaternion localRotation { get { return lrot; } set { lrot = value.normalized; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

        // World values
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, lrot, lscale);
                return parentTr != null ? parentTr.localToWorldMatrix * m : m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public Vector3 position
        {
            get { return parentTr != null ? parentTr.localToWorldMatrix.MultiplyPoint3x4(localPosition) : localPosition; }
            set { localPosition = parentTr != null ? parentTr.worldToLocalMatrix.MultiplyPoint3x4(value) : value; }
        }
        public Quaternion rotation
        {
            get { return parentTr != null ? parentTr.rotation * lrot : lrot; }
            set { lrot = (parentTr != null ? Quaternion.Inverse(parentTr.rotation) * value : value).normalized; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies the scales per axis and ignores the parent's rotation, so under a rotated,
        /// non-uniformly scaled parent the result can differ from Unity's.
        /// </summary>
        public Vector3 lossyScale { get { return parentTr != null ? Vector3.Scale(parentTr.lossyScale, lscale) : lscale; } }

        /// <summary>
        /// In this stub, forward, right and up are read-only, while Unity also lets them be set to
        /// turn the transform.
        /// </summary>
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Translate(Vector3 translation) { position += TransformDirection(translation); }

        // Swaps a GameObject's Transform for a RectTransform (AddComponent<RectTransform>()).
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.tr is RectTransform r) return r;
            Transform old = go.tr;
            var rt = new RectTransform { go = go, lrot = old.lrot, lscale = old.lscale, parentTr = old.parentTr, children = old.children };
            rt.localPosition = old.lpos;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
            foreach (Transform c in rt.children) c.parentTr = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.tr = rt;
            old.destroyed = true;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 anch, aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        public RectTransform() { }

        // View args: `RectTransform(size=200,80, anchorMin=0,0, anchorMax=1,1, pivot=0.5,0.5, anchoredPosition=0,-40)`.
        protected internal override void ApplyViewArgs(string args)
        {
            foreach (string part in System.Text.RegularExpressions.Regex.Split(args.Trim(), @",\s*(?=[A-Za-z_]\w*\s*=)"))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim();
                var p = GetType().GetProperty(key == "size" ? "sizeDelta" : key);
                if (p == null) Debug.LogError("RectTransform has no " + key);
                else p.SetValue(this, ViewLoader.Parse(part.Substring(eq + 1), p.PropertyType, null));
            }
        }

        Rect ParentRect { get { return parentTr is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }
        // Point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorRef
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(p.x + p.width * Mathf.Lerp(aMin.x, aMax.x, piv.x), p.y + p.height * Mathf.Lerp(aMin.y, aMax.y, piv.y));
            }
        }
        // anchoredPosition is what a RectTransform keeps (as Unity serializes it); localPosition follows from the parent rect.
        public override Vector3 localPosition
        {
            get { Vector2 r = AnchorRef; return new Vector3(anch.x + r.x, anch.y + r.y, lpos.z); }
            set { Vector2 r = AnchorRef; anch = new Vector2(value.x - r.x, value.y - r.y); lpos.z = value.z; }
        }
        public Vector2 anchoredPosition { get { return anch; } set { anch = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchorMin { get { return aMin; } set { aMin = value; } }
        public Vector2 anchorMax { get { return aMax; } set { aMax = value; } }
        public Vector2 pivot { get { return piv; } set { piv = value; } }

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (aMax.x - aMin.x) + size.x, h = p.height * (aMax.y - aMin.y) + size.y;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(size, piv); }
            set
            {
                Vector2 d = value - offsetMin;
                size -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - piv);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(size, Vector2.one - piv); }
            set
            {
                Vector2 d = value - offsetMax;
                size += d;
                anchoredPosition += Vector2.Scale(d, piv);
            }
        }
    }
}
