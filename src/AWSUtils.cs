/*
 * Two logging helpers that write a context label with the error message, taken from an AWS SDK
 * result or from a plain exception, or Unknown when there is no exception.
 */
using UnityEngine;

namespace GarvaNo
{
    public class AWSUtils
    {
        /// <summary>
        /// Takes a result from the AWS SDK for .NET and logs the message of its Exception property.
        /// </summary>
        internal static void DebugLogAWSError<TRequest, TResponse>(string context,
            Amazon.Runtime.AmazonServiceResult<TRequest, TResponse> result)
            where TRequest : Amazon.Runtime.AmazonWebServiceRequest
            where TResponse : Amazon.Runtime.AmazonWebServiceResponse
        {
            if (result.Exception != null)
            {
                Debug1.Log(string.Format("{0} AWS error. {1}", context, result.Exception.Message));
            }
            else
            {
                Debug1.Log(string.Format("{0} AWS error. Unknown", context));
            }
        }

        internal static void DebugLogAWSError(string context, System.Exception exception)
        {
            if (exception != null)
            {
                Debug1.Log(string.Format("{0} AWS error. {1}", context, exception.Message));
            }
            else
            {
                Debug1.Log(string.Format("{0} AWS error. Unknown", context));
            }
        }
    }
}
