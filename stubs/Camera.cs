// A plain stand-in for the Unity engine's camera, screen, cursor and application, not the engine.
// Written from the game's callers and Unity's public documentation.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Host.objects.Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>Perspective projection: (0,0) bottom left, (1,1) top right, z the depth in world units.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float x = local.x / (local.z * tan * aspect);
            float y = local.y / (local.z * tan);
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    /// <summary>A 1920x1080 display; resolutions is a short fixed list standing in for its modes.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen = true;

        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 } };
            }
        }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        /// <summary>Saves the prefs and tells the host to stop.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.quitRequested = true;
        }
    }
}
