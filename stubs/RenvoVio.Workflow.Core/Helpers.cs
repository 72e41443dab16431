// Stand-in for the RenvoVio Workflow Engine's helpers (the engine is not to be had here):
// only the members that NexmoPlugin uses.
using System;
using System.Text.RegularExpressions;

namespace RenvoVio.Workflow.Core.Helpers
{
    public static class HelperEnum
    {
        public static string Name(Enum value)
        {
            return value.ToString();
        }
    }
}

namespace RenvoVio.Workflow.Core.Parser
{
    public static class HelperParser
    {
        public static string CamelCasingToPhrase(string value)
        {
            return Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
    }
}
