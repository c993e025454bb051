// Stand-in for the Unity engine: sound. Nothing is heard; a clip plays for its length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public float time;
        bool playing;

        public bool isPlaying => playing && clip != null && time < clip.length;

        /// <summary>
        /// Play makes no sound in this stub, unlike Unity; it only starts a clock that Engine
        /// advances.
        /// </summary>
        public void Play()
        {
            playing = true;
            time = 0;
        }

        public void Pause()
        {
            playing = false;
        }

        internal void Advance(float seconds)
        {
            if (isPlaying)
                time += seconds;
        }
    }
}
