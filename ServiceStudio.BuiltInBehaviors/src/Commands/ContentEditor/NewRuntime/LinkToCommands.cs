/*
 * Builds the UI editor's "Link to" context-menu entries and the "New screen" suggestion for
 * destination properties. The provider checks whether the target is a top-level widget, a text
 * selection being edited, or a widget event handler that accepts destinations, collects the
 * candidate destinations, and emits one command per candidate. Widget and text commands first wrap
 * the target in a new link widget; event commands work on the handler itself. Every command then
 * goes through the shared SetDestination, which assigns an existing destination, creates a new
 * object of a given kind, or opens a picker. It rolls back the current command when nothing
 * results, and a newly created web screen is opened afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgetEvents;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using BridaNia.RuntimeCommon;
using EventHandler = ServiceStudio.Model.NRWebWidgetEvents.EventHandler;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime {
    public static class LinkToCommands {
        /// <summary>
        /// Resolved once for the whole class and shared by every command for the containment
        /// checks, the parent menu icon and the link's content placeholder.
        /// </summary>
        private static readonly ILinkWidgetDescriptor LinkDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<ILinkWidgetDescriptor>();

        /// <summary>
        /// Supplies the commands shown in the UI editor's context menu.
        /// </summary>
        public sealed class LinkToCommandProvider : AutoRegistryCommandProvider<LinkToCommandProvider, NewRuntimeApplier> {
            public override bool AppliesTo(InteractionType interactionType) {
                // A flag test, so any interaction value that includes the UIEditorContextMenu bit
                // matches, even with other bits set.
                return (interactionType & InteractionType.UIEditorContextMenu) == InteractionType.UIEditorContextMenu;
            }

            /// <summary>
            /// Produces nothing unless the target passes the link checks; otherwise yields one
            /// command per candidate destination, built lazily from a single chain of Concat calls.
            /// </summary>
            protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter) {
                AbstractTopLevelWidget widget = target as AbstractTopLevelWidget;
                IWidgetWithEditableTextInEditModeCommandTarget widgetWithEditableTextInEditMode = target as IWidgetWithEditableTextInEditModeCommandTarget;
                EventHandler widgetEventThatAcceptsDestinations = target as EventHandler;

                // Handlers that do not accept destinations are treated as no event target, so they
                // yield nothing unless another cast matched.
                if (widgetEventThatAcceptsDestinations != null && !widgetEventThatAcceptsDestinations.AcceptsDestinationAsHandlers) {
                    widgetEventThatAcceptsDestinations = null;
                }

                // None of the three target shapes applies, so there is nothing to link.
                if (widget == null && widgetWithEditableTextInEditMode == null && widgetEventThatAcceptsDestinations == null) {
                    return Enumerable.Empty<ICommand>();
                }


                Func<IDestination, bool> destinationPredicate;
                IDestinationPropertyDescriptor destinationPropertyDescriptor;
                IScreenFlowNode screenFlowNode;

                // A widget can be linked only if a link may contain it, a custom widget's
                // descriptor may sit inside a link, and its parent may hold a link; any failed
                // check yields no commands.
                if (widget != null) {
                    if (!LinkDescriptor.AllowsChild(widget, null)) {
                        return Enumerable.Empty<ICommand>();
                    }

                    ICustomWidget customWidget = widget as ICustomWidget;
                    ICustomWidgetDescriptor widgetDescriptor = customWidget?.CustomWidgetDescriptor;
                    if (widgetDescriptor != null) {
                        if (!LinkDescriptor.AllowsChild(customWidget, null) || !widgetDescriptor.IsAllowedIn(LinkDescriptor)) {
                            return Enumerable.Empty<ICommand>();
                        }
                    }

                    // A widget without a parent cannot be wrapped, so it is rejected before
                    // GetParent is used.
                    if (widget.Parent == null || !LinkDescriptor.IsAllowedIn(widget.GetParent(), false)) {
                        return Enumerable.Empty<ICommand>();
                    }
                }

                // A text selection counts only when the edited widget is an ITextWidget; otherwise
                // the selection target is dropped and the other shapes decide.
                if (widgetWithEditableTextInEditMode != null) {
                    if (!(widgetWithEditableTextInEditMode.WidgetWithEditableText is ITextWidget)) {
                        widgetWithEditableTextInEditMode = null;
                    }
                    else {
                        // Replaces any widget found earlier with the edited text widget, so the
                        // destination lookup below uses that widget's owner. If it is not a
                        // top-level widget, widget becomes null and only an event target can still
                        // produce commands.
                        widget = widgetWithEditableTextInEditMode.WidgetWithEditableText as AbstractTopLevelWidget;
                        if (widget != null && (!LinkDescriptor.AllowsChild(widget, null) || !LinkDescriptor.IsAllowedIn(widget.GetParent(), false))) {
                            return Enumerable.Empty<ICommand>();
                        }
                    }
                }

                // The event handler takes precedence as the destination source. It supplies its
                // own property and validity test, and its screen is the owner of its nearest
                // widget ancestor, or of itself.
                if (widgetEventThatAcceptsDestinations != null) {
                    destinationPropertyDescriptor = widgetEventThatAcceptsDestinations.DestinationProperty;
                    screenFlowNode = (IScreenFlowNode) widgetEventThatAcceptsDestinations.FindParentOrSelf<AbstractWidget>().Owner;
                    destinationPredicate = destination => widgetEventThatAcceptsDestinations.IsValidDestination(destination);
                }
                else if (widget != null) {
                    screenFlowNode = (IScreenFlowNode) widget.Owner;
                    // The lambda captures screenFlowNode, which has just been assigned from the
                    // widget's owner.
                    destinationPredicate = destination => AbstractClientSideEvent.IsValidDestination(destination, screenFlowNode);
                    destinationPropertyDescriptor = AbstractClientSideEvent.DestinationPropertyDescriptor;
                }
                else {
                    return Enumerable.Empty<ICommand>();
                }

                // Each pair reads as follows: First set with a null Second links to that existing
                // destination; a null First with a kind creates a new object of that kind; both
                // null opens the picker.
                IEnumerable<Pair<IDestination, AbstractObjectKind>> possibleDestinations = Enumerable.Empty<Pair<IDestination, AbstractObjectKind>>();
                // Existing valid destinations come first, in the order the property descriptor
                // returns them.
                possibleDestinations = possibleDestinations.Concat(destinationPropertyDescriptor.GetPossibleDestinations(screenFlowNode, destinationPredicate).Select(destination => Pair.Create(destination, (AbstractObjectKind) null)));
                // Email screens get no "New client screen action" entry.
                if (!(screenFlowNode is IEmailScreen)) {
                    possibleDestinations = possibleDestinations.Concat(new Pair<IDestination, AbstractObjectKind>[]{Pair.Create<IDestination, AbstractObjectKind>(null, ClientScreenActionFlow.Kind.Instance)});
                }

                // A null OwnerESpace makes the comparison false, so the "New web screen" entry is
                // offered unless the module is known to be a library.
                if (target.OwnerESpace?.IsLibraryEspace != true) {
                    possibleDestinations = possibleDestinations.Concat(new Pair<IDestination, AbstractObjectKind>[]{Pair.Create<IDestination, AbstractObjectKind>(null, WebScreen.Kind.Instance)});
                }

                // The last entry, with both values null, is "(Another Destination...)", which
                // opens the picker.
                possibleDestinations = possibleDestinations.Concat(new Pair<IDestination, AbstractObjectKind>[]{Pair.Create<IDestination, AbstractObjectKind>(null, null)});

                // Command type follows the target shape. A text selection wins; with no event
                // target the widget command is used; otherwise the event command. For example, an
                // event handler with an active text selection still gets LinkTextSelectionTo.
                return possibleDestinations.Select(pair => {
                    if (widgetWithEditableTextInEditMode != null) {
                        return new LinkTextSelectionTo(pair.First, pair.Second);
                    }

                    if (widgetEventThatAcceptsDestinations == null) {
                        return (ICommand) new LinkWidgetTo(pair.First, pair.Second);
                    }

                    return new LinkWidgetEventWithDestinationTo(pair.First, pair.Second);
                });
            }

            /// <summary>
            /// Wraps the selected top-level widget in a new link and points that link at the chosen
            /// destination.
            /// </summary>
            [Command(InteractionType.UIEditorContextMenu)]
            public sealed class LinkWidgetTo : ParameterizedCommand<AbstractTopLevelWidget> {
                /// <summary>
                /// Only three combinations are built: destination alone, screenActionKind alone, or
                /// both null for the picker.
                /// </summary>
                private readonly IDestination destination;
                private readonly AbstractObjectKind screenActionKind;

                public LinkWidgetTo(IDestination destination, AbstractObjectKind screenActionKind) {
                    this.destination = destination;
                    this.screenActionKind = screenActionKind;
                }

                /// <summary>
                /// Picks the label in order: a kind gives "(New &lt;kind&gt;)"; the widget's own
                /// screen gives "(Current Screen)"; any other destination gives its reference name
                /// with each underscore doubled, so "Home_Page" is shown from the string
                /// "Home__Page"; otherwise "(Another Destination...)".
                /// </summary>
                protected override string GetDisplayName(AbstractTopLevelWidget target, IPresenter targetPresenter) {
                    if (screenActionKind != null) {
                        return "(New " + screenActionKind.DisplayName + ")";
                    }


                    if (destination != null) {
                        if (target.Owner != destination) {
                            return destination.AsAbstractObject.GetDisplayNameUsedInReference(target).Replace("_", "__");
                        }

                        return "(Current Screen)";
                    }

                    return "(Another Destination...)";
                }

                protected override Icon GetIcon(AbstractTopLevelWidget target, IPresenter targetPresenter) {
                    // Uses the new kind's icon first, then the destination's icon, then the link
                    // icon of the parent menu.
                    return screenActionKind?.GetIconForObject(target) ?? destination?.AsAbstractObject.Icon ?? GetParentIcon(target, targetPresenter);
                }

                /// <summary>
                /// Leaves the model untouched and returns null when any descendant, at any depth,
                /// is an interactive custom widget. Otherwise it wraps the widget, removes the
                /// link's default content, and sets the destination.
                /// </summary>
                protected override CommandResult InnerExecute(AbstractTopLevelWidget target, IPresenter targetPresenter) {
                    if (ContainsInteractiveWidget(target)) {
                        return null;
                    }

                    ICustomWidget enclosedInLink = target.EncloseIn<ILinkWidgetDescriptor>();
                    DeleteDefaultLinkText(enclosedInLink);

                    return SetDestination((AbstractTopLevelWidget) enclosedInLink, destination, screenActionKind, targetPresenter);
                }

                /// <summary>
                /// Depth-first search over child widgets; the first interactive custom widget found
                /// ends it with true.
                /// </summary>
                private static bool ContainsInteractiveWidget(AbstractWidget widget) {
                    foreach (AbstractWidget childWidget in widget.GetChildWidgets()) {
                        CustomWidget customChild = childWidget as CustomWidget;
                        if (customChild?.CustomWidgetDescriptor is IInteractiveWidgetDescriptor) {
                            return true;
                        }

                        if (ContainsInteractiveWidget(childWidget)) {
                            return true;
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Only the picker entry, with no destination and no kind, carries the shortcut, so
                /// one key maps to one menu item.
                /// </summary>
                public override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
                    if (destination != null || screenActionKind != null) {
                        return ShortcutKey.None;
                    }
                    return mappings.LinkToAnotherDestinationShortcutKey;
                }

                /// <summary>
                /// Parent icon and the "Link to" label below group all these entries under one
                /// submenu.
                /// </summary>
                protected override Icon GetParentIcon(AbstractTopLevelWidget target, IPresenter targetPresenter) {
                    return LinkDescriptor.GetIcon().ToIcon();
                }

                protected override string GetParentDisplayName(AbstractTopLevelWidget target, IPresenter targetPresenter) {
                    return "Link to";
                }
            }

            [Command(InteractionType.UIEditorContextMenu)]
            public sealed class LinkWidgetEventWithDestinationTo : ParameterizedCommand<EventHandler, NewRuntimeApplier> {
                private readonly IDestination destination;
                private readonly AbstractObjectKind screenActionKind;

                public LinkWidgetEventWithDestinationTo(IDestination destination, AbstractObjectKind screenActionKind) {
                    this.destination = destination;
                    this.screenActionKind = screenActionKind;
                }

                protected override string GetDisplayName(EventHandler target, IPresenter targetPresenter) {
                    if (screenActionKind != null) {
                        return "(New " + screenActionKind.DisplayName + ")";
                    }


                    if (destination != null) {
                        // The current screen is the owner of the handler's nearest widget
                        // ancestor, not of the handler itself.
                        if (target.FindParentOrSelf<AbstractWidget>().Owner != destination) {
                            return destination.AsAbstractObject.GetDisplayNameUsedInReference(target).Replace("_", "__");
                        }

                        return "(Current Screen)";
                    }

                    return "(Another Destination...)";
                }

                /// <summary>
                /// Same precedence as LinkWidgetTo, but the fallback is the icon of the enclosing
                /// custom widget.
                /// </summary>
                protected override Icon GetIcon(EventHandler target, IPresenter targetPresenter) {
                    if (screenActionKind != null) {
                        return screenActionKind.GetIconForObject(target);
                    }
                    return destination?.AsAbstractObject.Icon ?? GetParentIcon(target, targetPresenter);
                }

                protected override Icon GetParentIcon(EventHandler target, IPresenter targetPresenter) {
                    // Falls back to the handler's own icon when its parent is not a custom widget.
                    CustomWidget customWidget = target.GetParent() as CustomWidget;
                    if (customWidget == null) {
                        return target.Icon;
                    }
                    return customWidget.Icon;
                }

                /// <summary>
                /// Returns null when SetDestination fails, and by then SetDestination has rolled
                /// back the current command.
                /// </summary>
                protected override CommandResult InnerExecute(EventHandler target, IPresenter targetPresenter) {
                    if (SetDestination(target, destination, screenActionKind, targetPresenter)) {

                        // Setting the property may leave this handler instance unloaded, so its
                        // loaded replacement is fetched and checked before Destination is read.
                        if (!target.IsLoaded) {
                            target = (EventHandler) DebugExtensions.AndCheckNotNull(target.TryGetReplacement());
                            DebugExtensions.MustBeTrue(target.IsLoaded);
                        }

                        // A null destination with a WebScreen result means a new screen was just
                        // created, so it is opened instead of selecting the property.
                        if (destination == null && target.Destination is WebScreen) {
                            return OpenNewDestination(target.Destination, targetPresenter);
                        }

                        return CommandResult.Select(target, target.DestinationProperty.AsPropertyDescriptor);
                    }

                    return null;
                }

                public override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
                    if (destination != null || screenActionKind != null) {
                        return ShortcutKey.None;
                    }
                    return mappings.LinkToAnotherDestinationShortcutKey;
                }

                protected override string GetParentDisplayName(EventHandler target, IPresenter targetPresenter) {
                    return "Link to";
                }
            }

            [Command(InteractionType.UIEditorContextMenu)]
            public sealed class LinkTextSelectionTo : ParameterizedCommand<IWidgetWithEditableTextInEditModeCommandTarget> {
                private readonly IDestination destination;
                private readonly AbstractObjectKind screenActionKind;

                public LinkTextSelectionTo(IDestination destination, AbstractObjectKind screenActionKind) {
                    this.destination = destination;
                    this.screenActionKind = screenActionKind;
                }

                protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
                    if (screenActionKind != null) {
                        return "(New " + screenActionKind.DisplayName + ")";
                    }


                    if (destination != null) {
                        // Compares against the owner of the edited text widget, and names the
                        // reference relative to that widget.
                        if (target.WidgetWithEditableText.Owner != destination) {
                            return destination.AsAbstractObject.GetDisplayNameUsedInReference(target.WidgetWithEditableText.AsAbstractObject).Replace("_", "__");
                        }

                        return "(Current Screen)";
                    }

                    return "(Another Destination...)";
                }

                protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
                    return screenActionKind?.GetIconForObject(target.WidgetWithEditableText.AsAbstractObject) ?? destination?.AsAbstractObject.Icon ?? GetParentIcon(target, targetPresenter);
                }

                /// <summary>
                /// Does nothing and returns null when the text is already inside a link. A
                /// non-empty selection is split off first so only that part is wrapped; an empty
                /// selection wraps the whole widget.
                /// </summary>
                protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
                    if (target.WidgetWithEditableText.AsAbstractWidget.TryGetEnclosingLink() == null) {
                        if (!target.SelectedText.IsEmpty()) {
                            target.Split();
                        }

                        ICustomWidget enclosedInLink = target.WidgetWithEditableText.AsAbstractWidget.EncloseIn<ILinkWidgetDescriptor>();
                        DeleteDefaultLinkText(enclosedInLink);
                        return SetDestination((AbstractTopLevelWidget) enclosedInLink, destination, screenActionKind, targetPresenter);
                    }

                    return null;
                }


                public override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
                    if (destination != null || screenActionKind != null) {
                        return ShortcutKey.None;
                    }
                    return mappings.LinkToAnotherDestinationShortcutKey;
                }

                protected override Icon GetParentIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
                    return LinkDescriptor.GetIcon().ToIcon();
                }

                protected override string GetParentDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter) {
                    return "Link to";
                }
            }

            /// <summary>
            /// Expects the new link to have exactly one direct child with a destination property;
            /// Single throws on zero or on several.
            /// </summary>
            private static CommandResult SetDestination(AbstractTopLevelWidget linkWidget, IDestination destination, AbstractObjectKind screenActionKind, IPresenter targetPresenter) {
                IObjectWithDestinationProperty obj = linkWidget.GetDirectChildrenOfType<IObjectWithDestinationProperty>().Single();
                if (SetDestination(obj, destination, screenActionKind, targetPresenter)) {
                    object value = obj.DestinationProperty.AsPropertyDescriptor.GetValue(obj);
                    // A null destination with a WebScreen value means a screen was created here,
                    // so it is opened; every other success selects the link widget.
                    if (destination == null && value is WebScreen screen) {
                        return OpenNewDestination(screen, targetPresenter);
                    }
                    return CommandResult.Select(linkWidget);
                }

                return null;
            }

            /// <summary>
            /// Core of every command: assigns, creates or picks the destination and sets the undo
            /// description to match. Returns true on success; otherwise it rolls back the current
            /// command and returns false.
            /// </summary>
            private static bool SetDestination(IObjectWithDestinationProperty objectWithDestinationProperty, IDestination destination, AbstractObjectKind screenActionKind, IPresenter targetPresenter) {
                AbstractObject obj = objectWithDestinationProperty.AsAbstractObject;
                PropertyDescriptor prop = objectWithDestinationProperty.DestinationProperty.AsPropertyDescriptor;
                if (destination != null) {
                    prop.SetValue(obj, destination);
                    Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to " + destination.AsAbstractObject.DisplayName);
                    return true;
                }
                
                // A null from CreateNewObjectToSetInProperty skips to the rollback below.
                if (screenActionKind != null) {
                    AbstractObject newObj = obj.CreateNewObjectToSetInProperty(prop, screenActionKind, targetPresenter);
                    if (newObj != null) {
                        prop.SetValue(obj, newObj);
                        // Some created objects adjust themselves once they are set in the
                        // property, so this runs after SetValue.
                        if (newObj is IObjectWithCustomCreateForProperty withCreate) {
                            withCreate.CustomizeAfterCreateAndSetProperty(obj, prop);
                        }

                        Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to New " + screenActionKind.DisplayName);
                        return true;
                    }
                }
                else if (Runtime.Instance.ShowPickerFor(targetPresenter.Aggregator, obj, prop, false)) {
                    // The description uses the picked value's text form, read back from the
                    // property after the picker sets it.
                    string displayName = prop.GetStringRepresentation(obj, prop.GetValue(obj), false);
                    Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to " + displayName);
                    return true;
                }


                Command.RollbackCurrentCommand(targetPresenter.Aggregator);
                return false;
            }

            /// <summary>
            /// Deletes the first widget in the link's content placeholder and does nothing when
            /// that placeholder is empty.
            /// </summary>
            private static void DeleteDefaultLinkText(ICustomWidget linkWidget) {
                ServiceStudio.PluginAPI.Descriptors.Placeholder contentPlaceholder = ((ILinkWidgetDescriptor) linkWidget.CustomWidgetDescriptor).Content;
                linkWidget.GetPlaceholder(contentPlaceholder).Widgets.FirstOrDefault()?.Delete();
            }

            /// <summary>
            /// Opens the new destination and passes the same result to each child presenter through
            /// OnAfterNewObjectChild.
            /// </summary>
            private static CommandResult OpenNewDestination(IDestination newDestination, IPresenter targetPresenter) {
                CommandResult result = CommandResult.Open(newDestination.AsAbstractObject);
                targetPresenter.Aggregator.ChildPresenters.Apply(p => p.OnAfterNewObjectChild(result));
                return result;
            }


            /// <summary>
            /// Offers "New &lt;screen&gt;" among the suggestions for a destination property.
            /// </summary>
            [Command(InteractionType.PropertySuggestions)]
            public sealed class LinkToNewScreenFromProperty : PropertyCommand<LinkToNewScreenFromProperty, IObjectWithDestinationProperty, NewRuntimeApplier> {
                /// <summary>
                /// Applies only when the base check passes, the object sits under a widget, and the
                /// module is not known to be a library. It is also refused when the kind created
                /// for an empty property is already the web screen kind, when the property type
                /// cannot hold an IDestination, and for custom event handlers and extended events.
                /// </summary>
                protected override bool InnerAppliesTo(IObjectWithDestinationProperty obj, PropertyDescriptor prop) {
                    if (!base.InnerAppliesTo(obj, prop) || !(obj.AsAbstractObject.GetParent() is AbstractWidget) || obj.OwnerESpace?.IsLibraryEspace == true) {
                        return false;
                    }

                    AbstractObjectKind kind = GetKindForObject(obj);
                    AbstractObject objToCheck = obj.AsAbstractObject;
                    if (objToCheck.AbstractObjectKind.GetKindToCreateForEmptyProperty(objToCheck, prop) == kind) {
                        return false;
                    }

                    if (!typeof (IDestination).IsAssignableFrom(prop.PropertyCSharpType)) {
                        return false;
                    }

                    if (obj is CustomEventHandler || obj is ExtendedEvent) {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Returns the web screen kind whatever the object is.
                /// </summary>
                private static AbstractObjectKind GetKindForObject(IObjectWithDestinationProperty obj) {
                    return WebScreen.Kind.Instance;
                }

                protected override string GetDisplayName(IObjectWithDestinationProperty obj, PropertyDescriptor prop) {
                    return "New " + GetKindForObject(obj).DisplayName;
                }

                protected override Icon GetIcon(IObjectWithDestinationProperty obj, PropertyDescriptor prop) {
                    return GetKindForObject(obj).Icon;
                }

                /// <summary>
                /// Passes a null destination with the web screen kind, so SetDestination creates a
                /// new screen; the value then read back from the property is opened.
                /// </summary>
                protected override CommandResult InnerExecute(IObjectWithDestinationProperty obj, PropertyDescriptor prop, IPresenter targetPresenter) {
                    if (!SetDestination(obj, null, GetKindForObject(obj), targetPresenter)) {
                        return null;
                    }

                    return OpenNewDestination((IDestination) obj.DestinationProperty.AsPropertyDescriptor.GetValue(obj), targetPresenter);
                }
            }
        }
    }
}
