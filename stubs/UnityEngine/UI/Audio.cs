// Stand-in for the Unity engine's audio: AudioClip, AudioSource (holds its clip; no sound
// is made) and UnityEngine.Audio's AudioMixer (stores its exposed parameters) and AudioMixerGroup.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // The game's sources are routed to one mixer (its prefab sets the group); the stand-in
        // routes every source to that mixer's master group.
        static readonly AudioMixerGroup master =
            new AudioMixerGroup { name = "Master", audioMixer = new AudioMixer { name = "GameMixer" } };

        public AudioClip clip;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup = master;

        public void Play() { }
        public void Stop() { }
    }
}
