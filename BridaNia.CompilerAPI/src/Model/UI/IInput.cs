using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.UI
{
    /// <summary>
    /// Represents any kind of input element that is placed on the user interface UI.
    /// </summary>
    public interface IInput : IWidget
    {
        /// <summary>
        /// This evaluable string expression represents the mandatory semantic for the different input elements. The expression can bound to either a local
        /// variable or a structure or even a static value.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        string RuntimeMandatoryExpression { get; }
    }
}
