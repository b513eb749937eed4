// Stand-in for Unity's Camera and Ray: a perspective camera on the Screen that maps screen points to rays and back; Render draws nothing.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// These are fixed and read-only here, whereas in Unity fieldOfView and nearClipPlane can
        /// be set and a camera can also be orthographic.
        /// </summary>
        public float fieldOfView { get; } = 60f;
        public float nearClipPlane { get; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Loop.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.m_Enabled) return c;
                    }
                return null;
            }
        }

        public void Render() { }

        float HalfHeight(float depth) { return depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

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

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = transform.position + transform.rotation * ScreenToCamera(s, nearClipPlane);
            return new Ray(near, near - transform.position);
        }
    }
}
