// Stand-in for Unity's sprite renderer, audio source and animator: nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class SpriteRenderer : Component
    {
        /// <summary>
        /// Each renderer has a material of its own.
        /// </summary>
        public Material material { get; } = new Material();
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log($"Sound of {name} plays at pitch {pitch:0.00}");
        }
    }

    /// <summary>
    /// Plays the clips that the host gives it, one per state; at a clip's end it sends the clip's end
    /// event to its object, as an animation event does.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();
        float elapsed;

        /// <summary>
        /// The state that is playing, null when none is.
        /// </summary>
        public string state { get; private set; }

        public void AddClip(string stateName, float length, string endEvent)
        {
            clips[stateName] = (length, endEvent);
        }

        public void Play(string stateName)
        {
            Debug.Log($"{name} plays {stateName}");
            state = stateName;
            elapsed = 0;
        }

        void Update()
        {
            if (state == null) return;
            elapsed += Time.deltaTime;
            var clip = clips[state];
            if (elapsed < clip.length) return;
            Debug.Log($"{name} ends {state}");
            state = null;
            gameObject.SendMessage(clip.endEvent);
        }
    }
}
