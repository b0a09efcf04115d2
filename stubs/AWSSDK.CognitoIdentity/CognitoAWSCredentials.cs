// Stand-in for AWS Cognito sign-in: the identity pool is not here, so every identity gets the
// same fixed stand-in keys; the push-service stand-in checks no keys.
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
        }

        public override ImmutableCredentials GetCredentials() => new ImmutableCredentials("STANDINACCESSKEY", "stand-in-secret-key", null);
    }
}
