/*
 * Adapts model property suggestions to the plugin suggestion interface. It builds single entries
 * from a display name and reshapes type-based defaults into Property<object> values.
 */
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.UIProviders {
    public class SuggestionsProvider : ISuggestionProvider {
        public ISuggestion CreateSuggestion(string displayName, bool isSeparator) {
            // A separator becomes a category; any other entry passes the display name twice with
            // an empty icon.
            if (isSeparator) return PropertyDescriptor.PredefinedValue.CreateCategory(displayName);
            return new PropertyDescriptor.PredefinedValue(displayName, Icon.Empty, displayName);
        }

        public IEnumerable<Property<object>.PredefinedValue> GetDefaultSuggestionsBasedOnType(ICustomObject targetObject, IType type) {
            // Select is deferred, so suggestions are computed only when the result is enumerated.
            return PropertyDescriptor
                    .GetSuggestionsForType(targetObject.AsAbstractObject(), new Expressions.RequiredTypes(type as AbstractType))
                    .Select(predefinedValue => new Property<object>.PredefinedValue(predefinedValue.Object, predefinedValue.StringRepresentation));
        }
    }
}
