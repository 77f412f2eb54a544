/*
 * Converts a traditional TableRecords widget into the reactive plugin TableRecords. Width and
 * custom style are copied only when set. The widget is forced visible and bound to the source list
 * by its display name. Header-row cells and data-row cells are cloned into the "headerRow" and
 * "row" placeholders, and ShowHeader is carried over. Table classes are mapped through
 * WidgetHtmlStyleConverter, and the header and row styles are cleared last.
 */
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using static ServiceStudio.Model.Nodes;
using ModelNRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;

namespace ServiceStudio.Conversions {
    sealed class ConvertTableRecords : CustomWidgetAbstractConverter<ConvertTableRecords, ServiceStudio.Model.WebWidgets.TableRecords> {

        public override AbstractObjectKind SourceKind => AbstractTableKind<ServiceStudio.Model.WebWidgets.TableRecords.Kind>.Instance;

        public override AbstractObjectKind TargetKind => ServiceStudio.Plugin.NRWidgets.TableRecords.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var newTableRecords = widget as ServiceStudio.Plugin.NRWidgets.TableRecords;
            ITableRecords tableRecordsApi = newTableRecords;
            // Null or empty width and custom style are skipped, so the target keeps its own value
            // instead of receiving an empty one.
            if (!originalObject.Width.IsNullOrEmpty()) {
                newTableRecords.Width = originalObject.Width;
            }
            if (!originalObject.CustomStyle.IsNullOrEmpty()) {
                newTableRecords.CustomStyle = originalObject.CustomStyle;
            }
            newTableRecords.SetVisible("True");
            // SetSource takes the list's DisplayName text; a table without a source list is left
            // unbound.
            if (originalObject.SourceRecordList != null) {
                tableRecordsApi.SetSource(originalObject.SourceRecordList.DisplayName);
            }
            // This uses the same find-or-create step as the other converters: a missing
            // "headerRow" placeholder is created under the new table.
            var headerRowPlaceholder = newTableRecords.ChildPlaceholders?.Where(p => p.TemplateName == "headerRow").FirstIfSingleOrDefault();
            if (headerRowPlaceholder == null) {
                headerRowPlaceholder = new ModelNRWebWidgets.CustomPlaceholderWidget(newTableRecords) {
                    TemplateName = "headerRow"
                };
            }

            // Header cells are cloned in their original order, so column positions line up with
            // the data row cloned below.
            foreach (var widg in originalObject.HeaderRow.Cells) {
                ObjectCloner.CloneObject(widg, headerRowPlaceholder);
            }

            // A separate "row" placeholder receives the data-row cells; it is created if the new
            // table has none.
            var rowPlaceholder = newTableRecords.ChildPlaceholders?.Where(p => p.TemplateName == "row").FirstIfSingleOrDefault();
            if (rowPlaceholder == null) {
                rowPlaceholder = new ModelNRWebWidgets.CustomPlaceholderWidget(newTableRecords) {
                    TemplateName = "row"
                };
            }
            foreach (var widg in originalObject.DataRow.Cells) {
                ObjectCloner.CloneObject(widg, rowPlaceholder);
            }

            // ShowHeader is copied as is; it is independent of whether any header cells were
            // cloned above.
            tableRecordsApi.ShowHeader = originalObject.ShowHeader;


            // The new table is passed through its ICustomWidget interface, together with the
            // original table the classes are read from.
            WidgetHtmlStyleConverter.SetTableClasses(newTableRecords as PluginAPI.Model.UI.ICustomWidget, originalObject);

            // set default values of StyleRow and StyleHeader attributes to empty
            // otherwise they will be set to Header and Row of Traditional Widget
            // which cannot be converted to new theme
            tableRecordsApi.SetStyleHeader("");
            tableRecordsApi.SetStyleRow("");
        }
    }
}
