// Replacement for the Nexmo.Csharp.Client package's Credentials (the package is not served here): called members only.
namespace Nexmo.Api.Request
{
    public class Credentials
    {
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }

        public static Credentials FromApiKeyAndSecret(string apiKey, string apiSecret)
        {
            return new Credentials { ApiKey = apiKey, ApiSecret = apiSecret };
        }
    }
}
