/*
 * Offers a modal variable picker for writable expression properties that are marked as variable
 * expressions, unwrapping a wrapper descriptor first. Editor creation is delegated to
 * VariablePickerProvider, keeping the presenter and view from the first tuple item.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    internal sealed class VariablePickerEditor : EditorPresenterBase<VariablePickerEditor>
    {
        public override EditorType EditorKind => EditorType.StandaloneModal;

        public override bool CanMerge(AbstractObject source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // A null, read-only, or merge-time property never gets the picker.
            if (property == null || property.IsReadOnly(source) || mergeContext.IsMerge())
            {
                return false;
            }

            // can only do variables expressions
            var expressionProperty = property is IWrapperPropertyDescriptor wrapperPropertyDescriptor
                ? wrapperPropertyDescriptor.WrappedProperty as IExpressionPropertyDescriptor
                : property as IExpressionPropertyDescriptor;
            // Anything that is not an expression descriptor yields null here, and the coalesce
            // turns that into false.
            return expressionProperty?.IsVariableExpression ?? false;
        }

        public override string GetMergeLabel(AbstractObject source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // For a property shown as "Value", the label is "Edit Value", or "View Value" when it
            // is read-only.
            return property.IsReadOnly(source)
                ? StringUtils.F("View {0}", property.GetDisplayName(source))
                : StringUtils.F("Edit {0}", property.GetDisplayName(source));
        }

        public override Icon GetIcon(AbstractObject source, PropertyDescriptor property)
        {
            // The icon comes from the source object, whatever the property is.
            return source.Icon;
        }

        internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter presenter, MergeContext mergeContext, AbstractObject source, PropertyDescriptor associatedPropertyDescriptor, PresenterContext presenterContext, AbstractObject targetObject = null)
        {
            var editorPresenter = VariablePickerProvider.CreateVariablePickerEditor(title, presenter, mergeContext, source, associatedPropertyDescriptor).Item1;
            return new Pair<AbstractEditorPresenter, IEditorView>(editorPresenter.AsEditorPresenter(), editorPresenter.View);
        }
    }
}
