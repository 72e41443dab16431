// Stand-in for Nexmo's SMS API (POST /sms/json), which can't be reached here: checks the credentials
// and the fields, keeps each message it accepts, prints it, and answers in the SMS API's JSON form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace NexmoSmsApi
{
    public class Sms
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Text { get; set; }
    }

    public class SmsApi
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string apiKey;
        private readonly string apiSecret;

        public SmsApi(string prefix, string apiKey, string apiSecret)
        {
            listener.Prefixes.Add(prefix);
            this.apiKey = apiKey;
            this.apiSecret = apiSecret;
        }

        public List<Sms> Messages { get; } = new List<Sms>();

        public static void Main(string[] args)
        {
            new SmsApi(args[0], args[1], args[2]).Start();
            Console.WriteLine("Nexmo SMS API stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    Answer(listener.GetContext());
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/sms/json")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            var missing = new[] { "from", "to", "text" }.Where(name => string.IsNullOrEmpty(form[name])).ToList();
            var status = "0";
            var errorText = string.Empty;
            if (form["api_key"] != apiKey || form["api_secret"] != apiSecret)
            {
                status = "4";
                errorText = "Bad Credentials";
            }
            else if (missing.Count > 0)
            {
                status = "2";
                errorText = "Missing " + string.Join(", ", missing);
            }
            else
            {
                // An accepted message is only stored in memory and printed, and nothing is
                // delivered, unlike the SMS API.
                Messages.Add(new Sms { From = form["from"], To = form["to"], Text = form["text"] });
                Console.WriteLine("SMS from " + form["from"] + " to " + form["to"] + ": " + form["text"]);
            }

            // The answer holds only to, status and error-text for its one message, unlike the SMS
            // API, whose success answer also carries a message id, price and remaining balance.
            var answer = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object>
            {
                { "message-count", "1" },
                { "messages", new[] { new Dictionary<string, string> { { "to", form["to"] }, { "status", status }, { "error-text", errorText } } } }
            });
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
