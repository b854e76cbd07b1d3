// Plain stand-in for Unity's Camera: keeps its settings and projects with its transform (perspective or orthographic).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        float m_Aspect = -1f;

        public Camera() { all.Add(this); }
        protected internal override void OnCloned(Component source) { if (!all.Contains(this)) all.Add(this); }
        protected internal override void ApplyViewArgs(string args) => ViewArgs.Apply(this, args);

        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = -1f;
        /// <summary>
        /// Unity derives the pixel size from the camera's viewport rect; this stub has no rect, so
        /// it always reports the full screen width, and pixelHeight the full screen height.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>Enabled cameras on active objects, in creation order.</summary>
        public static Camera[] allCameras
        {
            get
            {
                all.RemoveAll(c => c == null);
                return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
            }
        }

        /// <summary>No tags here: the active camera named "Main Camera"/"MainCamera", else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cams = allCameras;
                return Array.Find(cams, c => c.name == "Main Camera" || c.name == "MainCamera") ?? (cams.Length > 0 ? cams[0] : null);
            }
        }

        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix => orthographic
            ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
            : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        // Half height of the view at depth d (view space looks down -z).
        float HalfHeight(float d) => orthographic ? orthographicSize : d * MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
            float d = -v.z, hy = HalfHeight(d), hx = hy * aspect;
            return new Vector3(v.x / hx * 0.5f + 0.5f, v.y / hy * 0.5f + 0.5f, d);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hy = HalfHeight(v.z), hx = hy * aspect;
            return cameraToWorldMatrix.MultiplyPoint3x4(new Vector3((v.x - 0.5f) * 2f * hx, (v.y - 0.5f) * 2f * hy, -v.z));
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }
}
