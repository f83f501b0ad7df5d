// Stands in for the callback-style DynamoDB calls of the Unity flavour of the AWS SDK: each runs
// the real client's Task-based call on a worker thread and hands the result to the callback.
using System;
using System.Threading.Tasks;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    public static class UnityDynamoDBCallbackExtensions
    {
        public static void GetItemAsync(this IAmazonDynamoDB client, GetItemRequest request,
            AmazonServiceCallback<GetItemRequest, GetItemResponse> callback, AsyncOptions options)
        {
            Call(() => client.GetItemAsync(request), request, callback, options);
        }

        public static void UpdateItemAsync(this IAmazonDynamoDB client, UpdateItemRequest request,
            AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options)
        {
            Call(() => client.UpdateItemAsync(request), request, callback, options);
        }

        public static void QueryAsync(this IAmazonDynamoDB client, QueryRequest request,
            AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options)
        {
            Call(() => client.QueryAsync(request), request, callback, options);
        }

        /// <summary>
        /// On failure the result has a null Response and the exception. The callback runs on the
        /// main thread (through UnityInitializer) when the options ask for it.
        /// </summary>
        private static void Call<TRequest, TResponse>(Func<Task<TResponse>> call, TRequest request,
            AmazonServiceCallback<TRequest, TResponse> callback, AsyncOptions options)
            where TRequest : AmazonWebServiceRequest
            where TResponse : AmazonWebServiceResponse
        {
            Task.Run(async () =>
            {
                AmazonServiceResult<TRequest, TResponse> result;
                try
                {
                    result = new AmazonServiceResult<TRequest, TResponse>(request, await call(), null);
                }
                catch (Exception e)
                {
                    result = new AmazonServiceResult<TRequest, TResponse>(request, null, e);
                }

                if (options.ExecuteCallbackOnMainThread)
                {
                    UnityInitializer.ExecuteOnMainThread(() => callback(result));
                }
                else
                {
                    callback(result);
                }
            });
        }
    }
}
