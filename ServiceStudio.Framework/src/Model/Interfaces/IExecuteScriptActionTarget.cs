
namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Script action target whose callback predicate is named by name, input name and output name.
    /// </summary>
    public interface IExecuteScriptActionTarget : IAction, IReferedByName, IInputParametersProvider
    {
        public bool IsVisibleOnReferer(IReferer referer);
        /// <summary>
        /// The action's inputs (the IAction view; the provider view of the same inputs is Parameters).
        /// </summary>
        new System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractInputParameter> InputParameters => ((IAction)this).InputParameters;

        public string CallbackPredicateName { get; }
        public string CallbackPredicateInputName { get; }
        public string CallbackPredicateOutputName { get; }

        /// <summary>
        /// True when the action performs validations.
        /// </summary>
        public bool HasValidations { get; }
        bool IsVisibleOnScriptActionFlow(ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow scriptActionFlow);
    }
}
