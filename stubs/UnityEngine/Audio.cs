// Stand-in for the Unity engine: AudioSource and the audio mixer assets; nothing is heard.
namespace UnityEngine
{
    /// <summary>
    /// Keeps what the game sets. A clip plays for its length in unscaled time, and a looping one
    /// until Stop; a placeholder clip has no length, so unless it loops it is over at once.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
            playOnAwake = true;
        }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public float time { get; set; }
        public bool playOnAwake { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds every group asked for: a search that matches no group makes one named after it.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> found = groups.FindAll(group => group.name.Contains(subPath));
            if (found.Count == 0)
            {
                found.Add(new AudioMixerGroup { name = subPath });
                groups.Add(found[0]);
            }
            return found.ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
