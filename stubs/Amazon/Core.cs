// Stand-in for the AWS SDK for Unity's core (namespaces Amazon, Amazon.Runtime, Amazon.CognitoIdentity): the
// set-up calls, regions, credentials and the callback types. Nothing here reaches AWS; see DynamoDB.cs.
using System;
using UnityEngine;

namespace Amazon
{
    public static class UnityInitializer
    {
        public static GameObject AttachedGameObject;
        public static void AttachToGameObject(GameObject gameObject) { AttachedGameObject = gameObject; }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWWW, UnityWebRequest }
        public static HttpClientOption HttpClient { get; set; }
    }

    public class RegionEndpoint
    {
        public static readonly RegionEndpoint CNNorth1 = new RegionEndpoint("cn-north-1");

        public string SystemName { get; private set; }
        private RegionEndpoint(string systemName) { SystemName = systemName; }

        /// <summary>The known region of that name, or a new region of that name, as the SDK gives.</summary>
        public static RegionEndpoint GetBySystemName(string systemName)
        {
            return systemName == CNNorth1.SystemName ? CNNorth1 : new RegionEndpoint(systemName);
        }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials { }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Cognito identity-pool credentials; with no AWS here they are never fetched.</summary>
    public class CognitoAWSCredentials : Amazon.Runtime.AWSCredentials
    {
        public string IdentityPoolId { get; private set; }
        public RegionEndpoint Region { get; private set; }
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { IdentityPoolId = identityPoolId; Region = region; }
    }
}
