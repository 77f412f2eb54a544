/*
 * Replaces a traditional ListBox with a visible reactive Expression that marks the spot, since no
 * list box settings are carried over.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertListBox : CustomWidgetAbstractConverter<ConvertListBox, ServiceStudio.Model.WebWidgets.ListBox>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ServiceStudio.Model.WebWidgets.ListBox.Kind>.Instance; }
        }

        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Plugin.NRWidgets.Expression.Kind.Instance; }
        }

        /// <summary>
        /// No list box data is carried over. The result is always an Expression whose value is the
        /// text ListBoxNotImported and whose example reads "List Box not imported", so the place
        /// where the list box stood is marked in the converted screen.
        /// </summary>
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var newExpression = widget as ServiceStudio.Plugin.NRWidgets.Expression;
            var newExpressionInterface = newExpression as IExpression;

            newExpression.SetVisible("True");
            newExpressionInterface.SetValue("ListBoxNotImported");
            newExpressionInterface.Example = "List Box not imported";
        }
    }
}
