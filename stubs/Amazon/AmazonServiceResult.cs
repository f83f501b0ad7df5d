// Stands in for Amazon.Runtime.AmazonServiceResult of the Unity flavour of the AWS SDK: what a
// callback-style call hands to its callback.
using System;

namespace Amazon.Runtime
{
    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        internal AmazonServiceResult(TRequest request, TResponse response, Exception exception)
        {
            Request = request;
            Response = response;
            Exception = exception;
        }

        public TRequest Request { get; private set; }

        /// <summary>
        /// Null when the call failed.
        /// </summary>
        public TResponse Response { get; private set; }

        /// <summary>
        /// Why the call failed; null when it succeeded.
        /// </summary>
        public Exception Exception { get; private set; }
    }
}
