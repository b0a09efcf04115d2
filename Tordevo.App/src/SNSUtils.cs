/*
 * Registers this device's push token as an Amazon SNS platform endpoint and keeps that endpoint
 * current. Credentials come from a Cognito identity pool and are created on first use. The SNS
 * client is also created on first use, built from those credentials. The endpoint ARN and the last
 * token are stored in Xamarin.Essentials Preferences, and each time anything changes the
 * ARNUpdateIsNeeded_Key flag is set to true. A static flag keeps a second registration from
 * starting while one is already in progress.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;
using Tordevo.API;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Tordevo.App
{
    public class SNSUtils
    {
        #region Fields

        /// <summary>
        /// Static and public, so every caller shares it. It is true only while RegisterDevice is
        /// running and is reset after the try block finishes.
        /// </summary>
        public static bool isRegistering;

        #endregion

        #region SNS Objects

        static AWSCredentials _credentials;
        /// <summary>
        /// Created lazily on first access and then reused for the life of the process.
        /// </summary>
        static AWSCredentials Credentials
        {
            get
            {
                if (_credentials == null)
                    _credentials = new CognitoAWSCredentials(TordevoAPIStrings.IdentityPoolId, TordevoAPIStrings.CognitoRegion);
                return _credentials;
            }
        }
        static IAmazonSimpleNotificationService _snsClient;
        /// <summary>
        /// Reading this first reads Credentials, so the first access to the client also creates the
        /// Cognito credentials.
        /// </summary>
        static IAmazonSimpleNotificationService SnsClient
        {
            get
            {
                if (_snsClient == null)
                    _snsClient = new AmazonSimpleNotificationServiceClient(Credentials, TordevoAPIStrings.SnsRegion);
                return _snsClient;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Parameters: registrationId is the token issued by the platform's push service, and
        /// platform chooses which SNS platform application the endpoint belongs to. A call made
        /// while another registration is in progress returns without doing anything.
        /// </summary>
        public static async Task RegisterDevice(Platform platform, string registrationId)
        {
            if (!isRegistering)
            {
                isRegistering = true;
                var arn = string.Empty;
                // Each of the two enum members maps to its own platform application ARN, one for
                // GCM and one for APNS.
                switch (platform)
                {
                    case Platform.Android:
                        arn = @"arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/GCM/Tordevo";
                        break;
                    case Platform.IOS:
                        arn = @"arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/APNS/Tordevo";
                        break;
                }

                try
                {
                    // An empty stored ARN, the default when the key is missing, means no endpoint
                    // exists yet, so a new one is created.
                    if (Preferences.Get("PushNotificationsARN_Key", "") != string.Empty)
                    {
                        // Check attributes to see if endpoint is still enabled
                        GetEndpointAttributesResponse attributesResponse = null;

                        try
                        {
                            // Looks up the stored endpoint. If this call, the attribute reads or
                            // the update throws, for example because the endpoint was deleted or
                            // an attribute key is missing, the inner catch creates a replacement
                            // endpoint.
                            attributesResponse = await SnsClient.GetEndpointAttributesAsync(
                            new GetEndpointAttributesRequest()
                            {
                                EndpointArn = Preferences.Get("PushNotificationsARN_Key", "")
                            }
                            );

                            // Refreshes the endpoint only when SNS has disabled it or the stored
                            // token differs from the new one. An enabled endpoint with the same
                            // token leaves the server and Preferences unchanged.
                            if (attributesResponse.Attributes["Enabled"] == "false" || attributesResponse.Attributes["Token"] != registrationId)
                            {
                                var attributes = new Dictionary<string, string>();
                                attributes.Add("Enabled", "true");
                                attributes.Add("Token", registrationId);
                                attributes.Add("CustomUserData", "");
                                await SnsClient.SetEndpointAttributesAsync(
                                    new SetEndpointAttributesRequest()
                                    {
                                        Attributes = attributes,
                                        EndpointArn = Preferences.Get("PushNotificationsARN_Key", "")
                                    }
                                );
                                Preferences.Set("PushNotificationsToken_Key", registrationId);
                                // Flags that the endpoint ARN or token changed, presumably for
                                // other code to pick up; this class sets the flag but never reads
                                // it.
                                Preferences.Set("ARNUpdateIsNeeded_Key", true);
                            }
                        }
                        catch // Not found on server
                        {
                            var regEndpointResult = await SnsClient.CreatePlatformEndpointAsync(
                                new CreatePlatformEndpointRequest()
                                {
                                    Token = registrationId,
                                    PlatformApplicationArn = arn
                                }
                            );

                            Preferences.Set("PushNotificationsToken_Key", registrationId);
                            Preferences.Set("PushNotificationsARN_Key", regEndpointResult.EndpointArn);
                            Preferences.Set("ARNUpdateIsNeeded_Key", true);
                        }
                    }
                    else // No ARN stored locally
                    {
                        var regEndpointResult = await SnsClient.CreatePlatformEndpointAsync(
                            new CreatePlatformEndpointRequest()
                            {
                                Token = registrationId,
                                PlatformApplicationArn = arn
                            }
                        );

                        Preferences.Set("PushNotificationsToken_Key", registrationId);
                        Preferences.Set("PushNotificationsARN_Key", regEndpointResult.EndpointArn);
                        Preferences.Set("ARNUpdateIsNeeded_Key", true);
                    }
                }
                catch (Exception ex)
                {
                    // Reached when creating an endpoint fails, in either branch. Nothing is
                    // written to Preferences in that case, so the next call tries again.
                    string errorMessage = ex.Message;
                    isRegistering = false;
                }

                isRegistering = false;
            }
        }

        #endregion

        #region Support Enums

        public enum Platform
        {
            Android,
            IOS
        }

        #endregion
    }
}
