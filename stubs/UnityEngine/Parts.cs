// Stand-in for the game engine: plain parts (animator, audio, materials, sprites, renderers, canvas
// group) that keep what they are given; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps its parameters and speed.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Playback speed.</summary>
        public float speed = 1f;

        /// <summary>Sets an integer parameter.</summary>
        public void SetInteger(string name, int value) { parameters[name] = value; }

        /// <summary>An integer parameter, 0 when unset.</summary>
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        /// <summary>Sets a bool parameter.</summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }

        /// <summary>Sets a trigger.</summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    /// <summary>A named blank sound.</summary>
    public class AudioClip : Object
    {
        /// <summary>Makes a blank clip.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Plays clips; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        float level = 1f;

        /// <summary>Volume, kept within 0 and 1.</summary>
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>The clips played with PlayOneShot, oldest first.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>Starts playing.</summary>
        public void Play() { }

        /// <summary>Plays a clip once.</summary>
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    /// <summary>A named blank material.</summary>
    public class Material : Object
    {
        /// <summary>Makes a blank material.</summary>
        public Material(string name) { this.name = name; }
    }

    /// <summary>A named blank picture.</summary>
    public class Sprite : Object
    {
        /// <summary>Makes a blank sprite.</summary>
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>Keeps a material.</summary>
    public class MeshRenderer : Behaviour
    {
        /// <summary>The material shown.</summary>
        public Material material;
    }

    /// <summary>Fades a group of UI parts.</summary>
    public class CanvasGroup : Behaviour
    {
        /// <summary>Opacity from 0 to 1.</summary>
        public float alpha = 1f;
    }

    /// <summary>Text alignment.</summary>
    public enum TextAnchor
    {
        /// <summary>Top left.</summary>
        UpperLeft,
        /// <summary>Top centre.</summary>
        UpperCenter,
        /// <summary>Top right.</summary>
        UpperRight
    }
}
