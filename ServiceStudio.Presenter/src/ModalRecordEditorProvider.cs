/*
 * Offers a modal action that changes a property's type into a record. It applies only outside a
 * merge, to objects that are neither custom nor meta objects, and only through a writable
 * record-definition type property. Creating the editor performs the type change at once and
 * returns null, so no presenter or view is kept.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

sealed class ModalRecordEditorProvider : EditorPresenterBase<ModalRecordEditorProvider> {

    public override EditorType EditorKind => EditorType.StandaloneModal;

    /// <summary>
    /// Checks run in order: any merge refuses, then custom objects, then the property must be a
    /// record-definition type descriptor that is writable on this object, and finally meta objects
    /// are excluded.
    /// </summary>
    public override bool CanMerge(AbstractObject anObject, PropertyDescriptor aPropertyDescriptor, MergeContext aContext) {
        if (aContext.IsMerge()) {
            return false;
        }

        if (anObject is ICustomObject) {
            return false;
        }

        if (aPropertyDescriptor is ITypeRecordDefinitionPropertyDescriptor && !aPropertyDescriptor.IsReadOnly(anObject)) {
            return !anObject.IsMetaObject;
        }

        return false;
    }

    public override string GetMergeLabel(AbstractObject anObject, PropertyDescriptor aPropertyDescriptor, MergeContext aContext) {
        // The label is chosen by whether the property is writable on this object, so each case
        // shows a different resource string.
        if (!aPropertyDescriptor.IsReadOnly(anObject)) {
            return StringResources.LookupString(249298);
        }
        return StringResources.LookupString(249313);
    }

    /// <summary>
    /// Modal editor: the property's type is changed into a record, edited in the compound data
    /// type tree when the module supports it; no editor view stays open.
    /// </summary>
    internal override BridaNia.RuntimeCommon.Pair<AbstractEditorPresenter, ServiceStudio.View.IEditorView> CreateEditor(string editorId, AbstractPresenter parent, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor property, PresenterContext presenterContext, AbstractObject targetObject = null) {
        TypePickerProvider.ChangeToRecordType(obj, property, presenterContext);
        return null;
    }

    public override Icon GetIcon(AbstractObject anObject, PropertyDescriptor aPropertyDescriptor) {
        return StringResources.LookupString(249328).ToIcon();
    }
}
