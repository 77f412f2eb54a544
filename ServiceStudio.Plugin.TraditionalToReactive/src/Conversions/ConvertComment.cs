/*
 * Turns a Web Comment into a visible Native Reactive Expression whose value is empty text. The
 * comment text is kept as the expression's Example, and a fixed background color is applied as
 * custom style.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;

namespace ServiceStudio.Conversions
{
    // This class converts web Comment widgets into native reactive expression widgets with an empty value.
    // @DependsOn(ServiceStudio.Plugin.NRWidgets.Expression.Kind)
    internal sealed class ConvertComment : CustomWidgetAbstractConverter<ConvertComment, Comment>
    {
        public override AbstractObjectKind SourceKind => AbstractTopLevelWidgetKind<Comment.Kind>.Instance;
        public override AbstractObjectKind TargetKind => Expression.Kind.Instance;

        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var widget = this.widget as Expression;
            IExpression reactiveWidget = widget;
            widget.SetVisible("True");
            // The value is the two-character literal "", an empty text expression, not an empty C#
            // string.
            reactiveWidget.SetValue("\"\"");
            reactiveWidget.Example = originalObject.Text;
            reactiveWidget.CustomStyle = "background-color: #f2ff00;";
        }
    }
}
