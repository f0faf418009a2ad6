// Stand-in for the Unity engine's sprites, camera and UI: they hold what the screen shows; the
// host program prints it. No art ships: a sprite is a blank placeholder with a name.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    /// <summary>
    /// Orthographic: the screen is pixelHeight pixels for twice orthographicSize world units.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize;
        public int pixelWidth, pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2 * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(pixelWidth / 2f + offset.x * pixelsPerUnit, pixelHeight / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
