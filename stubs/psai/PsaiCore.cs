// Stands in for the psai music engine (psai.net.PsaiCore): records what the game asks for and plays nothing.
namespace psai.net
{
    public class PsaiCore
    {
        private static PsaiCore instance;

        private float volume = 1f;
        private bool holdingIntensity;
        private bool playing;
        private int themeId;
        private float intensity;

        public static PsaiCore Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PsaiCore();
                }
                return instance;
            }
        }

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }

        public void HoldCurrentIntensity(bool hold)
        {
            holdingIntensity = hold;
        }

        public void TriggerMusicTheme(int themeId, float intensity)
        {
            this.themeId = themeId;
            this.intensity = intensity;
            playing = true;
        }

        public void StopMusic(bool immediately, float fadeOutSeconds)
        {
            playing = false;
        }
    }
}
