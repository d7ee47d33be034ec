// Engine stand-in: UnityEngine.Camera. It renders nothing; it keeps its settings and maps between world
// and screen (Screen.width x Screen.height pixels, the full screen) as the engine's orthographic camera
// does: the project's camera is orthographic. Camera.main is the first enabled camera tagged
// "MainCamera".
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> enabledCameras = new List<Camera>();

        [SerializeField] private Color m_BackGroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;

        private Camera() { }

        public static Camera main
        {
            get
            {
                enabledCameras.RemoveAll(c => !c);
                foreach (Camera c in enabledCameras)
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        private float aspect { get { return (float)Screen.width / Screen.height; } }

        private void OnEnable() { enabledCameras.Add(this); }
        private void OnDisable() { enabledCameras.Remove(this); }

        /// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = m_OrthographicSize;
            if (h == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>The world point at screen pixels (x, y), z world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>The ray through a screen point (the engine's ScreenPointToRay): from the near side, along
        /// the camera's view.</summary>
        internal void ScreenRay(Vector2 screen, out Vector3 origin, out Vector3 direction)
        {
            origin = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
            direction = transform.rotation * Vector3.forward;
        }
    }
}
