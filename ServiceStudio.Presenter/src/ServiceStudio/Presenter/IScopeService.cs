using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Service for providing scope resolution and completion in expression editors and other contexts
    /// </summary>
    public interface IScopeService
    {
        /// <summary>
        /// Gets the text and font weight for displaying a scope entry in the scope tree
        /// </summary>
        Pair<string, int> GetScopeTreeEntryText(ScopeEntry scope);

        /// <summary>
        /// Gets the folder name for organizing scope entries
        /// </summary>
        string GetScopeEntryFolderName(ScopeEntry entry);

        /// <summary>
        /// Requests lookup information for a normalized identifier in the current context
        /// </summary>
        Token RequestLookup(string normalizedIdentifier, ServiceStudio.Model.AbstractObject objectInEdition, LanguageType languageType);

        /// <summary>
        /// Converts text at the given caret position into a Token for scope resolution
        /// </summary>
        Token GetTokenAtOffset(string text, int caretPosition, ServiceStudio.Model.AbstractObject objectInEdition, LanguageType languageType);
    }
}
