/*
 * Lets the user pick a data type for a property of the selected object through a modal picker
 * dialog, then writes the chosen type back to that object. CanMerge decides whether the menu item
 * is offered, GetMergeLabel supplies its fixed text, and CreateEditor runs the picker and applies
 * the result through TypePickerProvider. CreateEditor returns null on every path, so no editor
 * view is kept open once the choice is applied.
 */
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

internal class TypePickerEditor : EditorPresenterBase<TypePickerEditor>
{
    // For use in Menu Item label.
    private const string SelectADataType = "Select data type...";

    public override EditorType EditorKind { get { return EditorType.StandaloneModeless; } }
    public override bool IsModal { get { return true; } }

    /// <summary>
    /// The item is offered only when the property has a type descriptor, no merge context is
    /// active, and the property is not read-only on the selected object.
    /// </summary>
    public override bool CanMerge(AbstractObject whereSelected, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        var typedProperty = propertyDescriptor as ITypePropertyDescriptor;
        if (typedProperty == null || !mergeContext.IsNone())
        {
            return false;
        }

        return !propertyDescriptor.IsReadOnly(whereSelected);
    }

    public override string GetMergeLabel(AbstractObject selected, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
    {
        // It makes no sense to generate different texts for this menu item. It only opens a dialog and returns one or more type instances.
        return SelectADataType;
    }

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string option, AbstractPresenter sender, MergeContext mergeContext, AbstractObject selectedObject, PropertyDescriptor selectedProperty, PresenterContext presenterContext, AbstractObject previousObject = null)
    {
        IAggregatorPresenter aggregatorPresenter = sender.Aggregator;
        bool isJSONDeserialize = selectedObject is JSONDeserialize;
        // The property's current value is passed to the picker, or null when that value is not an
        // AbstractType.
        AbstractType lastTypeSelected = selectedProperty.GetValue(selectedObject) as AbstractType;
        bool allowA1Types = TypePickerProvider.HasNoTypeVerifyErrors(selectedObject);
        // For a JSONDeserialize selection the eighth, ninth and eleventh arguments are false; the
        // eleventh is also false whenever allowA1Types is false.
        AbstractType returnedType = TypePickerProvider.PickType(aggregatorPresenter,
                                                                TypePickerProvider.GetTitleForTypePicker(selectedObject.DisplayName, true),
                                                                selectedObject,
                                                                (ITypePropertyDescriptor)selectedProperty,
                                                                lastTypeSelected,
                                                                null,
                                                                allowA1Types,
                                                                !isJSONDeserialize,
                                                                !isJSONDeserialize,
                                                                true,
                                                                !isJSONDeserialize & allowA1Types);

        // A null result means nothing was picked, so the object is left unchanged. UnknownList and
        // UnknownRecord each get their own conversion, and every other type is applied through
        // ChangeToBasicType.
        switch (returnedType)
        {
            case null:
                return null;
            case UnknownList _:
                TypePickerProvider.ChangeToListType(selectedObject, selectedProperty, presenterContext);
                break;
            case UnknownRecord _:
                TypePickerProvider.ChangeToRecordType(selectedObject, selectedProperty, presenterContext);
                break;
            default:
                TypePickerProvider.ChangeToBasicType(selectedObject, selectedProperty, returnedType, presenterContext);
                break;
        }

        return null;
    }
}
