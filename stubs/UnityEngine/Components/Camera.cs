// Plain stand-in for UnityEngine.Camera (not the real engine): a camera looking down +z whose view
// is orthographic (orthographicSize half-height, aspect from Screen); Camera.main is the active,
// enabled camera tagged "MainCamera". Nothing is drawn.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
    }

    public class Camera : Behaviour
    {
        private static Camera s_main;
        private static int s_mainFrame = -1;

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        /// <summary>Looked up once a frame (again when the one found stops qualifying).</summary>
        public static Camera main
        {
            get
            {
                if (s_mainFrame == Time.frameCount && IsMain(s_main))
                    return s_main;
                s_main = null;
                s_mainFrame = Time.frameCount;
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (IsMain(cam))
                    {
                        s_main = cam;
                        break;
                    }
                }
                return s_main;
            }
        }

        private static bool IsMain(Camera cam)
        {
            return cam != null && cam.isActiveAndEnabled && cam.CompareTag("MainCamera");
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        #region Conversions (orthographic, rotation ignored)
        /// <summary>Screen pixels (z: distance from the camera) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        /// <summary>Viewport (0..1 across the view) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize;
            return new Vector3(c.x + (position.x * 2f - 1f) * h * aspect, c.y + (position.y * 2f - 1f) * h, c.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize;
            return new Vector3((position.x - c.x) / (h * aspect) * 0.5f + 0.5f, (position.y - c.y) / h * 0.5f + 0.5f, position.z - c.z);
        }

        /// <summary>Whether a world point lies inside this camera's view rectangle.</summary>
        internal bool IsInView(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
        #endregion
    }
}
