// Stand-in for Unity's Camera (plain perspective/orthographic projection, Camera.main by tag).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// No fieldOfView property here, unlike Unity; the angle comes only from this serialized
        /// field.
        /// </summary>
        [SerializeField] private float _fieldOfView = 60f;
        [SerializeField] private bool _orthographic;
        [SerializeField] private float _orthographicSize = 5f;

        public bool orthographic { get { return _orthographic; } set { _orthographic = value; } }
        public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
        /// <summary>
        /// Full screen and read-only here; Unity's aspect can be set, and it and the pixel sizes
        /// follow the camera's viewport rect.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The first enabled camera whose GameObject is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Half the view's height at the given distance in front of the camera.
        private float halfHeight(float distance)
        {
            return _orthographic ? _orthographicSize : Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = halfHeight(local.z);
            float w = h * aspect;
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + local.x / (2f * w), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = halfHeight(position.z);
            float w = h * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }
}
