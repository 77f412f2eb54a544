using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.UI
{
    //
    // Summary:
    //     Interface that represents the combo box widget that was placed by the user on the user interface (UI) In case of a specialized IComboBox plugin
    //     then the specialized IComboBox set of properties (only mandatory expression
    //     for now) will be used to fill the representation.
    public interface IComboBox : IWidget
    {
        //
        // Summary:
        //     This evaluable string expression represents the mandatory semantic for the different input elements. The expression can bounded to either a local
        //     variable or a structure or even a static value.
        [STAttribute(Throws = "java.lang.Exception")]
        string RuntimeMandatoryExpression { get; }
    }
}
