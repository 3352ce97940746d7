// Stand-in for the Unity engine (UnityEngine): the renderer-side components and assets. Nothing is
// drawn; they keep what the scripts set, which the host's `show` prints. Art is a named placeholder.
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public int sortingOrder;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public int fontSize;
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>No sound device here: Play has nothing to play on.</summary>
    public sealed class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }

    /// <summary>
    /// A camera that looks straight down on a screen of 800 by 480 pixels, (0, 0) at the bottom left,
    /// that shows 60 world units from bottom to top.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private const int pixelWidth = 800;
        private const int pixelHeight = 480;
        private const float unit = 60f / pixelHeight;

        /// <summary>The enabled camera on the active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 offset = new Vector3((position.x - pixelWidth / 2) * unit, 0, (position.y - pixelHeight / 2) * unit);
            return new Ray(transform.position + offset, new Vector3(0, -1, 0));
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }
}
