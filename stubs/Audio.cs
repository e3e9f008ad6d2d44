// A plain stand-in for the Unity engine's audio, not the engine. Written from the game's callers and
// Unity's public documentation. Sources keep what the code sets; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound asset; blank placeholders here.</summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        AudioClip source;
        float level = 1;
        float pitchValue = 1;
        bool playing;

        public AudioClip clip { get { return source; } set { source = value; } }

        /// <summary>0 to 1, as documented.</summary>
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }

        public float pitch { get { return pitchValue; } set { pitchValue = value; } }

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        /// <summary>Plays the clip over whatever is playing; nothing is heard here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the values set on its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>False when the parameter was never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
