// Stand-in for the push service (Amazon SNS): the three actions the app's SNSUtils calls, at /sns/
// in the AWS query protocol (form field Action, XML replies). Endpoints are kept in the store.
using System.Security;
using Microsoft.AspNetCore.Http;

namespace TordevoServer
{
    public static class Sns
    {
        private const string Ns = "http://sns.amazonaws.com/doc/2010-03-31/";

        private static IResult Xml(string action, string result, int status = 200) =>
            Results.Text($"<{action}Response xmlns=\"{Ns}\">{result}<ResponseMetadata><RequestId>{Guid.NewGuid()}</RequestId></ResponseMetadata></{action}Response>", "text/xml", statusCode: status);

        private static IResult Error(string code, string message, int status) =>
            Results.Text($"<ErrorResponse xmlns=\"{Ns}\"><Error><Type>Sender</Type><Code>{code}</Code><Message>{SecurityElement.Escape(message)}</Message></Error><RequestId>{Guid.NewGuid()}</RequestId></ErrorResponse>", "text/xml", statusCode: status);

        /// <summary>
        /// Attributes.entry.N.key / Attributes.entry.N.value pairs of a request.
        /// </summary>
        private static Dictionary<string, string> Attributes(IFormCollection f)
        {
            var attributes = new Dictionary<string, string>();
            for (var n = 1; f.ContainsKey($"Attributes.entry.{n}.key"); n++)
                attributes[f[$"Attributes.entry.{n}.key"]] = f[$"Attributes.entry.{n}.value"];
            return attributes;
        }

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/sns/", async (HttpRequest request) =>
            {
                var f = await request.ReadFormAsync();
                string action = f["Action"], arn = f["EndpointArn"];
                lock (store.Lock)
                {
                    switch (action)
                    {
                        case "CreatePlatformEndpoint":
                            string application = f["PlatformApplicationArn"], token = f["Token"];
                            if (string.IsNullOrEmpty(application) || string.IsNullOrEmpty(token))
                                return Error("InvalidParameter", "PlatformApplicationArn and Token are required", 400);
                            // Looks the endpoint up by token alone, so an endpoint created under
                            // another platform application is reused, unlike SNS, which keeps
                            // endpoints per application.
                            var existing = store.Endpoints.FirstOrDefault(e => e.Value.Token == token).Key;
                            var endpoint = existing ?? $"{application.Replace(":app/", ":endpoint/")}/{Guid.NewGuid()}";
                            store.Endpoints[endpoint] = (token, true);
                            return Xml(action, $"<CreatePlatformEndpointResult><EndpointArn>{SecurityElement.Escape(endpoint)}</EndpointArn></CreatePlatformEndpointResult>");
                        case "GetEndpointAttributes":
                            if (arn == null || !store.Endpoints.TryGetValue(arn, out var found))
                                return Error("NotFound", "Endpoint does not exist", 404);
                            return Xml(action, "<GetEndpointAttributesResult><Attributes>"
                                + $"<entry><key>Enabled</key><value>{found.Enabled.ToString().ToLower()}</value></entry>"
                                + $"<entry><key>Token</key><value>{SecurityElement.Escape(found.Token)}</value></entry>"
                                + "</Attributes></GetEndpointAttributesResult>");
                        case "SetEndpointAttributes":
                            if (arn == null || !store.Endpoints.TryGetValue(arn, out var old))
                                return Error("NotFound", "Endpoint does not exist", 404);
                            // Only Token and Enabled are kept and any other attribute, such as
                            // CustomUserData, is dropped, which SNS would store; Enabled counts as
                            // true only for the exact string true.
                            var attributes = Attributes(f);
                            store.Endpoints[arn] = (attributes.GetValueOrDefault("Token", old.Token),
                                attributes.TryGetValue("Enabled", out var enabled) ? enabled == "true" : old.Enabled);
                            return Xml(action, "");
                        default:
                            return Error("InvalidAction", $"Unknown action {action}", 400);
                    }
                }
            });
        }
    }
}
