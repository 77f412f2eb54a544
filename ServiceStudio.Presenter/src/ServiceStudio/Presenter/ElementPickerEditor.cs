/*
 * Builds a modal element picker for properties whose type is exactly IValidationWidget, and only
 * when the merge context reports none. CreateEditor first unwraps a wrapper descriptor to reach
 * the real object and property. It then hands a typed action to the descriptor's Execute, so the
 * picker is built with the element type T that the descriptor supplies. The action stores the
 * created presenter and view in its Result, which CreateEditor reads straight after Execute
 * returns; Result stays null unless the descriptor calls Execute<T>.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    internal sealed class ElementPickerEditor : EditorPresenterBase<ElementPickerEditor>
    {
        public override EditorType EditorKind => EditorType.StandaloneModal;

        public override bool CanMerge(AbstractObject source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // A null property, any other property type, or an active merge context rules the
            // picker out.
            return property is not null
                && property.PropertyCSharpType == typeof(IValidationWidget)
                && mergeContext.IsNone();
        }

        public override string GetMergeLabel(AbstractObject source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // The menu label reads "validation widget ...".
            return StringUtils.F("{0} ...", ValidationWidget.ValidationWidgetName);
        }

        internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter presenter, MergeContext mergeContext, AbstractObject source, PropertyDescriptor associatedPropertyDescriptor, PresenterContext presenterContext, AbstractObject targetObject = null)
        {
            // The picker edits the wrapped object and its property rather than the wrapper, so
            // both values are swapped before the action is built.
            if (associatedPropertyDescriptor is IWrapperPropertyDescriptor wrapperPropertyDescriptor)
            {
                source = wrapperPropertyDescriptor.WrappedObject;
                associatedPropertyDescriptor = wrapperPropertyDescriptor.WrappedProperty;
            }
            var elementPickerAction = new ElementPickerAction(title, presenter, associatedPropertyDescriptor, source);
            ((IModelObjectPropertyDescriptor)associatedPropertyDescriptor).Execute(elementPickerAction);
            return elementPickerAction.Result;
        }

        /// <summary>
        /// Captures the picker arguments so that the generic Execute&lt;T&gt;, invoked by the
        /// descriptor, can build a picker for T. It keeps the outcome in a field for the caller to
        /// read.
        /// </summary>
        private sealed class ElementPickerAction : ITypedObjectAction
        {
            private readonly string title;
            private readonly AbstractPresenter presenter;
            private readonly PropertyDescriptor associatedPropertyDescriptor;
            private readonly IObject source;
            private Pair<AbstractEditorPresenter, IEditorView> result;

            public ElementPickerAction(string title, AbstractPresenter presenter, PropertyDescriptor associatedPropertyDescriptor, IObject source)
            {
                this.title = title;
                this.presenter = presenter;
                this.associatedPropertyDescriptor = associatedPropertyDescriptor;
                this.source = source;
            }

            public Pair<AbstractEditorPresenter, IEditorView> Result => result;

            void ITypedObjectAction.Execute<T>()
            {
                // The escaped braces in the interpolated string leave the text "Enter {0} name",
                // which F fills in to give "Enter validation widget name".
                var autoCompleteLabel = StringUtils.F($"Enter {{0}} name", ValidationWidget.ValidationWidgetName);
                var filters = GeneralElementPickerProvider.GetFilterFunctions<T>(source.AsAbstractObject, ((IModelObjectPropertyDescriptor)associatedPropertyDescriptor).AsPropertyDescriptor);
                // The filters computed for T and the property are passed on, and only the first
                // item of the returned tuple is kept.
                var editorPresenter = GeneralElementPickerProvider.CreateGeneralPickerEditor<T>(title, presenter.Aggregator, autoCompleteLabel, source, (IModelObjectPropertyDescriptor)associatedPropertyDescriptor, filters.ObjectFilter, filters.CollectionFilter, ValidationWidget.ValidationWidgetName, null, ValidationWidget.ValidationElementPickerPlaceholder).Item1;
                result = new Pair<AbstractEditorPresenter, IEditorView>(editorPresenter.AsEditorPresenter(), editorPresenter.View);
            }
        }

        /// <summary>
        /// The texts of picking the validation widget of an input.
        /// </summary>
        private static class ValidationWidget
        {
            // chosen: the tree holds no value for this
            public const string ValidationWidgetName = "validation widget";
            public const string ValidationElementPickerPlaceholder = "Search validation widgets";
        }
    }
}
