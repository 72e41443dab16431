// Does the RenvoVio Workflow Engine's part for NexmoPlugin (the engine is not to be had here):
// dotnet run --project example -- core|legacy FROM TO MESSAGE, with NEXMO_API_KEY, NEXMO_API_SECRET and NEXMO_URL_REST set.
using System;
using System.Collections.Generic;
using RenvoVio.Workflow.Core.Model;
using RenvoVio.Workflow.Core.Runtime;
using RenvoVio.Workflow.Plugins.CustomWorkflowProviders;
using CorePlugins = RenvoVio.Workflow.Plugins;
using LegacyPlugins = RenvoVio.Workflow.Core.Plugins;

/// <summary>
/// Builds one of two NexmoPlugin variants, core when the first argument is "core" and legacy for
/// any other value, and gives it the key and secret read from the environment. Run accepts either
/// variant because both derive from the same generic plugin base. It registers the plugin with a
/// fresh runtime, prints the plugin name and the send action's parameter list, and calls that
/// action once with From, To and Message taken from the remaining arguments. It then removes the
/// plugin.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Fewer than four arguments throw IndexOutOfRangeException here, before any plugin is
        // built.
        var parameters = new Dictionary<string, string> { { "From", args[1] }, { "To", args[2] }, { "Message", args[3] } };
        var apiKey = Environment.GetEnvironmentVariable("NEXMO_API_KEY");
        var apiSecret = Environment.GetEnvironmentVariable("NEXMO_API_SECRET");
        if (args[0] == "core")
        {
            var plugin = new CorePlugins.NexmoPlugin { ApiKey = apiKey, ApiSecret = apiSecret };
            Run(plugin, CorePlugins.ActionsNexmoPlugin.NexmoSendMessage, parameters);
        }
        else
        {
            var plugin = new LegacyPlugins.NexmoPlugin { ApiKey = apiKey, ApiSecret = apiSecret };
            Run(plugin, LegacyPlugins.ActionsNexmoPlugin.NexmoSendMessage, parameters);
        }
    }

    private static void Run<TActions, TActionsAsync, TConditions, TConditionsAsync>(
        WorkflowPlugin<TActions, TActionsAsync, TConditions, TConditionsAsync> plugin, TActions action,
        Dictionary<string, string> parameters)
    {
        var runtime = new WorkflowRuntime();
        plugin.OnPluginAdd(runtime);
        Console.WriteLine(plugin.Name);
        foreach (var parameter in plugin.ActionsFormats[action]())
        {
            Console.WriteLine("  " + parameter.Name + ", \"" + parameter.Title + "\", " + parameter.Type +
                (parameter.IsRequired ? ", required" : ", optional") + ", default: " + parameter.DefaultValue);
        }

        try
        {
            plugin.Actions[action](new ProcessInstance(), runtime, parameters);
            Console.WriteLine("Sent");
        }
        catch (Exception exception)
        {
            // A failed send is printed as its message rather than rethrown, so the removal call
            // below still runs.
            Console.WriteLine(exception.Message);
        }

        plugin.OnPluginRemoveAsync(runtime).Wait();
    }
}
