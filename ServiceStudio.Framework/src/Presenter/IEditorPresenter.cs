using ServiceStudio.Model.PropertyDescriptors;
using System;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Presenter of an editor: scrolling, in-place text editing and the property being edited.
    /// </summary>
    public interface IEditorPresenter : IPresenter, IBasePresenter {

        /// <summary>
        /// The object this editor shows; null when it shows none.
        /// </summary>
        AbstractObject ObjectInEdition { get; }

        PropertyDescriptor PropertyInEdition { get; }

        void StartInPlaceTextEditingOnSelectedObject();
        bool SupportsInPlaceTextEditing { get; }

        /// <summary>
        /// Raised when either scroll position changes.
        /// </summary>
        event Action ScrollPositionChanged;
        double HorizontalScrollPosition { get; set; }
        double VerticalScrollPosition { get; set; }
        bool HasHorizontalScroll { get; }
        bool HasVerticalScroll { get; }

        /// <summary>
        /// The menu or toolbar whose shortcut keys apply while this editor is focused.
        /// </summary>
        InteractionType ShortcutKeysInteractionType { get; }

        TextSelection TextSelection { get; set; }

        /// <summary>
        /// The context that scopes predefined values and pickers for an object shown in this editor;
        /// editors with no context of their own give null.
        /// </summary>
        PluginAPI.Model.IContext GetContextFor(AbstractObject obj) => null;
    }
}
