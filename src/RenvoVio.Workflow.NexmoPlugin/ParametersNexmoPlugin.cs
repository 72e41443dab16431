/*
 * Names the keys used for action parameters and for plugin settings.
 */
namespace RenvoVio.Workflow.Core.Plugins
{
	public enum ParametersNexmoPlugin
	{
		NotCorrect = 0,
		ApiKey = 1,
		ApiSecret = 2,
		From = 3,
		To = 4,
		Message = 5
	}
}
