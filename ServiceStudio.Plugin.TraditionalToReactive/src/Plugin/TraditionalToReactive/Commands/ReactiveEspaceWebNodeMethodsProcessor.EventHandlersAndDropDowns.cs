/*
 * Carries event handlers and dropdown data sources from a traditional web screen or block over to
 * its reactive counterpart, and strips sort-column markers from reactive header cells. The two
 * handler methods pair each reactive block instance with the traditional instance that has the
 * same Name and DisplayName. They then pass the old destination to ConvertWebDestination.Import
 * with three callbacks: one assigns the new handler, one maps arguments, and one deletes the
 * handler. ProcessDropDown pairs each reactive Dropdown with the traditional ComboBox of the same
 * name and fills in its labels, values and list. For this it relies on
 * CreatePreparationForReactiveScreen and CreateDataActionForDropdownOptions, which add flows to
 * the reactive node. Repeated special-list calls share one LoadDropdownOptions data action.
 */
using System;
using System.Collections;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Plugin.Widgets;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Nodes.WebScreen;
using static ServiceStudio.Plugin.TraditionalToReactive.Helpers.ExtensionMethods;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode;
using ComboBox = ServiceStudio.Model.WebWidgets.ComboBox;
using WebBlockInstance = ServiceStudio.Model.NRWebWidgets.WebBlockInstance;
using Boolean = System.Boolean;
using Text = ServiceStudio.Model.BasicTypes.Text;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    static partial class ReactiveEspaceWebNodeMethodsProcessor 
    {
        #region OnNotify
        
        /// <summary>
        /// Converts only the Notify event of each reactive block instance, and only while that
        /// event has no handler yet.
        /// </summary>
        internal static void ProcessOnNotifyEventHandler(AbstractWebInteractiveContentNode originalWebNode, ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            
			// The block instances are copied into an array first, so the loop works on a fixed set
			// while handlers are being assigned.
			var NRWebBlocks = newWebNode.AllWidgets.OfType<WebBlockInstance>().ToArray();
            
			foreach (WebBlockInstance NRWebBlockInstance in NRWebBlocks)
            {

                var eventOnNotify = NRWebBlockInstance.CustomEventHandlers
                    .Where(e => e.Event.Name == "Notify" && e.Handler == null)
                        .FirstIfSingleOrDefault();
				
                // The traditional widgets are cast to IEnumerable so they can be filtered to
                // traditional block instances that carry an OnNotify destination.
                var originalWebBlockInstance = ((IEnumerable)originalWebNode.AllWidgets).OfType<ServiceStudio.Model.WebWidgets.WebBlockInstance>()
                    .Where(b => b.Name == NRWebBlockInstance.Name && 
                        b.DisplayName == NRWebBlockInstance.DisplayName && 
                        b.OnNotify?.Destination != null).FirstIfSingleOrDefault();
                if (eventOnNotify != null && originalWebBlockInstance != null && eventOnNotify.Handler == null && originalWebBlockInstance.OnNotify.Destination != null)
                {
                    // The first callback stores the imported destination as the client-side
                    // handler, the second copies the old OnNotify arguments onto the new event,
                    // and the third removes whatever handler the first one set.
                    ConvertWebDestination.Import(NRWebBlockInstance, newDestination =>
                    {
                        eventOnNotify.Handler = (IClientSideDestination)newDestination;
                    }, () =>
                    {
                        ConvertWebDestination.MapDestinationArguments(eventOnNotify.Arguments, originalWebBlockInstance.OnNotify.Arguments);
                    }, () =>
                    {
                        eventOnNotify.Handler?.Delete();
                    }, originalWebBlockInstance.OnNotify.Destination, preProcess);
                }
            }
        }
        #endregion

        #region CustomEventHandler
        
        /// <summary>
        /// Does the same as the Notify conversion, but for every custom event of a block whose
        /// handler is still unassigned, matching old and new events by event name.
        /// </summary>
        internal static void ProcessCustomEventHandler(AbstractWebInteractiveContentNode originalWebNode, ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            var nrWebBlocks = newWebNode.AllWidgets.OfType<WebBlockInstance>().ToArray();
            foreach (var nrBlock in nrWebBlocks)
            {
                var handlersToConvert = nrBlock.CustomEventHandlers?.Where(h => h.Handler == null).ToArray();
                // Blocks whose custom events all have handlers are skipped before the traditional
                // widgets are searched.
                if (handlersToConvert == null || !handlersToConvert.Any()) continue;

                // Only a traditional instance with at least one custom event handler can serve as
                // the source.
                var originalBlock = ((IEnumerable)originalWebNode.AllWidgets).OfType<ServiceStudio.Model.WebWidgets.WebBlockInstance>()
                    .FirstIfSingleOrDefault(b => b.Name == nrBlock.Name && b.DisplayName == nrBlock.DisplayName && b.CustomEventHandlers != null && b.CustomEventHandlers.Count > 0);
                if (originalBlock == null) continue;

                foreach (var handler in handlersToConvert)
                {
                    // The first traditional handler with the same event name is used; any later
                    // duplicates are ignored.
                    var matchingHandler = originalBlock.CustomEventHandlers.FirstOrDefault(h => h.Event.Name == handler.Event.Name);
                    // Only handlers that point to a web destination are converted, and the
                    // destination is captured in webDest for Import.
                    if (!(matchingHandler?.Handler is IWebDestination webDest)) continue;

                    ConvertWebDestination.Import(nrBlock, newDestination =>
                    {
                        handler.Handler = (IClientSideDestination)newDestination;
                    }, () =>
                    {
                        ConvertWebDestination.MapDestinationArguments(handler.Arguments, matchingHandler.Arguments);
                    }, () =>
                    {
                        handler.Handler?.Delete();
                    }, webDest, preProcess);
                }
            }
        }
        #endregion
        
        #region DropDownHandlers
        
        /// <summary>
        /// Covers three cases: an entity-typed source without a record list, an anonymous-structure
        /// source, and a plain special list with more than one entry. A dropdown with no same-named
        /// ComboBox matches none of them and is left unchanged.
        /// </summary>
        internal static void ProcessDropDown(AbstractWebInteractiveContentNode originalWebNode, ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            var newDropDowns = newWebNode.GetAllChildrenOfType<ServiceStudio.Plugin.NRWidgets.Dropdown>().ToArray();
            foreach (var dropDown in newDropDowns)
            {
                var widget = originalWebNode.GetAllChildrenOfType<ComboBox>()?.FirstOrDefault(x => x.Name == dropDown.Name);

                var typeReferenceSource = widget?.SourceAttributeParent?.AttributeType;
                // The entity branch applies only when SourceRecordList is null, so the list has to
                // be fetched by a new aggregate.
                if ((typeReferenceSource is Entity || typeReferenceSource is ReferenceEntity) && widget.SourceRecordList == null)
                {
					var entityName = widget.SourceAttributeParent.AttributeType.Name;
                
					// The entity is looked up by name, either among the module's own entities or
					// among the entities of all its references, depending on the kind of source
					// type.
					AbstractEntity entity =
                        typeReferenceSource is Entity ? dropDown.OwnerESpace.Entities.Where(x => x.Name == entityName).FirstOrDefault() :
                        typeReferenceSource is ReferenceEntity ? dropDown.OwnerESpace.References.SelectMany(xr => xr.ReferenceEntities).Where(xt => xt.Name == entityName).FirstOrDefault() :
                        null;
                
					// If the local lookup finds nothing, the reactive node is asked to supply the
					// entity as a reference.
					entity = entity ?? newWebNode.GetEntityAsReferenceIfAvailable(originalWebNode, typeReferenceSource.Name);

                    if (entity != null)
                    {

						IDropdown newDropDown = dropDown;
                    
						if (widget?.SourceAttribute != null)
                        {
                            // The label path joins the entity name and the attribute name; for
                            // example, entity Country with attribute Name gives "Country.Name".
                            newDropDown.SetLabels($"{entityName}.{widget.SourceAttribute.Name}");
                        }

                        // Values bind to the entity's identifier attribute, with "Id" used when
                        // the entity is neither kind.
                        string attribute = entity is Entity ? ((AbstractReferenceableEntity)(entity as Entity)).Identifier.Name : entity is ReferenceEntity ? (entity as ReferenceEntity).Identifier.Name : "Id";
                        newDropDown.SetValues($"{entityName}.{attribute}");

						// An existing Preparation client action is reused; otherwise one is
						// created and wired to initialization.
						var preparationFlow = newWebNode.ClientActions.Where(x => x.Name == "Preparation").FirstOrDefault()
						                      ?? CreatePreparationForReactiveScreen(newWebNode);

						// The fetch aggregate is added to the Preparation flow, and the dropdown
						// lists its "<aggregate>.List" output.
						var aggregate = AddFetchEntityAndRefreshNodeAtTheEnd(newWebNode, entity, preparationFlow);
                        newDropDown.SetList($"{aggregate.Name}.List");
                    }
                    if (widget.SpecialList != null && widget.SpecialList.Count > 1)
                    {
                        CreateDataActionForDropdownOptions(newWebNode, widget, out _, true);
                    }
                }
				else if (widget?.SourceAttributeParent is AnonymousStructureAttribute)
				{
					// For anonymous-structure sources, labels fall back to the parent name when no
					// SourceAttribute is set.
					IDropdown newDropDown = dropDown;
					if (widget.SourceAttributeParent != null)
					{
						if (widget.SourceAttribute != null)
						{
							newDropDown.SetLabels($"{widget.SourceAttributeParent.Name}.{widget.SourceAttribute.Name}");
						}
						else
						{
							newDropDown.SetLabels(widget.SourceAttributeParent.Name);
						}
					}
					// Values are bound only when the combobox names an identifier parent.
					if (widget.SourceIdentifierAttributeParent != null)
					{
						newDropDown.SetValues(widget.SourceIdentifierAttributeParent.Name);
					}
					// special list
					if (widget.SpecialList != null && widget.SpecialList.Count > 1)
					{
						CreateDataActionForDropdownOptions(newWebNode, widget, out _, true);
					}
				}
				else if (widget?.SpecialList != null && widget.SpecialList.Count > 1)
				{
					// Here the dropdown is bound entirely to the generated LoadDropdownOptions
					// output.
					IDropdown newDropDown = dropDown;
					
					var dataAction = CreateDataActionForDropdownOptions(newWebNode, widget, out var aggregate);
					
					if (dataAction != null && newDropDown != null)
					{					
						// For a combobox named Status, this gives the list
						// "LoadDropdownOptions.StatusList".
						newDropDown.SetList(dataAction.Name + "." + aggregate.Name);
						// "Label" and "Value" are the two attribute names of the anonymous
						// structure built by CreateDataActionForDropdownOptions.
						newDropDown.SetLabels($"Label");
						newDropDown.SetValues($"Value");
						
						newDropDown.SetVariable(widget.SpecialVariable?.GetText());
					}
				}
			}
        }


        /// <summary>
        /// Builds or extends the LoadDropdownOptions data action with one list output per combobox,
        /// filled from the special list via ListAppendAll. It returns null when there is nothing to
        /// convert or the flow lacks Start or End nodes.
        /// </summary>
        internal static DataScreenActionFlow CreateDataActionForDropdownOptions(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode webNode, ComboBox combobox, out GenericOutputParameter outputParameter, bool createTodoReminder = false)
        {
            outputParameter = null;

            if (webNode == null || combobox?.SpecialList == null || combobox.SpecialList.IsEmpty())
            {
                return null;
            }
            
            // SingleOrDefault means two data actions named LoadDropdownOptions would throw here.
            var loadDropdownOptionsDataAction = webNode.DataActions.SingleOrDefault(d => d.Name == "LoadDropdownOptions");
            
            if (loadDropdownOptionsDataAction == null)
            {
                loadDropdownOptionsDataAction = new DataScreenActionFlow(webNode, "LoadDropdownOptions");
                loadDropdownOptionsDataAction.CreateStandardNodes();
            }
            
            // The default Out1 output from CreateStandardNodes is removed so that only the
            // per-combobox lists remain.
            loadDropdownOptionsDataAction.OutputParameters.FirstOrDefault(d => d.Name == "Out1")?.Delete();

            // The output is named after the combobox; for example, Status gives "StatusList".
            outputParameter = new GenericOutputParameter(loadDropdownOptionsDataAction, $"{combobox.Name}List");
            

            var anonymousStructure = new AnonymousStructure(webNode.OwnerESpace);
            // The Value type comes only from the first special-list entry, so every entry is
            // written as that type.
            var attribute = new AnonymousStructureAttribute(anonymousStructure, "Value")
            {
                Type = combobox.SpecialList.First().ValueType.TraditionalToReactiveTypeConverter(webNode.OwnerESpace)
            };
            anonymousStructure.Attributes.Add(attribute);
            var attribute2 = new AnonymousStructureAttribute(anonymousStructure, "Label")
            {
                Type = BasicTypes.GetTextType(webNode.OwnerESpace)
            };
            anonymousStructure.Attributes.Add(attribute2);

            var listType = new ListType(webNode.OwnerESpace, anonymousStructure);

            outputParameter.Type = listType;

            Start startNode = (Start)loadDropdownOptionsDataAction.Nodes.OfType<Start>().FirstOrDefault();
            End endNode = (End)loadDropdownOptionsDataAction.Nodes.OfType<End>().FirstOrDefault();

            // On this early return the output parameter already exists on the flow and remains
            // assigned to the out argument.
            if (startNode == null || endNode == null)
            {
                return null;
            }
            // ListAppendAll is found by its fixed key among the service-center reference actions.
            var listAppendAll = webNode.OwnerESpace.ServiceCenterReference?.ReferenceActions.FirstIfSingleOrDefault(ac => ac.OriginalKey == FixedKeys.ListAppendAll);

            var systemListAppendAllExecuteAction = new ExecuteAction(loadDropdownOptionsDataAction, combobox.Name + listAppendAll.Name)
            {
                Action = listAppendAll
            };

            var listToWriteArg = (ReferenceGenericInputParameter)listAppendAll.InputParameters
                            .FirstOrDefault(arg => arg.OriginalKey == FixedKeys.ListAppendAll_RecordList);
            
            // The list argument is set to the output parameter's name, so the append writes into
            // the data action's output.
            systemListAppendAllExecuteAction.SetArgumentValue(listToWriteArg, outputParameter.Name);


            var recordsToAppendArg = (ReferenceGenericInputParameter)listAppendAll.InputParameters
                .FirstOrDefault(arg => arg.OriginalKey == FixedKeys.ListAppendAll_RecordsToAppend);
            
            if (recordsToAppendArg != null)
            {

                // All records are added as items of one list literal on the SourceList argument.
                ListLiteralExpression sourceListExp =
                    new ListLiteralExpression(systemListAppendAllExecuteAction.Arguments
                            .FirstOrDefault(x => x.DisplayName == "SourceList"),
                        Argument.ValuePropertyDescriptor);

                foreach (var specialListEntry in combobox.SpecialList.ToList())
                {

                    var listOfSpecialListElements = new RecordLiteralExpression(
                        new ListLiteralItem(sourceListExp),
                            ListLiteralItem.ValuePropertyDescriptor).Fields;

                    RecordLiteralField valueField = listOfSpecialListElements.FirstIfSingleOrDefault(f =>
                        f.AttributeName == "Value");

                    RecordLiteralField labelField = listOfSpecialListElements.FirstIfSingleOrDefault(f =>
                        f.AttributeName == "Label");

                    // Entries that parse as Boolean are written as "1" or "0"; for example, "True"
                    // becomes "1".
                    if (Boolean.TryParse(specialListEntry.Value, out var isBoolean))
                    {
                        valueField.SetValue(isBoolean ? "1" : "0");
                    }
                    else if (specialListEntry.ValueType is Text)
                    {
                        // Text values are quoted so that they become string literals, while other
                        // values are written raw.
                        valueField.SetValue(specialListEntry.Value.SurroundedInQuotes());
                    }
                    else
                    {
                        valueField.SetValue(specialListEntry.Value);
                    }

                    // Labels are always quoted because the Label attribute is Text.
                    labelField.SetValue(specialListEntry.Label.SurroundedInQuotes());
                }

            }


            // The append node takes over the End node's incoming links and its position, so
            // repeated calls keep inserting new nodes just before End.
            endNode.ReplaceIncomingLinksWithNewNode(systemListAppendAllExecuteAction);
            endNode.CopyNodeCoordinates(systemListAppendAllExecuteAction, true);
            
            // The reminder is placed at fixed coordinates in the flow.
            if(createTodoReminder)
                loadDropdownOptionsDataAction.CreateReminder($"TODO: Special List '{outputParameter.Name}' not being used", 4200, 1600, true);

            return loadDropdownOptionsDataAction;

        }

        /// <summary>
        /// The name of the client action that CreatePreparationForReactiveScreen makes.
        /// </summary>
        internal const string PreparationActionName = "Preparation";

        /// <summary>
        /// Creates a Start-to-End client action and makes it the OnInitialize destination. For
        /// blocks it also becomes the OnParametersChanged destination, so it runs again when inputs
        /// change.
        /// </summary>
        internal static ClientScreenActionFlow CreatePreparationForReactiveScreen(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            var preparationFlow = new ClientScreenActionFlow(newWebNode, PreparationActionName);
            newWebNode.OnInitialize.Destination = preparationFlow;
            if (newWebNode is ServiceStudio.Model.NRNodes.WebBlock newWebBlockNode)
            {
                newWebBlockNode.OnParametersChanged.Destination = preparationFlow;
            }

            var start = new Start(preparationFlow);
            // End is placed lower on the canvas than Start.
            var end = new End(preparationFlow) { Y = 3200 };

            start.LinkTo(end);

            return preparationFlow;
        }
        #endregion

        #region Sorting

        /// <summary>
        /// Deletes every RichWidgetListSortColumn extended property from all header cells of the
        /// reactive node.
        /// </summary>
        internal static void RemoveSortColumnMarkerExtendedProperties(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode)
        {
            var newHeaderCells = newWebNode.GetAllChildrenOfType<HeaderCell>().ToArray();
            foreach (var headerCell in newHeaderCells)
            {
                // The matching properties are copied into an array so that deleting them does not
                // alter the sequence being iterated.
                var sortExtendedProperties =
                    headerCell.ExtendedProperties.Where(p => p.AttributeName == "RichWidgetListSortColumn")
                        .ToArray();

                foreach (var sortExtendedProperty in sortExtendedProperties)
                {
                    sortExtendedProperty.Delete();
                }
            }
        }

        #endregion
    }
}
