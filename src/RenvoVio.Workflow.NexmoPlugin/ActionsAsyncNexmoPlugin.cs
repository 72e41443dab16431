/*
 * Lists asynchronous plugin actions; only the zero value NotCorrect exists.
 */
namespace RenvoVio.Workflow.Core.Plugins
{
	public enum ActionsAsyncNexmoPlugin
	{
		NotCorrect = 0
	}
}
