/*
 * Converts an edit-record cell into an AdvancedHtml widget tagged "td". It reuses or creates the
 * widget's "content" placeholder and derives the cell's style attributes from the cell and from
 * the widget two levels up. It then clones each child widget of the source cell into that
 * placeholder.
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

internal sealed class ConvertEditRecordCell : CustomWidgetAbstractConverter<ConvertEditRecordCell, EditRecordCell>
{
    public override AbstractObjectKind SourceKind => AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance;
    public override AbstractObjectKind TargetKind => AdvancedHtml.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter,
        Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        var cellWidget = this.widget as AdvancedHtml;
        var cellWidgetProperties = (IAdvancedHtml)cellWidget!;
        cellWidget!.SetVisible("True");
        cellWidgetProperties.Tag = "td";
        var contentPlaceholder = cellWidget.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
        contentPlaceholder ??= new Model.NRWebWidgets.CustomPlaceholderWidget(cellWidget) { TemplateName = "content" }; //This child is set by default with the widget creation
        // The default caption and value styles come from Parent.Parent, two levels above the cell.
        // Effective width and height come from the cell's own computed values, so the sizes are
        // resolved before they reach the style helper.
        WidgetHtmlStyleConverter.SetCellStyleAttributes(cellWidget, this.originalObject.Type, this.originalObject.Style, this.originalObject.Parent.Parent.DefaultCaptionStyle, this.originalObject.Parent.Parent.DefaultValueStyle, this.originalObject.GetCellEffectiveWidth(), this.originalObject.GetCellEffectiveHeight());

        // Each child is cast to AbstractTopLevelWidget by the foreach before it is cloned into the
        // cell's content.
        foreach (Model.WebWidgets.AbstractTopLevelWidget child in this.originalObject.ChildWidgets)
        {
            ObjectCloner.CloneObject(child, contentPlaceholder);
        }
    }
}
