// Stands in for Amazon.UnityInitializer of the Unity flavour of the AWS SDK: the behaviour that runs
// the SDK's callbacks on Unity's main thread, in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon
{
    public class UnityInitializer : MonoBehaviour
    {
        static readonly Queue<Action> mainThreadCallbacks = new Queue<Action>();

        /// <summary>
        /// Adds the initializer to the object. Collections of responses start empty, so a missing
        /// item reads as an empty Item, as in the Unity SDK.
        /// </summary>
        public static void AttachToGameObject(GameObject gameObject)
        {
            AWSConfigs.InitializeCollections = true;
            gameObject.AddComponent<UnityInitializer>();
        }

        /// <summary>
        /// Queues a callback from any thread; it runs in the next Update of the initializer.
        /// </summary>
        internal static void ExecuteOnMainThread(Action callback)
        {
            lock (mainThreadCallbacks)
            {
                mainThreadCallbacks.Enqueue(callback);
            }
        }

        void Update()
        {
            while (true)
            {
                Action callback;
                lock (mainThreadCallbacks)
                {
                    if (mainThreadCallbacks.Count == 0) return;
                    callback = mainThreadCallbacks.Dequeue();
                }
                callback();
            }
        }
    }
}
