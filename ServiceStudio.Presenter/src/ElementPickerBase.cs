/*
 * Base class for modal pickers that let the user choose a model element as a property's value.
 * CanMerge decides whether a descriptor qualifies: a model-object descriptor, or a wrapper that
 * allows element selection. CreateEditor unwraps wrapper descriptors and hands an
 * ElementPickerAction to the descriptor's Execute. It then returns whatever EditorResult the
 * action holds afterwards. That result is set only inside the action's generic Execute, which
 * builds filters, titles and the empty-list message and creates the picker through
 * GeneralElementPickerProvider. Subclasses can override GetBanner to add an info message to the
 * picker.
 */
using System;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

internal abstract class ElementPickerBase<TExpressionPicker> : EditorPresenterBase<TExpressionPicker>
    where TExpressionPicker : ElementPickerBase<TExpressionPicker>, new()
{
    public override EditorType EditorKind => EditorType.StandaloneModal;

    public override bool IsDefaultEnabled => false;

    public override bool CanMerge(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor,
        MergeContext context)
    {
        // Null descriptors and type descriptors never get the picker.
        if (propertyDescriptor == null || propertyDescriptor is ITypePropertyDescriptor)
        {
            return false;
        }

        var wrapperPropertyDescriptor = propertyDescriptor as IWrapperPropertyDescriptor;
        // The picker applies to a model-object descriptor directly, or to a wrapper that opts in
        // through AllowsElementSelector. Any other wrapper falls through to false.
        if (propertyDescriptor is IModelObjectPropertyDescriptor || wrapperPropertyDescriptor is { AllowsElementSelector: true })
        {
            // Offered only when the property is writable on this object and context.IsNone()
            // holds.
            return !propertyDescriptor.IsReadOnly(currentObjectValue) && context.IsNone();
        }

        return false;
    }

    public override string GetMergeLabel(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor,
        MergeContext context)
    {
        var wrapperPropertyDescriptor = propertyDescriptor as IWrapperPropertyDescriptor;
        if (wrapperPropertyDescriptor != null)
        {
            // The label names the wrapped property rather than the wrapper, so the display name
            // shown is the real property's.
            propertyDescriptor = wrapperPropertyDescriptor.WrappedProperty;
        }
        return StringUtils.F(Messages.SQL_ExpressionEditor_DisabledEntityNamePicker, propertyDescriptor.GetDisplayName(currentObjectValue));
    }

    public override Icon GetIcon(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor)
    {
        // ErrorHandler objects get an empty icon; all other objects keep the base icon.
        return (currentObjectValue is ErrorHandler) ? Icon.Empty : base.GetIcon(currentObjectValue, propertyDescriptor);
    }

    /// <summary>
    /// The default is no banner. Whatever is returned is passed unchanged to the picker as its info
    /// message.
    /// </summary>
    public virtual Triplet<MessageDefinition, bool, Action> GetBanner() => null;

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
        string title,
        AbstractPresenter presenterSelector,
        MergeContext context,
        AbstractObject currentObjectValue,
        PropertyDescriptor propertyDescriptor,
        PresenterContext presenterContext,
        AbstractObject parentObject = null)
    {
        // Both the object and the descriptor are swapped for the wrapped ones. The cast below then
        // needs the wrapped property to be an IModelObjectPropertyDescriptor, or an
        // InvalidCastException is thrown.
        if (propertyDescriptor is IWrapperPropertyDescriptor wrapperPropertyDescriptor)
        {
            currentObjectValue = wrapperPropertyDescriptor.WrappedObject;
            propertyDescriptor = wrapperPropertyDescriptor.WrappedProperty;
        }

        // GetBanner is evaluated once per CreateEditor call. A changed setting therefore shows up
        // the next time a picker is created.
        var elementPickerAction = new ElementPickerAction(title, presenterSelector, currentObjectValue, propertyDescriptor, GetBanner());
        ((IModelObjectPropertyDescriptor)propertyDescriptor).Execute(elementPickerAction);
        // If Execute never calls back into the action, this returns the field's unset value.
        return elementPickerAction.EditorResult;
    }

    /// <summary>
    /// Carries the picker inputs into the typed callback, where the element type is known only as a
    /// generic argument. It also keeps the editor that callback creates.
    /// </summary>
    private sealed class ElementPickerAction : ITypedObjectAction
    {
        private readonly string title;
        private readonly AbstractPresenter presenter;
        private readonly PropertyDescriptor propertyDescriptor;
        private readonly IObject modelObjectOwner;
        private readonly Triplet<MessageDefinition, bool, Action> infoMessage;

        /// <summary>
        /// Written only by Execute&lt;Type&gt; and read back through EditorResult.
        /// </summary>
        private Pair<AbstractEditorPresenter, IEditorView> editorResult;
        public ElementPickerAction(string pTitle, AbstractPresenter pPresenter, IObject pModelObjectOwner, PropertyDescriptor pPropertyDescriptor, Triplet<MessageDefinition, bool, Action> pInfoMessage)
        {
            title = pTitle;
            presenter = pPresenter;
            propertyDescriptor = pPropertyDescriptor;
            modelObjectOwner = pModelObjectOwner;
            infoMessage = pInfoMessage;
        }

        public Pair<AbstractEditorPresenter, IEditorView> EditorResult => editorResult;

        /// <summary>
        /// The generic parameter named Type shadows System.Type here. It is the element type the
        /// picker lists.
        /// </summary>
        void ITypedObjectAction.Execute<Type>()
        {
            var displayName = propertyDescriptor.GetDisplayNameWithGroup(modelObjectOwner);
            var dialogTitle = StringUtils.F(ObjectsTreePickerMessages.ExpressionEditor_InfoMessage_FormatString, displayName);

            // The filters are derived from the owner object and the descriptor's plain
            // PropertyDescriptor form. Both the object filter and the collection filter are handed
            // to the picker below.
            var filterFunctions =
                GeneralElementPickerProvider.GetFilterFunctions<Type>(modelObjectOwner.AsAbstractObject,
                    ((IModelObjectPropertyDescriptor)propertyDescriptor).AsPropertyDescriptor);

            // Every " Input" substring is removed before pluralizing. For example, "Screen Input"
            // becomes "Screen", and that result is passed to Pluralizer.ToPlural.
            var pickerTitle = Pluralizer.ToPlural(propertyDescriptor.GetDisplayName(modelObjectOwner).Replace(" Input", null));
            // The lowercased title is appended directly to the message text; no separator is added
            // here.
            var emptyMessage = Messages.ExpressionPicker_NoEntities_Message + pickerTitle.ToLower();

            // Only Item1, the picker presenter, is kept from the returned tuple.
            var pickerPresenter = GeneralElementPickerProvider.CreateGeneralPickerEditor<Type>(title, presenter.Aggregator,
                    dialogTitle, modelObjectOwner, (IModelObjectPropertyDescriptor)propertyDescriptor,
                    filterFunctions.ObjectFilter, filterFunctions.CollectionFilter,
                    emptyMessage,
                    infoMessage, pickerTitle.ToLower()).Item1;
            editorResult = new Pair<AbstractEditorPresenter, IEditorView>(pickerPresenter.AsEditorPresenter(), (IEditorView)pickerPresenter.View);
        }
    }
}
