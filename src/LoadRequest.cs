using UnityEngine;
using System;
using Amazon.DynamoDBv2.Model;

namespace GarvaNo
{
    /// <summary>
    /// One queued cloud load: the call to make and the callbacks for the result.
    /// </summary>
    public class LoadRequest
    {
        public string FuncName;//For accounting
        public Action OnWaiting;//For displaying panels
        public FuncVoidObject ClientOnLoaded;
        /// <summary>
        /// Receives the failure and success handlers from the load manager and must call one of
        /// them.
        /// </summary>
        public LoadRequestDelegate LoadDelegate;
        public FuncVoidObject SaveToLocalDiskAfterLoad; // Specify if you want to save to local disk after load
    }
}
