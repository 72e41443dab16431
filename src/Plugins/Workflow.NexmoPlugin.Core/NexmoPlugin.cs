/*
 * A workflow plugin that sends one SMS text message through the Nexmo API as a workflow action.
 * The constructor fills the base class's action and formatter tables, and of these only the
 * send-message action and its parameter formatter are registered here; the other registration
 * hooks are empty virtual methods left for subclasses. At run time the action resolves the key,
 * secret, sender, recipient and text, and builds a new client only when the credentials change.
 * The formatter describes the same parameters to the designer, passing the two credential fields
 * through a settings-dependent check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenvoVio.Workflow.Core.Helpers;
using RenvoVio.Workflow.Core.Model;
using RenvoVio.Workflow.Core.Parser;
using RenvoVio.Workflow.Core.Runtime;
using Nexmo.Api;
using Nexmo.Api.Request;
using RenvoVio.Workflow.Plugins.CustomWorkflowProviders;

namespace RenvoVio.Workflow.Plugins
{
    public enum ActionsNexmoPlugin
    {
        /// <summary>
        /// Not used. Type cast error indicator
        /// </summary>
        NotCorrect,

        /// <summary>
        /// The one action this plugin registers, bound to ActionNexmoSendMessage in InitialActions
        /// and to FormatNexmoSendMessage in InitialFormatsActions.
        /// </summary>
        NexmoSendMessage
    }

    public enum ActionsAsyncNexmoPlugin
    {
        /// <summary>
        /// Not used. Type cast error indicator
        /// </summary>
        NotCorrect,
    }

    public enum ConditionsNexmoPlugin
    {
        /// <summary>
        /// Not used. Type cast error indicator
        /// </summary>
        NotCorrect,
    }

    public enum ConditionsAsyncNexmoPlugin
    {
        /// <summary>
        /// Not used. Type cast error indicator
        /// </summary>
        NotCorrect,
    }

    /// <summary>
    /// Keys shared by settings and action parameters; HelperEnum.Name of a member is the parameter
    /// name the formatter publishes and the action looks up.
    /// </summary>
    public enum ParametersNexmoPlugin
    {
        NotCorrect,
        ApiKey,
        ApiSecret,
        From,
        To,
        Message
        
    }

    public class NexmoPlugin : WorkflowPlugin<ActionsNexmoPlugin, ActionsAsyncNexmoPlugin, ConditionsNexmoPlugin, ConditionsAsyncNexmoPlugin>
    {

        public override string Name { get; protected set; } = "NexmoPlugin";

        /// <summary>
        /// Cached between calls as a pair: both are replaced together whenever the resolved key or
        /// secret differs from the cached credentials.
        /// </summary>
        protected NexmoClient Client;
        protected Credentials Credentials;

        /// <summary>
        /// These registration methods are virtual and run from the constructor, so a subclass
        /// override executes before the subclass constructor body and cannot rely on fields it
        /// sets.
        /// </summary>
        public NexmoPlugin()
        {
            //Actions
            InitialActions();
            InitialActionsAsync();

            //Conditions
            InitialConditions();
            InitialConditionsAsync();

            //Formatters
            InitialFormatsActions();
            InitialFormatsActionsAsync();
            InitialFormatsConditions();
            InitialFormatsConditionsAsync();
        }

	
		//Settings

		public string ApiKey {
            // Stored in the plugin settings under the enum key rather than in a field, so the
            // action and formatter see the same value.
            get => this.SettingValue(ParametersNexmoPlugin.ApiKey);
            set
            {
                this.SetSettingNewValue(ParametersNexmoPlugin.ApiKey, value);
            }
        }

		public string ApiSecret {
            get => this.SettingValue(ParametersNexmoPlugin.ApiSecret);
            set
            {
                this.SetSettingNewValue(ParametersNexmoPlugin.ApiSecret, value);
            }
        }

        //Actions
        protected virtual void InitialActions()
        {
            //Note: register actions there
            Actions.Add(ActionsNexmoPlugin.NexmoSendMessage, ActionNexmoSendMessage);
        }

        protected virtual void InitialActionsAsync()
        {
			//Note: register async actions there
        }

        public virtual void ActionNexmoSendMessage(ProcessInstance processInstance, WorkflowRuntime runtime,
            Dictionary<string, string> parameters)
        {
            // Each value is resolved from the call's parameters or the plugin settings, with an
            // empty string as the final fallback.
            var apiKey = GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.ApiKey, string.Empty);
            var apiSecret = GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.ApiSecret, string.Empty);

            // For example, the first call finds Credentials null and builds both objects; a later
            // call with the same key and secret reuses Client, while a changed secret rebuilds
            // both.
            if (Credentials == null || Credentials.ApiKey != apiKey ||
                Credentials.ApiSecret != apiSecret)
            {
                Credentials = Credentials.FromApiKeyAndSecret(apiKey, apiSecret);
                Client = new NexmoClient(Credentials);
            }

            var toNumber =
                GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.To, string.Empty);
            var fromNumber =
                GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.From,
                    string.Empty);            
            var message =
                GetParameterOrFromSettingsOrDefault(parameters, ParametersNexmoPlugin.Message, string.Empty);

            // The response is not inspected, so the action reports failure only if the client
            // throws.
            Client.SmsClient.SendAnSms(new Nexmo.Api.Messaging.SendSmsRequest()
            {
                To = toNumber,
                From = fromNumber,
                Text = message
            });
        }

        //Conditions
        protected virtual void InitialConditions()
        {
			//Note: register conditions there
        }

        protected virtual void InitialConditionsAsync()
        {
			//Note: register async conditions there
        }

        //Action Formatters
        protected virtual void InitialFormatsActions()
        {
			//Note: register formatters for actions
            ActionsFormats.Add(
                ActionsNexmoPlugin.NexmoSendMessage,
                FormatNexmoSendMessage);
        }

        protected virtual void InitialFormatsActionsAsync()
        {
			//Note: register formatters for async actions
        }

        protected virtual void InitialFormatsConditions()
        {
			//Note: register formatters for conditions
        }

        protected virtual void InitialFormatsConditionsAsync()
        {
			//Note: register formatters for async conditions
        }

        public virtual List<CodeActionParameterDefinition> FormatNexmoSendMessage()
        {
            var formats = new List<CodeActionParameterDefinition>();
            // The credential definition is built inside a callback handed to the base helper with
            // its setting key, so whether it is added depends on that helper; DefaultValue
            // prefills the current setting.
            IfSettingNotSetOrShowSettingsParameters(() => formats.Add(new CodeActionParameterDefinition()
            {
                Type = ParameterType.String,
                Name = HelperEnum.Name(ParametersNexmoPlugin.ApiKey),
                Title = HelperParser.CamelCasingToPhrase(
                    HelperEnum.Name(ParametersNexmoPlugin.ApiKey)),
                IsRequired = true,
                DefaultValue = SettingValue(ParametersNexmoPlugin.ApiKey)
            }), ParametersNexmoPlugin.ApiKey);
            IfSettingNotSetOrShowSettingsParameters(() => formats.Add(new CodeActionParameterDefinition()
            {
                Type = ParameterType.String,
                Name = HelperEnum.Name(ParametersNexmoPlugin.ApiSecret),
                Title = HelperParser.CamelCasingToPhrase(
                    HelperEnum.Name(ParametersNexmoPlugin.ApiSecret)),
                IsRequired = true,
                DefaultValue = SettingValue(ParametersNexmoPlugin.ApiSecret)
            }), ParametersNexmoPlugin.ApiSecret);
            // Sender, recipient and text are always appended after any credential fields, all
            // required, with the message shown as a multi-line text area.
            formats.AddRange(new[]
            {
                
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.String,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.From),
                    Title = HelperParser.CamelCasingToPhrase(
                        HelperEnum.Name(ParametersNexmoPlugin.From)),
                    IsRequired = true
                },
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.String,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.To),
                    Title = HelperParser.CamelCasingToPhrase(
                        HelperEnum.Name(ParametersNexmoPlugin.To)),
                    IsRequired = true
                },
                new CodeActionParameterDefinition()
                {
                    Type = ParameterType.TextArea,
                    Name = HelperEnum.Name(ParametersNexmoPlugin.Message),
                    Title = HelperParser.CamelCasingToPhrase(
                        HelperEnum.Name(ParametersNexmoPlugin.Message)),
                    IsRequired = true
                },
            });
            return formats;
        }

        
        /// <summary>
        /// Nothing is prepared when the plugin is added; the client is created lazily on the first
        /// send.
        /// </summary>
        public override  void OnPluginAdd(WorkflowRuntime runtime, List<string> schemes = null)
        {
        }

        /// <summary>
        /// Removal needs no cleanup; the method contains no await, so the returned task is already
        /// complete when it returns.
        /// </summary>
        public override async Task OnPluginRemoveAsync(WorkflowRuntime runtime)
        {
        }
		
		
    }
}
