// A plain stand-in for the Unity engine, not the engine: renderers, light, sound and UI that only hold
// state. Nothing is drawn and no sound is played.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// In this stub the field is plain, so reading it gives the assigned Material itself.
        /// Unity's Renderer.material instead hands out a copy for this renderer alone.
        /// </summary>
        public Material material;
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float bounceIntensity = 1;
        public Color color = new Color(1, 1, 1);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
