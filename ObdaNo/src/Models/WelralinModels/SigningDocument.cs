/*
 * Extends Document with a flow id and a flow state, visible only inside its assembly.
 */
namespace ObdaNo.Models.WelralinModels
{
    using ObdaNo.Models.WelralinEnums;

    internal class SigningDocument : Document
    {
        public int FlowId { get; set; }

        public DocumentFlowStateEnum State { get; set; }
    }
}
