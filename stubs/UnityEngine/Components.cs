// Stand-in for the Unity engine: animators, audio, cameras, renderers and particles as plain state that scripts set and read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Plays nothing aloud: what it plays is recorded in Engine.Sounds.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float minDistance = 1f;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Heard(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => Heard(oneShot);
        /// <summary>
        /// The volume scale is ignored here, unlike Unity, which plays the one-shot at that scale;
        /// only the clip's name is recorded.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => Heard(oneShot);
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        static void Heard(AudioClip c)
        {
            if (c) Engine.Sounds.Add(c.name);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        /// <summary>Within the far clip plane and a cone of the field of view.</summary>
        internal bool Sees(Vector3 p) => Vector3.Distance(transform.position, p) <= farClipPlane && Vector3.Angle(transform.forward, p - transform.position) <= fieldOfView / 2f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>Shown, and its position in the view of an enabled camera.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Engine.Active<Camera>().Any(c => c.enabled && c.Sees(transform.position));
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// An empty body: nothing is emitted, while Unity's ParticleSystem.Play starts emitting.
        /// </summary>
        public void Play() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }
}
