using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    /// <summary>
    /// Dialog shown as its own window. Its position is measured relative to the parent window.
    /// </summary>
    public interface IDialogWindowView : IStandaloneEditorView
    {
        event Action ViewLoaded;
        event Action PopInClicked;

        /// <summary>
        /// Menus are pulled from the logic through these Func events, so the result of a single
        /// handler is used.
        /// </summary>
        event Func<IEnumerable<TopMenu>> TopMenusRequested;
        event Func<InteractionType, IEnumerable<InteractionItem>> MenuItemsRequested;

        // Properties to control dialog state
        bool IsClosingOrClosed { get; }
        bool IsViewLoaded { get; }

        // Properties to configure position properties
        int Top { get; set; } // Distance between popup and the top of the parent window (in pixels)
        int Left { get; set; } // Distance between popup and the left side of the parent window (in pixels)
        int Width { get; set; } // Popup's width (in pixels)
        int Height { get; set; } // Popup's height (in pixels)

        // Controls if the popup should be topmost when the parent window is activated.
        bool IsTopmost { get; set; }

        IWebView InnerView { get; }

        /// <summary>
        /// DisableClose stops the user from closing the window until EnableClose is called.
        /// </summary>
        void EnableClose();
        void DisableClose();

        void DisplayStandalone();
    }
}
