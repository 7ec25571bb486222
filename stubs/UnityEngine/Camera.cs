// Stand-in for UnityEngine's Camera (Unity engine API), written for this project: Camera.main and the projection
// between world, viewport and screen (perspective and orthographic) over the full Screen, from the camera's
// transform. Screen origin bottom-left; a point's z is its distance along the camera's forward.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Set by the host when it builds a scene.
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object (kept while it stays so, as Unity caches it).</summary>
        public static Camera main
        {
            get
            {
                if (!(cached && cached.enabled && cached.CompareTag("MainCamera") && cached.gameObject.activeInHierarchy))
                    cached = Physics.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
                return cached;
            }
        }
        static Camera cached;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float aspect { get { return Screen.width / (float)Screen.height; } }
        // Half the view's height at distance z.
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z);
            return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * hh * aspect, (v.y * 2 - 1) * hh, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(l.z);
            return new Vector3(l.x / (hh * aspect) / 2 + 0.5f, l.y / hh / 2 + 0.5f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        // The ray from the near plane through a screen point.
        public Ray ScreenPointToRay(Vector3 s)
        {
            var start = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.forward : start - transform.position);
        }
    }
}
