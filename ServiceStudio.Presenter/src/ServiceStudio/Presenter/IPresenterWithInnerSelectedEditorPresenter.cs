using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Raised with the object and property that own the text selection.
    /// </summary>
    public delegate void TextSelectionChangedHandler(Pair<AbstractObject, PropertyDescriptor> selectionOwner);

    public interface IPresenterWithInnerSelectedEditorPresenter
    {
        /// <summary>
        /// Selects the inside text of the property of the given object, between the text selection start and end.
        /// </summary>
        /// <param name="propPair">The property pair, with it's owner object.</param>
        /// <param name="textSelection">The text selection.</param>
        void SelectInside(Pair<AbstractObject, PropertyDescriptor> propPair, TextSelection textSelection);
    }
}
