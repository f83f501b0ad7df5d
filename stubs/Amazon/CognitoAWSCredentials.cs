// Stands in for Amazon.CognitoIdentity.CognitoAWSCredentials, the sign-in service that hands the
// game its AWS credentials: here fixed local credentials, as the local DynamoDB takes any, with no
// network call.
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }

        public override ImmutableCredentials GetCredentials()
        {
            return new ImmutableCredentials("local", "local", null);
        }
    }
}
