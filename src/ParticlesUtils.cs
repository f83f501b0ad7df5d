using UnityEngine;

namespace AssemblyCSharp
{
    public static class ParticlesUtils
    {
        /// <summary>
        /// Pauses every particle system on root and its descendants (the portals while the game is
        /// paused).
        /// </summary>
        public static void PauseAllParticleSystems(GameObject root)
        {
            foreach (ParticleSystem particleSystem in root.GetComponentsInChildren<ParticleSystem>())
            {
                particleSystem.Pause();
            }
        }

        /// <summary>
        /// Plays again every particle system on root and its descendants.
        /// </summary>
        public static void ResumeAllParticleSystems(GameObject root)
        {
            foreach (ParticleSystem particleSystem in root.GetComponentsInChildren<ParticleSystem>())
            {
                particleSystem.Play();
            }
        }
    }
}
