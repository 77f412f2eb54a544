/*
 * Offers a modal locale picker for properties whose C# type is Locale. CanMerge accepts only such
 * a property when it is writable and the merge context is none. CreateEditor builds picker
 * elements from the available cultures, works out which of them start selected for the element's
 * property, creates the picker dialog through LocalePickerProvider, and returns its presenter with
 * its view.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

internal sealed class LocalePropertyEditor : EditorPresenterBase<LocalePropertyEditor>
{
    public override EditorType EditorKind { get { return EditorType.StandaloneModal; } }

    public override bool CanMerge(AbstractObject element, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property, MergeContext context)
    {
        if (property == null || property.PropertyCSharpType != typeof(Locale))
        { return false; }
        else if (property.IsReadOnly(element))
        { return false; }

        // Even an editable Locale property is rejected unless context.IsNone() holds.
        return context.IsNone();
    }

    public override string GetMergeLabel(AbstractObject element, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property, MergeContext context)
    {
        return StringUtils.F(StringResources.LookupString(249280), property.GetDisplayName(element));
    }

    internal override Pair<AbstractEditorPresenter, ServiceStudio.View.IEditorView> CreateEditor(string title, AbstractPresenter aggregatorPresenter, MergeContext context, AbstractObject element, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property, PresenterContext presContext, AbstractObject parentElement = null)
    {
        // The same locale list feeds both the initial-selection lookup and the picker, so the
        // initial elements come from the list the dialog shows.
        IEnumerable<IPickerElement> locales = LocalePickerProvider.CreatePickerElementsFromCultures();
        var initialElements = LocalePickerProvider.GetInitialSelection(element, property, locales);

        // Only the dialog presenter from the returned tuple is used.
        IDialogPresenter window = LocalePickerProvider.CreateLocalePickerEditor(title, aggregatorPresenter, element, property, locales, initialElements).Item1;

        // The dialog's View is cast to IEditorView, so it must implement that interface or the
        // cast throws.
        return new Pair<AbstractEditorPresenter, ServiceStudio.View.IEditorView>(window.AsEditorPresenter(), (ServiceStudio.View.IEditorView)window.View);
    }
}
