// Replacement for the Nexmo.Csharp.Client package's NexmoClient (the package is not served here): called members only.
using Nexmo.Api.Messaging;
using Nexmo.Api.Request;

namespace Nexmo.Api
{
    public class NexmoClient
    {
        public NexmoClient(Credentials credentials)
        {
            SmsClient = new SmsClient(credentials);
        }

        public SmsClient SmsClient { get; }
    }
}
