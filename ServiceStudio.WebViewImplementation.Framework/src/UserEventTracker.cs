/*
 * Turns Avalonia UI activity and view-framework callbacks into guided-tour user events.
 * StartTracking installs class-wide handlers for context menus, window right-clicks and popup
 * left-clicks, and the static Trigger methods report window and menu actions. All of these send
 * through one static action that InitializeTrackerFor points at the most recently created
 * UserEventViewTracker, so nothing is sent before the first tracker exists. Each
 * UserEventViewTracker listens to its view's framework plugin, resolves the view's interaction
 * area once the view has loaded, and converts UserEvent values into GuidedTourUserEvent before
 * sending them.
 */
using System;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;

using BridaNia.RuntimeCommon;
using ReactViewControl;
using BridaNia.GuidedTour.Framework;
using ServiceStudio.PluginAPI.View;
using BridaNia.GuidedTour.Framework.EventMessaging;


namespace ServiceStudio.WebViewImplementation.Framework
{
    public class UserEventTracker
    {
        /// <summary>
        /// Disposables returned by AddClassHandler. Disposing them removes the class handlers.
        /// </summary>
        private static IDisposable[] handlers;

        /// <summary>
        /// Shared by all static senders and replaced on every InitializeTrackerFor call, so events
        /// go through the latest tracker's registration.
        /// </summary>
        private static Action<GuidedTourUserEvent> sendUserEventAction;
        public static void StartTracking()
        {
            // Class handlers apply to every instance of the given type. Pointer release is handled
            // in the tunnel phase with handledEventsToo, so releases reach these handlers even
            // when a child marks them handled.
            handlers = new IDisposable[]
            {
                MenuBase.OpenedEvent.AddClassHandler<ContextMenu>((target, e) => OnContextMenuOpened(target, e),RoutingStrategies.Direct | RoutingStrategies.Bubble),
                InputElement.PointerReleasedEvent.AddClassHandler<Window>((target, e) => OnWindowPointerReleased(target, e),RoutingStrategies.Tunnel,handledEventsToo: true),
                InputElement.PointerReleasedEvent.AddClassHandler<PopupRoot>((target, e) => OnPopupPointerReleased(target, e),RoutingStrategies.Tunnel,handledEventsToo: true)
            };
        }

        public static void StopTracking()
        {
            // Requires StartTracking to have run, since handlers is only assigned there.
            Array.ForEach(handlers, handler => handler.Dispose());
        }

        public static void TriggerWindowOpened(Window window, string fallbackTelemetryLabel)
        {
            // The window event type, interaction type, label and interaction area survive the
            // conversion.
            sendUserEventAction?.Invoke(
                UserEventViewTracker.ToGuidedTourUserEvent(new UserEvent
                {
                    WindowEventType = WindowUIEventType.WindowOpened,
                    InteractionArea = UserEventProperties.GetInteractionArea(window, true),
                    Label = !window.Title.IsNullOrEmpty() ? window.Title : fallbackTelemetryLabel
                })
            );
        }

        public static void TriggerWindowClosed(Window window, string fallbackTelemetryLabel)
        {
            // Unlike TriggerWindowOpened, the event is built directly instead of through a
            // UserEvent. The label falls back to fallbackTelemetryLabel when the title is empty.
            sendUserEventAction?.Invoke(
                new GuidedTourUserEvent
                {
                    UIEventType = GuidedTourUIEventType.WindowClosed,
                    InteractionArea = UserEventProperties.GetInteractionArea(window, true),
                    Label = !window.Title.IsNullOrEmpty() ? window.Title : fallbackTelemetryLabel
                }
            );
        }

        public static void TriggerShow(string windowName, string interactionArea)
        {
            // The window name is sent as the interaction area.
            sendUserEventAction?.Invoke(
                new GuidedTourUserEvent
                {
                    UIEventType = GuidedTourUIEventType.Show,
                    InteractionArea = windowName,
                }
            );
        }

        public static void TriggerHide(string windowName, string interactionArea)
        {
            sendUserEventAction?.Invoke(
                new GuidedTourUserEvent
                {
                    UIEventType = GuidedTourUIEventType.Hide,
                    InteractionArea = windowName,
                }
            );
        }

        public static void TriggerNativeMenuItemClick(string optionLabelClicked)
        {
            // Native menu clicks carry a fixed area and target type, so only the label varies.
            sendUserEventAction?.Invoke(
                new GuidedTourUserEvent
                {
                    InteractionType = GuidedTourUserInteractionType.LeftClick,
                    InteractionArea = "Menu",
                    TargetType = "MenuItem",
                    Label = optionLabelClicked
                }
            );
        }

