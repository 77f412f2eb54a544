/*
 * Replaces an EditableTable with a visible Native Reactive Expression that marks the spot where
 * the table was not imported.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.Widgets;

namespace ServiceStudio.Conversions
{
    // Converts the EditableTable widget into an Expression widget marking it as not imported.
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Expression.Kind)

    internal sealed class ConvertEditableTable : CustomWidgetAbstractConverter<ConvertEditableTable,EditableTable>
    {
        public override AbstractObjectKind SourceKind => ServiceStudio.Plugin.Widgets.EditableTable.Kind.Instance;
        public override AbstractObjectKind TargetKind => ServiceStudio.Plugin.NRWidgets.Expression.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var widget = this.widget as Expression;
            IExpression reactiveExpression = widget;
            widget.SetVisible("True");
            // The value is the bare text EditableTableNotImported, not a quoted literal, so it is
            // written as an expression identifier. The Example holds the readable text Editable
            // Table not imported.
            reactiveExpression.SetValue($"EditableTableNotImported");
            reactiveExpression.Example = "Editable Table not imported";
        }
    }   
}
