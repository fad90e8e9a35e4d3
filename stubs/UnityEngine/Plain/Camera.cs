// Stand-in for UnityEngine (Unity engine): Camera; renders nothing, but its screen/viewport/world conversions are computed
// from its transform, field of view or orthographic size, and the screen (or target texture) size.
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

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public enum TransparencySortMode
    {
        Default = 0,
        Perspective = 1,
        Orthographic = 2,
        CustomAxis = 3
    }

    public sealed class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; } = -1f;
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public DepthTextureMode depthTextureMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        // The first enabled camera tagged MainCamera; without one, the first enabled camera (Unity would give null).
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all)
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return Array.Find(all, c => c.enabled);
            }
        }

        // Set only while a camera renders; nothing renders here.
        public static Camera current { get { return null; } }

        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = allCameras;
            int n = Math.Min(all.Length, cameras.Length);
            Array.Copy(all, cameras, n);
            return n;
        }

        private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
            set
            {
                rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// Equal to pixelWidth in this stub; Unity scales the size by the dynamic resolution factor
        /// when that is in use.
        /// </summary>
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        /// <summary>
        /// Always zero here; Unity reports the camera's world-space velocity from its movement
        /// between frames.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }

        private Vector3 CamPosition { get { return transform != null ? transform.position : Vector3.zero; } }
        private Quaternion CamRotation { get { return transform != null ? transform.rotation : Quaternion.identity; } }

        // Camera space here: x right, y up, z forward (distance in front of the camera).
        private Vector3 WorldToCamera(Vector3 world) { return Quaternion.Inverse(CamRotation) * (world - CamPosition); }
        private Vector3 CameraToWorld(Vector3 local) { return CamPosition + CamRotation * local; }

        private float HalfHeightAt(float z)
        {
            if (orthographic) return orthographicSize;
            return z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = WorldToCamera(position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            float vx = halfW != 0f ? (local.x / halfW + 1f) * 0.5f : 0.5f;
            float vy = halfH != 0f ? (local.y / halfH + 1f) * 0.5f : 0.5f;
            if (!orthographic && local.z < 0f)
            {
                // behind the camera: Unity's projection mirrors these points
                vx = 1f - vx;
                vy = 1f - vy;
            }
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = HalfHeightAt(z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, z);
            return CameraToWorld(local);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float vx = p.width != 0f ? (position.x - p.x) / p.width : 0f;
            float vy = p.height != 0f ? (position.y - p.y) / p.height : 0f;
            return new Vector3(vx, vy, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, CamRotation * Vector3.forward);
            return new Ray(near, near - CamPosition);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(CamPosition, CamRotation, Vector3.one).inverse;
            }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic)
                {
                    float h = orthographicSize;
                    float w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            // The assigned matrix is dropped, so the getter keeps computing from fieldOfView or
            // orthographicSize; Unity keeps a custom projection until ResetProjectionMatrix is
            // called.
            set
            {
            }
        }

        public void ResetProjectionMatrix()
        {
        }

        public void ResetWorldToCameraMatrix()
        {
        }

        public void Render()
        {
        }

        /// <summary>
        /// Only these settings and the transform are copied; Unity copies all camera settings,
        /// including ones skipped here such as allowHDR, targetDisplay and depthTextureMode.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            rect = other.rect;
            targetTexture = other.targetTexture;
            if (transform != null && other.transform != null)
            {
                transform.position = other.transform.position;
                transform.rotation = other.transform.rotation;
            }
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        public void ResetReplacementShader()
        {
        }
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }
}
