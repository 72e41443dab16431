/*
 * Keys the synchronous actions; NexmoSendMessage maps to the SMS-sending handler.
 */
namespace RenvoVio.Workflow.Core.Plugins
{
	public enum ActionsNexmoPlugin
	{
		NotCorrect = 0,
		NexmoSendMessage = 1
	}
}
