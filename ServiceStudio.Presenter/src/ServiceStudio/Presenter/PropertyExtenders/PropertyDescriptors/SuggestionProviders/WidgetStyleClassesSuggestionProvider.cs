/*
 * Suggests style classes from the theme's web stylesheet for string properties of a widget,
 * blended into the default suggestions. It does this only when the widget's style classes are
 * literal text or empty; in every other case the defaults are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders;

public class WidgetStyleClassesSuggestionProvider: AutoRegistrySuggestionProvider<WidgetStyleClassesSuggestionProvider, AbstractWidget, PropertyDescriptor>
{
    protected override bool AppliesTo(AbstractWidget obj, PropertyDescriptor prop)
    {
        return prop.PropertyType.IsOneOf(PropertyType.DynamicString, PropertyType.StaticString);
    }

    protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(AbstractWidget widget, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
    {
        if (widget.StyleClassesIsTextLiteralOrEmpty())
        {
            var types = new List<PropertyDescriptor.PredefinedValue>();

            ITheme theme = widget.Owner?.GetThemeBeingUsed();
            if (theme != null && theme.StyleSheet is WebStyleSheet styleSheet)
            {
                var styleClasses = styleSheet.GetStyleClassSuggestions(widget);

                foreach (var styleClass in styleClasses)
                {
                    // Dynamic-string values are wrapped in quotes, so the suggestion is a string
                    // literal; static strings take the class name as is.
                    PropertyDescriptor.PredefinedValue styleClassInfo = new PropertyDescriptor.PredefinedValue(styleClass, Icon.Empty, prop.PropertyType == PropertyType.DynamicString ? StringUtils.SurroundedInQuotes(styleClass) : styleClass);
                    types.Add(styleClassInfo);
                }
                
                // An empty stylesheet result falls back to the defaults rather than returning
                // defaults plus nothing.
                if (styleClasses.Any())
                    return ProcessSuggestions(getDefaultSuggestions(), types);
            }
        }

        return getDefaultSuggestions();
    }

    private IEnumerable<PropertyDescriptor.PredefinedValue> ProcessSuggestions(IEnumerable<PropertyDescriptor.PredefinedValue> knownSuggestionsToMaintainOrder, IEnumerable<PropertyDescriptor.PredefinedValue> suggestions)
    {
        // Defaults whose text equals a stylesheet class are dropped, so each class appears only
        // once.
        var knownSuggestions = new HashSet<string>(suggestions.Select(x => x.StringRepresentation));
        var unknownSuggestions = knownSuggestionsToMaintainOrder.Where(x => !knownSuggestions.Contains(x.StringRepresentation)).ToList();
        // NoValue is taken out of the defaults and placed at the head of the stylesheet block.
        if (unknownSuggestions.Remove(PropertyDescriptor.NoValue))
            suggestions = new[] { PropertyDescriptor.NoValue }.Concat(suggestions);
        // Index comes from the filtered list, the same one the block is inserted into.
        var idx = unknownSuggestions.IndexOf(PropertyDescriptor.SuggestionsCategory) + 1;
        // IndexOf gives -1 when there is no category entry, so the block then goes to the start;
        // otherwise it goes right after that entry.
        unknownSuggestions.InsertRange(idx, suggestions);
        return unknownSuggestions;
    }
}
