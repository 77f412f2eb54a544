/*
 * Converts a traditional Form widget to the reactive Form widget. It merges the source's CSS
 * style, a "form-top" class and grid width and margin classes into the target's "class" property.
 * It then makes the form visible and clones the widgets of every source placeholder into the
 * target's single "content" placeholder.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.NRWidgets;

internal sealed class ConvertForm : CustomWidgetAbstractConverter<ConvertForm, Plugin.Widgets.Form>
{
    public override AbstractObjectKind SourceKind => Plugin.Widgets.Form.Kind.Instance;
    public override AbstractObjectKind TargetKind => Plugin.NRWidgets.Form.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter,
        Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        // The target is read from obj cast to the reactive Form. If obj is another type,
        // formWidget is null.
        var formWidget = obj as Plugin.NRWidgets.Form;
        var widget = (ServiceStudio.PluginAPI.Model.UI.ICustomWidget)formWidget!;

        CopyFormCssClasses(originalObject, widget);
        
        formWidget!.SetVisible(true.ToString());

        var contentPlaceholder = formWidget.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
        contentPlaceholder ??= new Model.NRWebWidgets.CustomPlaceholderWidget(formWidget) { TemplateName = "content" }; //This child is set by default with the widget creation

        _ = ((Plugin.Widgets.IForm)originalObject).IsEditable;

        // Widgets from all source placeholders are merged into one content placeholder in
        // placeholder order. The loop works on array copies of both collections.
        foreach (var child in this.originalObject.ChildPlaceholders.ToArray())
        {
            foreach(var childWidget in child.ChildWidgets.ToArray())
            {
                ObjectCloner.CloneObject(childWidget, contentPlaceholder);
            }
        }
    }

    /// <summary>
    /// Reads the target's existing "class" value and ensures the source style contains "form-top".
    /// The check is a case-insensitive substring test, so "my-form-top" also counts. Grid width and
    /// margin classes are added, the existing class is put first, and the result is stored quoted.
    /// For class "card" and style "wide", the value starts "card wide form-top", followed by
    /// whatever grid classes the helper adds.
    /// </summary>
    private static void CopyFormCssClasses(Plugin.Widgets.Form originalObject, PluginAPI.Model.UI.ICustomWidget formWidget)
    {
        var sourceClassProp = formWidget.GetExtendedPropertyValue("class")?.TryGetPreviewText()?.Trim() ?? string.Empty;
        var sourceStyle = (((Model.WebWidgets.CustomWidget)originalObject).Style) ?? string.Empty;
        if (!sourceStyle.Contains("form-top", StringComparison.OrdinalIgnoreCase))
        {
            sourceStyle = string.IsNullOrEmpty(sourceStyle) ? "form-top" : sourceStyle + " form-top";
        }
        sourceStyle = sourceStyle.AppendGridWidthAndMarginLeftClasses(((Model.WebWidgets.CustomWidget)originalObject).EffectiveWidth,
                                                                                    ((Model.WebWidgets.CustomWidget)originalObject).Width,
                                                                                    ((Model.WebWidgets.CustomWidget)originalObject).EffectiveMarginLeft,
                                                                                    ((Model.WebWidgets.CustomWidget)originalObject).MarginLeft);
        var finalClasses = string.IsNullOrWhiteSpace(sourceClassProp) ? sourceStyle.Trim()
                                                                     : $"{sourceClassProp} {sourceStyle.Trim()}";

        if (!string.IsNullOrWhiteSpace(finalClasses))
        {
            formWidget.AddExtendedProperty("class", finalClasses.Trim().SurroundedInQuotes());
        }
    }
}
