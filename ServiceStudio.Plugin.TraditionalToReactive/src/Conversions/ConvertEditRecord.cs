/*
 * Converts an edit-record widget into an AdvancedHtml widget that renders as an HTML table. The
 * base converter builds the target widget, and this code tags it "table" and nests a "tbody"
 * AdvancedHtml inside its "content" placeholder. It then applies the source's table classes and
 * style to the outer table and clones each source child into the tbody's "content" placeholder.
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

internal sealed class ConvertEditRecord : CustomWidgetAbstractConverter<ConvertEditRecord, EditRecord>
{
    public override AbstractObjectKind SourceKind => AbstractSingleRecordTableKind<EditRecord.Kind>.Instance;
    public override AbstractObjectKind TargetKind => AdvancedHtml.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter,
        Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);
        var tableWidget = this.widget as AdvancedHtml;
        var tableWidgetProperties = (IAdvancedHtml)tableWidget!;
        tableWidget!.SetVisible("True");
        tableWidgetProperties.Tag = "table";
        // If no single "content" placeholder is found, one is created, so the tbody below always
        // has a parent placeholder.
        var contentPlaceholder = tableWidget!.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
        contentPlaceholder ??= new Model.NRWebWidgets.CustomPlaceholderWidget(tableWidget) { TemplateName = "content" }; //This child is set by default with the widget creation
        
        // The tbody sits between the table and the cloned children, so whatever the source held
        // ends up as tbody content.
        var childTBodyWidget = new AdvancedHtml(contentPlaceholder, "tbody");
        ((IAdvancedHtml)childTBodyWidget).Tag = "tbody";
        var tCotentPlaceholder = childTBodyWidget.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
        tCotentPlaceholder ??= new Model.NRWebWidgets.CustomPlaceholderWidget(childTBodyWidget) { TemplateName = "content" };

        // Classes and style go on the outer table widget, not on the tbody.
        WidgetHtmlStyleConverter.SetTableClasses(tableWidget, this.originalObject);
        WidgetHtmlStyleConverter.SetTableStyle(tableWidget, this.originalObject);

        // Children are cloned into the tbody's placeholder, not the table's, keeping their source
        // order.
        foreach (var child in this.originalObject.GetChildWidgets())
        {
            ObjectCloner.CloneObject(child, tCotentPlaceholder);
        }
    }
}
