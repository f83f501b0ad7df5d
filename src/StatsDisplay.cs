/*
 * Shows a smoothed frame rate in Cache.StatsText when Constants.DEBUG_SHOW_STATS is on, skipping
 * frames while time is paused.
 */
using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// Displays a FPS in the Game UI.
    /// </summary>
    public class StatsDisplay : MonoBehaviour  
    {
        // Some FPS caching so we don't allocate new strings each time
        private const byte cachedStringsCount = 200;
        private float deltaTime = 0;
        private int lastFps = -1;
        private string[] stringArray = new string[cachedStringsCount];

        public static string AdditionalDebugMessage = string.Empty;

        void Start()
        {
        }

        void Update()
        {
            if (Constants.DEBUG_SHOW_STATS == true 
                && Time.timeScale != 0)
            {
                // Moving average that closes 10 percent of the gap each frame: an average of 0.02
                // s and a frame of 0.01 s give 0.019, which rounds to 53 fps.
                deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
                int fps = Mathf.RoundToInt(1f / deltaTime);

                if (UI.Instance != null && fps != lastFps)
                {
                    // Rates from 0 to 199 reuse a string built once per value; higher rates
                    // allocate a new string on each change.
                    if (fps < cachedStringsCount)
                    {
                        if (null == stringArray[fps])
                        {
                            stringArray[fps] = fps.ToString();
                        }

                        Cache.StatsText.text = stringArray[fps];
                    }
                    else
                    {
                        Cache.StatsText.text = fps.ToString();
                    }
                }
            }
        }
    }
}
