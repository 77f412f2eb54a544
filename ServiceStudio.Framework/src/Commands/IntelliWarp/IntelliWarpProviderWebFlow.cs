/*
 * Scaffolds screens when an entity is dropped on a web flow. CanHandleDrop checks that the entity
 * has an identifier, is not static and has no untyped attribute, and returns drop feedback.
 * HandleDrop repeats the first two checks and runs a plugin command that creates screens from
 * templates. It then renames each new screen, may make the list screen the default, and rewires
 * the screen's table, list and form widgets to the entity. The form step wires a save button to a
 * save client action and drops a create-or-update action into it; that action comes from a smart
 * assistant, the plugin workspace or a wrapper action built here. Failures reach the user through
 * HandleDropError, and every step logs through the shared static IntelliWarpTrace switch.
 */
namespace ServiceStudio.Commands.IntelliWarp
{
    using ServiceStudio.Common;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Framework;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.NewRuntime.ReferenceWebFlow;
    using static ServiceStudio.Model.NRFlows;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.NRWebWidgetEvents;
    using static ServiceStudio.Model.NRWebWidgets;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Presenter;
    using ServiceStudio.UIProviders;
    using System;
    using System.Linq;
    using CreateOrUpdateEntity = ServiceStudio.Model.EntityActions.CreateOrUpdateEntity;
    using EventHandler = ServiceStudio.Model.NRWebWidgetEvents.EventHandler;
    using RuntimeCommon = BridaNia.RuntimeCommon;
    using UserAction = ServiceStudio.Model.Flows.UserAction;
    using DropFeedback = ServiceStudio.DragDrop.DropFeedback;
    using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;
    using If = ServiceStudio.Model.Nodes.If;
    using BridaNia.RuntimeCommon;

    internal partial class IntelliWarpProviderWebFlow : IntelliWarpProvider<WebFlow>
    {
        /// <summary>
        /// Shared by all instances and set up once in the static constructor.
        /// DropEntityToDataSource sends the dragged entity through it into each table, form or list
        /// widget descriptor.
        /// </summary>
        static readonly UIDropDispatcher UIDropDispatcher;
        /// <summary>
        /// Trace switch named "IntelliWarp". Every check and scaffold step below writes verbose,
        /// info or error lines to it.
        /// </summary>
        static readonly OSTraceSwitch IntelliWarpTrace;

        // PluginProvider.GetCommand looks commands up by the full name of their type.
        const string CreateScaffoldScreenFromTemplateCommand = "ServiceStudio.Plugin.ScreenTemplates.Commands.CreateScaffoldScreenFromTemplate";
        // The smart assistant finds the wrapper under "EntityActions." + this entity action's name.
        const string CreateOrUpdateEntityActionName = "CreateOrUpdateEntity";
        // Horizontal and vertical step between the nodes laid out here, the same step as ClientScreenActionFlow's.
        // chosen: the tree holds no value for this
        private readonly int xSpacing = 1500;
        private readonly int ySpacing = 1500;

        /// <summary>
        /// Runs once, before the class is first used. The dispatcher must exist before the two
        /// element types are registered on it, so these lines keep their order.
        /// </summary>
        static IntelliWarpProviderWebFlow()
        {
            UIDropDispatcher = new UIDropDispatcher();

            // The description passed here is empty; only the "IntelliWarp" name identifies the
            // switch.
            IntelliWarpTrace = new OSTraceSwitch("IntelliWarp", string.Empty);

            UIDropDispatcher.RegisterDropHandlerForType<IScreenDataElement>();
            UIDropDispatcher.RegisterDropHandlerForType<IStructureType>();
        }

        public partial class ErrorModelMessage
        {
            /// <summary>
            /// Cast to the runtime MessageId when Message is read, so the two enums must agree on
            /// the numeric value of every id used here.
            /// </summary>
            public ModelMessageId ModelMessageId { get; set; }
            public string LogMessage { get; set; }
            /// <summary>
            /// A single string with two uses: the format argument for the message text and, in
            /// HandleDropError, the argument for the trace line. When it is null, Message uses the
            /// GetMessage overload that takes no arguments.
            /// </summary>
            public string ExtraArgs { get; set; }
            /// <summary>
            /// Url and UrlText are passed unchanged to ShowPlatformServerMessage. Only the path for
            /// an unexpected scaffold exception sets them.
            /// </summary>
            public System.Uri Url { get; set; }
            public string UrlText { get; set; }

