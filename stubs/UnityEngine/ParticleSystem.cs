// Plain stand-in of the Unity engine for running the game headless: ParticleSystem, which draws nothing here and only holds whether it plays or is paused.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }
    }
}
