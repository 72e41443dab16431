/*
 * A workflow plugin that sends one SMS through the Nexmo API as a workflow action. The constructor
 * runs the eight Initial hooks, which fill the Actions and ActionsFormats tables with the single
 * send action and its parameter description; the other hooks are empty. At run time
 * ActionNexmoSendMessage resolves every value through GetParameterOrFromSettingsOrDefault, with an
 * empty string as the default. It keeps a client in the Client and Credentials fields between
 * calls. The ApiKey and ApiSecret properties read and write the same setting keys that the lookups
 * and the designer defaults use.
 */
using System;
using System.Collections.Generic;
using RenvoVio.Workflow.Core.Helpers;
using RenvoVio.Workflow.Core.Model;
using RenvoVio.Workflow.Core.Parser;
using RenvoVio.Workflow.Core.Plugins.CustomWorkflowProviders;
using RenvoVio.Workflow.Core.Runtime;
using Nexmo.Api;

namespace RenvoVio.Workflow.Core.Plugins
{
    /// <summary>
    /// Both condition enums hold only the zero value, and the condition hooks below register
    /// nothing.
    /// </summary>
    public enum ConditionsNexmoPlugin
    {
        NotCorrect = 0
    }

    public enum ConditionsAsyncNexmoPlugin
    {
        NotCorrect = 0
    }

    /// <summary>
    /// Actions and ActionsFormats are keyed by ActionsNexmoPlugin, the first type argument.
    /// </summary>
    public class NexmoPlugin : WorkflowPlugin<ActionsNexmoPlugin, ActionsAsyncNexmoPlugin, ConditionsNexmoPlugin, ConditionsAsyncNexmoPlugin>
    {
        /// <summary>
        /// Client and Credentials are instance state shared across calls and are always replaced
        /// together, so a changed key or secret never reuses the old client.
        /// </summary>
        protected NexmoClient Client;
        protected Nexmo.Api.Request.Credentials Credentials;

        /// <summary>
        /// A virtual hook called from the base constructor, so an override runs before the derived
        /// constructor's body.
        /// </summary>
        protected virtual void InitialActions()
        {
            Actions.Add(ActionsNexmoPlugin.NexmoSendMessage, ActionNexmoSendMessage);
        }

        protected virtual void InitialActionsAsync()
        {
        }

