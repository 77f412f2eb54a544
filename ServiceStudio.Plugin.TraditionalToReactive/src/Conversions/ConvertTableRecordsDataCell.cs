/*
 * Converts a TableRecords data cell into a reactive RowCell. Child widgets are cloned into the
 * "content" placeholder, and the cell's style expression is carried over. The custom style is then
 * extended with height and width declarations taken from the old cell. Visibility is forced to
 * "True".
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
using AbstractCell = ServiceStudio.Model.WebWidgets.AbstractCell;


namespace ServiceStudio.Conversions {
    sealed class ConvertTableRecordsDataCell : CustomWidgetAbstractConverter<ConvertTableRecordsDataCell, TableRecordsDataCell> {
        public override AbstractObjectKind SourceKind => AbstractTableRecordsCellKind<TableRecordsDataCell.Kind>.Instance;

        public override AbstractObjectKind TargetKind => RowCell.Kind.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings) {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var newRowCell = widget as RowCell;
            newRowCell.SetVisible("True");

            // If no content placeholder exists, including when ChildPlaceholders is null, one
            // named "content" is created under the new cell.
            var contentPlaceholder = newRowCell.ChildPlaceholders?.Where(p => p.TemplateName == "content").FirstIfSingleOrDefault();

            if (contentPlaceholder == null) {
                contentPlaceholder = new ModelNRWebWidgets.CustomPlaceholderWidget(newRowCell) {
                    TemplateName = "content"
                };
            }
            var tableRecordsName = originalObject.FindParent<ServiceStudio.Model.WebWidgets.TableRecords>().Name;
            foreach (var childwidget in (originalObject as AbstractCell).ChildWidgets) {
                ObjectCloner.CloneObject(childwidget, contentPlaceholder);
            }

            // The style is passed through StringUtils.ToSourceCode before SetStyle; a null style
            // leaves the target's style untouched.
            if ((originalObject as AbstractCell).Style != null) {
                newRowCell.SetStyle (StringUtils.ToSourceCode ((originalObject as AbstractCell).Style));
            }

            // The custom style is copied first so that the size declarations below are appended
            // after it.
            newRowCell.CustomStyle = originalObject.CustomStyle ?? null;
            // Declarations are collected height first, then width. Example: custom style "color:
            // red", height "30px" and width "50%" give "color: red; height: 30px; width: 50%". If
            // the custom style is "color: red;", no extra separator is added and the result is
            // "color: red;height: 30px; width: 50%".
            var styleValues = new List<string>();

            // Height is read through AbstractCell and width through AbstractTableRecordsCell; each
            // is added only when non-empty.
            if (!(originalObject as AbstractCell).Height.IsNullOrEmpty()) {
                styleValues.Add("height: " + (originalObject as AbstractCell).Height);
            }

            if (!(originalObject as AbstractTableRecordsCell).Width.IsNullOrEmpty()) {
                styleValues.Add("width: " + (originalObject as AbstractTableRecordsCell).Width);
            }

            // Nothing is appended when neither size is set. A separator is added before the joined
            // text when the custom style does not already end with one.
            newRowCell.CustomStyle += styleValues.IsEmpty() ? null : (!string.IsNullOrEmpty(newRowCell.CustomStyle) && !newRowCell.CustomStyle.TrimEnd().EndsWith(";") ? "; " : "") + string.Join("; ", styleValues);
        }
    }
}
