// Stand-in for the Unity engine: renderers, textures, animations, sounds and web requests.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    [Serializable]
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        private Material m_material;

        public Material material
        {
            // The first read makes an empty material named after the game object, unlike Unity,
            // which gives a copy of the renderer's shared material.
            get { return m_material ?? (m_material = new Material { name = name }); }
        }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                // An unknown name makes and keeps a new state, unlike Unity, which gives null.
                return m_states.TryGetValue(name, out state) ? state : m_states[name] = new AnimationState();
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between the keys, clamped at the ends.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            int i = Array.FindIndex(keys, k => k.time >= time);
            if (i <= 0)
            {
                return keys.Length == 0 ? 0 : keys[i == 0 ? 0 : keys.Length - 1].value;
            }
            Keyframe a = keys[i - 1], b = keys[i];
            return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
    }

    public class AudioClip : Object
    {
    }

    // The sound device: playing writes the clip's name to the console.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
            if (!(clip is null))
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it halts the sound.
        /// </summary>
        public void Stop()
        {
        }
    }

    // A synchronous GET: the request is done when the constructor returns.
    public class WWW
    {
        private static readonly HttpClient m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public WWW(string url)
        {
            text = "";
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "no network";
                return;
            }
            try
            {
                using (HttpResponseMessage response = m_client.GetAsync(url).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }
    }
}
