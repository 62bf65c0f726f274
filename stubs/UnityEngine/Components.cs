// Stand-in for the Unity engine: the built-in components other than UI (Camera, SpriteRenderer, Animator,
// AudioSource, CanvasGroup), holding their values; AudioSource records what it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    // An orthographic camera looking along +z; the screen is Screen.width x Screen.height pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The enabled camera tagged "MainCamera" (or else the first enabled camera).</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled)
                    {
                        if (c.CompareTag("MainCamera")) return c;
                        first ??= c;
                    }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    // Keeps its parameters; a trigger reads as a bool that stays set until ResetTrigger.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class AudioSource : Behaviour
    {
        readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip this source has played, in order (PlayOneShot and Play).</summary>
        public IReadOnlyList<AudioClip> playedClips => played;

        public void Play() { if (Check()) { isPlaying = true; played.Add(clip); } }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (Check()) played.Add(clip); }
        bool Check()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }
}
