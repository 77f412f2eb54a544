/*
 * Builds the "Link to" context-menu entries for web widgets, link click events, multiple
 * selections and text being edited, and carries out whichever entry is chosen. GetCommands reads
 * the target and works out four things: the destination property, the owning screen flow node, the
 * kind of link widget to create if one is needed, and a filter for valid destinations. It then
 * lists (destination, kind to create, custom command) triplets and turns each one into one of four
 * nested command classes. On execution those classes reach the shared SetDestination overloads.
 * These set a fixed destination, create a new object, run a custom action or show a picker, and
 * roll back the current command when nothing gets set. LinkToNewScreenFromProperty reuses the same
 * core overload from property suggestions.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using Linq = System.Linq;

using InteractionType = ServiceStudio.Presenter.InteractionType;
using IBaseTopLevelPresenter = ServiceStudio.Presenter.IBaseTopLevelPresenter;
using IPresenter = ServiceStudio.Presenter.IPresenter;
using CommandAttribute = ServiceStudio.Commands.CommandAttribute;
using CustomEventHandler = ServiceStudio.Model.CustomEventHandler;
using AbstractWebInteractiveContentNodeKind = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.Nodes.WebScreen.Kind>;
using CustomWidget = ServiceStudio.Model.WebWidgets.CustomWidget;
using EmailScreen = ServiceStudio.Model.Nodes.EmailScreen;
using Icon = ServiceStudio.Model.Icon;
using IDestination = ServiceStudio.Model.Interfaces.IDestination;
using ILinkWidget = ServiceStudio.Model.Interfaces.ILinkWidget;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using IObjectWithDestinationProperty = ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty;
using IScreenFlowNode = ServiceStudio.Model.Interfaces.IScreenFlowNode;
using IWebContentNode = ServiceStudio.Model.Interfaces.IWebContentNode;
using Runtime = ServiceStudio.Runtime;
using TextWidget = ServiceStudio.Model.Interfaces.ITextWidget;
using Descriptors = ServiceStudio.PluginAPI.Descriptors;
using WebWidgetEvents = ServiceStudio.Model.WebWidgetEvents;
using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands.ContentEditor
{
    /// <summary>
    /// Registered provider for the link commands. It offers them only in context menus, and
    /// GetCommands returns an empty sequence for any target it does not recognise.
    /// </summary>
    public sealed class LinkToCommandProvider : AutoRegistryCommandProvider<LinkToCommandProvider, WebResponsiveRuntimeApplier>
    {
        /// <summary>
        /// Tests the ContextMenu flag bitwise, so a value that combines ContextMenu with other
        /// interaction flags still applies.
        /// </summary>
        public override bool AppliesTo(InteractionType interactionType)
        {
            return ((interactionType & InteractionType.ContextMenu) != 0);
        }

        /// <summary>
        /// The result depends on which target shape matches. Targets that already have a
        /// destination get LinkWidgetWithDestinationPropertyTo. Plain widgets get
        /// LinkWidgetWithoutDestinationPropertyTo, multiple selections get
        /// LinkWidgetsWithoutDestinationPropertyTo, and text in edit mode gets LinkTextSelectionTo.
        /// Every returned command shares the same precomputed kinds, screen and current
        /// destination.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            IScreenFlowNode screenFlowNode;
            IDraggableKind newWidgetKind;
            // Each of these casts yields null when the target is not of that type. The null checks
            // below decide which branch builds the commands.
            AbstractWebWidget directWidget = target as AbstractWebWidget;
            WebWidgetEvents.AbstractSubmitWidgetOnClickEvent onClickEvent = target as WebWidgetEvents.AbstractSubmitWidgetOnClickEvent;
            MultipleSelectionCommandTarget multipleSelection = target as MultipleSelectionCommandTarget;
            IWidgetWithEditableTextInEditModeCommandTarget widgetWithEditableTextInEditMode = target as IWidgetWithEditableTextInEditModeCommandTarget;
            // An edit-mode target is only kept when the widget being edited is a text widget.
            // Otherwise it is nulled, so it counts as no target at all in the check below.
            if (widgetWithEditableTextInEditMode != null)
            {
                if (widgetWithEditableTextInEditMode.WidgetWithEditableText is TextWidget)
                {
                    // The edited text widget takes the place of directWidget. It is passed later
                    // to CrudCommands.GetLinkToCommands as the direct widget.
                    directWidget = widgetWithEditableTextInEditMode.WidgetWithEditableText as AbstractWebWidget;
                }
                else
                    widgetWithEditableTextInEditMode = null;
            }

            // None of the four supported target shapes matched, so the provider contributes
            // nothing.
            if (directWidget == null && onClickEvent == null && multipleSelection == null && widgetWithEditableTextInEditMode == null)
                return Linq.Enumerable.Empty<ICommand>();

            IObjectWithDestinationProperty objOrParentWithDestination;
            // For text in edit mode, the destination object is the OnClick event of the link that
            // directly contains the text widget, if there is one. Any link widget that is not a
            // Link is cast to EmailLink.
            if (widgetWithEditableTextInEditMode != null)
            {
                var parentLink = widgetWithEditableTextInEditMode.WidgetWithEditableText.AsAbstractObject.GetParent() as ILinkWidget;
                if (parentLink != null)
                    objOrParentWithDestination = parentLink is Link linkWithDestination ? linkWithDestination.OnClick : ((EmailLink)parentLink).OnClick;
                else
                    objOrParentWithDestination = null;
            }
            else
                objOrParentWithDestination = target as IObjectWithDestinationProperty;

            // Each branch below must assign all three of these, together with screenFlowNode and
            // newWidgetKind, or return early.
            IDestinationPropertyDescriptor onClickProperty;
            AbstractObjectKind newDestinationKind;
            System.Func<IDestination, bool> isValidDestination;

            // The target already has a destination property, either itself or through its parent
            // link. It is already linked, so no new link widget kind is needed.
            if (objOrParentWithDestination != null)
            {
                onClickProperty = objOrParentWithDestination.DestinationProperty;
                // The screen is the owner of the nearest widget at or above the object. The cast
                // throws if that owner is not a screen flow node.
                screenFlowNode = (IScreenFlowNode)objOrParentWithDestination.AsAbstractObject.FindParentOrSelf<AbstractWidget>().Owner;
                newWidgetKind = null;
                // The new destination kind is the kind of the event object itself. Further down it
                // is used only when its default property is this same destination property.
                newDestinationKind = objOrParentWithDestination.AsAbstractObject.AbstractObjectKind;
                isValidDestination = (IDestination destination) => objOrParentWithDestination.IsValidDestination(destination);
            }
            else if (multipleSelection != null)
            {
                // Only contiguous widgets can be wrapped in one link, so an empty result means the
                // selection cannot be linked.
                System.Collections.Generic.IEnumerable<AbstractWidget> widgets = multipleSelection.Objects.TryGetContiguousWidgets();
                if (widgets.IsEmpty())
                    return Linq.Enumerable.Empty<ICommand>();

                // The first widget's owner stands for the whole selection. Selections not owned by
                // a screen flow node get no commands.
                screenFlowNode = widgets.First().Owner as IScreenFlowNode;
                if (screenFlowNode == null)
                    return Linq.Enumerable.Empty<ICommand>();

                // Email screens wrap the selection in an email link. Every selected widget must be
                // allowed inside that kind, or no commands are offered.
                if (screenFlowNode is EmailScreen)
                {
                    if (!widgets.All(widget => IsAllowedInLinks(widget, WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.EmailLink.Kind>.Instance)))
                        return Linq.Enumerable.Empty<ICommand>();

                    newWidgetKind = WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.EmailLink.Kind>.Instance;
                    newDestinationKind = WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.EmailLinkOnClick.Kind>.Instance;
                    isValidDestination = (IDestination destination) => WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.IsValidDestination(destination, screenFlowNode);
                    onClickProperty = WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor;
                }
                else if (screenFlowNode is IWebContentNode)
                {
                    // Other web content nodes use the regular Link kind, and every widget must be
                    // allowed inside it.
                    if (!widgets.All(widget => IsAllowedInLinks(widget, WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance)))
                        return Linq.Enumerable.Empty<ICommand>();

                    newWidgetKind = WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance;
                    newDestinationKind = WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.LinkOnClick.Kind>.Instance;
                    isValidDestination = (IDestination destination) => WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.IsValidDestination(destination, screenFlowNode);
                    onClickProperty = WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor;
                }
                else
                    return Linq.Enumerable.Empty<ICommand>();
            }
            else if (directWidget != null)
            {
                // A single widget with no destination of its own. The cast throws if its owner is
                // not a screen flow node.
                screenFlowNode = (IScreenFlowNode)directWidget.Owner;
                // Email screens get an EmailLink and every other screen gets a Link, mirroring the
                // multiple-selection branch.
                newWidgetKind = (screenFlowNode is EmailScreen) ? (IDraggableKind)WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.EmailLink.Kind>.Instance : WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance;
                // Two checks are needed because enclosing puts the new link where the widget
                // stood. The widget must be allowed inside the link, and the link must be allowed
                // in the widget's current parent.
                if (!IsAllowedInLinks(directWidget, newWidgetKind.AsAbstractObjectKind) || !newWidgetKind.AsAbstractObjectKind.IsAllowedIn(directWidget.GetParent()))
                    return Linq.Enumerable.Empty<ICommand>();

                // The two cases share the destination property and validity filter. They differ
                // only in the event kind that could be created as a new destination.
                if (screenFlowNode is EmailScreen)
                {
                    onClickProperty = WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor;
                    newDestinationKind = WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.EmailLinkOnClick.Kind>.Instance;
                    isValidDestination = (IDestination destination) => WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.IsValidDestination(destination, screenFlowNode);
                }
                else
                {
                    onClickProperty = WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor;
                    newDestinationKind = WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.LinkOnClick.Kind>.Instance;
                    isValidDestination = (IDestination destination) => WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.IsValidDestination(destination, screenFlowNode);
                }
            }
            else
                return Linq.Enumerable.Empty<ICommand>();

            AbstractObjectKind newDestinationKindForProperty;
            // A "New ..." entry is offered only when the destination kind's default property is
            // the click destination property. The kind to create is then asked from that kind for
            // an empty property. In the selection and direct-widget branches
            // objOrParentWithDestination is null, so null is passed as the owning object.
            if (newDestinationKind != null && newDestinationKind.DefaultPropertyForKind == onClickProperty.AsPropertyDescriptor)
            {
                newDestinationKindForProperty = newDestinationKind.GetKindToCreateForEmptyProperty(objOrParentWithDestination?.AsAbstractObject, onClickProperty.AsPropertyDescriptor);
            }
            else
                newDestinationKindForProperty = null;

            // When the target has no destination of its own, a plain widget may still sit inside a
            // link. That link's OnClick event is then used to read the current destination and to
            // pass to the custom commands.
            var parentWithDestination = objOrParentWithDestination;
            if (parentWithDestination == null)
            {
                var widget = target as AbstractWidget;
                var linkWidget = widget?.GetParent() as ILinkWidget;
                if (linkWidget != null)
                    parentWithDestination = linkWidget is Link link ? link.OnClick : ((EmailLink)linkWidget).OnClick;
            }
            // The current destination of the link, or null when there is no link or no destination
            // set. It is handed to CrudCommands so custom commands can take it into account.
            var dest = parentWithDestination?.DestinationProperty.AsPropertyDescriptor.GetValue(parentWithDestination) as IDestination;

            // Custom link commands become triplets with no fixed destination and no kind to
            // create. The command classes therefore fall through to the custom-command handling.
            var destinationsCommands = CrudCommands.GetLinkToCommands(targetPresenter, directWidget, parentWithDestination as AbstractBuiltinWebWidgetEvent, dest)
                .Select(customCommand => BridaNia.RuntimeCommon.Triplet.Create(default(IDestination), default(AbstractObjectKind), customCommand));

            // A typed null, so that Triplet.Create infers the same triplet type as the
            // custom-command sequence and the sequences can be concatenated.
            BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> nullCustomCommand = null;
            // One entry for each destination the property can point to from this screen, keeping
            // only those accepted by isValidDestination.
            var destinationChooserCommands = onClickProperty.GetPossibleDestinations(screenFlowNode, isValidDestination).Select(destination => BridaNia.RuntimeCommon.Triplet.Create(destination, (AbstractObjectKind)null, nullCustomCommand));
            var allCommands = destinationsCommands.Concat(destinationChooserCommands);

            // Adds the "(New X)" entry when a kind to create was worked out above.
            if (newDestinationKindForProperty != null)
                allCommands = allCommands.Concat(new[] { BridaNia.RuntimeCommon.Triplet.Create(default(IDestination), (AbstractObjectKind)newDestinationKindForProperty, nullCustomCommand) });

            // Always adds an entry for creating a new web interactive content node. It is skipped
            // only when the kind computed above is that same kind, so the entry never appears
            // twice.
            if (newDestinationKindForProperty != AbstractWebInteractiveContentNodeKind.Instance)
                allCommands = allCommands.Concat(new[] { BridaNia.RuntimeCommon.Triplet.Create(default(IDestination), (AbstractObjectKind)AbstractWebInteractiveContentNodeKind.Instance, nullCustomCommand) });

            // The all-null triplet becomes the "(Another Destination...)" entry, which opens a
            // picker when executed. It is the only entry that reports the
            // link-to-another-destination shortcut key.
            allCommands = allCommands.Concat(new[] { BridaNia.RuntimeCommon.Triplet.Create(default(IDestination), default(AbstractObjectKind), nullCustomCommand) }); //Another destination option

            // Every entry uses the same command class. A text selection always wraps. Otherwise, a
            // non-null newWidgetKind means the target must be enclosed in a new link.
            // A multiple selection is enclosed by LinkWidgetsWithoutDestinationPropertyTo.
            return allCommands.Select(triplet =>
                {
                    // Select is lazy, so the command objects are built only when the caller
                    // enumerates them. The lambda reads the captured locals at that time.
                    if (widgetWithEditableTextInEditMode == null)
                        return newWidgetKind != null ? (multipleSelection != null ? (ICommand)new LinkWidgetsWithoutDestinationPropertyTo(triplet.First, triplet.Second, triplet.Third, newWidgetKind) : new LinkWidgetWithoutDestinationPropertyTo(triplet.First, triplet.Second, triplet.Third, newWidgetKind))
                        : new LinkWidgetWithDestinationPropertyTo(triplet.First, triplet.Second, triplet.Third);
                    else
                        return new LinkTextSelectionTo(triplet.First, triplet.Second, triplet.Third, newWidgetKind);
                });
        }

        /// <summary>
        /// A widget may go inside a link only if its kind is allowed in the link kind. A custom
        /// widget with a legacy descriptor must also allow links.
        /// </summary>
        private static bool IsAllowedInLinks(AbstractWidget widget, AbstractObjectKind linkKind)
        {
            if (!widget.AbstractObjectKind.IsAllowedInKind(linkKind))
                return false;

            // Legacy custom widget descriptors can opt out through IsAllowedInLinks. Other custom
            // widgets are judged by the kind check alone.
            if (widget is CustomWidget customWidget && customWidget.CustomWidgetDescriptor is Descriptors.ILegacyCustomWidgetDescriptor legacyDescriptor && !legacyDescriptor.IsAllowedInLinks)
                return false;

            return true;
        }

        /// <summary>
        /// Command for an object that already has a destination property, such as a link's click
        /// event. It sets that property directly and wraps nothing.
        /// </summary>
        [CommandAttribute(InteractionType.ContextMenu)]
        public sealed class LinkWidgetWithDestinationPropertyTo : ParameterizedCommand<IObjectWithDestinationProperty, WebResponsiveRuntimeApplier>
        {
            /// <summary>
            /// GetCommands sets at most one of these three per instance. When all three are null,
            /// the instance is the "another destination" entry that opens a picker.
            /// </summary>
            private readonly IDestination destination;
            private readonly AbstractObjectKind screenActionKind;
            private readonly BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand;

            public LinkWidgetWithDestinationPropertyTo(IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand)
            {
                this.destination = destination;
                this.screenActionKind = screenActionKind;
                this.customCommand = customCommand;
            }

            /// <summary>
            /// The label is chosen in this order: a kind to create gives "(New X)", a custom
            /// command gives its own title, a fixed destination gives its reference name, and
            /// otherwise "(Another Destination...)" is shown. Underscores in the name are doubled,
            /// so "My_Screen" is shown as "My__Screen". A destination that is the widget's own
            /// owner shows "(Current Screen)".
            /// </summary>
            protected override string GetDisplayName(IObjectWithDestinationProperty target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return target.AsAbstractObject.FindParentOrSelf<AbstractWidget>().Owner != destination ? destination.AsAbstractObject.GetDisplayNameUsedInReference(target.AsAbstractObject).Replace("_", "__") : "(Current Screen)";
                        }
                        else
                            return "(Another Destination...)";
                    }
                    else
                        return customCommand.First;
                }
                else
                    return "(New " + screenActionKind.DisplayName + ")";
            }

            /// <summary>
            /// Icons follow the same order as the label. Custom commands get their own icon with a
            /// star overlay, and the "another destination" entry borrows the parent icon.
            /// </summary>
            protected override Icon GetIcon(IObjectWithDestinationProperty target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return destination.AsAbstractObject.Icon;
                        }
                        else
                            return GetParentIcon(target, targetPresenter);
                    }
                    else
                        return customCommand.Second.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                }
                else
                    return screenActionKind.Icon;
            }

            /// <summary>
            /// Goes with GetParentDisplayName. Built-in entries get the target's icon and the "Link
            /// to" title, while custom commands get an empty icon and an empty title.
            /// </summary>
            protected override Icon GetParentIcon(IObjectWithDestinationProperty target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                    return target.AsAbstractObject.Icon;
                else
                    return Icon.Empty;
            }

            /// <summary>
            /// After a successful set, the target may no longer be loaded, as can happen after a
            /// custom action has run. Its replacement is then fetched, and the asserts require that
            /// a custom command was used and that the replacement is loaded. The destination
            /// property of whichever object is current ends up selected.
            /// </summary>
            protected override CommandResult InnerExecute(IObjectWithDestinationProperty target, IPresenter targetPresenter)
            {
                if (SetDestination(target, destination, screenActionKind, customCommand, targetPresenter))
                {
                    if (!target.AsAbstractObject.IsLoaded)
                    {
                        customCommand.MustBeSet();
                        target = (IObjectWithDestinationProperty)target.AsAbstractObject.TryGetReplacement().AndCheckNotNull();
                        target.AsAbstractObject.IsLoaded.MustBeTrue();
                    }

                    return CommandResult.Select(target.AsAbstractObject, target.DestinationProperty.AsPropertyDescriptor);
                }

                return null;
            }

            /// <summary>
            /// Only the "another destination" entry, with all three fields null, reports the
            /// link-to-another-destination shortcut. Every other entry reports none.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                if (destination != null || screenActionKind != null || customCommand != null)
                    return BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.None;
                else
                    return mappings.LinkToAnotherDestinationShortcutKey;
            }

            protected override string GetParentDisplayName(IObjectWithDestinationProperty target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                    return "Link to";

                return string.Empty;
            }
        }

        /// <summary>
        /// Command for a single widget that has no destination property. It links the widget's
        /// enclosing link if it has one, and otherwise wraps the widget in a new link of the given
        /// kind.
        /// </summary>
        [CommandAttribute(InteractionType.ContextMenu)]
        public sealed class LinkWidgetWithoutDestinationPropertyTo : ParameterizedCommand<AbstractWidget, WebResponsiveRuntimeApplier>
        {
            private readonly IDestination destination;
            private readonly AbstractObjectKind screenActionKind;
            private readonly BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand;
            /// <summary>
            /// The link kind used to wrap the widget: EmailLink on email screens, Link elsewhere.
            /// </summary>
            private readonly IDraggableKind linkWidgetKind;

            public LinkWidgetWithoutDestinationPropertyTo(IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand, IDraggableKind linkWidgetKind)
            {
                this.destination = destination;
                this.screenActionKind = screenActionKind;
                this.customCommand = customCommand;
                this.linkWidgetKind = linkWidgetKind;
            }

            protected override string GetDisplayName(AbstractWidget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return target.Owner != destination ? destination.AsAbstractObject.GetDisplayNameUsedInReference(target).Replace("_", "__") : "(Current Screen)";
                        }
                        else
                            return "(Another Destination...)";
                    }
                    else
                        return customCommand.First;
                }
                else
                    return "(New " + screenActionKind.DisplayName + ")";
            }

            protected override Icon GetIcon(AbstractWidget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return destination.AsAbstractObject.Icon;
                        }
                        else
                            return GetParentIcon(target, targetPresenter);
                    }
                    else
                        return customCommand.Second.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                }
                else
                    return screenActionKind.Icon;
            }

            /// <summary>
            /// An enclosing link is reused, so wrapping happens only when the widget is not already
            /// inside one. SetDestination then finds the link's destination-bearing child.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractWidget target, IPresenter targetPresenter)
            {
                var linkWidget = target.TryGetEnclosingLink() ?? target.EncloseIn(this.linkWidgetKind);

                return SetDestination(linkWidget, destination, screenActionKind, customCommand, targetPresenter);
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                if (destination != null || screenActionKind != null || customCommand != null)
                    return BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.None;
                else
                    return mappings.LinkToAnotherDestinationShortcutKey;
            }

            /// <summary>
            /// When a link kind is known its icon is shown. Otherwise the icon of the widget's
            /// current enclosing link is used.
            /// </summary>
            protected override Icon GetParentIcon(AbstractWidget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                {
                    if (this.linkWidgetKind != null)
                        return this.linkWidgetKind.AsAbstractObjectKind.Icon;
                    else
                        return target.TryGetEnclosingLink().Icon;
                }
                else
                    return Icon.Empty;
            }

            protected override string GetParentDisplayName(AbstractWidget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                    return "Link to";

                return string.Empty;
            }
        }

        /// <summary>
        /// Command for a multiple selection. The selected contiguous widgets are wrapped together
        /// in one link, or the link around the first of them is reused.
        /// </summary>
        [CommandAttribute(InteractionType.ContextMenu)]
        public sealed class LinkWidgetsWithoutDestinationPropertyTo : ParameterizedCommand<MultipleSelectionCommandTarget, WebResponsiveRuntimeApplier>
        {
            private readonly IDestination destination;
            private readonly AbstractObjectKind screenActionKind;
            private readonly BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand;
            private readonly IDraggableKind linkWidgetKind;

            public LinkWidgetsWithoutDestinationPropertyTo(IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand, IDraggableKind linkWidgetKind)
            {
                this.destination = destination;
                this.screenActionKind = screenActionKind;
                this.customCommand = customCommand;
                this.linkWidgetKind = linkWidgetKind;
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            // The first selected object stands for the whole selection. Its owner
                            // decides the "(Current Screen)" case, and it is the context for the
                            // reference name.
                            return ((AbstractWidget)target.Objects.First()).Owner != destination ? destination.AsAbstractObject.GetDisplayNameUsedInReference(target.Objects.First()).Replace("_", "__") : "(Current Screen)";
                        }
                        else
                            return "(Another Destination...)";
                    }
                    else
                        return customCommand.First;
                }
                else
                    return "(New " + screenActionKind.DisplayName + ")";
            }

            protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return destination.AsAbstractObject.Icon;
                        }
                        else
                            return GetParentIcon(target, targetPresenter);
                    }
                    else
                        return customCommand.Second.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                }
                else
                    return screenActionKind.Icon;
            }

            /// <summary>
            /// The contiguous widgets are computed again here from the current selection. If the
            /// first one already sits in a link, that link is reused. Otherwise all of them are
            /// enclosed together in one new link.
            /// </summary>
            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var widgets = target.Objects.TryGetContiguousWidgets();
                var enclosingLink = widgets.First().TryGetEnclosingLink();
                var linkWidget = enclosingLink ?? widgets.EncloseIn(this.linkWidgetKind);

                return SetDestination(linkWidget, destination, screenActionKind, customCommand, targetPresenter);
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                if (destination != null || screenActionKind != null || customCommand != null)
                    return BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.None;
                else
                    return mappings.LinkToAnotherDestinationShortcutKey;
            }

            /// <summary>
            /// With no link kind, the icon falls back to the link enclosing the first contiguous
            /// selected widget.
            /// </summary>
            protected override Icon GetParentIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                {
                    if (this.linkWidgetKind != null)
                        return this.linkWidgetKind.AsAbstractObjectKind.Icon;

                    var selectedWidgets = target.Objects.TryGetContiguousWidgets();
                    var enclosingLink = selectedWidgets.First().TryGetEnclosingLink();
                    return enclosingLink.Icon;
                }
                else
                    return Icon.Empty;
            }

            protected override string GetParentDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                    return "Link to";

                return string.Empty;
            }
        }

        /// <summary>
        /// Command for text being edited inside a text widget. The selected text is split out and
        /// wrapped in a link, unless the widget is already inside one.
        /// </summary>
        [CommandAttribute(InteractionType.ContextMenu)]
        public sealed class LinkTextSelectionTo : ParameterizedCommand<IWidgetWithEditableTextInEditModeCommandTarget, WebResponsiveRuntimeApplier>
        {
            private readonly IDestination destination;
            private readonly AbstractObjectKind screenActionKind;
            private readonly BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand;
            private readonly IDraggableKind linkWidgetKind;

            public LinkTextSelectionTo(IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand, IDraggableKind linkWidgetKind)
            {
                this.destination = destination;
                this.screenActionKind = screenActionKind;
                this.customCommand = customCommand;
                this.linkWidgetKind = linkWidgetKind;
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return target.WidgetWithEditableText.Owner != destination ? destination.AsAbstractObject.GetDisplayNameUsedInReference(target.WidgetWithEditableText.AsAbstractObject).Replace("_", "__") : "(Current Screen)";                            
                        }
                        else
                            return "(Another Destination...)";
                    }
                    else
                        return customCommand.First;
                }
                else
                    return "(New " + screenActionKind.DisplayName + ")";
            }

            protected override Icon GetIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (screenActionKind == null)
                {
                    if (customCommand == null)
                    {
                        if (destination != null)
                        {
                            return destination.AsAbstractObject.Icon;
                        }
                        else
                            return GetParentIcon(target, targetPresenter);
                    }
                    else
                        return customCommand.Second.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                }
                else
                    return screenActionKind.Icon;
            }

            /// <summary>
            /// An existing enclosing link is reused as is, without splitting. Otherwise a non-empty
            /// selection is split first, so that only the selected part ends up in the new link.
            /// With an empty selection the whole text widget is enclosed.
            /// </summary>
            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                AbstractWidget linkWidget = target.WidgetWithEditableText.AsAbstractWidget.TryGetEnclosingLink();
                if (linkWidget == null)
                {
                    if (!target.SelectedText.IsEmpty())
                        target.Split();

                    linkWidget = target.WidgetWithEditableText.AsAbstractWidget.EncloseIn(this.linkWidgetKind);
                }

                return SetDestination(linkWidget, destination, screenActionKind, customCommand, targetPresenter);
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
            {
                if (destination != null || screenActionKind != null || customCommand != null)
                    return BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.None;
                else
                    return mappings.LinkToAnotherDestinationShortcutKey;
            }

            protected override Icon GetParentIcon(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                {
                    if (this.linkWidgetKind != null)
                        return this.linkWidgetKind.AsAbstractObjectKind.Icon;
                    else
                        return target.WidgetWithEditableText.AsAbstractWidget.TryGetEnclosingLink().Icon;
                }
                else
                    return Icon.Empty;
            }

            protected override string GetParentDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (customCommand == null)
                    return "Link to";

                return string.Empty;
            }
        }

        /// <summary>
        /// The link widget either carries the destination property itself or has exactly one direct
        /// child that does. Single throws when there are zero such children or more than one. A
        /// successful set continues to SelectOrOpenDestination, and a failed one yields null.
        /// </summary>
        private static CommandResult SetDestination(AbstractWidget linkWidget, IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand, IPresenter targetPresenter)
        {
            var objectWithDestinationProperty = (linkWidget as IObjectWithDestinationProperty) ?? linkWidget.GetDirectChildrenOfType<IObjectWithDestinationProperty>().Single();
            if (SetDestination(objectWithDestinationProperty, destination, screenActionKind, customCommand, targetPresenter))
            {
                return SelectOrOpenDestination(linkWidget, destination, objectWithDestinationProperty);
            }
            return null;
        }

        /// <summary>
        /// With no fixed destination, a property that now holds a web screen means a new screen was
        /// created or picked, so that screen is opened. In every other case the link widget is
        /// selected.
        /// </summary>
        private static CommandResult SelectOrOpenDestination(AbstractWidget linkWidget, IDestination destination, IObjectWithDestinationProperty objectWithDestinationProperty)
        {
            if (destination == null)
            {
                if (objectWithDestinationProperty.DestinationProperty.AsPropertyDescriptor.GetValue(objectWithDestinationProperty) is WebScreen newDestinationScreen)
                {
                    return CommandResult.Open(newDestinationScreen);
                }
            }
            return CommandResult.Select(linkWidget);
        }

        /// <summary>
        /// The first case that applies wins. A fixed destination is assigned directly. A kind to
        /// create produces a new object. A custom command runs its action. With none of these, a
        /// picker is shown. Only a failed creation or a cancelled picker rolls back the current
        /// command and returns false.
        /// </summary>
        private static bool SetDestination(IObjectWithDestinationProperty objectWithDestinationProperty, IDestination destination, AbstractObjectKind screenActionKind, BridaNia.RuntimeCommon.Triplet<string, Icon, System.Action<IObjectWithDestinationProperty, System.Action<IDestination>>> customCommand, IPresenter targetPresenter)
        {
            var obj = objectWithDestinationProperty.AsAbstractObject;
            var prop = objectWithDestinationProperty.DestinationProperty.AsPropertyDescriptor;
            if (destination != null)
            {
                // A fixed destination is written at once, and the command description names it,
                // for example "Link to HomeScreen".
                prop.SetValue(obj, destination);
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to " + destination.AsAbstractObject.DisplayName);
                return true;
            }
            if (screenActionKind != null)
            {
                // A null new object leaves this branch without a return, and the else-if chain is
                // skipped. Control then reaches the rollback below.
                var newObj = obj.CreateNewObjectToSetInProperty(prop, screenActionKind, targetPresenter);
                if (newObj != null)
                {
                    prop.SetValue(obj, newObj);
                    Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to New " + screenActionKind.DisplayName);
                    return true;
                }
            }
            else if (customCommand != null)
            {
                // The custom action runs as a slow operation and receives a callback. The callback
                // writes the chosen destination into the property and also into the captured
                // destination parameter. A custom command is always reported as successful.
                Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => customCommand.Third(objectWithDestinationProperty, dest => prop.SetValue(obj, destination = dest)));
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, customCommand.First);
                return true;
            }
            else if (Runtime.Instance.ShowPickerFor(targetPresenter.Aggregator, obj, prop, false))
            {
                var stringRepresentation = prop.GetStringRepresentation(obj, prop.GetValue(obj), false);
                Command.ChangeCurrentCommandDescription(targetPresenter.Aggregator, "Link to " + stringRepresentation);
                return true;
            }

            // Reached when creating a new object returned null or the picker reported false. The
            // changes of the current command are rolled back.
            Command.RollbackCurrentCommand(targetPresenter.Aggregator);
            return false;
        }

        /// <summary>
        /// Property suggestion offering to link a destination property to a newly created web
        /// interactive content node, bound to the F5 shortcut in the flow editor. It goes through
        /// the same SetDestination path as the context-menu entries.
        /// </summary>
        [CommandAttribute(InteractionType.PropertySuggestions,
            ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.F5,
            ShortcutDescription = "Link to another destination",
            ShortcutGroup = ShortcutGroup.FlowEditor,
            ShortcutPosition = 5)]
        public sealed class LinkToNewScreenFromProperty : PropertyCommand<LinkToNewScreenFromProperty, IObjectWithDestinationProperty, WebResponsiveRuntimeApplier>
        {
            /// <summary>
            /// Applies only when the base check passes and several further conditions hold. The
            /// object's parent must be a web widget. The kind created for an empty property must
            /// differ from the new kind. The property type must accept IDestination. The object
            /// must not be a custom event handler or a built-in event marked IsAjax.
            /// </summary>
            protected override bool InnerAppliesTo(IObjectWithDestinationProperty obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
            {
                if (base.InnerAppliesTo(obj, prop))
                {
                    // Objects whose parent is not a web widget are excluded.
                    if (!(obj.AsAbstractObject.GetParent() is AbstractWebWidget))
                        return false;
                    AbstractObjectKind newDestinationKind = GetKindForObject(obj);
                    var newObj = obj.AsAbstractObject;
                    // When the property would already create this kind for an empty value, the
                    // suggestion is not offered.
                    if (newObj.AbstractObjectKind.GetKindToCreateForEmptyProperty(newObj, prop) == newDestinationKind)
                        return false;

                    // The property must be able to hold an IDestination, because the newly created
                    // node is assigned to it.
                    if (!typeof(IDestination).IsAssignableFrom(prop.PropertyCSharpType))
                        return false;

                    if (obj is CustomEventHandler)
                        return false;

                    // Built-in web widget events marked IsAjax are excluded from this suggestion.
                    if (obj is AbstractBuiltinWebWidgetEvent builtinEvent && builtinEvent.IsAjax)
                        return false;

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns the web interactive content node kind whatever the object. The label, icon
            /// and execution all depend on this kind.
            /// </summary>
            private AbstractObjectKind GetKindForObject(IObjectWithDestinationProperty obj)
            {
                return AbstractWebInteractiveContentNodeKind.Instance;
            }

            /// <summary>
            /// The label is "New " followed by the display name of that kind.
            /// </summary>
            protected override string GetDisplayName(IObjectWithDestinationProperty obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
            {
                var newDestinationKind = GetKindForObject(obj);
                return "New " + newDestinationKind.DisplayName;
            }

            protected override Icon GetIcon(IObjectWithDestinationProperty obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
            {
                var newDestinationKind = GetKindForObject(obj);
                return newDestinationKind.Icon;
            }

            /// <summary>
            /// Passing a null destination and a null custom command steers SetDestination into its
            /// create-new branch. If creation returns null, the command is rolled back and null is
            /// returned. Otherwise the destination property is selected.
            /// </summary>
            protected override CommandResult InnerExecute(IObjectWithDestinationProperty obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter)
            {
                var newDestinationKind = GetKindForObject(obj);
                if (LinkToCommandProvider.SetDestination(obj, null, newDestinationKind, null, targetPresenter))
                    return CommandResult.Select(obj.AsAbstractObject, obj.DestinationProperty.AsPropertyDescriptor);
                return null;
            }
        }
    }
}
