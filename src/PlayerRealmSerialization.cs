/*
 * Exposes two static, parameterless methods with empty bodies, so calling either one returns
 * immediately without reading or changing any state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    //
    // manage player serialization
    // 
    public class PlayerRealmSerialization
    {
        //--------------------------------------------------
        // declarations
        public static void SavePlayerRealm()
        {            
        }

        public static void LoadPlayerRealm()
        {                                          
        }
    }
}
