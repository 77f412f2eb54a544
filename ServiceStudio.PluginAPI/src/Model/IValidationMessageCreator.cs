/*
 * Lets descriptors and property validators report verification problems without building the
 * host's messages themselves. It offers free-text errors and warnings, plus ready-made messages
 * for common cases such as integer range violations, type mismatches and widgets left empty.
 */
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// Handed to descriptors and properties while a module is verified; each call adds one
    /// message for the object being verified.
    /// </summary>
    public interface IValidationMessageCreator
    {
        void CreateErrorMessage(string message, string detail, string helpUrl = null);
        void CreateWarningMessage(string message, string detail, string helpUrl = null);
        /// <summary>
        /// IntegerProperty calls this and the max variant with the offending value and the bound it
        /// broke.
        /// </summary>
        void CreateIntegerMinValueValidationMessage(int actualValue, int minValue);
        void CreateIntegerMaxValueValidationMessage(int actualValue, int maxValue);
        void CreateCssSelectorValidationMessage(string invalidStyleName);
        void CreateInvalidPropertyUsageValidationMessage();
        void CreateInvalidTypesMessage(TypeKind expectedType, IType actualType);
        void CreateInvalidTypesMessage(IType expectedType, IType actualType);
        void CreateMandatoryMessageCoherenceSuggestion(string widgetName, string entityName, string attributeName);
        void CreateMaxLengthCoherenceSuggestion(string widgetName, int maxLength, string entityName, string attributeName, int attrLength);
        /// <summary>
        /// The warning and error variants of the same check let the caller pick the severity.
        /// </summary>
        void CreateWidgetWithoutContentWarning(string widgetName);
        void CreateWidgetWithoutContentError(string widgetName);
        void CreateIsMandatoryPropertyMessage();
    }
}
