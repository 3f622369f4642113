// Stand-in for the Unity engine (UnityEngine): Camera (no rendering): Camera.main and the
// screen/world conversions from its transform, field of view or orthographic size, and the
// aspect of Screen (set by the host with Screen.SetResolution).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        public int pixelWidth { get { return Screen.width; } }

        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.LiveObjects())
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        foreach (Component c in go.m_components)
                        {
                            if (c is Camera cam && cam.enabled && !cam.m_destroyed)
                            {
                                return cam;
                            }
                        }
                    }
                }
                return null;
            }
        }

        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>Screen point to the camera's own space at the given depth along its forward.</summary>
        private Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float nx = 2f * p.x / Math.Max(1, Screen.width) - 1f;
            float ny = 2f * p.y / Math.Max(1, Screen.height) - 1f;
            if (orthographic)
            {
                return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            }
            float t = TanHalfFov;
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform tr = transform;
            Vector3 near = ScreenToLocal(pos, nearClipPlane);
            Vector3 origin = tr.position + tr.rotation * near;
            Vector3 dir = orthographic ? tr.forward : tr.rotation * near;
            return new Ray(origin, dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform tr = transform;
            return tr.position + tr.rotation * ScreenToLocal(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform tr = transform;
            Vector3 l = Quaternion.Inverse(tr.rotation) * (position - tr.position);
            float nx, ny;
            if (orthographic)
            {
                nx = l.x / (orthographicSize * aspect);
                ny = l.y / orthographicSize;
            }
            else
            {
                float t = TanHalfFov;
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                nx = l.x / (z * t * aspect);
                ny = l.y / (z * t);
            }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Math.Max(1, Screen.width), s.y / Math.Max(1, Screen.height), s.z);
        }
    }
}
