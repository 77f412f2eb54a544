/*
 * Decides whether a plugin-defined custom object gets its own editor instead of ordinary property
 * editing, and opens that editor. CanMerge accepts a custom object outside merge sessions, and
 * only when its plugin descriptor names a non-standard editor type and the requested property
 * matches the one the object exposes for custom editing. CreateEditor then finds the custom
 * object, which is either the edited object or its parent. For an ObjectEditor it runs the
 * plugin's edit handle as a named command and opens no window. For an ImagePicker it builds the
 * picker dialog and returns its presenter and view.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;

using EditorType = ServiceStudio.Presenter.EditorType;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using PluginEditorType = ServiceStudio.PluginAPI.Editors.EditorType;

internal sealed class CustomObjectEditor : EditorPresenterBase<CustomObjectEditor>
{
    /// <summary>
    /// Custom editors open in their own modal window rather than in a docked pane.
    /// </summary>
    public override EditorType EditorKind => EditorType.StandaloneModal;

    public override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        if (obj is not ICustomObject customObj)
        {
            return false;
        }

        // Merge sessions never use the plugin editors, even for objects that have one.
        if (mergeContext.IsMerge())
        {
            return false;
        }

        var entry = customObj.GetCustomObjectDescriptor();

        // With no descriptor, or the Standard editor type, the object is edited through the normal
        // property editors.
        if (entry == null || entry.EditorType == PluginEditorType.Standard)
        {
            return false;
        }

        var customProperty = customObj.PropertyForCustomEditor;
        // Without a dedicated property, the editor applies only to the object as a whole, so only
        // a null property is accepted.
        if (customProperty is null)
        {
            return property is null;
        }

        // If it's a property of a custom object, we have to check by the wrapped custom property
        return property is CustomPropertyWrapperPropertyDescriptor wrapperProperty && wrapperProperty.WrappedProperty == customProperty;
    }

    public override string GetMergeLabel(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        // The label inserts the display name of the object's kind into a looked-up format string.
        return StringUtils.F(StringResources.LookupString(250381), obj.AbstractObjectKind.GetDisplayName(obj));
    }

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
        string editorName,
        AbstractPresenter ownerPresenter,
        MergeContext mergeContext,
        AbstractObject obj,
        PropertyDescriptor property,
        PresenterContext context,
        AbstractObject initialValue = null)
    {
        var customObj = obj as ICustomObject;
        // When the edited object is not a custom object itself, the editor works on its parent's
        // descriptor.
        if (customObj == null)
        {
            customObj = obj.GetParent() as ICustomObject;
        }

        var entry = customObj.GetCustomObjectDescriptor();
        // A null descriptor makes entry?.EditorType null, which falls to the default branch and
        // returns null.
        switch (entry?.EditorType)
        {
            case PluginEditorType.ObjectEditor:
                // The plugin may return no handle, and then nothing runs; otherwise the edit is
                // executed as a command named after the object kind.
                if (ObjectEditor.For(obj)?.HandleEdit(new PluginWorkspace(ownerPresenter.Aggregator), customObj) is { } handle)
                {
                    string displayName = StringResources.LookupString(250399) + obj.AbstractObjectKind.GetDisplayName(obj);
                    Command.Execute(
                        ownerPresenter.GetPresenterContext(),
                        displayName,
                        handle
                    );
                }
                // The plugin has already done the editing, so no editor presenter or view is
                // returned.
                return null;

            case PluginEditorType.ImagePicker:

                // The "as" cast yields null when the descriptor supplies some other context type,
                // and a null property passes a null plugin property.
                var context2 = entry?.GetEditorContext(customObj, property?.AsPluginProperty(customObj)) as ImagePickerContext;
                var dialog = ImagePickerProvider.GetImagePickerDialog(ownerPresenter.Aggregator, obj, property, ownerPresenter.GetPresenterContext(), context2);

                return new Pair<AbstractEditorPresenter, IEditorView>(dialog.AsEditorPresenter(), (IEditorView)dialog.View);

            default:
                return null;
        }
    }
}
