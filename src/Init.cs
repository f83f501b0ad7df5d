using UnityEngine;

namespace GarvaNo
{
    public class Init : MonoBehaviour
    {
        void Awake()
        {
            //Disable V-Sync to be able to work with OnDemandRendering
            QualitySettings.vSyncCount = 0;
            // -1 lets the platform pick its default frame rate now that v-sync is off.
            Application.targetFrameRate = -1;

            //Fix for Leantween to be able to handle more UI elements with the tween engine
            LeanTween.init(400);

            // Keeps the device from dimming or sleeping during play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
			AWSInit.InitIfNeeded ();
        }

        private void Start()
        {
            GarvaNo.Tests.DoTests();
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                UI.ShowBlackPanel(0.5f, false);
                Cache.ExitMenu.SetActive(true);
            }

            // Every tenth frame a save that was put off earlier is written, if one is pending.
            if(Time.frameCount % 10 == 0 && Player.Current != null)
            {
                DataAccess.SaveCurrentPlayerIfPostponed(Player.Current);
            }
        }
    }
}