        private static void OnContextMenuOpened(ContextMenu target, RoutedEventArgs e)
        {
            if (target is null) return;

            // Context is the name of the window hosting the menu. The area falls back to that
            // window when neither the menu nor its ancestors set one.
            sendUserEventAction?.Invoke(
                new GuidedTourUserEvent
                {
                    UIEventType = GuidedTourUIEventType.ContextMenuOpened,
                    Label = UserEventProperties.GetLabel(target),
                    InteractionArea = UserEventProperties.GetInteractionArea(target, true),
                    TargetType = UserEventProperties.GetTargetType(target),
                    Context = UserEventProperties.GetWindowName(target)
                }
            );
        }

        private static void OnWindowPointerReleased(Window target, PointerReleasedEventArgs e)
        {
            // Only right-button releases are reported. The label comes from the window's own or
            // inherited Label value.
            if (e is { InitialPressMouseButton: Avalonia.Input.MouseButton.Right } && sendUserEventAction != null)
            {
                sendUserEventAction?.Invoke(new GuidedTourUserEvent
                {
                    InteractionType = GuidedTourUserInteractionType.RightClick,
                    Label = UserEventProperties.GetLabel(target)
                });
            }
        }

        private static void OnPopupPointerReleased(PopupRoot target, PointerReleasedEventArgs e)
        {
            // Only left-button releases whose source lies in this popup's own visual tree count,
            // which excludes sources that belong to another root.
            if (e.InitialPressMouseButton == Avalonia.Input.MouseButton.Left && e.Source is Visual visual && visual.GetVisualRoot() == target)
            {
                sendUserEventAction?.Invoke(new GuidedTourUserEvent
                {
                    InteractionArea = UserEventProperties.GetInteractionArea(target, true),
                    InteractionType = GuidedTourUserInteractionType.LeftClick,
                    TargetType = target.Name
                });
            }
        }

        public static UserEventViewTracker InitializeTrackerFor(IViewModule component, string pluginName = null)
        {
            // Creating a tracker also redirects every static sender to it.
            var tracker = new UserEventViewTracker(component, pluginName);
            sendUserEventAction = tracker.GetSendUserEventAction;

            return tracker;
        }

        /// <summary>
        /// Per-view tracker. It holds the send action registered with GuidedTourEventManager and
        /// the interaction area used when callbacks supply none, and it disposes itself when its
        /// view leaves the logical tree.
        /// </summary>
        public class UserEventViewTracker : IDisposable
        {
            private readonly string plugin;

            private readonly AbstractExtendedReactView reactView;
            private readonly Action<GuidedTourUserEvent> sendUserEventAction;
            private string windowName;
            private IDisposable interactionAreaObserver;
            private string interactionArea;

            public UserEventViewTracker(IViewModule component, string plugin)
            {
                this.plugin = plugin;
                // The component's host must be an AbstractExtendedReactView; any other host throws
                // InvalidCastException here.
                reactView = (AbstractExtendedReactView)component.Host;
                reactView.DetachedFromLogicalTree += OnReactViewDetachedFromLogicalTree;
                // Registration takes an empty GuidedTourUserEvent instance and returns the action
                // that every event from this tracker is sent through.
                sendUserEventAction = GuidedTourEventManager.RegisterEventType(new GuidedTourUserEvent());

                var viewFramework = component.WithPlugin<IViewFramework>();
                viewFramework.Loaded += OnViewFrameworkLoaded;
                viewFramework.SendUserEvent += OnSendUserEvent;
                viewFramework.SendKeyPressUserEvent += OnSendKeyPressUserEvent;
            }

            public Action<GuidedTourUserEvent> GetSendUserEventAction => sendUserEventAction;

            /// <summary>
            /// Only the detach handler and the interaction-area observer are released here.
            /// </summary>
            public void Dispose()
            {
                reactView.DetachedFromLogicalTree -= OnReactViewDetachedFromLogicalTree;
                interactionAreaObserver?.Dispose();
            }

            public static GuidedTourUserInteractionType ToGuidedTourUserInteractionType(UserInteractionType type)
            {
                // Unlisted values map to None instead of throwing.
                return type switch
                {
                    UserInteractionType.LeftClick => GuidedTourUserInteractionType.LeftClick,
                    UserInteractionType.RightClick => GuidedTourUserInteractionType.RightClick,
                    UserInteractionType.DoubleClick => GuidedTourUserInteractionType.DoubleClick,
                    UserInteractionType.KeyPress => GuidedTourUserInteractionType.KeyPress,
                    UserInteractionType.Scroll => GuidedTourUserInteractionType.Scroll,
                    UserInteractionType.DragDrop => GuidedTourUserInteractionType.DragDrop,
                    UserInteractionType.TextInput => GuidedTourUserInteractionType.TextInput,
                    _ => GuidedTourUserInteractionType.None
                };
            }

