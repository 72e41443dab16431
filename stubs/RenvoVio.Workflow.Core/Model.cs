// Stand-in for the RenvoVio Workflow Engine's model and runtime types (the engine is not to be had here):
// only the members that NexmoPlugin uses.
namespace RenvoVio.Workflow.Core.Model
{
    public class ProcessInstance
    {
    }

    public enum ParameterType
    {
        String,
        StringParameter,
        TextArea
    }

    public class CodeActionParameterDefinition
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public ParameterType Type { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
    }
}

namespace RenvoVio.Workflow.Core.Runtime
{
    public class WorkflowRuntime
    {
    }
}
