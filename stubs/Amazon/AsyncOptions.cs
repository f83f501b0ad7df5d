// Stands in for Amazon.Runtime.AsyncOptions of the Unity flavour of the AWS SDK.
namespace Amazon.Runtime
{
    public class AsyncOptions
    {
        public AsyncOptions()
        {
            ExecuteCallbackOnMainThread = true;
        }

        /// <summary>
        /// True: the callback runs on the main thread (queued to UnityInitializer); false: on the
        /// worker thread that finished the call.
        /// </summary>
        public bool ExecuteCallbackOnMainThread { get; set; }
    }
}