            /// <summary>
            /// The event type, interaction type, label, area, target and context are carried over;
            /// key and modifier data are dropped.
            /// </summary>
            public static GuidedTourUserEvent ToGuidedTourUserEvent(UserEvent userEvent)
            {
                return new GuidedTourUserEvent
                {
                    UIEventType = ToGuidedTourUIEventType(userEvent.WindowEventType),
                    InteractionType = ToGuidedTourUserInteractionType(userEvent.InteractionType),
                    Label = userEvent.Label,
                    InteractionArea = userEvent.InteractionArea,
                    TargetType = userEvent.TargetType,
                    Context = userEvent.Context,
                };
            }

            public static GuidedTourUIEventType ToGuidedTourUIEventType(WindowUIEventType windowUIEventType)
            {
                // Unlike the interaction mapping, an unlisted value throws
                // ArgumentOutOfRangeException. Every UserEvent converted through
                // ToGuidedTourUserEvent must therefore carry a mapped WindowEventType.
                return windowUIEventType switch
                {
                    WindowUIEventType.ContextMenuOpened => GuidedTourUIEventType.ContextMenuOpened,
                    WindowUIEventType.WindowOpened => GuidedTourUIEventType.WindowOpened,
                    WindowUIEventType.WindowClosed => GuidedTourUIEventType.WindowClosed,
                    WindowUIEventType.ShowWindow => GuidedTourUIEventType.Show,
                    WindowUIEventType.HideWindow => GuidedTourUIEventType.Hide,
                    _ => throw new ArgumentOutOfRangeException(nameof(windowUIEventType), windowUIEventType, null)
                };
            }

            private void OnReactViewDetachedFromLogicalTree(object sender, LogicalTreeAttachmentEventArgs e)
            {
                Dispose();
            }

            private void OnSendKeyPressUserEvent(string interactionArea, string targetType, string label, double keycode,
                bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
            {
                // An empty area from the view falls back to the area resolved in
                // OnViewFrameworkLoaded, which stays null until that has run.
                var userEvent = new UserEvent
                {
                    InteractionType = UserInteractionType.KeyPress,
                    InteractionArea = interactionArea.IsEmpty() ? this.interactionArea : interactionArea,
                    TargetType = targetType,
                    Label = label,
                    Keycode = keycode,
                    CtrlDown = ctrlDown,
                    AltDown = altDown,
                    ShiftDown = shiftDown,
                    MetaDown = metaDown
                };

                // The interaction type is always a key press.
                sendUserEventAction.Invoke(ToGuidedTourUserEvent(userEvent));
            }

            private void OnSendUserEvent(UserInteractionType interactionType, string interactionArea, string targetType,
                string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
            {
                // Uses the same area fallback as key presses, and the context passed in is carried
                // through.
                var userEvent = new UserEvent
                {
                    InteractionType = interactionType,
                    InteractionArea = interactionArea.IsEmpty() ? this.interactionArea : interactionArea,
                    TargetType = targetType,
                    Label = label,
                    Context = context,
                    CtrlDown = ctrlDown,
                    AltDown = altDown,
                    ShiftDown = shiftDown,
                    MetaDown = metaDown
                };

                sendUserEventAction.Invoke(ToGuidedTourUserEvent(userEvent));
            }

            private void OnInteractionAreaChanged(AvaloniaPropertyChangedEventArgs<string> e)
            {
                // The property's Changed stream fires for every control, so changes on other
                // controls are ignored.
                if (!Equals(e.Sender, reactView))
                    return;

                // The first change on the view ends observation and its value wins. The field
                // stays non-null, so UpdateInteractionArea will not subscribe again.
                interactionAreaObserver.Dispose();
                interactionArea = e.NewValue.Value;
            }

            private void OnViewFrameworkLoaded(string interactionArea)
            {
                // If the view supplies no area, the window name is used, and an observer waits for
                // a later value when the view has no own or inherited area. Otherwise the supplied
                // area is kept and written onto the view unless it already has one, so its
                // descendants inherit it.
                void UpdateInteractionArea()
                {
                    windowName = UserEventProperties.GetWindowName(reactView);
                    // windowFallback is false, so only a value set on the view or one of its
                    // ancestors counts.
                    var interactionAreaCheck = UserEventProperties.GetInteractionArea(reactView, false);

                    if (interactionArea.IsEmpty())
                    {
                        this.interactionArea = windowName;
                        if (interactionAreaCheck.IsEmpty() && interactionAreaObserver is null)
                        {
                            interactionAreaObserver = UserEventProperties.InteractionAreaProperty.Changed
                                .Subscribe(OnInteractionAreaChanged);
                        }
                    }
                    else
                    {
                        this.interactionArea = interactionArea;
                        if (interactionAreaCheck.IsEmpty())
                            UserEventProperties.SetInteractionArea(reactView, interactionArea);
                    }
                }

                // Runs on the UI thread. If the view is not yet initialized, the update waits for
                // its Initialized event.
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    if (!reactView.IsInitialized)
                    {
                        reactView.Initialized += (sender, args) => UpdateInteractionArea();
                        return;
                    }

                    UpdateInteractionArea();
                });
            }
        }
    }
}
