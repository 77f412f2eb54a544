/*
 * Holds fixed labels, messages and audit words for generated wrappers, and builds the comment
 * placed beside a wrapper's start node.
 */
using ServiceStudio.Framework;
using ServiceStudio.Presenter.CrudWrappers;
using System;

internal static class WrapperStrings
{
    internal const string ContainsEntityActionsComment = "Contains entity-specific actions";
    internal const string EncapsulatesEntityActionComment = "Encapsulates the {0} entity action, enabling logic to run consistently before and after a record is {1}.";
    internal const string SetIdLabel = "Set Id";
    internal const string HasIdentifierLabel = "Has Identifier?";
    internal const string MandatoryAttributesValidationComment = "Mandatory attributes validation";
    internal const string EntityExceptionName = "EntityException";
    /// <summary>
    /// These messages carry their own double quotes so they can be used directly as expression
    /// text, as the delete wrapper does with the same literal.
    /// </summary>
    internal const string MandatoryFieldsRequiredMessage = "\"Mandatory fields are required\"";
    internal const string IdentifierIsMandatoryMessage = "\"Identifier is mandatory\"";
    /// <summary>
    /// Help topic number turned into a link by Documentation.GetHelpUrl.
    /// </summary>
    internal const int CrudWrappersHelpTopic = 30573;
    internal const string CreatedWord = "Created";
    internal const string UpdatedWord = "Updated";
    internal const string ModifiedWord = "Modified";
    internal const string ByWord = "By";
    internal const string OnWord = "On";
    internal const string AtWord = "At";
    internal const string SetBasicAuditAttributesLabel = "Set basic audit attributes";
    internal const string IsNewRecordLabel = "Is new record?";

    internal static string BuildActionComment(CrudWrapperKind wrapperKind, string actionDescriptor, int helpTopic)
    {
        // The result has a line with the wrapper kind, a line with the descriptor, a blank line,
        // then a line with the help URL for CrudWrappersHelpTopic, each framed by looked-up
        // fragments.
        return $"{StringResources.LookupString(240025)}{wrapperKind}{StringResources.LookupString(240077)}{Environment.NewLine}{StringResources.LookupString(240092)}{actionDescriptor}{StringResources.LookupString(239635)}{Environment.NewLine}{Environment.NewLine}{StringResources.LookupString(239632)}{Documentation.GetHelpUrl(CrudWrappersHelpTopic)}{StringResources.LookupString(239662)}";
    }
}
