// Stand-in for the RenvoVio Workflow Engine's plugin bases (the engine is not to be had here):
// only the members that NexmoPlugin uses, with the engine's parameter and settings rules.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenvoVio.Workflow.Core.Helpers;
using RenvoVio.Workflow.Core.Model;
using RenvoVio.Workflow.Core.Runtime;

namespace RenvoVio.Workflow.Plugins.CustomWorkflowProviders
{
    public abstract class WorkflowPlugin<TActions, TActionsAsync, TConditions, TConditionsAsync>
    {
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public abstract string Name { get; protected set; }

        public Dictionary<TActions, Action<ProcessInstance, WorkflowRuntime, Dictionary<string, string>>> Actions { get; } =
            new Dictionary<TActions, Action<ProcessInstance, WorkflowRuntime, Dictionary<string, string>>>();

        public Dictionary<TActions, Func<List<CodeActionParameterDefinition>>> ActionsFormats { get; } =
            new Dictionary<TActions, Func<List<CodeActionParameterDefinition>>>();

        public bool ShowSettingsParameters { get; set; }

        public string SettingValue(Enum setting)
        {
            string value;
            return settings.TryGetValue(HelperEnum.Name(setting), out value) ? value : null;
        }

        public void SetSettingNewValue(Enum setting, string value)
        {
            settings[HelperEnum.Name(setting)] = value;
        }

        public string GetParameterOrFromSettingsOrDefault<TParameter>(Dictionary<string, string> parameters,
            TParameter parameter, string defaultValue) where TParameter : Enum
        {
            string value;
            if (parameters.TryGetValue(HelperEnum.Name(parameter), out value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }

            value = SettingValue(parameter);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public void IfSettingNotSetOrShowSettingsParameters(Action action, Enum setting)
        {
            if (string.IsNullOrEmpty(SettingValue(setting)) || ShowSettingsParameters)
            {
                action();
            }
        }

        public abstract void OnPluginAdd(WorkflowRuntime runtime, List<string> schemes = null);

        public abstract Task OnPluginRemoveAsync(WorkflowRuntime runtime);
    }
}

namespace RenvoVio.Workflow.Core.Plugins.CustomWorkflowProviders
{
    public abstract class WorkflowPlugin<TActions, TActionsAsync, TConditions, TConditionsAsync> :
        RenvoVio.Workflow.Plugins.CustomWorkflowProviders.WorkflowPlugin<TActions, TActionsAsync, TConditions, TConditionsAsync>
    {
        public abstract void OnPluginRemove(WorkflowRuntime runtime);

        public override Task OnPluginRemoveAsync(WorkflowRuntime runtime)
        {
            OnPluginRemove(runtime);
            return Task.CompletedTask;
        }
    }
}
