// Stands in for the psai music engine (psai.net.PsaiCore): takes what the game asks for and plays nothing.
namespace psai.net
{
    public class PsaiCore
    {
        private static PsaiCore instance;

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
        }

        public void HoldCurrentIntensity(bool hold)
        {
        }

        public void TriggerMusicTheme(int themeId, float intensity)
        {
        }

        public void StopMusic(bool immediately, float fadeOutSeconds)
        {
        }
    }
}
