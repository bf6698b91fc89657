using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;
using BrameTix.Interfaces.Models.App;
using BrameTix.Mobile.Models;

namespace BrameTix.Mobile.Notifications
{
    /// <summary>
    /// Registers the phone's push token with SNS and keeps the registrations' keys on its endpoint,
    /// so that messages can name the registration they open.
    /// </summary>
    public static class SNSUtils
    {
        public enum Platform
        {
            Android
        }

        private const string AndroidApplicationArn = "arn:aws:sns:eu-central-1:000000000000:app/GCM/BrameTix";

        public static async Task RegisterDevice(Platform platform, string token)
        {
            // A new client per call, disposed when the call ends.
            using (var client = CreateClient())
            {
                var response = await client.CreatePlatformEndpointAsync(new CreatePlatformEndpointRequest
                {
                    PlatformApplicationArn = AndroidApplicationArn,
                    Token = token
                });

                // Later SetRegistrationData calls update this endpoint; before it is stored they
                // send nothing.
                Settings.SnsEndpointArn = response.EndpointArn;
            }
        }

        /// <summary>
        /// Sends nothing while no endpoint is stored.
        /// </summary>
        public static async Task SetRegistrationData(IEnumerable<Registration> registrations)
        {
            // Not kept for later: keys given before an endpoint exists must be sent again after
            // RegisterDevice.
            if (string.IsNullOrWhiteSpace(Settings.SnsEndpointArn))
            {
                return;
            }

            using (var client = CreateClient())
            {
                // Replaces all of CustomUserData with the keys joined by commas: two registrations
                // give "keyA,keyB", none gives an empty string.
                await client.SetEndpointAttributesAsync(new SetEndpointAttributesRequest
                {
                    EndpointArn = Settings.SnsEndpointArn,
                    Attributes = new Dictionary<string, string>
                    {
                        ["CustomUserData"] = string.Join(",", registrations.Select(r => r.Key))
                    }
                });
            }
        }

        private static AmazonSimpleNotificationServiceClient CreateClient()
        {
            var config = new AmazonSimpleNotificationServiceConfig();
            // When set, the client talks to this URL instead of the regional endpoint.
            var serviceUrl = Environment.GetEnvironmentVariable("BRAMETIX_SNS_URL");
            if (string.IsNullOrWhiteSpace(serviceUrl))
            {
                config.RegionEndpoint = RegionEndpoint.EUCentral1;
            }
            else
            {
                config.ServiceURL = serviceUrl;
                // With a ServiceURL the region cannot come from the endpoint, so requests are
                // signed for eu-central-1 explicitly.
                config.AuthenticationRegion = RegionEndpoint.EUCentral1.SystemName;
            }

            return new AmazonSimpleNotificationServiceClient(new BasicAWSCredentials("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY"), config);
        }
    }
}
