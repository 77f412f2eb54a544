/*
 * Declares a named suggestion entry that may be a separator, and a provider that builds entries
 * and default predefined values for a type.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface ISuggestion
    {
        string Name { get; }

        bool IsSeparator { get; }
    }

    public interface ISuggestionProvider
    {
        ISuggestion CreateSuggestion(string displayName, bool isSeparator);

        IEnumerable<Property<object>.PredefinedValue> GetDefaultSuggestionsBasedOnType(ICustomObject context, IType type);
    }
}
