/*
 * Converts a traditional table cell into a reactive AdvancedHtml widget that renders as a td
 * element, then copies the cell's child widgets into that widget's "content" placeholder. It reads
 * the inherited widget and originalObject members only after base.Convert has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using CustomPlaceholderWidget = ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget;
using AbstractCell = ServiceStudio.Model.WebWidgets.AbstractCell;


namespace ServiceStudio.Conversions {
    sealed class ConvertTableCell : CustomWidgetAbstractConverter<ConvertTableCell, TableCell> {

        public override AbstractObjectKind SourceKind => AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AdvancedHtml.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var advancedHtml = widget as AdvancedHtml;
            IAdvancedHtml advancedHtmlApi = advancedHtml;
            advancedHtml.SetVisible("True");
            advancedHtmlApi.Tag = "td";

            // If no content placeholder is found, including when ChildPlaceholders is null, a new
            // one named "content" is created under the widget, so the cloned children always have
            // a target.
            var contentPlaceholder = advancedHtml.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            if (contentPlaceholder == null) {
                contentPlaceholder = new CustomPlaceholderWidget(advancedHtml) {
                    TemplateName = "content"
                };
            }

            // Each child of the source cell is cloned into the placeholder in source order.
            foreach (var childwidget in (originalObject as AbstractCell).ChildWidgets) {
                ObjectCloner.CloneObject(childwidget, contentPlaceholder);
            }
        }
    }
}
