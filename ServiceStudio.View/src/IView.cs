using System;
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.Presenter;
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    /// <summary>
    /// Base of every view; it is disposable, and IsDisposed should be checked before use once
    /// disposal may have happened.
    /// </summary>
    public interface IView : IDisposable
    {
        /// <summary>
        /// Write-only; the icon can be set but not read back.
        /// </summary>
        Icon Icon { set; }
        string Caption { set; get; }

        void Activate();
        event Action Activated;

        // Key Management
        // Note: When there's no input focus on Service Studio, any view can return true for this
        //       event, in which case, that view will get the input focus. This is needed to allow
        //       shortcuts that can be activated from dialogs, when they are opened as non-modals.
        event Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool> KeyPressed;

        // Menu
        event Func<BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey, bool> ShouldBeHandledByNativeMenu;

        // Context Menu
        event Func<IEnumerable<InteractionItem>> ContextMenuOpening;
        event Action ContextMenuOpened;
        event Action ContextMenuClosed;

        // Text Selection
        event Action TextSelectionStarted; 
        event Action TextSelectionEnded;

        // Drag and Drop
        event DragStartRequestedEventHandler DragStartRequested;
        event DragDropRequestedEventHandler DragDropRequested;

        // Presenter Context (needed by nativeMenuServices)
        event Func<PresenterContext> PresenterContextRequested;

        PresenterContext GetPresenterContext();

        // UIAutomation integration
        PointerTarget? TryGetUIElementPointerTarget(string element, BridaNia.GuidedTour.Framework.PointerTargetType targetType = BridaNia.GuidedTour.Framework.PointerTargetType.React);
        string TryGetUIElementValue(string element);
        /// <summary>
        /// Moves the input focus to the named element.
        /// </summary>
        void FocusUIElement(string element);

        /// <summary>
        /// Raised whenever the view's state changes, so observers can refresh.
        /// </summary>
        event Action ViewStateChanged;

        bool IsDisposed { get; }
    }
}
