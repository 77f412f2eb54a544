using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// Legacy combo box. Its options come from a structure or a field set through SetSourceRecord
    /// or SetSourceField, plus any static entries added with AddSpecialValue.
    /// </summary>
    public interface IComboBox : IGenericInput
    {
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
        /// Returns the expreession for the mandatory flag
        /// </summary>
        IExpression IsMandatory { get; }

        /// <summary>
        /// Set weather the Cob box is mandatory or not
        /// </summary>
        /// <param name="mandatory">True in case the ComboBox is mandatory. False otherwise.</param>
        void SetMandatory(bool mandatory);

        /// <summary>
        /// Expression for the display variable
        /// </summary>
        IExpression Variable { get; }

        /// <summary>
        /// Sets the display variable for the component
        /// </summary>
        /// <param name="variable">The expression referenciation the variable that should be used as display variable</param>
        void SetVariable(string variable);

        /// <summary>
        /// Sets the ForEach input variable for the combobox
        /// </summary>
        /// <param name="structure">Structure to use as the data source for the ForEach</param>
        void SetSourceRecord(IStructureType structure);


        /// <summary>
        /// Sets the ForEach input variable for the combobox
        /// </summary>
        /// <param name="field">Attribute to use as the data source for the ForEach</param>
        void SetSourceField(IStructureField field);

        /// <summary>
        /// Add a single valued to the combobox staticly
        /// </summary>
        /// <param name="label">The text displayed in the combo</param>
        /// <param name="value">The value for the combo</param>
        void AddSpecialValue(string label, string value);
    }
}
