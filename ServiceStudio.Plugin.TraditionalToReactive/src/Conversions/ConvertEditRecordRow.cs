/*
 * Converts an edit-record row into an AdvancedHtml widget tagged "tr". It reuses the widget's
 * "content" placeholder, or creates it when none is found, and clones each source child widget
 * into that placeholder. The row itself gets no style handling.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.RuntimeCommon;

internal sealed class ConvertEditRecordRow : CustomWidgetAbstractConverter<ConvertEditRecordRow, EditRecordRow>
{
    public override AbstractObjectKind SourceKind => AbstractSingleRecordRowKind<EditRecordRow.Kind>.Instance;
    public override AbstractObjectKind TargetKind => AdvancedHtml.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter,
        Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        var rowWidget = this.widget as AdvancedHtml;
        var rowWidgetProperties = (IAdvancedHtml)rowWidget!;
        rowWidget!.SetVisible("True");
        rowWidgetProperties.Tag = "tr";
        var contentPlaceholder = rowWidget.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
        contentPlaceholder ??= new Model.NRWebWidgets.CustomPlaceholderWidget(rowWidget) { TemplateName = "content" }; //This child is set by default with the widget creation

        // Children are cloned in source order, so the cells keep their column order inside the tr.
        foreach (AbstractWidget child in originalObject.GetChildWidgets())
        {
            ObjectCloner.CloneObject(child, contentPlaceholder);
        }
    }
}
