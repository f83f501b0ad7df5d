using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.Runtime;

namespace GarvaNo
{
    public class AWSInit
    {
        static bool initialized = false;
        public static void InitIfNeeded()
        {
            if (!initialized)
            {
                // The flag is set before the object is created, so a second call never attaches a
                // second initializer.
                initialized = true;
                // Amazon.UnityInitializer already contains a reference to MonoBehaviour,
                // so there is no need to add one manually.
                GameObject go = new GameObject("AWSInitGO");
                Amazon.UnityInitializer.AttachToGameObject(go);
                // Keeps the initializer alive across scene loads so its callbacks keep arriving.
                GameObject.DontDestroyOnLoad(go);
            }
        }
    }
}
