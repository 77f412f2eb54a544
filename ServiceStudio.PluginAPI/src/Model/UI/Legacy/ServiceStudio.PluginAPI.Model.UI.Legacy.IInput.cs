using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// Legacy input widget. Set values through the setters, which take expression strings; the
    /// getters return the resulting IExpression objects.
    /// </summary>
    public interface IInput : IGenericInput
    {
        /// <summary>
        /// Sets the expression indicating if the input is mandatory or not (this is supported mainly for screen inputs).
        /// Should only be used in Screens
        /// </summary>
        /// <param name="mandatory">True in case the Input is mandatory. False otherwise.</param>
        void SetMandatory(bool mandatory);

        /// <summary>
        /// Sets the expression for the standard input when the value of the display variable is null.
        /// </summary>
        /// <param name="variable">The expression to use as null value.</param>
        void SetNullValue(string variable);

        /// <summary>
        /// Sets the display variable for the component
        /// </summary>
        /// <param name="variable">The expression referenciation the variable that should be used as display variable</param>
        void SetVariable(string variable);

        /// <summary>
        /// Gets the type of the input
        /// </summary>
        InputType Type { get; set; }

        /// <summary>
        /// Maximum length of the input
        /// </summary>
        int? MaxLength { get; set; }

        /// <summary>
        /// Height attribute
        /// </summary>
        int? Height { get; set; }

        /// <summary>
        /// Style attribute
        /// </summary>
        string Style { get; set; }

        /// <summary>
        /// Width attribute
        /// </summary>
        string Width { get; set; }

        /// <summary>
        /// MarginTop attribute
        /// </summary>
        string MarginTop { get; set; }

        /// <summary>
        /// MarginLeft attribute
        /// </summary>
        string MarginLeft { get; set; }
        /// <summary>
        /// Returns the expression for the mandatory flag
        /// </summary>
        IExpression IsMandatory { get; }
        /// <summary>
        /// Returns the expression for the null value
        /// </summary>
        IExpression NullValue { get; }
        /// <summary>
        /// Expression for the display variable
        /// </summary>
        IExpression Variable { get; }
    }

    /// <summary>
    /// Input types
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// Free text input. This is the default value, 0.
        /// </summary>
        Text = 0,
        /// <summary>
        /// Numeric input.
        /// </summary>
        Number = 1,
        /// <summary>
        /// Email address input.
        /// </summary>
        Email = 2,
        /// <summary>
        /// Search input.
        /// </summary>
        Search = 3,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Datetime = 4,
        Password = 5,
        // Used by the Widgets plugin (ServiceStudio.Plugin.Widgets) for Boolean fields. // chosen: the tree holds no value for this
        Checkbox = 6,
    }
}
