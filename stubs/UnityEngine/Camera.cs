// Stand-in for Unity's Camera: a plain top-down camera that turns screen points into rays; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A camera looking straight down: the screen centre is the camera's x/z, screen up is world +z,
    /// and one pixel is 2*orthographicSize/Screen.height world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>A ray straight down from the camera's height, over the world point under the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float pixel = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            Vector3 origin = new Vector3(p.x + (position.x - Screen.width / 2f) * pixel, p.y, p.z + (position.y - Screen.height / 2f) * pixel);
            return new Ray(origin, Vector3.down);
        }
    }
}
