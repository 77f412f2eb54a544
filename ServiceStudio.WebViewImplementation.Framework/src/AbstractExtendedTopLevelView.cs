/*
 * Defines the abstract base for top-level views as an Avalonia UserControl that implements
 * ITopLevelView. Subclasses supply the window-like behaviour: caption, icon, activation, keyboard,
 * context-menu, drag-and-drop, text-selection and tooltip events, execution of actions in context,
 * and lookup of UI elements by name. Only the shown and hidden subscriptions and the visual-root
 * queries are implemented here. They map onto Avalonia's visual-tree attachment events and
 * GetVisualRoot.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ContextualDispatcher;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.WebViewImplementation.Framework
{    
    internal abstract class AbstractExtendedTopLevelView : UserControl, ITopLevelView
    {
        public abstract bool IsGrayedOut { get; set; }
        public abstract IContextualDispatcher ContextualDispatcher { get; }
        public abstract void Dispose();

        public abstract Icon Icon { set; }
        public abstract string Caption { get; set; }
        public abstract void Activate();
        public abstract event Action Activated;
        public abstract event Func<ShortcutKey, bool> KeyPressed;
        public abstract event Func<ShortcutKey, bool> ShouldBeHandledByNativeMenu;
        public abstract event Func<IEnumerable<InteractionItem>> ContextMenuOpening;
        public abstract event Action ContextMenuOpened;
        public abstract event Action ContextMenuClosed;
        public abstract event Action TextSelectionStarted;
        public abstract event Action TextSelectionEnded;
        public abstract event DragStartRequestedEventHandler DragStartRequested;
        public abstract event DragDropRequestedEventHandler DragDropRequested;
        public abstract event Func<PresenterContext> PresenterContextRequested;
        public abstract PresenterContext GetPresenterContext();
        public abstract bool IsDisposed { get; }
        public abstract event Func<string> ToolTipRequested;
        public abstract event Action<string[]> CommandLineRequested;
        public abstract event Action ViewStateChanged;

        public abstract void RaiseCommandLineRequested(string[] args);

        public abstract void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle);

        /// <summary>
        /// Task-returning overload that lets callers await the action. It has no
        /// executeSynchronously flag.
        /// </summary>
        public abstract Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle);

        public abstract PointerTarget TryGetUIElementPointerTarget(string element, PointerTargetType targetType = PointerTargetType.React);

        public abstract string TryGetUIElementValue(string element);

        public abstract void FocusUIElement(string element);

        /// <summary>
        /// Shown means attached to the visual tree. The lambda is held in a local so the returned
        /// disposable removes the same delegate instance, and disposing it unsubscribes. The
        /// event's sender and args are discarded.
        /// </summary>
        public virtual IDisposable AddShownEventHandler(Action action)
        {
            EventHandler<VisualTreeAttachmentEventArgs> handler = (_, _) => action();
            AttachedToVisualTree += handler;
            return Disposable.Create(() => AttachedToVisualTree -= handler);
        }

        /// <summary>
        /// Mirror of AddShownEventHandler: hidden means detached from the visual tree, and
        /// disposing the result removes the same handler.
        /// </summary>
        public virtual IDisposable AddHiddenEventHandler(Action action)
        {
            EventHandler<VisualTreeAttachmentEventArgs> handler = (_, _) => action();
            DetachedFromVisualTree += handler;
            return Disposable.Create(() => DetachedFromVisualTree -= handler);
        }

        /// <summary>
        /// Returns null while the control is not attached to a tree that has a root.
        /// </summary>
        public virtual IRenderRoot GetVisualRoot()
        {
            return Avalonia.VisualTree.VisualExtensions.GetVisualRoot(this);
        }

        /// <summary>
        /// Same lookup as GetVisualRoot reduced to a bool, so it is true only while the control is
        /// attached under a root.
        /// </summary>
        public virtual bool HasVisualRoot()
        {
            return Avalonia.VisualTree.VisualExtensions.GetVisualRoot(this) is not null;
        }
    }
}
