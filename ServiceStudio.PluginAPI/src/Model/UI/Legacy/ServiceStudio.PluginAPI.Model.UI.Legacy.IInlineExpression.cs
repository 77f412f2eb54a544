using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// Legacy widget that displays the result of an expression.
    /// </summary>
    public interface IInlineExpression : IWidget, IReferenceableObject
    {
        /// <summary>
        /// Get the value of the expression
        /// </summary>
        IExpression Value { get; }

        /// <summary>
        /// Set the value of the expression
        /// </summary>
        /// <param name="value">The expression</param>
        void SetValue(string value);

        /// <summary>
        /// Style attribute
        /// </summary>
        string Style { get; set; }

        /// <summary>
        /// Example of valid expression that Users can apply to this widget
        /// </summary>
        string Example { get; set; }
    }
}