        /// <summary>
        /// The processInstance and runtime arguments are not read here; only parameters and the
        /// plugin settings drive the send.
        /// </summary>
        public virtual void ActionNexmoSendMessage(ProcessInstance processInstance, WorkflowRuntime runtime,
            Dictionary<string, string> parameters)
        {
            var apiKey = GetParameterOrFromSettingsOrDefault(parameters,ParametersNexmoPlugin.ApiKey, string.Empty);
            var apiSecret = GetParameterOrFromSettingsOrDefault(parameters,ParametersNexmoPlugin.ApiSecret, string.Empty);
            // For example, the first call finds Credentials null and builds both objects. A second
            // call with the same key and secret reuses them. A changed secret builds a new pair.
            if (Credentials == null || Credentials.ApiKey != apiKey || Credentials.ApiSecret != apiSecret)
            {
                Credentials = Nexmo.Api.Request.Credentials.FromApiKeyAndSecret(apiKey, apiSecret);
                Client = new NexmoClient(Credentials);
            }
            
            // Sender, recipient and text resolve like the credentials and fall back to an empty
            // string.
            var to =  GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.To, string.Empty);
            var from =  GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.From, string.Empty);
            var message =  GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.Message, string.Empty);
             
            // Client is set by the block above on first use, before the SMS sub-client is called.
            Client.SmsClient.SendAnSms(new Nexmo.Api.Messaging.SendSmsRequest()
            {
                To = to,
                From = from,
                Text = message
            });
        }

        protected virtual void InitialConditions()
        {
        }

        protected virtual void InitialConditionsAsync()
        {
        }

        protected virtual void InitialFormatsActions()
        {
            // Uses the same enum key as the action, which pairs the handler with its parameter
            // description.
            ActionsFormats.Add(ActionsNexmoPlugin.NexmoSendMessage, FormatNexmoSendMessage);
        }

        protected virtual void InitialFormatsActionsAsync()
        {
        }

        protected virtual void InitialFormatsConditions()
        {
        }

        protected virtual void InitialFormatsConditionsAsync()
        {
        }

        /// <summary>
        /// Builds the designer's input list in this order: ApiKey and ApiSecret, each added only
        /// when its settings check passes, then From, To and Message.
        /// </summary>
        public virtual List<CodeActionParameterDefinition> FormatNexmoSendMessage()
        {
            
            var formats = new List<CodeActionParameterDefinition>();
            // The callback runs under IfSettingNotSetOrShowSettingsParameters for the given key,
            // and the field is prefilled with the current setting value.
            IfSettingNotSetOrShowSettingsParameters(() =>
            {
                formats.Add(new CodeActionParameterDefinition()
                {
                    Type = ParameterType.StringParameter,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.ApiKey),
                    Title =
                        HelperParser.CamelCasingToPhrase(HelperEnum.Name(ParametersNexmoPlugin.ApiKey)),
                    IsRequired = true,
                    DefaultValue = SettingValue(ParametersNexmoPlugin.ApiKey)
                });
            }, ParametersNexmoPlugin.ApiKey);
            
            IfSettingNotSetOrShowSettingsParameters(() =>
            {
                formats.Add(new CodeActionParameterDefinition()
                {
                    Type = ParameterType.StringParameter,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.ApiSecret),
                    Title =
                        HelperParser.CamelCasingToPhrase(HelperEnum.Name(ParametersNexmoPlugin.ApiSecret)),
                    IsRequired = true,
                    DefaultValue = SettingValue(ParametersNexmoPlugin.ApiSecret)
                });
            }, ParametersNexmoPlugin.ApiSecret);
            
            // From, To and Message are always added as required and are not prefilled from
            // settings.
            formats.AddRange(new []
            {
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.StringParameter,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.From),
                    Title = HelperParser.CamelCasingToPhrase(HelperEnum.Name(ParametersNexmoPlugin.From)),
                    IsRequired = true
                },
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.StringParameter,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.To),
                    Title = HelperParser.CamelCasingToPhrase(HelperEnum.Name(ParametersNexmoPlugin.To)),
                    IsRequired = true
                },
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.String,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.Message),
                    Title =
                        HelperParser.CamelCasingToPhrase(HelperEnum.Name(ParametersNexmoPlugin.Message)),
                    IsRequired = true
                }
               
            });
            return formats;
        }
        
        public override string Name { get; protected set; } = "NexmoPlugin";
        /// <summary>
        /// Action hooks run before their format hooks, so each formatter is added after its action.
        /// </summary>
        public NexmoPlugin()
        {
            InitialActions();
            InitialActionsAsync();
            InitialConditions();
            InitialConditionsAsync();
            InitialFormatsActions();
            InitialFormatsActionsAsync();
            InitialFormatsConditions();
            InitialFormatsConditionsAsync();
        }

        /// <summary>
        /// Wraps the ApiKey setting. SettingValue on the same key also prefills the designer field.
        /// </summary>
        public string ApiKey
        {
            get => SettingValue(ParametersNexmoPlugin.ApiKey);
            set => SetSettingNewValue(ParametersNexmoPlugin.ApiKey, value);
        }

        public string ApiSecret
        {
            get => SettingValue(ParametersNexmoPlugin.ApiSecret);
            set => SetSettingNewValue(ParametersNexmoPlugin.ApiSecret, value);
        }

        /// <summary>
        /// No setup is done when the plugin is added, because the client is created on the first
        /// send.
        /// </summary>
        public override void OnPluginAdd(WorkflowRuntime runtime, List<string> schemes = null)
        {
        }

        /// <summary>
        /// Nothing is released when the plugin is removed.
        /// </summary>
        public override void OnPluginRemove(WorkflowRuntime runtime)
        {
        }

    }
}
