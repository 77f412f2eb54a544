using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// Legacy check box bound to a display variable through an expression.
    /// </summary>
    public interface ICheckBox : IGenericInput
    {
        /// <summary>
        /// Sets the display variable for the component
        /// </summary>
        /// <param name="variable">The expression referenciation the variable that should be used as display variable</param>
        void SetVariable(string variable);

        /// <summary>
        /// Get the display variable expression
        /// </summary>
        IExpression Variable { get; }

        /// <summary>
        /// Style attribute
        /// </summary>
        string Style { get; set; }

        /// <summary>
        /// MarginLeft attribute
        /// </summary>
        string MarginLeft { get; set; }

    }
}
