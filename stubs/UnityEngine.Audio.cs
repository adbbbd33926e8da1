// A stand-in for Unity's AudioSource and AudioClip (UnityEngine), not the engine: there is no sound
// device, so a clip only lasts its length, and each play prints one line, the stand-in's speaker.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float playedTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            playedTime = 0f;
            isPlaying = true;
            Debug.Log($"(speaker) {name} plays '{clip.name}'{(loop ? " in a loop" : "")}");
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            Debug.Log($"(speaker) {name} plays '{oneShot.name}' once");
        }

        // Audio runs in real time: Time.timeScale does not slow it.
        internal override void Advance(float seconds)
        {
            if (!isPlaying || loop) return;
            playedTime += seconds;
            if (playedTime >= clip.length) isPlaying = false;
        }
    }
}
