/*
 * Hands out shared yield instructions so that waits reuse objects instead of allocating new ones.
 * WaitForSeconds objects are cached by their exact seconds value, and the dictionary grows with
 * each distinct value requested.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
    public static class Yielders
    {
        private static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        private static WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
        private static Dictionary<float, WaitForSeconds> waitForSecondsDict = new Dictionary<float, WaitForSeconds>(30);

        public static WaitForEndOfFrame EndOfFrame { get { return endOfFrame; } }

        public static WaitForFixedUpdate FixedUpdate { get { return fixedUpdate; } }

        /// <summary>
        /// When isGameRealm is false, the seconds value itself is returned boxed as an object and
        /// nothing is cached, so callers must handle both return types.
        /// </summary>
        public static object Get1(float seconds, bool isGameRealm)
        {
            if (isGameRealm)
            {
                WaitForSeconds wfs = null;
                waitForSecondsDict.TryGetValue(seconds, out wfs);
                if (wfs == null)
                {
                    wfs = new WaitForSeconds(seconds);
                    waitForSecondsDict.Add(seconds, wfs);
                }
                return wfs;
            }
            else
            {
                return seconds;
            }
        }
    }

}
