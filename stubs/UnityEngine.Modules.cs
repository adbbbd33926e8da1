// A stand-in for Unity's UnityEngine.Events, UnityEngine.SceneManagement and UnityEngine.Video, not
// the engine. Scenes are built by the host's builders (StandIn.Boot); a video only lasts its length.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // Only invoked by the scripts: nothing here adds a listener to it.
    public class UnityEvent
    {
        public void Invoke() { }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void RemoveListener(UnityAction<T0> call) { calls -= call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // As in Unity, the load takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { StandIn.sceneToLoad = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = StandIn.activeScene }; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private double time;
        private bool isPlaying;

        public VideoClip clip { get; set; }

        public event EventHandler loopPointReached;

        public void Play()
        {
            time = 0;
            isPlaying = true;
            Debug.Log($"(screen) {name} plays '{clip.name}'");
        }

        public void Stop() { isPlaying = false; }

        // Video runs in game time: Time.timeScale 0 holds it.
        internal override void Advance(float seconds)
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
