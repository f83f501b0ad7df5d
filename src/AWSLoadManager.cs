/*
 * Runs queued load requests one at a time, oldest first, from Unity's Update loop. AddLoadRequest
 * appends to a static list that every instance shares. Every tenth frame Update looks at the head
 * of the list and, if AWSDA.AWSLoadInProgress is false, calls its OnWaiting and starts it.
 * CallLoadFromAWSNow sets that flag and hands failure and success callbacks to the request's
 * LoadDelegate. Only the success path clears the flag and removes the request, so a failing
 * request keeps the head of the queue until a retry succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GarvaNo
{
    public class AWSLoadManager:MonoBehaviour
    {
        /// <summary>
        /// Static so AddLoadRequest works without an instance and all components share one queue;
        /// the head request stays in the list while it is being loaded.
        /// </summary>
        static List<LoadRequest> loadRequests= new List<LoadRequest>();

        public void Awake()
        {
        }

        public void Update()
        {
            // Limit every 10 frames
            if ((Time.frameCount % 10 == 0) && (loadRequests.Count > 0) )
            {
                if (!AWSDA.AWSLoadInProgress)
                {
                    if (loadRequests[0].OnWaiting != null) loadRequests[0].OnWaiting();
                    CallLoadFromAWSNow(loadRequests[0]);
                }
                else
                {
                    Debug1.Log("L");
                }
            }
        }

        private void CallLoadFromAWSNow(LoadRequest loadRequest)
        {
            //
            // Specific actions for LoadRequest items:
            //
            // Failed to load
            FuncVoidException onFailed = ex =>
            {
                try
                {
                    AWSUtils.DebugLogAWSError(loadRequest.FuncName, ex);
                    // Make this re-entrant
                    UI.ShowConnectionErrorDialog(() =>
                    {
                        // Reruns the same request with fresh callbacks; AWSLoadInProgress stays
                        // true meanwhile, so Update starts nothing else.
                        CallLoadFromAWSNow(loadRequest);
                    }, 0.5f);
                }
                catch (Exception exOnFailed)
                {
                    Debug1.Log("Exception in CallLoadFromAWSNow.onFailed " + exOnFailed.ToString()
                        + "\n...while handling exception ...\n" + ex.ToString());
                }
            };

            // Loaded with success
            FuncVoidObject onLoaded = loadedObject => 
            {
                try
                {
                    AWSDA.AWSLoadInProgress = false;
                    Debug1.Log(loadRequest.FuncName + " executed with success");
                    // Removed before the client callbacks run, so an exception thrown by them,
                    // caught below, cannot make Update load the request again.
                    loadRequests.Remove(loadRequest);
                    // Save to local disk after load
                    if (loadRequest.SaveToLocalDiskAfterLoad != null) loadRequest.SaveToLocalDiskAfterLoad(loadedObject);
                    UI.HideBlackPanel();
                    if (loadRequest.ClientOnLoaded != null)
                        loadRequest.ClientOnLoaded(loadedObject);
                }
                catch (Exception exOnLoaded)
                {
                    Debug1.Log("Exception in CallLoadFromAWSNow.onLoaded " + exOnLoaded.ToString());
                }
            };

            // Make the call to the most specialized loading function like AWSDA.QueryAttacks
            AWSDA.AWSLoadInProgress = true;
            loadRequest.LoadDelegate(onFailed, onLoaded);
        }

        public static void AddLoadRequest(LoadRequest loadRequest)
        {
            loadRequests.Add(loadRequest);
        }
    }
}