            /// <summary>
            /// Rebuilt on every read. For example, with ExtraArgs = "Mobile" it calls
            /// GetMessage(id, "Mobile"), and with ExtraArgs = null it calls GetMessage(id).
            /// </summary>
            public RuntimeCommon.MessageDefinition Message { get { return ExtraArgs != null ? RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId, ExtraArgs) : RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId); } }
        }

        /// <summary>
        /// A null result refuses the drop. Only Entity and ReferenceEntity can be accepted. A
        /// missing identifier or a static entity sets IntelliWarpErrorMessage for the caller, but
        /// an untyped attribute refuses the drop silently. On success, the feedback is a LinkUpdate
        /// with the star-overlaid flow icon and the entity's name.
        /// </summary>
        public override DropResult CanHandleDrop(WebFlow target, DropParameters dropParameters)
        {
            if (dropParameters.ObjectBeingDragged is Entity || dropParameters.ObjectBeingDragged is ReferenceEntity)
            {
                var draggedObj = (dropParameters.ObjectBeingDragged as AbstractEntity);

                if (draggedObj.GetIdentifier() == null)
                {
                    IntelliWarpTrace.WriteLineError("Scaffold for entities without identifiers is not supported");
                    // Only the Detail text of the platform message is kept, so the caller can show
                    // why the drop was refused.
                    dropParameters.IntelliWarpErrorMessage = RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId.UnableToScaffoldEntityWithoutId).Detail;
                    return null;
                }

                if (draggedObj.IsStaticEntity)
                {
                    IntelliWarpTrace.WriteLineError("Scaffold for static entities is not supported");
                    dropParameters.IntelliWarpErrorMessage = RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId.UnableToScaffoldStaticEntities).Detail;
                    return null;
                }

                // Any attribute whose Type is null blocks the scaffold. An entity with no
                // attributes passes, because Any over an empty sequence is false.
                if (draggedObj.EntityAttributes.Any((f) => { return f.Type == null; }))
                {
                    return null;
                }

                IntelliWarpTrace.WriteLineVerbose("Entity '{0}' can be dropped to flow '{1}'", draggedObj.Name, target.Name);
                return new DropResult(
                    new DropFeedback(DropType.LinkUpdate, getIcon(target.OwnerESpace), draggedObj.Name)
                );
            }
            // Reached for every dragged object that is not an entity. The object is written into
            // the trace through its string form.
            IntelliWarpTrace.WriteLineVerbose("Object '{0}' can not be dropped to flow '{1}'", dropParameters.ObjectBeingDragged, target.Name);

            return null;
        }

        /// <summary>
        /// Always shows the message in the owning eSpace's aggregator; only the trace line depends
        /// on LogMessage. ExtraArgs fills the log format, so a LogMessage of "...UI {0} Templates"
        /// with ExtraArgs "Reactive" logs "...UI Reactive Templates". A null or empty LogMessage
        /// skips the trace line only.
        /// </summary>
        private void HandleDropError(WebFlow target, ErrorModelMessage modelMessage)
        {
            var aggregator = Runtime.Instance.GetAggregator(target.OwnerESpace);
            Runtime.Instance.ShowPlatformServerMessage(aggregator, modelMessage.Message, target.OwnerESpace, modelMessage.Url, modelMessage.UrlText);

            if (!string.IsNullOrEmpty(modelMessage.LogMessage))
            {
                IntelliWarpTrace.WriteLineError(modelMessage.LogMessage, modelMessage.ExtraArgs);
            }
        }

        /// <summary>
        /// Repeats the identifier and static-entity checks from CanHandleDrop, but not the
        /// untyped-attribute check. Every path returns null except one: the scaffold command ran
        /// and produced at least one new object. Then the result lists all those objects.
        /// </summary>
        public override DropResult HandleDrop(WebFlow target, DropParameters dropParameters)
        {
            if (dropParameters.ObjectBeingDragged is Entity || dropParameters.ObjectBeingDragged is ReferenceEntity)
            {
                var draggedObj = (dropParameters.ObjectBeingDragged as AbstractEntity);

                if (draggedObj.GetIdentifier() == null)
                {
                    IntelliWarpTrace.WriteLineError("Scaffold for entities without identifiers is not supported");
                    dropParameters.IntelliWarpErrorMessage = RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId.UnableToScaffoldEntityWithoutId).Detail;
                    return null;
                }

                if (draggedObj.IsStaticEntity)
                {
                    IntelliWarpTrace.WriteLineError("Scaffold for static entities is not supported");
                    dropParameters.IntelliWarpErrorMessage = RuntimeCommon.MessageDefinition.GetMessage((RuntimeCommon.MessageId)ModelMessageId.UnableToScaffoldStaticEntities).Detail;
                    return null;
                }

                // The lookup uses the full type name held in the constant. A null result is
                // reported further down as an error about getting the command.
                var command = PluginProvider.GetCommand(CreateScaffoldScreenFromTemplateCommand);
                // Used only as a label: "Mobile" for mobile eSpaces, "Reactive" otherwise. It
                // fills ExtraArgs in the no-templates message and appears in the exception
                // description.
                var smartCommand = target.OwnerESpace.IsMobileEspace ? "Mobile" : "Reactive";

                if (command != null)
                {
                    IntelliWarpTrace.WriteLineVerbose("Scaffold command found");
                    IntelliWarpTrace.WriteLineInfo("Starting scaffold for entity '{0}' and flow '{1}'", draggedObj.Name, target.Name);

                    // The command gets the plugin workspace that belongs to the aggregator of the
                    // flow's eSpace.
                    var presenter = Runtime.Instance.GetAggregator(target.OwnerESpace);
                    var pluginWorkspace = Runtime.Instance.GetPluginWorkspace(presenter);

                    var commandResult = new CustomCommandResult();
                    try
                    {
                        commandResult = command.Execute(target, new CustomCommandArgs(pluginWorkspace));
                    }
                    catch (LoadingTemplatesException)
                    {
                        // Templates that are still loading get their own message. The drop ends
                        // quietly with null, and the exception is not passed on.
                        HandleDropError(target, new ErrorModelMessage { ModelMessageId = ModelMessageId.UnableToScaffoldEntityWhileScreenTemplatesAreLoading, LogMessage = "Cannot create screens while templates are loading" });
                        return null;
                    }
                    catch (Exception ex)
                    {
                        // For any other failure, the action shows the error with a help link and
                        // then rethrows ex inside ExecuteWithSilentErrorHandling. That call also
                        // gets a description naming the entity and the template family. The drop
                        // then returns null.
                        ExecutionExtensions.ExecuteWithSilentErrorHandling(
                        Safe.Action(() =>
                        {
                            HandleDropError(target, new ErrorModelMessage { ModelMessageId = ModelMessageId.ErrorScaffoldOperation, LogMessage = "There was an error while executing the CreateScaffoldScreenFromTemplate command", Url = new System.Uri(Documentation.GetHelpUrl(ModelMessageId.ErrorCreatingScaffoldScreen)), UrlText = "If the problem persists contact our support." });
                            throw ex;
                        }),
                        $"Failed while Scaffolding {draggedObj.Name} to create List and Details Screens from BridaNia UI {smartCommand} Templates");
                        return null;
                    }

                    // If the command created nothing, control falls through to the "no compatible
                    // screen templates" error after this block.
                    if (commandResult.NewObjects.Count > 0)
                    {
                        IntelliWarpTrace.WriteLineVerbose("We found {0} screen templates", commandResult.NewObjects.Count);
                        // Every new object is visited. Objects that are not WebScreens are only
                        // logged, yet they still appear in the returned DropResult.
                        commandResult.NewObjects.ForEach((mo) =>
                        {
                            if (mo is WebScreen screen)
                            {
                                // A screen counts as a list when its template name contains
                                // "List", matched case-sensitively. The list screen takes the
                                // entity's plural pretty name alone, while any other screen takes
                                // the singular pretty name plus its template name, e.g. "Detail"
                                // becomes GetPrettyName() + "Detail".
                                var screenIsList = screen.Name.Contains("List");

                                var newName = screenIsList ?
                                    draggedObj.GetPrettyNamePlural() :
                                    draggedObj.GetPrettyName() + screen.Name;
                                screen.SetName(newName);

                                var defaultScreen = screen.OwnerESpace.DefaultScreen;
                                if (screenIsList)
                                {
                                    // The default screen is replaced only when none is set or when
                                    // the current default is one of the screens this scaffold just
                                    // made, so a default the user chose earlier is kept. The cast
                                    // is needed because NewObjects holds IModelObject.
                                    if (defaultScreen == null || commandResult.NewObjects.Contains((ServiceStudio.PluginAPI.Model.IModelObject)defaultScreen))
                                    {
                                        IntelliWarpTrace.WriteLineVerbose("Setting '{0}' ({1}) screen as default screen", screen.Name, screen.Key);
                                        screen.OwnerESpace.DefaultScreen = screen;
                                    }
                                }

                                // Only CustomWidgets with a table, list or form descriptor pass
                                // the filter. For each one, the data source is replaced (the
                                // result is only logged), its children are cleared and the entity
                                // is dropped in, then the three tweaks run. Each tweak acts only
                                // on its own widget kind and logs for the others.
                                foreach (var widget in screen.AllWidgets.OfType<IWidgetWithReplaceableDataDescriptor>().Where(AllowedReplaceableWidgets))
                                {
                                    IntelliWarpTrace.WriteLineVerbose("Applying scaffold steps to widget '{0}' inside the screen '{1}' ({2})", widget.GetType(), screen.Name, screen.Key);
                                    var applyReplace = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryReplaceOnDataSource(widget, screen, widget.DataSource, draggedObj, false, false);
                                    IntelliWarpTrace.WriteLineVerbose("Replace data source for widget {0} {1}", widget, applyReplace ? "applied" : "not applied");
                                    DropEntityToDataSource(screen, widget, dropParameters);
                                    TweakFormWidget(screen, widget, draggedObj, dropParameters.DropTargetPresenter);
                                    TweakTableWidget(screen, widget, draggedObj, dropParameters.DropTargetPresenter);
                                    TweakListWidget(screen, widget, draggedObj, dropParameters.DropTargetPresenter);
                                }

                                // Runs after all of this screen's widgets have been rewired, so
                                // the animation shows the finished screen.
                                dropParameters.DropTargetPresenter.Aggregator.StartStarsAnimation(screen);
                            }
                            else
                            {
                                IntelliWarpTrace.WriteLineError("Screen {0} is not a new runtime WebScreen", mo);
                            }
                        });

                        IntelliWarpTrace.WriteLineInfo("Scaffold finished for entity '{0}' and flow '{1}'", draggedObj.Name, target.Name);
                        // The feedback matches CanHandleDrop's feedback. The kinds and abstract
                        // objects come from every new object, screens or not.
                        return new DropResult(
                            new DropFeedback(DropType.LinkUpdate, getIcon(target.OwnerESpace), draggedObj.Name),
                            commandResult.NewObjects.Select(nObj => nObj.AsAbstractObject().AbstractObjectKind),
                            commandResult.NewObjects.Select(nObj => nObj.AsAbstractObject()));
                    }

                    // Reached only when the command ran without an exception but created no
                    // objects. ExtraArgs fills the {0} in the log line and the message arguments.
                    HandleDropError(target, new ErrorModelMessage { ModelMessageId = ModelMessageId.UnableToScaffoldEntityWithoutScreenTemplates, LogMessage = "Cannot create screens without compatible screen templates from BridaNia UI {0} Templates", ExtraArgs = smartCommand });
                }
                else
                {
                    HandleDropError(target, new ErrorModelMessage { ModelMessageId = ModelMessageId.ErrorScaffoldOperation, LogMessage = "There was an error getting the CreateScaffoldScreenFromTemplate command" });
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the icon by the eSpace's type through SegmentationUtil: the unqualified Kind for
        /// mobile eSpaces, the ReferenceWebFlow Kind for others. Both get the same stars overlay.
        /// This test differs from the IsMobileEspace test HandleDrop uses for its label.
        /// </summary>
        private Icon getIcon(IEspace espace)
        {
            if (BridaNia.Model.Plugins.SegmentationUtil.IsMobile(espace.ESpaceType))
            {
                return AbstractObjectKind<Kind>.Instance.Icon.WithOverlay(@"ServiceStudio.Framework/Images/StarsOverlay.ico");
            }
            else
            {
                return AbstractObjectKind<ServiceStudio.Model.ReferenceWebFlow.Kind>.Instance.Icon.WithOverlay(@"ServiceStudio.Framework/Images/StarsOverlay.ico");
            }
        }

        /// <summary>
        /// Filter for the widget loop in HandleDrop. It accepts the same three descriptor kinds
        /// that DropEntityToDataSource checks.
        /// </summary>
        private bool AllowedReplaceableWidgets(IWidgetWithReplaceableDataDescriptor replaceableWidget)
        {
            return replaceableWidget is CustomWidget customWidget && (customWidget.CustomWidgetDescriptor is ITableRecordsWidgetDescriptor || customWidget.CustomWidgetDescriptor is IListWidgetDescriptor || customWidget.CustomWidgetDescriptor is IFormWidgetDescriptor);
        }

        /// <summary>
        /// Deletes every child widget in every child placeholder, then dispatches a new
        /// DropParameters to the widget's descriptor. That DropParameters carries the same dragged
        /// object and presenter, allows all drop types and keeps the original drop target. The drop
        /// lands in the widget's best drop target, inside its content placeholder.
        /// </summary>
        private void DropEntityToDataSource(global::ServiceStudio.Model.NRNodes.WebScreen screen, IWidgetWithReplaceableDataDescriptor widget, DropParameters dropParameters)
        {
            if (widget is CustomWidget customWidgetTable)
            {
                if (customWidgetTable.CustomWidgetDescriptor is ITableRecordsWidgetDescriptor
                    || customWidgetTable.CustomWidgetDescriptor is IFormWidgetDescriptor
                    || customWidgetTable.CustomWidgetDescriptor is IListWidgetDescriptor)
                {
                    IntelliWarpTrace.WriteLineVerbose("Clearing child widgets from the widget");
                    foreach (var placeholder in customWidgetTable.ChildPlaceholders)
                    {
                        // ToList takes a copy first, so the deletions do not change the sequence
                        // being enumerated.
                        placeholder.ChildWidgets.ToList().ForEach(w => w.Delete());
                    }

                    IntelliWarpTrace.WriteLineVerbose("Dropping entity to the widget");
                    UIDropDispatcher.Handle((IUIDropHandler)customWidgetTable.CustomWidgetDescriptor, new DropParameters(dropParameters.ObjectBeingDragged, dropParameters.DropTargetPresenter, AllowedDropTypes.All, false, dropParameters.OriginalDropTarget), screen, customWidgetTable, customWidgetTable.GetBestDropTarget(), DropRelativePosition.InsideContentPlaceholder);
                }
            }
            else
            {
                // Widgets from HandleDrop have already passed AllowedReplaceableWidgets, so this
                // branch is not reached from there.
                IntelliWarpTrace.WriteLineVerbose("Cannot drop entity in widget. We can only drop entity in tables, forms and lists");
            }
        }

        /// <summary>
        /// Four steps, each skipped with a trace line when its pieces are missing: set the title
        /// If's condition, point the save button at the save action, drop save logic onto the first
        /// If's True link, and add a Back button. The searches for the Title placeholder, the save
        /// action and the data set cover the whole screen, not just this form.
        /// </summary>
        private void TweakFormWidget(global::ServiceStudio.Model.NRNodes.WebScreen screen, IWidgetWithReplaceableDataDescriptor widget, AbstractEntity entity, IPresenter presenter)
        {
            if (widget is CustomWidget customWidgetForm && customWidgetForm.CustomWidgetDescriptor is IFormWidgetDescriptor)
            {
                IntelliWarpTrace.WriteLineVerbose("Widget is a form");

                // Change If condition on title
                var titlePlaceholder = screen.AllWidgets.OfType<PlaceholderArgument>().FirstOrDefault((p) => { return p.DisplayName == "Title"; });
                // Takes the first IIf directly under the first placeholder argument named "Title"
                // on the screen.
                var ifWidget = titlePlaceholder?.ChildWidgets.OfType<IIf>().FirstOrDefault();
                if (ifWidget != null)
                {
                    // The condition is the first input parameter's name, then " <> ", then the
                    // entity's null identifier. With no input parameters, the null name
                    // concatenates as empty and the condition starts with " <> ".
                    string newIfCondition = screen.InputParameters.FirstOrDefault()?.Name + " <> " + entity.GetNullIdentifier();

                    IntelliWarpTrace.WriteLineVerbose("Changing If condition in title placeholder to {0}", newIfCondition);
                    ifWidget.SetCondition(newIfCondition);
                }

                // The save button is the first button anywhere inside the form. The save action is
                // the first client action whose DisplayName contains "Save", matched
                // case-sensitively.
                var saveButtonWidget = customWidgetForm.GetAllChildrenOfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IButtonWidgetDescriptor);
                var saveAction = screen.ClientActions.FirstOrDefault((a) => { return a.DisplayName.Contains("Save"); });

                if (saveButtonWidget != null && saveAction != null)
                {
                    // Always true, since the button was chosen by this descriptor type. It exists
                    // to get the typed descriptor for its OnClickEvent.
                    if (saveButtonWidget.CustomWidgetDescriptor is IButtonWidgetDescriptor saveButtonDescriptor)
                    {
                        IntelliWarpTrace.WriteLineVerbose("Pointing the on click event of save button to the save action");
                        saveButtonDescriptor.OnClickEvent.SetHandlerTarget(saveButtonWidget, saveAction);

                        // get the node to insert the dragged object to
                        var firstIfNode = saveAction.Nodes.OfType<If>().FirstOrDefault();
                        // The first If and first destination node, in the action's node order,
                        // decide where the save logic is dropped.
                        var firstDestinationNode = saveAction.Nodes.OfType<AbstractDestinationNode>().FirstOrDefault();
                        // Finds the aggregate by a built name: "Get" + pretty name without invalid
                        // characters + "By" + identifier name. For example, a pretty name
                        // "Customer" and identifier "Id" give "GetCustomerById".
                        var listScreenDataSet = screen.ScreenDataSets.FirstOrDefault((ds) => ds.Name == $"Get{entity.GetPrettyNameAllowingInvalidChars().WithoutInvalidChars()}By{entity.GetIdentifier().Name}");
                        if (firstIfNode != null && listScreenDataSet != null)
                        {
                            // Returns a warning message, the entity's own CreateOrUpdate action,
                            // or a wrapper action, depending on the entity kind (see
                            // GetObjectBeingDragged).
                            var draggedObject = GetObjectBeingDragged(screen.OwnerESpace, saveAction, entity, presenter);
                            IntelliWarpTrace.WriteLineVerbose("Dropping {0} on true link", draggedObject);

                            // Halfway between the If and the destination node. For example, an If
                            // at Y 1000 and a destination at Y 4000 give an offset of 1500, so the
                            // drop lands at Y 2500. Without a destination node, the offset is
                            // ySpacing.
                            var distanceBetweenIfAndDragObject = firstDestinationNode == null ? ySpacing : ((firstDestinationNode.Y - firstIfNode.Y) / 2);

                            // Dropping on the If's True link places the new node on that branch,
                            // at the If's X and the computed Y.
                            var dropResult = DropHandler.HandleDrop(
                                presenter.GetPresenterContext(),
                                firstIfNode.TrueLink,
                                new InSpecificPointDropTargetRelativeLocation(
                                                firstIfNode.X,
                                                firstIfNode.Y + distanceBetweenIfAndDragObject
                                            ),
                                new DropParameters(
                                    draggedObject,
                                    presenter,
                                    AllowedDropTypes.All
                                )
                            );

                            // If the first new or updated object is an execute action, its first
                            // argument becomes "<data set>.List.Current", e.g.
                            // "GetCustomerById.List.Current". A warning message drop yields no
                            // execute action, so the error is logged instead.
                            if (dropResult?.NewOrUpdatedObjects.FirstOrDefault() is AbstractExecuteAction executeAction)
                            {
                                IntelliWarpTrace.WriteLineVerbose("Setting source property for executable wrapper action");
                                executeAction.Arguments.FirstOrDefault()?.SetValue(listScreenDataSet.Name + ".List.Current");
                            }
                            else
                            {
                                IntelliWarpTrace.WriteLineError("No executable wrapper action found");
                            }
                        }
                        else
                        {
                            IntelliWarpTrace.WriteLineError("No screen data set and/or if node found");
                        }

                        // Tweak close button
                        if (saveButtonWidget.GetParent().GetParent() is CustomWidget buttonsContainerWidget &&
                            firstDestinationNode != null && firstDestinationNode.GetDestination() is WebScreen clientScreenDestination)
                        {
                            // The back button goes in at index 0 of the save button's grandparent
                            // container. This runs only when the first destination node leads to a
                            // WebScreen.
                            var closeButtonWidget = WidgetFactory.Instance.CreateWidget<IButtonWidgetDescriptor>(buttonsContainerWidget, 0);

                            if (closeButtonWidget?.CustomWidgetDescriptor is IButtonWidgetDescriptor closeButtonDescriptor)
                            {
                                IntelliWarpTrace.WriteLineVerbose("{0} to create a back button", "Able");

                                // Clicking the new button navigates to the screen the save
                                // action's destination node leads to.
                                closeButtonDescriptor.OnClickEvent.SetHandlerTarget((ICustomObjectWithEventHandlers)closeButtonWidget, clientScreenDestination);
                                // Takes the first text widget in the new button's content
                                // placeholder. If one exists, its label is set to "Back".
                                var closeText = closeButtonDescriptor.ContentPlaceholder
                                    .Get(closeButtonWidget)
                                    .Widgets
                                    .OfType<IText>()
                                    .FirstOrDefault();
                                if (closeText != null)
                                {
                                    closeText.Value = "Back";
                                }

                                IntelliWarpTrace.WriteLineVerbose("Pointing the on click event of back button to the back action");
                            }
                            else
                            {
                                IntelliWarpTrace.WriteLineVerbose("{0} to create a back button", "Unable");
                            }
                        }
                        else
                        {
                            IntelliWarpTrace.WriteLineError("No buttons container and/or destination node found");
                        }
                    }
                }
                else
                {
                    IntelliWarpTrace.WriteLineError("No save button and/or save action found");
                }
            }
            else
            {
                IntelliWarpTrace.WriteLineVerbose("Widget {0} is not a form", widget);
            }
        }

        /// <summary>
        /// Adds a menu link for the screen and sets the add button's argument to the null
        /// identifier. It then wraps the first expression of the first row cell in a link. That
        /// link goes to the same screen as the add button and passes the current row's identifier.
        /// Each missing piece ends the step with a trace line.
        /// </summary>
        private void TweakTableWidget(global::ServiceStudio.Model.NRNodes.WebScreen screen, IWidgetWithReplaceableDataDescriptor widget, AbstractEntity entity, IPresenter presenter)
        {
            if (widget is CustomWidget customWidgetTable && customWidgetTable.CustomWidgetDescriptor is ITableRecordsWidgetDescriptor)
            {
                IntelliWarpTrace.WriteLineVerbose("Widget {0} is a Table");

                IntelliWarpTrace.WriteLineVerbose("Creating menu Link for screen");
                CreateMenulink(screen, presenter);
                IntelliWarpTrace.WriteLineVerbose("Finished the creation of menu Link for screen");

                // Takes the first placeholder argument named "Actions" anywhere on the screen,
                // then the first button directly inside it.
                var actionsPlaceholder = screen.AllWidgets.OfType<PlaceholderArgument>().FirstOrDefault((p) => { return p.DisplayName == "Actions"; });
                var addActionButtonCustomWidget = actionsPlaceholder?.ChildWidgets.OfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IButtonWidgetDescriptor);
                if (addActionButtonCustomWidget?.CustomWidgetDescriptor is IButtonWidgetDescriptor addActionButtonDescriptor &&
                    addActionButtonDescriptor.OnClickEvent.GetEventHandler(addActionButtonCustomWidget) is EventHandler buttonEventHandler)
                {
                    // The add button's destination and first argument are reused below so that the
                    // row link opens the same screen.
                    var addButtonTargetScreen = buttonEventHandler.Destination;
                    var addButtonArgument = buttonEventHandler.Arguments.FirstOrDefault();

                    if (addButtonArgument != null)
                    {
                        IntelliWarpTrace.WriteLineVerbose("Setting add button argument to {0}", entity.GetNullIdentifier());
                        // With the null identifier as its argument, the add button opens the
                        // destination screen for a new record.
                        addButtonArgument.SetValue(entity.GetNullIdentifier());
                    }
                    else
                    {
                        IntelliWarpTrace.WriteLineVerbose("Add button has no arguments");
                    }

                    if (addButtonArgument != null && addButtonTargetScreen != null)
                    {
                        var rowCellCustomWidget = customWidgetTable.GetAllChildrenOfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IRowCellWidgetDescriptor);
                        var expressionCustomWidget = rowCellCustomWidget?.GetAllChildrenOfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IExpressionWidgetDescriptor);
                        if (rowCellCustomWidget != null && expressionCustomWidget != null)
                        {
                            IntelliWarpTrace.WriteLineVerbose("Creting link to detail screen");
                            // EncloseIn returns the new link widget that now wraps the expression.
                            var linkCustomWidget = expressionCustomWidget.EncloseIn<ILinkWidgetDescriptor>();
                            if (linkCustomWidget.CustomWidgetDescriptor is ILinkWidgetDescriptor linkDescriptor)
                            {
                                if (linkDescriptor.OnClickEvent != null)
                                {
                                    linkDescriptor.OnClickEvent.SetHandlerTarget((ICustomObjectWithEventHandlers)linkCustomWidget, addButtonTargetScreen);
                                    // The argument reads the current row of an aggregate named
                                    // "Get" + plural pretty name. For example, plural "Customers",
                                    // entity name "Customer" and identifier "Id" give
                                    // "GetCustomers.List.Current.Customer.Id".
                                    linkDescriptor.OnClickEvent.GetEventHandler((ICustomObjectWithEventHandlers)linkCustomWidget).SetArgument(addButtonArgument.DisplayName, $"Get{entity.GetPrettyNamePluralAllowingInvalidChars().WithoutInvalidChars()}.List.Current.{entity.Name}.{entity.GetIdentifier().Name}");
                                }


                                // Remove content
                                if (linkDescriptor.Content != null)
                                {
                                    // Deletes the first Text widget in the link's content, if
                                    // there is one.
                                    linkDescriptor.Content.Get(linkCustomWidget).Widgets.OfType<Text>().FirstOrDefault()?.Delete();
                                }
                            }
                        }
                        else
                        {
                            IntelliWarpTrace.WriteLineVerbose("Table does not seem to have row cells with an expression");
                        }
                    }
                    else
                    {
                        IntelliWarpTrace.WriteLineVerbose("Add button has no arguments or destination property");
                    }
                }
                else
                {
                    IntelliWarpTrace.WriteLineVerbose("Add button not found in current screen");
                }
            }
            else
            {
                IntelliWarpTrace.WriteLineVerbose("Widget {0} is not a Table", widget);
            }
        }

        /// <summary>
        /// Same shape as TweakTableWidget, with two differences: the "add" control is the first
        /// link in the "HeaderRight" placeholder, and the detail navigation goes on the first list
        /// item's default event.
        /// </summary>
        private void TweakListWidget(global::ServiceStudio.Model.NRNodes.WebScreen screen, IWidgetWithReplaceableDataDescriptor widget, AbstractEntity entity, IPresenter presenter)
        {
            if (widget is CustomWidget customWidgetTable && customWidgetTable.CustomWidgetDescriptor is IListWidgetDescriptor)
            {
                IntelliWarpTrace.WriteLineVerbose("Widget {0} is a List");

                IntelliWarpTrace.WriteLineVerbose("Creating menu Link for screen");
                CreateMenulink(screen, presenter);
                IntelliWarpTrace.WriteLineVerbose("Finished the creation of menu Link for screen");

                var headerRightPlaceholder = screen.AllWidgets.OfType<PlaceholderArgument>().FirstOrDefault((p) => { return p.DisplayName == "HeaderRight"; });
                var linkWidget = headerRightPlaceholder?.ChildWidgets.OfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is ILinkWidgetDescriptor);
                if (linkWidget?.CustomWidgetDescriptor is ILinkWidgetDescriptor linkWidgetDescriptor &&
                    linkWidgetDescriptor.OnClickEvent.GetEventHandler(linkWidget) is EventHandler linkEventHandler)
                {
                    var linkWidgetClick = linkEventHandler.Destination;
                    var linkWidgetArgument = linkEventHandler.Arguments.FirstOrDefault();
                    if (linkWidgetArgument != null)
                    {
                        IntelliWarpTrace.WriteLineVerbose("Setting add link argument to {0}", entity.GetNullIdentifier());
                        linkWidgetArgument.SetValue(entity.GetNullIdentifier());
                    }
                    else
                    {
                        IntelliWarpTrace.WriteLineVerbose("Add link has no arguments");
                    }

                    if (linkWidgetArgument != null && linkWidgetClick != null)
                    {
                        var listItemCustomWidget = customWidgetTable.GetAllChildrenOfType<CustomWidget>().FirstOrDefault(w => w.CustomWidgetDescriptor is IListItemWidgetDescriptor);
                        // The list item's default event is used only if its name contains
                        // "OnClick", ignoring case.
                        if (listItemCustomWidget != null && listItemCustomWidget.DefaultCustomEvent.Name.ContainsIgnoreCase("OnClick"))
                        {
                            IntelliWarpTrace.WriteLineVerbose("Creting link to detail screen");
                            listItemCustomWidget.DefaultCustomEvent.Event.SetHandlerTarget(listItemCustomWidget, linkWidgetClick);
                            // Builds the same argument expression as the table row link, so it
                            // relies on the same "Get" + plural aggregate name.
                            listItemCustomWidget.DefaultCustomEvent.Event.GetEventHandler(listItemCustomWidget).SetArgument(linkWidgetArgument.DisplayName, $"Get{entity.GetPrettyNamePluralAllowingInvalidChars().WithoutInvalidChars()}.List.Current.{entity.Name}.{entity.GetIdentifier().Name}");
                        }
                        else
                        {
                            IntelliWarpTrace.WriteLineVerbose("List does not seem to have list items with an expression");
                        }
                    }
                    else
                    {
                        IntelliWarpTrace.WriteLineVerbose("Add link has no arguments or destination property");
                    }
                }
                else
                {
                    IntelliWarpTrace.WriteLineVerbose("Add link not found in current screen");
                }
            }
            else
            {
                IntelliWarpTrace.WriteLineVerbose("Widget {0} is not a List", widget);
            }
        }

        /// <summary>
        /// Finds the first child web block named "Menu", ignoring case, and drops the screen over
        /// it. Nothing happens when no such block exists. Both the table and list tweaks call this.
        /// </summary>
        private void CreateMenulink(global::ServiceStudio.Model.NRNodes.WebScreen screen, IPresenter presenter)
        {
            var menuBlock = screen.GetAllChildWebBlocks().Where(wb => wb.Name.EqualsIgnoreCase("Menu")).FirstOrDefault();
            if (menuBlock != null)
            {
                DropHandler.HandleDrop(
                                presenter.GetPresenterContext(),
                                menuBlock,
                                OverDropTargetRelativeLocation.Instance,
                                new DropParameters(
                                    screen,
                                    presenter,
                                    AllowedDropTypes.All
                                )
                            );
            }
        }

        /// <summary>
        /// Checks in this order. A read-only reference entity gets a warning feedback message
        /// inside the action. A client entity gets its own CreateOrUpdate action, which may be
        /// null. A server entity gets an existing wrapper, else a generated one, else a legacy
        /// wrapper. Anything else gets a legacy wrapper.
        /// </summary>
        private IDraggableObject GetObjectBeingDragged(ESpace eSpace, AbstractFlow action, AbstractEntity entity, IPresenter presenter)
        {
            if (entity is ReferenceEntity && entity.ExposeReadOnly)
            {
                IntelliWarpTrace.WriteLineVerbose("Entity is read only");
                var message = new FeedbackMessage(action);
                // The quotes are part of the value, so the message is the text literal "Save
                // action is not implemented!".
                message.SetMessage("\"Save action is not implemented!\"");
                message.Type = BridaNia.Model.Implementation.Enumerations.FeedbackMessageType.Warning;
                return message;
            }
            else if (entity.IsClientEntity)
            {
                IntelliWarpTrace.WriteLineVerbose("Entity is client entity");
                return entity.EntityActions.OfType<CreateOrUpdateEntity>().FirstOrDefault();
            }
            else if (entity is BridaNia.Model.Data.IServerEntity serverEntity)
            {
                var createOrUpdateAction = GetCreateOrUpdateWrapperAction(eSpace, entity);
                if (createOrUpdateAction is null)
                {
                    // The wrapper is generated through the plugin workspace of the top-level
                    // presenter. A null result falls back to the legacy wrapper.
                    var wrapperAction = Runtime.Instance.GetPluginWorkspace(presenter.TopLevelPresenter).GenerateCreateOrUpdateWrapper(serverEntity);

                    if (wrapperAction is null)
                    {
                        return CreateLegacyWrapperAction(eSpace, entity, presenter);
                    }

                    return wrapperAction as IDraggableObject;
                }
                return createOrUpdateAction;
            }
            else
            {
                return CreateLegacyWrapperAction(eSpace, entity, presenter);
            }
        }

        /// <summary>
        /// Returns an existing smart-assistant wrapper if there is one. Otherwise it builds a user
        /// action named entity name + "CreateOrUpdate", e.g. "CustomerCreateOrUpdate". The action
        /// has an input "Source" of the entity type and an output "Id". Its body is Start to Assign
        /// to End, plus a reminder comment. The entity's CreateOrUpdate action is dropped between
        /// Start and Assign and fed from Source.
        /// </summary>
        private IDraggableObject CreateLegacyWrapperAction(ESpace eSpace, AbstractEntity entity, IPresenter presenter)
        {
            var createOrUpdateAction = GetCreateOrUpdateWrapperAction(eSpace, entity);
            if (createOrUpdateAction != null)
            {
                return createOrUpdateAction;
            }

            // Entity folder
            var entityFolder = eSpace.Folders.FirstOrDefault((f) => { return f.Name == entity.Name; });
            // Reuses the first eSpace folder named exactly like the entity; otherwise a new Logic
            // folder with that name is created.
            if (entityFolder == null)
            {
                IntelliWarpTrace.WriteLineVerbose("Creating entity folder");
                entityFolder = new ModelFolder(eSpace, entity.Name, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Logic);
            }

            // Wrapper action
            IntelliWarpTrace.WriteLineVerbose("Creating entity wrapper");
            var createOrUpdateWrapperAction = new UserAction(eSpace, entity.Name + "CreateOrUpdate");
            var param = new GenericInputParameter(createOrUpdateWrapperAction, "Source");
            var idParam = new GenericOutputParameter(createOrUpdateWrapperAction, "Id");
            createOrUpdateWrapperAction.Folder = entityFolder;
            param.Type = entity;
            idParam.Type = entity.IdentifierType;
            // With both spacings at 1500, Start sits at (1500, 1500), the comment at Y 3000,
            // Assign at Y 5660 and End at Y 7160.
            var startNode = new Start(createOrUpdateWrapperAction) { X = xSpacing, Y = ySpacing };
            var verificationComment = new Comment(createOrUpdateWrapperAction) { X = 2272, Y = startNode.Y + ySpacing, IsReminder = true, Text = "TODO: Validate data before saving it to the database" };
            var createOrUpdateAssignNode = new Assign(createOrUpdateWrapperAction) { X = xSpacing, Y = verificationComment.Y + 2660 };
            var endNode = new End(createOrUpdateWrapperAction) { X = xSpacing, Y = createOrUpdateAssignNode.Y + ySpacing };
            // This link must exist before the drop below, which targets Start's first link. It is
            // Start's only link here.
            startNode.LinkTo(createOrUpdateAssignNode);
            createOrUpdateAssignNode.LinkTo(endNode);

            // Drop entity on assign
            var createOrUpdateEntityAction = entity.EntityActions.OfType<CreateOrUpdateEntity>().FirstOrDefault();
            IntelliWarpTrace.WriteLineVerbose("Dropping {0} to {1} wrapper flow", createOrUpdateEntityAction?.Name, createOrUpdateWrapperAction.Name);
            // The drop point is 1500 above the Assign (Y 4160), on the Start-to-Assign link, so
            // the entity action lands between them.
            var dropResult = DropHandler.HandleDrop(
                presenter.GetPresenterContext(),
                startNode.Links.First(),
                new InSpecificPointDropTargetRelativeLocation(createOrUpdateAssignNode.X, createOrUpdateAssignNode.Y - ySpacing),
                new DropParameters(
                    createOrUpdateEntityAction,
                    presenter,
                    AllowedDropTypes.All
                )
            );

            if (dropResult?.NewOrUpdatedObjects.FirstOrDefault() is AbstractExecuteAction executeAction)
            {
                IntelliWarpTrace.WriteLineVerbose("Setting source property for executable action");
                // The entity action's first argument takes the Source parameter. The Assign then
                // sets the Id output to the action's name + ".Id".
                executeAction.Arguments.FirstOrDefault()?.SetValue(param.Name);
                var idAssignment = new Assignment(createOrUpdateAssignNode);
                idAssignment.SetVariable(idParam.Name);
                idAssignment.SetValue(executeAction.Name + ".Id");
            }
            else
            {
                IntelliWarpTrace.WriteLineError("No executable action found");
            }
            IntelliWarpTrace.WriteLineVerbose("Finishing creation of entity wrapper");

            return createOrUpdateWrapperAction;
        }

        /// <summary>
        /// Asks only the first smart assistant for the wrapper under the CreateOrUpdateEntity name.
        /// It returns null when there is no assistant, no wrapper, or a wrapper that is not a
        /// UserAction.
        /// </summary>
        private UserAction GetCreateOrUpdateWrapperAction(ESpace eSpace, AbstractEntity entity)
        {
            var createOrUpdateAction = PluginProvider.SmartAssistants.FirstOrDefault()?.GetSingleEntityActionWrapper(eSpace, entity, CreateOrUpdateEntityActionName) as UserAction;
            if (createOrUpdateAction != null)
            {
                IntelliWarpTrace.WriteLineVerbose("Create or update action found ({0})", createOrUpdateAction.Name);
                return createOrUpdateAction;
            }
            return null;
        }
    }
}
