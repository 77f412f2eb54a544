/*
 * Offers widget ids as suggestions for a text-typed argument inside a web widget owner whose
 * parameter name marks it as expecting a widget. GetWidgetType reads the parameter name by
 * dropping trailing digits and then a looked-up draggable suffix and action suffix. What is left
 * is compared with the display names of the owner's draggable kinds. GetPredefinedValues then
 * lists the scope's widget children, narrowed to that kind when the name matches one exactly, and
 * returns each child's looked-up id entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.SuggestionProviders;
using ServiceStudio.Scope;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders;

public class WidgetIdsSuggestionProvider: AutoRegistrySuggestionProvider<WidgetIdsSuggestionProvider, Argument, ArgumentWrapperPropertyDescriptor>
{
    /// <summary>
    /// Suffix lengths are cached next to the suffixes so GetWidgetType can cut them off the end of
    /// a name without looking them up again.
    /// </summary>
    private static readonly string DraggableSuffixStaleComparison = StringResources.LookupString(198673);
    private static readonly int DraggableSuffixLength = DraggableSuffixStaleComparison.Length;
    private static readonly string ActionSuffixStaleComparison = StringResources.LookupString(198678);
    private static readonly int ActionSuffixLength = ActionSuffixStaleComparison.Length;
    
    private static IEnumerable<string> GetWidgetKinds(Argument argument)
    {
        // Kinds come from the nearest widget owner's draggable kinds, with a looked-up text
        // removed from each display name; with no owner the list is empty.
        if (argument.FindParent<IWebWidgetOwner>() is { } owner)
            return ToolsProvider.GetAllObjectDraggableKinds(owner.AsAbstractObject).Select(kind => kind.AsAbstractObjectKind.DisplayName.Replace(StringResources.LookupString(198703), ""));
        return Enumerable.Empty<string>();
    }

    protected override bool AppliesTo(Argument argument, ArgumentWrapperPropertyDescriptor prop)
    {
        return argument.IsInside<IWebWidgetOwner>() && IsWidgetArgument(argument);
    }

    private bool IsWidgetArgument(Argument argument)
    {
        var parameter = argument.Parameter;
        if (parameter != null && parameter.Type is Text)
        {
            bool isDraggable = false, isAction = false;
            var widgetType = GetWidgetType(parameter, out isDraggable, out isAction);
            // A name carrying both suffixes is accepted without checking its kind; otherwise
            // GetWidgetType may return null, and null never equals a kind name, so the argument is
            // rejected.
            if (isDraggable && isAction)
                return true;
            return GetWidgetKinds(argument).Any(kind => kind.Equals(widgetType, StringComparison.OrdinalIgnoreCase));
        }
        return false;
    }
    
    private static string GetWidgetType(IInputParameter parameter)
    {
        return GetWidgetType(parameter, out _, out _);
    }

    private static string GetWidgetType(IInputParameter parameter, out bool isDraggable, out bool isAction)
    {
        isDraggable = false;
        isAction = false;

        // The digits are removed only from the working copy, while the draggable check below tests
        // the full name.
        string paramTypeDefinition = RemoveDigitSuffix(parameter.Name);

        if (parameter.Name.EndsWith(DraggableSuffixStaleComparison, StringComparison.OrdinalIgnoreCase))
        {
            isDraggable = true;
            // The draggable suffix is cut first, so the action suffix is only looked for in what
            // remains before it.
            paramTypeDefinition = paramTypeDefinition.Substring(0, paramTypeDefinition.Length - DraggableSuffixLength);
        }
        if (paramTypeDefinition.EndsWith(ActionSuffixStaleComparison, StringComparison.OrdinalIgnoreCase))
        {
            isAction = true;
            paramTypeDefinition = paramTypeDefinition.Substring(0, paramTypeDefinition.Length - ActionSuffixLength);
        }

        // Null means the name has neither suffix, which callers treat as having no widget type.
        if (!isDraggable && !isAction)
            return null;
        return paramTypeDefinition;
    }
    
    private static string RemoveDigitSuffix(string str)
    {
        // Walks back over trailing digits, so "Button12" gives "Button", "123" gives "" and ""
        // stays "".
        var index = str.Length - 1;
        while (index >= 0 && char.IsDigit(str[index]))
            index--;
        return str.Substring(0, index + 1);
    }

    protected override bool HasExtraPredefinedValues(Argument obj, ArgumentWrapperPropertyDescriptor prop)
    {
        // The cast assumes the argument's scope is a ScopeEntry; extra values exist once any child
        // in it belongs to a widget.
        return ((ScopeEntry)obj.Scope).Children.Any(child => child.OwnerObject is AbstractWidget);
    }
    
    protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(Argument obj, ArgumentWrapperPropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions)
    {
        var requiredType = GetWidgetType(prop.WrappedObject.Parameter);

        string firstSuggestionMatch = null;
        if (requiredType != null)
            firstSuggestionMatch = GetWidgetKinds(obj).FirstOrDefault(kind => kind == requiredType);
        
        return ((ScopeEntry)obj.Scope)
            .Children
            .Where(child => child.OwnerObject is AbstractWidget && (firstSuggestionMatch == null || firstSuggestionMatch == child.OwnerObject.AbstractObjectKind.GetDisplayName(child.OwnerObject).Replace(StringResources.LookupString(198690), "")))
            .Select(child =>
            {
                // Each suggestion shows the display name and icon of the entry looked up in the
                // child's own scope, and that entry is also the suggestion's value.
                var widgetId = child.Lookup(StringResources.LookupString(198701), false);
                return new PropertyDescriptor.PredefinedValue(widgetId.FullDisplayName, widgetId.Icon, widgetId);
            });
    }
}
