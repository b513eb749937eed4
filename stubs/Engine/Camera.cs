// Stand-in for Unity's Camera and Ray: a perspective (or orthographic) camera on the Screen that maps screen points to rays and back; Render draws nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Loop.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType<Camera>(), c => c); } }

        public void Render() { }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        // Camera space: x right, y up, z forward (the distance in front of the camera).
        Vector3 ScreenToCamera(Vector3 s, float z)
        {
            float nx = s.x / pixelWidth * 2f - 1f, ny = s.y / pixelHeight * 2f - 1f;
            float h = HalfHeight(z);
            return new Vector3(nx * h * aspect, ny * h, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(c.z);
            if (h == 0f) return new Vector3(0f, 0f, c.z);
            return new Vector3((c.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (c.y / h + 1f) * 0.5f * pixelHeight, c.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return transform.position + transform.rotation * ScreenToCamera(s, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z)); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = transform.position + transform.rotation * ScreenToCamera(s, nearClipPlane);
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(new Vector3(v.x * pixelWidth, v.y * pixelHeight, 0f)); }
    }
}
