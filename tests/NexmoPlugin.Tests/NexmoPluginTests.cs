using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NexmoSmsApi;
using RenvoVio.Workflow.Core.Model;
using RenvoVio.Workflow.Core.Runtime;
using RenvoVio.Workflow.Plugins.CustomWorkflowProviders;
using Xunit;
using CorePlugins = RenvoVio.Workflow.Plugins;
using LegacyPlugins = RenvoVio.Workflow.Core.Plugins;

namespace NexmoPlugin.Tests
{
    public class NexmoPluginTests
    {
        private static readonly SmsApi Api = StartApi();

        private static SmsApi StartApi()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped at once so that
            // HttpListener can take the port, and the prefix ends in a slash because HttpListener
            // requires one.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            var api = new SmsApi(url, "key", "secret");
            api.Start();
            // SmsClient reads this variable on every send, so setting it once here redirects all
            // later sends.
            Environment.SetEnvironmentVariable("NEXMO_URL_REST", url);
            return api;
        }

        private static Dictionary<string, string> Parameters(string to)
        {
            return new Dictionary<string, string> { { "From", "Acme" }, { "To", to }, { "Message", "Hello" } };
        }

        private static void AssertSent(string to)
        {
            // Assert.Single fails on zero or several stored messages, which is why the sending
            // tests clear Messages first.
            var sms = Assert.Single(Api.Messages);
            Assert.Equal(new[] { "Acme", to, "Hello" }, new[] { sms.From, sms.To, sms.Text });
        }

        private static void AssertFormatRules<TActions, TActionsAsync, TConditions, TConditionsAsync>(
            WorkflowPlugin<TActions, TActionsAsync, TConditions, TConditionsAsync> plugin, TActions action,
            Action setSettings, params string[] types)
        {
            var format = plugin.ActionsFormats[action];
            // Zip appends each expected type in order, so the core call yields "ApiKey:Api
            // Key:String" through "Message:Message:TextArea".
            var all = new[] { "ApiKey:Api Key", "ApiSecret:Api Secret", "From:From", "To:To", "Message:Message" }
                .Zip(types, (title, type) => title + ":" + type).ToArray();
            // Calling format() afresh each time reflects the plugin's current settings and
            // ShowSettingsParameters, and every listed parameter must be required.
            Action<string[]> assertShown = expected =>
            {
                Assert.Equal(expected, format().Select(parameter => parameter.Name + ":" + parameter.Title + ":" + parameter.Type));
                Assert.All(format(), parameter => Assert.True(parameter.IsRequired));
            };
            assertShown(all);
            setSettings();
            // Once key and secret are set, ApiKey and ApiSecret must drop out, leaving From, To
            // and Message.
            assertShown(all.Skip(2).ToArray());
            plugin.ShowSettingsParameters = true;
            assertShown(all);
            Assert.Equal("key", format()[0].DefaultValue);
        }

        [Fact]
        public void CoreSendsTheMessage()
        {
            Api.Messages.Clear();
            var plugin = new CorePlugins.NexmoPlugin { ApiKey = "key", ApiSecret = "secret" };
            plugin.Actions[CorePlugins.ActionsNexmoPlugin.NexmoSendMessage](new ProcessInstance(), new WorkflowRuntime(), Parameters("+15550001"));
            AssertSent("+15550001");
        }

        [Fact]
        public void LegacySendsTheMessage()
        {
            Api.Messages.Clear();
            var plugin = new LegacyPlugins.NexmoPlugin { ApiKey = "key", ApiSecret = "secret" };
            plugin.Actions[LegacyPlugins.ActionsNexmoPlugin.NexmoSendMessage](new ProcessInstance(), new WorkflowRuntime(), Parameters("+15550002"));
            AssertSent("+15550002");
        }

        [Fact]
        public void ParametersWinOverSettingsAndNewCredentialsGiveANewClient()
        {
            Api.Messages.Clear();
            var plugin = new CorePlugins.NexmoPlugin { ApiKey = "wrong", ApiSecret = "wrong" };
            var send = plugin.Actions[CorePlugins.ActionsNexmoPlugin.NexmoSendMessage];
            var parameters = Parameters("+15550003");
            Assert.Equal("Bad Credentials", Assert.ThrowsAny<Exception>(() => send(new ProcessInstance(), new WorkflowRuntime(), parameters)).Message);
            // Call parameters must win over the plugin's settings: the same delegate now succeeds
            // with the right key and secret.
            parameters.Add("ApiKey", "key");
            parameters.Add("ApiSecret", "secret");
            send(new ProcessInstance(), new WorkflowRuntime(), parameters);
            AssertSent("+15550003");
        }

        [Fact]
        public void EmptyToIsRefusedAndNothingIsSent()
        {
            Api.Messages.Clear();
            var plugin = new LegacyPlugins.NexmoPlugin { ApiKey = "key", ApiSecret = "secret" };
            var send = plugin.Actions[LegacyPlugins.ActionsNexmoPlugin.NexmoSendMessage];
            var refusal = Assert.ThrowsAny<Exception>(() => send(new ProcessInstance(), new WorkflowRuntime(), Parameters(string.Empty)));
            Assert.Contains("to", refusal.Message);
            Assert.Empty(Api.Messages);
        }

        [Fact]
        public void CoreFormatShowsSettingsParametersOnlyWhenNotSetOrAsked()
        {
            var plugin = new CorePlugins.NexmoPlugin();
            AssertFormatRules(plugin, CorePlugins.ActionsNexmoPlugin.NexmoSendMessage,
                () => { plugin.ApiKey = "key"; plugin.ApiSecret = "secret"; },
                "String", "String", "String", "String", "TextArea");
        }

        [Fact]
        public void LegacyFormatShowsSettingsParametersOnlyWhenNotSetOrAsked()
        {
            var plugin = new LegacyPlugins.NexmoPlugin();
            AssertFormatRules(plugin, LegacyPlugins.ActionsNexmoPlugin.NexmoSendMessage,
                () => { plugin.ApiKey = "key"; plugin.ApiSecret = "secret"; },
                "StringParameter", "StringParameter", "StringParameter", "StringParameter", "String");
        }
    }
}
