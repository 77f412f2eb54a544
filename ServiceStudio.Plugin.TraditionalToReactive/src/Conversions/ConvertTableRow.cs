/*
 * Converts a traditional table row into an AdvancedHtml widget with the tag "tr", in the same way
 * table cells become "td". The widget is forced visible, and every child widget of the row is
 * cloned into the "content" placeholder, which is created first if it is missing.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using static ServiceStudio.Model.Nodes;
using ModelNRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;


namespace ServiceStudio.Conversions {
    sealed class ConvertTableRow : CustomWidgetAbstractConverter<ConvertTableRow, TableRow> {
        public override AbstractObjectKind SourceKind => AbstractRowKind<TableRow.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AdvancedHtml.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var advancedHtml = widget as AdvancedHtml;
            IAdvancedHtml advancedHtmlApi = advancedHtml;
            advancedHtml.SetVisible("True");
            advancedHtmlApi.Tag = "tr";
            // If no content placeholder exists, including when ChildPlaceholders is null, one
            // named "content" is created under the widget.
            var contentPlaceholder = advancedHtml.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();
            if (contentPlaceholder == null) {
                contentPlaceholder = new ModelNRWebWidgets.CustomPlaceholderWidget(advancedHtml) {
                    TemplateName = "content"
                };
            }

            // Children come from GetChildWidgets rather than a ChildWidgets property as in the
            // cell converters, and they are cloned in that order.
            foreach (var childwidget in originalObject.GetChildWidgets()) {
                ObjectCloner.CloneObject(childwidget, contentPlaceholder);
            }
        }
    }
}
