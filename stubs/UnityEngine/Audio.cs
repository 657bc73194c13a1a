// Stand-in for the game engine (UnityEngine): silent audio clips and sources that keep their playing state.
namespace UnityEngine {
    public sealed class AudioClip : Object {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;
        // A blank clip (the host's placeholder for sound assets).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour {
        bool playing;
        double startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing && clip != null && (loop || Time.ut - startedAt < clip.length);
        public void Play() { playing = clip != null; startedAt = Time.ut; }
        public void Stop() => playing = false;
    }
}
