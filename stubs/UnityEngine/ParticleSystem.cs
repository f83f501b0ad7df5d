// Plain stand-in of the Unity engine for running the game headless: ParticleSystem, which draws nothing here.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Pause()
        {
        }
    }
}
