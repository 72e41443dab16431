// Replacement for the Nexmo.Csharp.Client package's SMS client (the package is not served here): called members only.
// Posts the SMS to {NEXMO_URL_REST}/sms/json, https://rest.nexmo.com when NEXMO_URL_REST is unset.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using Nexmo.Api.Request;

namespace Nexmo.Api.Messaging
{
    public class SendSmsRequest
    {
        public string To { get; set; }
        public string From { get; set; }
        public string Text { get; set; }
    }

    public class SmsClient
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Credentials credentials;

        public SmsClient(Credentials credentials)
        {
            this.credentials = credentials;
        }

        /// <summary>
        /// Unlike the package's SendAnSms, which returns a SendSmsResponse, this stub returns
        /// nothing and throws InvalidOperationException with the first message's error text on a
        /// non-zero status.
        /// </summary>
        public void SendAnSms(SendSmsRequest request)
        {
            var url = (Environment.GetEnvironmentVariable("NEXMO_URL_REST") ?? "https://rest.nexmo.com").TrimEnd('/') + "/sms/json";
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "api_key", credentials.ApiKey },
                { "api_secret", credentials.ApiSecret },
                { "from", request.From },
                { "to", request.To },
                { "text", request.Text }
            });
            using (var response = Http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = form }))
            {
                var message = JsonDocument.Parse(response.Content.ReadAsStream()).RootElement.GetProperty("messages")[0];
                if (message.GetProperty("status").GetString() != "0")
                {
                    throw new InvalidOperationException(message.GetProperty("error-text").GetString());
                }
            }
        }
    }
}
