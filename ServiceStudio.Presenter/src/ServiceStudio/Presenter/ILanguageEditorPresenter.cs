/*
 * Editor presenter for text in a LanguageType, with a help id and an event that carries the object
 * and the property descriptor whose edited property changed.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    public interface ILanguageEditorPresenter : IEditorPresenter
    {
        string Text { get; }
        ServiceStudio.View.LanguageType Language { get; }
        int HelpId { get; }
        event System.Action<ServiceStudio.Model.AbstractObject, PropertyDescriptor> PropertyInEditionChanged;
    }
}
