/*
 * Decides whether dragging model objects onto a screen or email screen creates widgets, and
 * creates them, through paired CanHandleDrop and HandleDrop overloads for each kind of dragged
 * object. A CanHandleDrop overload returns preview feedback, or null to refuse the drop. Most
 * HandleDrop overloads resolve a target with GetDropTarget and create a widget at the drop index
 * through the widget factory. They then clone the drop parameters so they point at that widget and
 * pass them to the widget's descriptor. Structure types and fields first go through the
 * data-source operations, and the screen data element that results is sent back into the
 * screen-data-element overload. Single-record data can instead become a "show record" card: a
 * container marked by an extended property, whose placeholder holds one row container per field,
 * each with a label and a display widget for that field's type.
 */
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Stateless drop handler. Its only field is the shared Instance, so every call works only from
    /// the drop parameters it receives and from the model objects they reach.
    /// </summary>
    internal class UIAutomationProvider : IUIAutomationProvider
    {
       
#region -model

       /// <summary>
       /// The constructor is private, so this field is the only instance of the class.
       /// </summary>
       public static readonly UIAutomationProvider Instance = new UIAutomationProvider();

        /// <summary>
        /// Puts the dragged object's name before the widget kind. For example, kindName
        /// "Expression" and dragObjectName "Total" give "Create Total Expression". Every feedback
        /// text built in this class passes through here, except the bare-name text in the structure
        /// branch of the screen-data-element preview.
        /// </summary>
        private static string FormatFeedbackDescription(string kindName, string dragObjectName)
        {
            return $"Create {dragObjectName} {kindName}";
        }

        /// <summary>
        /// Private so that callers must use Instance.
        /// </summary>
        private UIAutomationProvider()
        {
        }
        #endregion

        #region -Screen Blocks
        /// <summary>
        /// Preview for dropping a screen data element. The checks run in order and the first one
        /// that fails returns null: reorganising inside a target, a missing type, binary data that
        /// is not displayable, no widget for the type, and a client variable on an email screen.
        /// The show-records check comes before the structure and list branches, so single-child
        /// structures and lists are offered as a card before the list-widget logic is reached.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
		{
            // If it's a reorganization inside the drop target, skip this handler (e.g. do not map hosts to widgets)
            if (dropParameters.Position == DropRelativePosition.Inner && dropParameters.OriginalDropTargetWidget != null
                    && !(dropParameters.OriginalDropTargetWidget is IObjectWithWidgets))
                return null;

            // Single throws unless exactly one element is being dragged. AllowsMultipleObjectsDrop
            // returns true only for a count of one, which matches this.
            IScreenDataElement screenDataElement = dropParameters.ObjectsToDrop.Single();

            // Without a type there is no TypeKind to pick a widget descriptor from.
            if (screenDataElement.Type == null)
                return null;

            // Binary data is offered only when the element itself reports that it is appropriate
            // to display. Other kinds skip this check.
            if (screenDataElement.Type.TypeKind == TypeKind.BinaryData
                && !screenDataElement.IsAppropriateToBeDisplayed())
                return null;
            
            // The factory picks a descriptor from the type kind and the content node. Null means
            // that no widget can display this kind here.
            ICustomWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptorForType(screenDataElement.Type.TypeKind, dropParameters.ContentNode);
            if (widgetDescriptor == null)
                return null;

            // On email screens, client variables are refused whatever their type.
            if (dropParameters.ContentNode is IEmailScreen && screenDataElement.IsOfType<IClientVariable>())
            {
                return null;
            }

            // Falls back to the content node when the helper finds no real drop target, so
            // dropTarget is not null when GetDropTarget returns.
            IObjectWithWidgets dropTarget = GetDropTarget(dropParameters);
            // Single-child structures and lists, and scalars dropped into a show-record card, use
            // the plain widget feedback text here. HandleDrop builds the card or row for them.
            if (ShouldBeHandledAsShowRecords(dropTarget, screenDataElement))
                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), screenDataElement.Name));

            // Structures are handled by another handler that calls this one
            if (screenDataElement.Type.TypeKind == TypeKind.Structure)
            {
                ICustomWidgetDescriptor listWidgetDescriptor;
                // Reactive modules and email screens get a table-records widget, and other modules
                // get a list. CreateScaffoldingWidget and GetWidgetDescriptor apply the same rule,
                // so they need to change together.
                if (dropTarget.GetOwnerEspace().IsReactiveEspace || dropParameters.ContentNode is IEmailScreen)
                {
                    // Email screens accept a structure only when the reactive email feature can be
                    // used in the current drop context.
                    if (dropParameters.ContentNode is IEmailScreen && !ModelFeatures.ReactiveEmailV2.CanBeUsedInServiceStudio(dropParameters.Context))
                    {
                        return null;
                    }
                    listWidgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>();
                } else
                {
                    listWidgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IListWidgetDescriptor>();
                }

                // The second argument is passed as true. A list kind that the descriptor does not
                // allow at this target refuses the whole drop.
                if (!listWidgetDescriptor.IsAllowedIn(dropTarget, true))
                    return null;

                // The preview text here is the element's name only. HandleDrop returns the longer
                // "Create <name> <kind>" text for the same drop.
                return new DropFeedback(listWidgetDescriptor.GetIcon(), screenDataElement.Name);
            }

            // A list that reaches this point was not a single-child element, because
            // ShouldBeHandledAsShowRecords already took those. Such lists are refused.
            if(screenDataElement.Type.TypeKind == TypeKind.List) //dropping entity list
            {
                return null;
            }
            else
            {
                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), screenDataElement.Name));
            }            
		}

        /// <summary>
        /// Applies the same branching as the preview, but creates widgets. It assumes the preview
        /// accepted the drop: Type is dereferenced without a null check, and widgetDescriptor is
        /// used without a null check in the show-records and scalar branches.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement screenDataElement = dropParameters.ObjectsToDrop.Single();
            ICustomWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptorForType(screenDataElement.Type.TypeKind, dropParameters.ContentNode);
            IObjectWithWidgets dropTarget = GetDropTarget(dropParameters);
            // The index is computed from the original parameters before any widget is inserted, so
            // new widgets go where the user dropped.
            int dropIndexInParent = DragDropHelper.GetDropIndexInParent(dropParameters);

            // Uses the same test as the preview so that the resulting widget matches what was
            // offered.
            if (ShouldBeHandledAsShowRecords(dropTarget, screenDataElement))
            {
                ICustomWidget shownRecords = HandleShowRecords(dropParameters, screenDataElement, dropTarget);
                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), screenDataElement.Name), shownRecords);
            }

            if (screenDataElement.Type.TypeKind == TypeKind.Structure)
            {
                if (dropTarget.GetOwnerEspace().IsReactiveEspace || dropParameters.ContentNode is IEmailScreen)
                {
                    // The table is created first, and the drop is then passed to the table's own
                    // descriptor with the table as target, which lets that descriptor handle the
                    // dragged element.
                    ICustomWidget list = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<ITableRecordsWidgetDescriptor>(dropTarget, dropIndexInParent);
                    ICustomWidgetDescriptor widgetCreatedDescriptor = list.CustomWidgetDescriptor;
                    UIDropParameters<IScreenDataElement> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, list);
                    widgetCreatedDescriptor.HandleDrop(dropParamsClone);
                    return new DropFeedback(widgetCreatedDescriptor.GetIcon(), FormatFeedbackDescription(widgetCreatedDescriptor.GetDisplayName(), screenDataElement.Name), list);
                } else
                {
                    ICustomWidget list = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IListWidgetDescriptor>(dropTarget, dropIndexInParent);
                    ICustomWidgetDescriptor widgetCreatedDescriptor = list.CustomWidgetDescriptor;
                    // List widgets also have their drop placeholder overridden with the list's
                    // placeholder. Single throws if the new list does not have exactly one
                    // placeholder.
                    UIDropParameters<IScreenDataElement> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(
                        dropParameters, list, list.Placeholders.Single());
                    widgetCreatedDescriptor.HandleDrop(dropParamsClone);
                    return new DropFeedback(widgetCreatedDescriptor.GetIcon(), FormatFeedbackDescription(widgetCreatedDescriptor.GetDisplayName(), screenDataElement.Name), list);
                }
            } else
            {
                // Scalar case: a widget of the kind chosen for the type is created at the drop
                // index, and the drop is passed to its descriptor.
                ICustomWidget widgetCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget(dropTarget, widgetDescriptor, dropIndexInParent);
                UIDropParameters<IScreenDataElement> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widgetCreated);
                widgetDescriptor.HandleDrop(dropParamsClone);

                // lets try to add a widget in the place requested
                int indexInParent = dropIndexInParent;
                // After the descriptor has handled the drop, the drop index is applied again. This
                // happens only when a widget was created and it accepts that index.
                if ((widgetCreated != null) && (widgetCreated.CanMoveToIndex(indexInParent)))
                {
                    widgetCreated.MoveToIndex(indexInParent);
                }
                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), screenDataElement.Name), widgetCreated);
            }
        }
        #endregion


        #region -Email Screen
        /// <summary>
        /// Preview for dropping a screen or other content node: it becomes a link. The link
        /// descriptor makes the final decision.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            // Refuses empty drops and drops on or inside an existing link.
            if (!CanDropUIDestination(dropParameters))
                return null;

            // Drops onto a widget that cannot hold widgets fall back to the content node, so
            // target is null only when both of them are null.
            IObjectWithWidgets target = (dropParameters.OriginalDropTargetWidget as IObjectWithWidgets) ?? dropParameters.ContentNode;

            if (target != null)
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ILinkWidgetDescriptor>().CanHandleDrop(dropParameters);

            return null;
        }

        /// <summary>
        /// Creates a link at the drop index and passes the retargeted drop to the descriptor that
        /// the factory returns through the out parameter.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            IObjectWithWidgets target = GetDropTarget(dropParameters);
            ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<ILinkWidgetDescriptor>(target, out ILinkWidgetDescriptor descriptorCreated, DragDropHelper.GetDropIndexInParent(dropParameters));

            UIDropParameters<IContentNode> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

            return descriptorCreated.HandleDrop(dropParamsClone);
        }

        /// <summary>
        /// Shared guard for the two link-producing drops. SingleOrDefault returns null for an empty
        /// drop and throws for more than one object. Refusing targets that are, or sit inside, a
        /// link widget means a link is never created inside another link.
        /// </summary>
        private static bool CanDropUIDestination<UIDestinationType>(UIDropParameters<UIDestinationType> dropParameters)
         where UIDestinationType : class, IModelObject
        {
            if (dropParameters.ObjectsToDrop.SingleOrDefault() == null)
                return false;

            IWidget originalTarget = dropParameters.OriginalDropTargetWidget;
            if (originalTarget != null && originalTarget.IsOrIsInsideObjectWithDescriptor<ILinkWidgetDescriptor>())
                return false;

            return true;
        }

        /// <summary>
        /// Same flow as the content-node preview, but for an external URL. Both end up as a link
        /// widget.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            if (!CanDropUIDestination(dropParameters))
                return null;

            IObjectWithWidgets target = (dropParameters.OriginalDropTargetWidget as IObjectWithWidgets) ?? dropParameters.ContentNode;

            if (target != null)
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ILinkWidgetDescriptor>().CanHandleDrop(dropParameters);

            return null;
        }

        /// <summary>
        /// Mirrors the content-node HandleDrop: a link is created at the drop index and the link
        /// descriptor handles the URL.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            IObjectWithWidgets target = GetDropTarget(dropParameters);
            ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<ILinkWidgetDescriptor>(target, out ILinkWidgetDescriptor descriptorCreated, DragDropHelper.GetDropIndexInParent(dropParameters));

            UIDropParameters<IExternalURL> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

            return descriptorCreated.HandleDrop(dropParamsClone);
        }

        /// <summary>
        /// A screen client action becomes a button, unless the drop lands on or inside an existing
        /// button. In that case null leaves the drop to other handlers.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            IScreenClientSideAction screenClientSideAction = dropParameters.ObjectsToDrop.Single();

            IWidget dropTarget = dropParameters.OriginalDropTargetWidget;
            if (dropTarget != null && dropTarget.IsOrIsInsideObjectWithDescriptor<IButtonWidgetDescriptor>())
                return null;
            else
            {
                IButtonWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IButtonWidgetDescriptor>();
                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), screenClientSideAction.Name));
            }
        }

        /// <summary>
        /// Creates the button at the drop index and lets the button descriptor handle the action.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            IObjectWithWidgets target = GetDropTarget(dropParameters);
            ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IButtonWidgetDescriptor>(target, out IButtonWidgetDescriptor descriptorCreated, DragDropHelper.GetDropIndexInParent(dropParameters));

            UIDropParameters<IScreenClientSideAction> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

            return descriptorCreated.HandleDrop(dropParamsClone);
        }

        /// <summary>
        /// Only global actions that are functions are offered, and they become an expression
        /// widget. Non-function actions are always refused. The button-ancestor check from the
        /// screen action overload applies here too.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            IGlobalClientSideAction globalClientSideAction = dropParameters.ObjectsToDrop.Single();
            if (globalClientSideAction.IsFunction)
            {
                IWidget dropTarget = dropParameters.OriginalDropTargetWidget;
                if (dropTarget != null && dropTarget.IsOrIsInsideObjectWithDescriptor<IButtonWidgetDescriptor>())
                    return null;
                else
                {
                    IExpressionWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IExpressionWidgetDescriptor>();
                    return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), globalClientSideAction.Name));
                }
            } else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the expression widget at the drop index and passes the function to the
        /// expression descriptor.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            IObjectWithWidgets target = GetDropTarget(dropParameters);
            ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IExpressionWidgetDescriptor>(target, out IExpressionWidgetDescriptor descriptorCreated, DragDropHelper.GetDropIndexInParent(dropParameters));

            UIDropParameters<IGlobalClientSideAction> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

            return descriptorCreated.HandleDrop(dropParamsClone);
        }

        /// <summary>
        /// Image signatures are always offered as an image widget. There is no target check, and
        /// Single throws unless exactly one is dragged.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
        {
            BridaNia.Model.UI.IImageSignature imageSignature = dropParameters.ObjectsToDrop.Single();

            IImageWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IImageWidgetDescriptor>();

            return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), imageSignature.Name));
        }

        /// <summary>
        /// An Inner drop onto a widget that behaves as an image is sent to that existing widget.
        /// Any other drop creates a new image widget at the drop index.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
        {
            IObjectWithWidgets dropTarget = GetDropTarget(dropParameters);

            {
                IImageWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IImageWidgetDescriptor>();
                ICustomWidget widget = null;

                if (dropParameters.Position == DropRelativePosition.Inner)
                {
                    ICustomWidget owner = dropParameters.OriginalDropTargetWidget as ICustomWidget;
                    if (owner != null && owner.BehavesAs<IImageWidgetDescriptor>())
                        widget = owner;
                }

                if (widget == null)
                    widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IImageWidgetDescriptor>(dropTarget, DragDropHelper.GetDropIndexInParent(dropParameters));

                UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

                // The descriptor comes from GetWidgetDescriptor and not from the widget, so the
                // same descriptor handles both the reused widget and the new one.
                return widgetDescriptor.HandleDrop(dropParamsClone);
            }
        }
        #endregion

        #region -Drag Drop Utils
        /// <summary>
        /// Returns true only when exactly one object is dragged. Count enumerates ObjectsToDrop,
        /// and an empty drop gives false.
        /// </summary>
        public bool AllowsMultipleObjectsDrop<T>(UIDropParameters<T> dropParameters)
        {
            return dropParameters.ObjectsToDrop.Count() == 1;
        }

        /// <summary>
        /// Retrieves the best widget descriptor for the content node to be scaffold
        /// </summary>
        /// <param name="forSingleRecord">Whether the scaffold is done for a single record.</param>
        /// <returns>A widget descriptor to be used in the display of the scaffold. 
        ///   Returns a Container widget descriptor when <paramref name="forSingleRecord"/> is true.
        ///   In any other case, returns a List or a Table Records, depending on the content node type.
        /// </returns>
        private ICustomWidgetDescriptor GetWidgetDescriptor(bool forSingleRecord, IContentNode contentNode)
        {
            // The module is read before the single-record test but is used only by the
            // list-or-table branch.
            IEspace contentNodeEspace = contentNode.GetOwnerEspace();
            if (forSingleRecord)
            {
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IContainerWidgetDescriptor>();
            }

            // Reactive modules and email screens scaffold into a table-records widget, and other
            // modules into a list. This matches CreateScaffoldingWidget, so a preview icon matches
            // the widget that is created later.
            if (contentNodeEspace.IsReactiveEspace || contentNode is IEmailScreen)
            {
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>();
            }
            else
            {
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IListWidgetDescriptor>();
            }
        }

        /// <summary>
        /// Preview for dropping a structure type. It is refused inside list, form, table-records or
        /// dropdown widgets, on email screens without the reactive email feature, for anything
        /// other than one object, and when a field has no type. Unlike HandleDrop, this preview
        /// does not try the select-data path.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            if (IsDroppingInsideListOrFormOrTable(dropParameters))
                return null;

            if (dropParameters.ContentNode is IEmailScreen && !ModelFeatures.ReactiveEmailV2.CanBeUsedInServiceStudio(dropParameters.Context))
            {
                return null;
            }

            if (dropParameters.ObjectsToDrop.Count() != 1)
                return null;

            IStructureType objectToDrop = dropParameters.ObjectsToDrop.Single();

            // Return null if the structure contains a field which doesn't have a type (e.g. Current User). This is required for MyFirstReactiveApp support
            if (objectToDrop.Fields.Any(f => (f as IModelObjectWithType).Type == null))
                return null;

            // The fifth argument is the test-only flag, passed here as true for the preview. The
            // operation returns the feedback text and whether a single-record layout results, and
            // forSingleRecord picks a container icon or a list or table icon.
            if(ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(), objectToDrop, DataSourceMultiplicity.SingleRow, true, out string dropFeedbackText, out bool forSingleRecord, out _))
            {
                return new DropFeedback(GetWidgetDescriptor(forSingleRecord, dropParameters.ContentNode).GetIcon(), dropFeedbackText);
            }

            return null;
        }

        /// <summary>
        /// Tries the select-data path first. If that returns no feedback, it creates or updates the
        /// screen's data source for real and sends the resulting element back into the
        /// screen-data-element HandleDrop.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            DropFeedback shouldSelectData = ShouldSelectDataOnDrop(dropParameters);
            if (shouldSelectData != null)
            {
                return shouldSelectData;
            }

            // Runs with the test-only flag false, so the data-source change is applied. The text
            // and single-record outputs are discarded.
            if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(), dropParameters.ObjectsToDrop.Single(), DataSourceMultiplicity.SingleRow, false, out string _, out bool _, out IScreenDataElement elementDropped))
            {
                // The element's Parent is used when it has one, so a structure that the operation
                // places under a parent element is dropped as that parent.
                UIDropParameters<IScreenDataElement> dropParamsClone = DragDropHelper.CloneWithOverridingObjectsToDrop(dropParameters, new IScreenDataElement[] { elementDropped.Parent ?? elementDropped });
                return HandleDrop(dropParamsClone);
            }

            return null;
        }

        /// <summary>
        /// Reference actions are handled only through the select-data path. The preview passes true
        /// for testOnly, so no widget is created.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return ShouldSelectDataOnDrop(dropParameters, true);
        }

        /// <summary>
        /// Real drop of a reference action. With testOnly false, the scaffolding widget is created.
        /// Null means the action cannot be dropped here.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return ShouldSelectDataOnDrop(dropParameters);
        }

        /// <summary>
        /// Same checks as the structure-type preview, except the email-screen feature check, plus a
        /// display check for binary data that takes the content node into account.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            if (IsDroppingInsideListOrFormOrTable(dropParameters))
                return null;

            if (dropParameters.ObjectsToDrop.Count() != 1)
                return null;

            IStructureField objectToDrop = dropParameters.ObjectsToDrop.Single();

            if (objectToDrop.Type == null)
                return null;

            if (objectToDrop.Type.TypeKind == TypeKind.BinaryData
                && !objectToDrop.IsAppropriateToBeDisplayed(dropParameters.ContentNode))
                return null;

            // Preview run of the data-source operation. Its single-record output chooses the icon
            // through GetWidgetDescriptor.
            if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(), objectToDrop, DataSourceMultiplicity.SingleRow, true, out string dropFeedbackText, out bool forSingleRecord, out _))
            {
                return new DropFeedback(GetWidgetDescriptor(forSingleRecord, dropParameters.ContentNode).GetIcon(), dropFeedbackText);
            }

            return null;
        }

        /// <summary>
        /// Applies the data-source change for the field. Unlike the structure-type overload, it
        /// drops the returned element itself and not its parent.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(), dropParameters.ObjectsToDrop.Single(), DataSourceMultiplicity.SingleRow, false, out string _, out bool _, out IScreenDataElement elementDropped))
            {
                UIDropParameters<IScreenDataElement> dropParamsClone = DragDropHelper.CloneWithOverridingObjectsToDrop(dropParameters, new IScreenDataElement[] { elementDropped });
                return HandleDrop(dropParamsClone);
            }

            return null;
        }

        /// <summary>
        /// Dropped files are always offered as an image widget, and the feedback names the first
        /// path. First throws if the drag carries no paths.
        /// </summary>
        public DropFeedback CanHandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            IDraggedFiles draggedFile = dropParameters.ObjectsToDrop.Single();

            {
                IImageWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IImageWidgetDescriptor>();

                return new DropFeedback(widgetDescriptor.GetIcon(), FormatFeedbackDescription(widgetDescriptor.GetDisplayName(), draggedFile.Paths.First()));
            }
        }

        /// <summary>
        /// Creates the image widget without passing a drop index, unlike the other overloads, and
        /// lets the image descriptor handle the files.
        /// </summary>
        public DropFeedback HandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            IObjectWithWidgets dropTarget = GetDropTarget(dropParameters);

            {
                ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IImageWidgetDescriptor>(dropTarget, out IImageWidgetDescriptor descriptorCreated);
                UIDropParameters<IDraggedFiles> dropParamsClone = DragDropHelper.CloneWithOverridingTargets(dropParameters, widget);

                return descriptorCreated.HandleDrop(dropParamsClone);
            }
        }

        /// <summary>
        /// True when the original drop target sits inside a list, form, table-records or dropdown
        /// widget. A null target, meaning a drop directly on the content node, counts as not
        /// inside.
        /// </summary>
        private static bool IsDroppingInsideListOrFormOrTable<T>(UIDropParameters<T> dropParameters)
        {
            IWidget originalTarget = dropParameters.OriginalDropTargetWidget;
            return originalTarget != null &&
                (originalTarget.IsInsideObjectWithDescriptor<IListWidgetDescriptor>()
                || originalTarget.IsInsideObjectWithDescriptor<IFormWidgetDescriptor>()
                || originalTarget.IsInsideObjectWithDescriptor<ITableRecordsWidgetDescriptor>()
                || originalTarget.IsInsideObjectWithDescriptor<IDropdownWidgetDescriptor>());
        }

        /// <summary>
        /// Uses the helper's real drop target and falls back to the content node when there is
        /// none.
        /// </summary>
        private static IObjectWithWidgets GetDropTarget(IUIDropParameters dropParameters)
        {
            IObjectWithWidgets target = DragDropHelper.GetRealDropTarget(dropParameters);
            return target ?? dropParameters.ContentNode;
        }

        private static bool ShouldShowSelectData(ICustomizableDataSource objectToDrop, IContentNode contentNode)
        {
            // Both feature flags must be enabled, or this returns false and the select-data path
            // is skipped.
            if (WorkspaceProvider.Features.IsFeatureEnabled("b1cdc484-cdb5-5a20-99c8-13d2e10735c7") &&
                WorkspaceProvider.Features.IsFeatureEnabled("a7babe71-9961-563c-a4df-fba614119b7c"))
            {
                // Reference actions always qualify once the flags are on.
                if (objectToDrop is IReferenceAction)
                {
                    return true;
                }
                // A structure type qualifies only when none of the screen's current data sources
                // already contains it. On a screen with no data sources, any structure type
                // qualifies.
                if (!ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.GetDataSources(contentNode).Any(source => source.Contains(objectToDrop as IStructureType)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The scaffolding widget is the container widget to be dropped in the screen.
        /// It normally would be a list widget, but for reactive screens the new table widget
        /// is used instead.
        /// </summary>
        /// <returns>An instance of the created widget.</returns>
        private static ICustomWidget CreateScaffoldingWidget(IObjectWithWidgets targetWidget, int indexInParent, bool isEmailScreen)
        {

            // Uses the target's owning module for the reactive test. GetWidgetDescriptor uses the
            // content node's module for the same rule.
            if (targetWidget.GetOwnerEspace().IsReactiveEspace || isEmailScreen)
            {
                ICustomWidget tableRecordsCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<ITableRecordsWidgetDescriptor>(targetWidget, indexInParent);
                return tableRecordsCreated;
            }
            else
            {
                ICustomWidget listCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IListWidgetDescriptor>(targetWidget, indexInParent);
                return listCreated;
            }
        }

        /// <summary>
        /// Shared preconditions for the select-data path: not inside a list, form, table or
        /// dropdown, not on an email screen, and exactly one object dragged.
        /// </summary>
        private static bool CanShowSelectData<TCustomizableDataSource>(UIDropParameters<TCustomizableDataSource> dropParameters)
            where TCustomizableDataSource : class, ICustomizableDataSource
        {
            if (IsDroppingInsideListOrFormOrTable(dropParameters))
                return false;

            if (dropParameters.ContentNode is IEmailScreen)
                return false;

            if (dropParameters.ObjectsToDrop.Count() != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Returns feedback with a list or table scaffold for a structure type. It returns null
        /// when the drop should fall back to the normal data-source path instead.
        /// </summary>
        private DropFeedback ShouldSelectDataOnDrop(UIDropParameters<IStructureType> dropParameters, bool testOnly = false)
        {
            if (!CanShowSelectData(dropParameters))
                return null;

            // FirstOrDefault cannot give null here because CanShowSelectData already required
            // exactly one object.
            IStructureType objectToDrop = dropParameters.ObjectsToDrop.FirstOrDefault();
            if (!ShouldShowSelectData(objectToDrop, dropParameters.ContentNode))
                return null;

            // When testOnly is false this call applies the data-source change. The result decides
            // whether a scaffold is built: a single-record result, or a failed operation, returns
            // null so that the caller continues on its own path.
            bool createScaffoldingWidget = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(), objectToDrop, DataSourceMultiplicity.SingleRow, testOnly, out string dropFeedbackText, out bool forSingleRecord, out _);
            if (forSingleRecord || !createScaffoldingWidget)
                return null;

            return TryCreateScaffoldingWidget(
                dropParameters, objectToDrop.Name, testOnly);
        }

        /// <summary>
        /// Reference-action counterpart of the structure version. It also requires a third feature
        /// flag and uses the data-source overload that takes the action directly.
        /// </summary>
        private DropFeedback ShouldSelectDataOnDrop(UIDropParameters<IReferenceAction> dropParameters, bool testOnly = false)
        {
            if (!CanShowSelectData(dropParameters))
                return null;

            IReferenceAction objectToDrop = dropParameters.ObjectsToDrop.FirstOrDefault();
            if (!WorkspaceProvider.Features.IsFeatureEnabled("142f256c-8655-5cd3-9bc6-75674fc87e49") ||
                !ShouldShowSelectData(objectToDrop, dropParameters.ContentNode))
                return null;

            if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(null, dropParameters.ContentNode, null, objectToDrop, testOnly, out IScreenDataElement dropElement))
            {
                return TryCreateScaffoldingWidget(
                    dropParameters, objectToDrop.Name, testOnly);
            }

            return null;
        }

        /// <summary>
        /// In test mode, only the descriptor is resolved and the feedback carries a null widget.
        /// Otherwise a list or table is created at the drop index, and its descriptor supplies the
        /// icon and display name.
        /// </summary>
        private DropFeedback TryCreateScaffoldingWidget<TCustomizableDataSource>(
            UIDropParameters<TCustomizableDataSource> dropParameters,
            string objectToDropName, bool testOnly)
            where TCustomizableDataSource : class, ICustomizableDataSource
        {
            ICustomWidget widget = null;
            ICustomWidgetDescriptor descriptorCreated = null;

            if (testOnly)
            {
                // Passing false means a list or table descriptor, never a container, which matches
                // the kind of widget CreateScaffoldingWidget creates.
                descriptorCreated = GetWidgetDescriptor(false, dropParameters.ContentNode);
            }
            else
            {
                IObjectWithWidgets target = GetDropTarget(dropParameters);
                int indexInParent = DragDropHelper.GetDropIndexInParent(dropParameters);
                widget = CreateScaffoldingWidget(target, indexInParent, dropParameters.ContentNode is IEmailScreen);
                descriptorCreated = widget.CustomWidgetDescriptor;
            }

            // The same widget, or null in test mode, is passed in both widget positions of the
            // feedback.
            return new DropFeedback(DropType.Create, 
                descriptorCreated.GetIcon(), FormatFeedbackDescription(descriptorCreated.GetDisplayName(), objectToDropName), 
                widget, widget, false);
        }
        #endregion
        
        #region Show Records
        /// <summary>
        /// Only elements that return a single child qualify. Structures and lists that do so always
        /// become a card. Other kinds qualify only when ShouldCreateShowRecordRow accepts the drop
        /// target. For example, a single-child text element dropped into a card's placeholder
        /// qualifies.
        /// </summary>
        private bool ShouldBeHandledAsShowRecords(IObjectWithWidgets parent, IScreenDataElement screenDataElement)
        {
            if (!screenDataElement.ReturnsSingleChild())
            {
                // If it is a list or record list, we won't handle the drop
                return false;
            }

            return screenDataElement.Type.TypeKind == TypeKind.Structure ||
                screenDataElement.Type.TypeKind == TypeKind.List ||
                ShouldCreateShowRecordRow(screenDataElement, parent as IWidget);
        }

        private ICustomWidget HandleShowRecords(UIDropParameters<IScreenDataElement> dropParameters, IScreenDataElement screenDataElement, IObjectWithWidgets realTarget)
        {
            // Structures and lists get a new card holding one row per field. Other kinds get a
            // single new row.
            if(screenDataElement.Type.TypeKind == TypeKind.Structure ||
                screenDataElement.Type.TypeKind == TypeKind.List)
            {
                return CreateShowRecord(screenDataElement, dropParameters);
            } else
            {
                int indexInParent = 0;
                // If the target is, or is inside, a row, the new row goes into that row's parent
                // placeholder just after it. For example, a row at index 2 gives index 3.
                ICustomWidget showRecordsRow = GetShowRecordsRow(realTarget as IWidget);
                ICustomWidget widgetCreated;
                if (showRecordsRow != null)
                {
                    indexInParent = showRecordsRow.GetIndexInParent() + 1;
                    widgetCreated = CreateRowToShowElement((IObjectWithWidgets)showRecordsRow.GetParent(),
                       dropParameters, screenDataElement,
                       screenDataElement.Label);
                }
                else
                {
                    // Outside any row, the new row goes at the user's drop index in the target.
                    indexInParent = DragDropHelper.GetDropIndexInParent(dropParameters);
                    widgetCreated = CreateRowToShowElement(realTarget, dropParameters, screenDataElement,
                       screenDataElement.Label);
                }
                widgetCreated.MoveToIndex(indexInParent);
                return widgetCreated;
            }
        }

        /// <summary>
        /// Local variables, input parameters and client variables never get a row. Other elements
        /// get one when the target's parent is a show-record card, as when the target is the card's
        /// placeholder, or when the target is or sits inside a row. A null target gives false.
        /// </summary>
        internal static bool ShouldCreateShowRecordRow(IScreenDataElement screenDataElement, IWidget targetWidget)
        {
            if (screenDataElement.IsOfType<ILocalVariable>() ||
                screenDataElement.IsOfType<IInputParameter>() ||
                screenDataElement.IsOfType<IClientVariable>())
            {
                return false;
            }

            return IsShowRecordsContainer(targetWidget?.GetParent() as ICustomWidget) || IsOrIsInsideShowRecordsRow(targetWidget);
        }

        /// <summary>
        /// Walks from the widget up through its parents and stops at the first show-record card.
        /// Returns false at the top of the tree.
        /// </summary>
        private static bool IsOrIsInsideShowRecordsContainer(IWidget widget)
        {
            while (widget != null)
            {
                if (IsShowRecordsContainer(widget as ICustomWidget))
                    return true;
                widget = widget.GetParent() as IWidget;
            }

            return false;
        }

        /// <summary>
        /// A card is a container widget whose show-record extended property reads as true. A
        /// missing property, or a value of null, gives false. The property name must match the one
        /// that CreateShowRecord adds.
        /// </summary>
        internal static bool IsShowRecordsContainer(ICustomWidget widget)
        {
            if (widget == null)
                return false;
            if (!(widget.GetCustomObjectDescriptor() is IContainerWidgetDescriptor))
                return false;
            bool? showRecordProperty = widget.GetExtendedPropertyValue("servicestudio-showRecord")?.AsBoolean();
            return showRecordProperty.GetValueOrDefault();
        }

        private static bool IsOrIsInsideShowRecordsRow(IWidget widget)
        {
            return GetShowRecordsRow(widget) != null;
        }

        /// <summary>
        /// Returns the nearest widget, starting with the given one, that is a show-record row, or
        /// null if none of its ancestors is.
        /// </summary>
        private static ICustomWidget GetShowRecordsRow(IWidget widget)
        {
            while (widget != null)
            {
                if (IsShowRecordsRow(widget))
                    return (ICustomWidget)widget;
                widget = widget.GetParent() as IWidget;
            }
            return null;
        }

        /// <summary>
        /// A row is a container whose direct parent is a placeholder owned by a show-record card.
        /// That is the layout CreateShowRecord builds: card, then placeholder, then row containers.
        /// </summary>
        private static bool IsShowRecordsRow(IWidget row)
        {
            ICustomWidget rowWidget = row as ICustomWidget;
            if (rowWidget == null)
                return false;
            if (!(rowWidget.GetCustomObjectDescriptor() is IContainerWidgetDescriptor))
                return false;
            IPlaceholderWidget placeholder = rowWidget.GetParent() as IPlaceholderWidget;
            if (placeholder == null)
                return false;
            return IsShowRecordsContainer(placeholder.Parent);
        }

        /// <summary>
        /// Builds the card at the drop index: a container with the "card" style literal, marked
        /// with the show-record property so that later drops recognise it. Its single placeholder
        /// is then filled with field rows.
        /// </summary>
        private ICustomWidget CreateShowRecord(IScreenDataElement element, UIDropParameters<IScreenDataElement> dropParameters)
        {
            IObjectWithWidgets target = GetDropTarget(dropParameters);
            ICustomWidget cardProviderCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(target, out IContainerWidgetDescriptor descriptor,
                DragDropHelper.GetDropIndexInParent(dropParameters));
            descriptor.SetStyle(cardProviderCreated, ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal("card"));
            cardProviderCreated.AddExtendedProperty("servicestudio-showRecord", "true");

            // Single throws if the container does not have exactly one placeholder.
            IPlaceholderWidget placeholderCreated = cardProviderCreated.Placeholders.Single();
            CreateShowRecordRows(placeholderCreated, element, dropParameters);

            return cardProviderCreated;
        }

        /// <summary>
        /// Adds one row per distinct effective field, in the element's field order. If two fields
        /// resolve to the same effective field, only the first one gets a row, and that row uses
        /// the first field's label.
        /// </summary>
        private void CreateShowRecordRows(IObjectWithWidgets placeholder, IScreenDataElement element, UIDropParameters<IScreenDataElement> dropParameters)
        {
            List<IScreenDataElement> addedFields = new List<IScreenDataElement>();

            foreach (IScreenDataElement field in element.GetAllFieldsInOrder())
            {
                IScreenDataElement fieldToDrop = field.GetEffectiveFieldToDrop();
                if (!addedFields.Contains(fieldToDrop))
                {
                    addedFields.Add(fieldToDrop);
                    CreateRowToShowElement(placeholder, dropParameters, field.GetEffectiveFieldToDrop(), field.Label);
                }
            }
        }

        /// <summary>
        /// Returns null, with nothing created, for a null or non-displayable field. Otherwise it
        /// returns the row that holds the new display widget, either newly created or reused.
        /// </summary>
        private ICustomWidget CreateRowToShowElement(IObjectWithWidgets placeholder, UIDropParameters<IScreenDataElement> dropParameters, IScreenDataElement field, string label)
        {
            if (field == null || !field.IsAppropriateToBeDisplayed())
                return null;

            // A new container row is created when the placeholder belongs to a card or already
            // holds widgets. An empty placeholder of an existing widget reuses that widget as the
            // row, so dropping into an empty row fills it. The cast requires that parent to be a
            // custom widget.
            ICustomWidget rowCreated = (IsShowRecordsContainer(placeholder.GetParent() as ICustomWidget) ||
                placeholder.Widgets.Any()) ?
                ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(placeholder) :
                ((ICustomWidget)placeholder.GetParent());
            // The cast requires the row to be a container, which a reused parent has to satisfy as
            // well.
            IContainerWidgetDescriptor rowDescriptor = (IContainerWidgetDescriptor)rowCreated.CustomWidgetDescriptor;
            IPlaceholderWidget rowPlaceholder = rowCreated.Placeholders.Single();

            ICustomWidgetDescriptor widgetDescriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptorForType(field.Type.TypeKind, dropParameters.ContentNode);

            if (widgetDescriptor != null)
            {
                // Binary data gets no label. Its row gets a column width of 2 on a fluid grid and
                // 4 on a fixed-width grid, no width on other grid types, and the "image-container"
                // style in every case.
                if (field.Type != null && field.Type.TypeKind == TypeKind.BinaryData)
                {
                    int imageWidth;
                    switch (rowCreated.Owner.GridType)
                    {
                        case GridType.Fluid:
                            imageWidth = 2;
                            break;
                        case GridType.FixedWidth:
                            imageWidth = 4;
                            break;
                        default:
                            imageWidth = 0;
                            break;
                    }

                    if (imageWidth != 0)
                    {
                        rowDescriptor.SetWidth(rowCreated, ServiceStudio.PluginAPI.Model.UI.UIProviders.GridHelper.FormatSize(imageWidth, "col"));
                    }
                    rowDescriptor.SetStyle(rowCreated, ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal("image-container"));
                }
                else
                {
                    // Non-binary fields get a label in the row's placeholder, with its text set to
                    // the label passed in, before the display widget.
                    ICustomWidget labelCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<ILabelWidgetDescriptor>(rowPlaceholder, out ILabelWidgetDescriptor descriptor);
                    descriptor.SetText(labelCreated, label);
                }

                UIDropParameters<IScreenDataElement> labelDropParameters =
                    new UIDropParameters<IScreenDataElement>(dropParameters.ContentNode, rowCreated, new IScreenDataElement[] { field },
                            rowCreated.Placeholders.Single(), DropRelativePosition.Inner, dropParameters.Context);

                // The display widget for the field's type is created in the row's placeholder
                // after the label. The drop is then passed to the type's descriptor, with that
                // widget as the target and the field as the single dragged object.
                ICustomWidget omDisplayCreated = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidgetForType(rowPlaceholder, field.Type.TypeKind, dropParameters.ContentNode);
                labelDropParameters =
                    new UIDropParameters<IScreenDataElement>(dropParameters.ContentNode, omDisplayCreated, new IScreenDataElement[] { field },
                            rowPlaceholder, DropRelativePosition.Inner, dropParameters.Context);
                widgetDescriptor.HandleDrop(labelDropParameters);
            }
            // The row is returned whether or not a widget descriptor existed for the field's type.
            return rowCreated;
        }
        #endregion

    }
}
