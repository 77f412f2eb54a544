/*
 * Supplies the data-source operations that widgets and drag-and-drop use on a screen or block. It
 * lists the screen data that can feed a widget: datasets, local variables, input parameters and
 * data action outputs. It finds the one source that holds a requested type, and when none fits it
 * creates a query or an input parameter, or adds the type to an existing dataset. After a
 * dataset's entity is replaced, it heals the surrounding UI by rewriting names in text literals,
 * labels, If conditions, pagination arguments and screen titles, and by deleting widgets that
 * became invalid. Public entry points generally resolve a source with GetDataSourceForType first
 * and only then reuse, extend or create one, and creation goes through the provider registered in
 * UIProviders. The nested ScreenDataElementDataSource, DataSetDataSource and ReadOnlyDataSource
 * adapt model objects to IWidgetDataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.BuiltInBehaviors.AI.NaturalLanguage;
using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Commands.Properties;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using static BridaNia.Model.FlowNodeExtensions;
using IExpression = ServiceStudio.PluginAPI.Model.IExpression;
using IIcon = ServiceStudio.PluginAPI.Commands.IIcon;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using IContentNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;
using IType = ServiceStudio.PluginAPI.Model.IType;
using IInputParameter = ServiceStudio.PluginAPI.Model.IInputParameter;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    /// <summary>
    /// Holds no instance state besides a constant. Every operation works directly on the model
    /// objects it is given and mutates them unless a testOnly flag says otherwise.
    /// </summary>
    public sealed class DataSourceOperationsProvider : IDataSourceOperationsProvider
    {
        /// <summary>
        /// Metadata name looked up on ancestor container widgets by FindParentAccelerator. When
        /// such an ancestor exists, HealUIOnDataSourceChange is also allowed to rewrite text, not
        /// only If conditions.
        /// </summary>
        private const string AcceleratorMetaName = "AcceleratorName";

        /// <summary>
        /// Dry-run overload. It uses masterEntity both as the query entity and as its element type,
        /// passes no widget, and discards the type name and icon outputs of the full overload.
        /// </summary>
        public bool TestCreateQuery(IContentNode contentNode, IType masterEntity, out string queryName, QueryById withIdFilter = QueryById.No)
        {
            string operationTypeName;
            IIcon operationIcon;
            return TestCreateQuery(contentNode, null, masterEntity, masterEntity, out queryName, out operationTypeName, out operationIcon, withIdFilter);
        }

        /// <summary>
        /// Asks whether a dataset could be created, without creating it. A master type that is not
        /// an AbstractEntity returns false with every output null. Otherwise queryName receives the
        /// name the query would get. The icon and the type display name are fixed dataset values
        /// and are set whether or not the test succeeds.
        /// </summary>
        public bool TestCreateQuery(IContentNode contentNode, IWidget widget, IType masterEntity, IType type, out string queryName, out string operationTypeName, out IIcon operationIcon, QueryById withIdFilter = QueryById.No)
        {
            AbstractEntity masterEntityAbstract = masterEntity as AbstractEntity;
            if (masterEntityAbstract == null)
            {
                queryName = null;
                operationIcon = null;
                operationTypeName = null;
                return false;
            }
            // testOnly is true and the same-name check is off, so only the would-be name and the
            // success flag come back. The dataset out parameter is discarded.
            var createdQuery = CreateDataSetCommands.TryCreateDataSet(withIdFilter, null, (IWidgetOwner) contentNode, (ServiceStudio.Model.Interfaces.IWidget) widget, null, checkIfDataSetWithSameNameAlreadyExists: false, testOnly: true, out AbstractDataSet _, out queryName,
                entity: masterEntityAbstract, elementType: type.AsAbstractType(), attributesOverride: null);

            operationIcon = "ServiceStudio.Framework/Images/DataSet.ico".ToIcon();
            operationTypeName = AbstractDataSetKind<DataSet.Kind>.Instance.DisplayName;

            return createdQuery;
        }

        /// <summary>
        /// Creates a real query on the content node, using the master entity also as the element
        /// type, and wraps it as a DataSetDataSource. It returns null when InnerTryCreateQuery
        /// produced no dataset.
        /// </summary>
        public IWidgetDataSource TryCreateQuery(IContentNode contentNode, IType masterEntity, QueryById withIdFilter = QueryById.No)
        {
            var query = InnerTryCreateQuery(contentNode, null, masterEntity, masterEntity, null, out _, withIdFilter);
            if (query != null)
            {
                return new DataSetDataSource(query);
            }
            return null;
        }

        /// <summary>
        /// Same creation path, but with an explicit widget, element type and presenter context.
        /// Success means a dataset object came back, not the boolean that TryCreateDataSet reports.
        /// </summary>
        public bool TryCreateQuery(IContentNode contentNode, IWidget widget, IType masterEntity, IType type, IContext context, out string queryName, QueryById withIdFilter = QueryById.No)
        {
            return InnerTryCreateQuery(contentNode, widget, masterEntity, type, context, out queryName, withIdFilter) != null;
        }

        /// <summary>
        /// Shared creation step. The boolean returned by TryCreateDataSet is ignored, so callers
        /// judge success only by whether the dataset out value is non-null. The context is cast to
        /// IBaseAggregatorPresenter. A master type that is not an AbstractEntity is passed on as a
        /// null entity.
        /// </summary>
        private AbstractDataSet InnerTryCreateQuery(IContentNode contentNode, IWidget widget, IType masterEntity, IType type, IContext context, out string queryName, QueryById withIdFilter = QueryById.No)
        {
            _ = CreateDataSetCommands.TryCreateDataSet(withIdFilter, null, (IWidgetOwner) contentNode, (ServiceStudio.Model.Interfaces.IWidget) widget, (IBaseAggregatorPresenter) context, false, false, out var query, out queryName,
            entity: masterEntity as AbstractEntity, elementType: type.AsAbstractType(), attributesOverride: null);

            return query;
        }

        /// <summary>
        /// Lazily yields every screen data source of the node in a fixed order. First come direct
        /// children flagged IsScreenData: datasets are wrapped as DataSetDataSource and anything
        /// else as ScreenDataElementDataSource. Then come the output parameters of each data action
        /// on the NRNodes web node type. Last come the preparation datasets, local variables and
        /// input parameters on the Nodes web node type. Because it uses yield, callers such as
        /// HasAnyReferenceToEntity that call Any stop reading the model at the first hit.
        /// </summary>
        public IEnumerable<IWidgetDataSource> GetDataSources(IContentNode contentNode)
        {
            IEnumerable<ITreeElementWithTypeHierarchyRoot> directChildren = contentNode.AsAbstractObject().GetDirectChildrenOfType<ITreeElementWithTypeHierarchyRoot>().Where(src => src.IsScreenData);

            foreach (var element in directChildren)
            {
                if (element is AbstractDataSet abstractDataSet)
                {
                    yield return new DataSetDataSource(abstractDataSet);
                }
                else
                {
                    yield return new ScreenDataElementDataSource(element.AsDraggableObject());
                }
            }

            // Two AbstractWebInteractiveContentNode types from different namespaces are tested
            // separately. This one contributes each output parameter of each data action.
            if (contentNode is ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode webInteractiveContentNode1)
            {
                foreach (DataScreenActionFlow dataAction in webInteractiveContentNode1.DataActions)
                {
                    foreach (GenericOutputParameter outputParameter in dataAction.OutputParameters)
                    {
                        yield return new ScreenDataElementDataSource(outputParameter.AsDraggableObject());
                    }
                }
            }

            if (contentNode is ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode webContentNode)
            {
                // A node without a preparation skips this step. Only DataSet nodes inside the
                // preparation count as sources.
                if (webContentNode.Preparation != null)
                {
                    IEnumerable<DataSet> dataSets = webContentNode.Preparation.Nodes.OfType<DataSet>();
                    foreach (DataSet dataSet in dataSets)
                    {
                        yield return new DataSetDataSource(dataSet);
                    }
                }

                foreach (LocalVariable localVariable in webContentNode.LocalVariables)
                {
                    yield return new ScreenDataElementDataSource(localVariable.AsDraggableObject());
                }

                foreach (SerializableInputParameter inputParameter in webContentNode.InputParameters)
                {
                    yield return new ScreenDataElementDataSource(inputParameter.AsDraggableObject());
                }
            }
        }

        /// <summary>
        /// Maps an expression to the source it reads from. A dataset reference is checked first,
        /// then a tree element flagged IsScreenData. Anything else, such as a literal or non-screen
        /// data, yields the shared ReadOnlyDataSource rather than null, so null comes back only for
        /// a null expression. Implementations other than AbstractExpression make the cast throw.
        /// </summary>
        public IWidgetDataSource TryGetDataSource(IExpression expression)
        {
            if (expression == null) return null;
            AbstractExpression abstractExpression = (AbstractExpression) expression;

            AbstractDataSet dataSet = abstractExpression.TryGetDataSet();
            if (dataSet != null) return new DataSetDataSource(dataSet);

            ITreeElementWithTypeHierarchyRoot screenDataElement = abstractExpression.TryGetTreeElementWithTypeHierarchyRoot();
            if (screenDataElement != null && screenDataElement.IsScreenData) return new ScreenDataElementDataSource(screenDataElement.AsDraggableObject());

            return ReadOnlyDataSource.Instance;
        }

        /// <summary>
        /// True when the source's root element is a GenericOutputParameter of list type, which is
        /// how a data action's list output appears among the sources. A null source gives false.
        /// </summary>
        private static bool IsDataAction(IWidgetDataSource dataSource)
        {
            return dataSource?.AsScreenDataElement.Root is GenericOutputParameter outputParameter && outputParameter.VariableType is ListType;
        }

        /// <summary>
        /// Replaces the data of the dataset behind a widget with a dropped entity. A source that
        /// resolves to a data action list output returns true and is left untouched. It returns
        /// false when no dataset is found, when the type is not an entity, or when the dataset
        /// already uses or refers to that entity. With testOnly it only reports whether the
        /// replacement would happen.
        /// </summary>
        public bool TryReplaceOnDataSource(IWidgetWithReplaceableDataDescriptor widget, IContentNode contentNode, IWidgetDataSource source, IStructureType type, bool testOnly, bool showVerifyMessages)
        {
            // Only the given source is offered, with multiplicity Any. For example, a widget bound
            // to GetOrders that lacks the dropped Customer has no exact match, but it is the sole
            // candidate with a screen element, so GetOrders itself comes back.
            IWidgetDataSource dataSourceForType = GetDataSourceForType(contentNode, source.ToEnumerable(), type, DataSourceMultiplicity.Any, out _, out _);
            if (IsDataAction(dataSourceForType))
            {
                return true;
            }

            if (dataSourceForType is DataSetDataSource dataSource)
            {
                if (type is AbstractEntity masterEntity)
                {
                    AbstractDataSet dataSet = dataSource.DataSet;
                    // Replacement needs three things: the dataset has a master entity,
                    // GetAttributeReferringEntity finds no attribute for the dropped entity, and
                    // the entity is not already among EntitiesUsedInQuery. Failing any of them
                    // falls through to return false.
                    if (dataSet?.GetMasterEntity() != null && dataSet.GetAttributeReferringEntity(masterEntity) == null && !dataSet.EntitiesUsedInQuery.Contains(masterEntity))
                    {
                        if (!testOnly)
                        {
                            var list = new List<AbstractObject>();
                            AbstractObject parent = contentNode.GetOwnerEspace().AsAbstractObject();

                            // Errors are counted across the whole eSpace before and after the
                            // replacement. For example, 2 errors before and 5 after gives 3 new
                            // errors, so the messages are shown. A replacement that clears errors
                            // gives zero or less, so nothing is shown.
                            var errorsBeforeDataSetReplaces = parent.Verify().Count(msg => msg.Type == MessageType.Error);

                            // The referer filter limits rewritten references to objects under this
                            // content node that sit outside every widget or inside the target
                            // widget. PathContains stops climbing at a content node. The last
                            // lambda scores an attribute -1 when a referer inside the widget
                            // actually uses it, and 1 otherwise. attrsMapping pairs old attributes
                            // with new ones, and tryGetReplacement later rewrites sort
                            // expressions.
                            ReplaceEntityHelper.ReplaceData(dataSet, masterEntity, referer => PathContains(referer, contentNode.AsAbstractObject()) && (referer.FindParentOrSelf<AbstractWidget>() == null || referer.IsChildOf(widget as AbstractObject)), out var attrsMapping, out var tryGetReplacement, attr => attr.Referers.Where(r => PathContains(r, widget as AbstractObject)).Any(referer => attr.IsBeingUsed(referer, attr)) ? -1 : 1);

                            // UI healing needs a widget. Without one, only the dataset data is
                            // replaced and animated.
                            if (widget != null)
                            {
                                HealUIInsideWidget(widget, attrsMapping, tryGetReplacement);

                                // Collapses the attribute pairs into old-entity to new-entity
                                // pairs. Distinct on the old ParentRecord keeps one pair per
                                // entity, so ToDictionary never meets a duplicate key even when
                                // many attributes come from the same entity.
                                var mapping = attrsMapping.Distinct(pair => pair.Key.ParentRecord).ToDictionary(pair => pair.Key.ParentRecord as AbstractEntity, pair => pair.Value.ParentRecord as AbstractEntity);
                                list.AddRange(HealUIOnContentNode(contentNode, mapping));
                            }

                            // The aggregator of the owning eSpace animates the dataset and every
                            // object that content-node healing reported as changed.
                            var aggr = Runtime.Instance.GetAggregator(contentNode.AsAbstractObject().OwnerESpace);
                            aggr.StartStarsAnimation(dataSet);
                            list.Apply((obj) =>
                            {
                                aggr.StartStarsAnimation(obj);
                            });

                            var errorsAfterDataSetReplaces = parent.Verify().Count(msg => msg.Type == MessageType.Error);
                            var numberOfNewErrorsAfterReplace = errorsAfterDataSetReplaces - errorsBeforeDataSetReplaces;

                            if (showVerifyMessages && numberOfNewErrorsAfterReplace > 0)
                            {
                                aggr.ShowVerifyMessages();
                            }
                        }

                        // Natural-language metadata for the dataset is set or generated only when
                        // the AI_NL2Agg feature flag is on and this is not a test run. It runs
                        // whether or not a widget was given.
                        if (FeaturesProvider.Values.AI_NL2Agg && !testOnly)
                        {
                            DataSetNLMetadataGenerator.TrySetOrGenerateDataSetSentence(dataSet, DataSetSentenceGenerationTelemetry.InteractionType.DragDropCreate);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Climbs from obj's parent upward and reports whether ancestor is reached before a content
        /// node is crossed. obj itself is never compared. For an expression in widget W on screen
        /// S, PathContains(expr, S) checks W, recurses, then meets S and returns true. Asking for
        /// another screen S2 stops at S and returns false. A null ancestor or reaching the root
        /// also gives false.
        /// </summary>
        internal static bool PathContains(AbstractObject obj, AbstractObject ancestor)
        {
            AbstractObject parent = obj.GetParent();
            if (ancestor == null || parent == null)
            {
                return false;
            }

            if (parent.Equals(ancestor))
            {
                return true;
            }

            if (parent is IContentNode)
            {
                return false;
            }

            return PathContains(parent, ancestor);
        }

        /// <summary>
        /// Recursively climbs through ancestor widgets whose descriptor is an
        /// IContainerWidgetDescriptor. It returns true as soon as one carries metadata named
        /// AcceleratorMetaName. The starting widget's own metadata is not checked.
        /// </summary>
        public static bool FindParentAccelerator(AbstractWidget widget)
        {
            var parentWidgetAccelerator = widget.FindParentWidgetThatBehavesAsDescriptor<IContainerWidgetDescriptor>();
            if (parentWidgetAccelerator == null)
            {
                return false;
            }

            if (((BridaNia.Model.UI.IWidget) parentWidgetAccelerator).Metadata.Any(m => m.Name == AcceleratorMetaName))
            {
                return true;
            }

            return FindParentAccelerator(parentWidgetAccelerator);
        }

        /// <summary>
        /// Handles a source picked by the user. An action signature needs a
        /// ReferenceGenericOutputParameter of record list type among its descendants, and is then
        /// wired through a data action. A structure type delegates to the general overload with no
        /// current widget sources and MultipleRows. Any other kind returns false. In test mode the
        /// action case returns true without creating anything.
        /// </summary>
        public bool TryCreateOrUpdateDataSource(IWidgetWithReplaceableDataDescriptor widget, IContentNode contentNode, IWidgetDataSource source, ICustomizableDataSource selectedSource, bool testOnly, out IScreenDataElement createdOrUpdatedSource)
        {
            createdOrUpdatedSource = null;

            switch (selectedSource)
            {
                case BridaNia.Model.Logic.IActionSignature actionSignature:
                {
                    var listOfSubStructures = ((AbstractObject) actionSignature).GetAllChildrenOfType<ReferenceGenericOutputParameter>().ToList();
                    if (!listOfSubStructures.Any())
                    {
                        return false;
                    }

                    // The first record-list output wins. For an action with outputs Count
                    // (integer) and Items (record list), Items is chosen.
                    var referenceOutput = listOfSubStructures.FirstOrDefault(item => item.VariableType is IRecordListType);
                    if (referenceOutput == null)
                    {
                        return false;
                    }

                    if (testOnly)
                    {
                        return true;
                    }

                    createdOrUpdatedSource = TryGetOrCreateDataAction(actionSignature, source, widget, contentNode, referenceOutput);
                    return createdOrUpdatedSource != null;
                }

                case IStructureType structureType:
                    // With an empty widget source list, GetDataSourceForType skips its widget
                    // branch and searches all sources of the node.
                    return TryCreateOrUpdateDataSource(contentNode, Enumerable.Empty<IWidgetDataSource>(), structureType, DataSourceMultiplicity.MultipleRows, testOnly, out _, out _, out createdOrUpdatedSource);
            }

            return false;
        }

        /// <summary>
        /// Heals If conditions and, under accelerators, text after a widget switches to a
        /// structure-type source. The work is wrapped in Safe.Action and run through
        /// ExecuteWithSilentErrorHandling under the tag HealUIOnDataSourceChange.
        /// </summary>
        public static void SafeHealingStructureType(
            IWidgetWithReplaceableDataDescriptor newWidget,
            IContentNode contentNode,
            IWidgetDataSource originalWidgetSource,
            string possibleNewDataSourceName)
        {
            ExecutionExtensions.ExecuteWithSilentErrorHandling(
                Safe.Action(() =>
                {
                    // IndexOf gives the first dot, so "GetOrders.List.Current" becomes
                    // "GetOrders". A name with no dot (-1) or with a leading dot (0) is kept
                    // whole.
                    int lastDotIndex = possibleNewDataSourceName.IndexOf(".", StringComparison.Ordinal);
                    if (lastDotIndex > 0)
                    {
                        possibleNewDataSourceName = possibleNewDataSourceName.Substring(0, lastDotIndex);
                    }

                    // Returns the text mapping, or null when there is nothing to heal. The
                    // source-name mapping for conditions comes back through the out parameter.
                    var mappingStrategy = ReplaceEntityHelper.DecideMappingStrategy(
                        (ServiceStudio.Model.Interfaces.IContentNode)contentNode,
                        originalWidgetSource,
                        possibleNewDataSourceName,
                        out Dictionary<string, string> sourceMapping);

                    if (mappingStrategy != null)
                    {
                        HealingSourceHandler(newWidget, contentNode, originalWidgetSource, sourceMapping, mappingStrategy);
                    }
                }),
                "HealUIOnDataSourceChange");
        }

        /// <summary>
        /// Works out the name to look for in conditions, then heals. A source whose root's parent
        /// is a DataScreenActionFlow is referred to by the data action's name, matching the
        /// "Action.Output" form that BuildNodeAndLogic writes. Otherwise the source's own Name is
        /// used. A null source leaves the name null, which skips If healing.
        /// </summary>
        private static void HealingSourceHandler(IWidgetWithReplaceableDataDescriptor newWidget, IContentNode contentNode, IWidgetDataSource originalWidgetSource, Dictionary<string, string> sourceMapping, Dictionary<string, string> mappingStrategy)
        {
            string existingSourceName = originalWidgetSource?.Name;

            if (((BridaNia.Model.IObjectSignature) originalWidgetSource?.AsScreenDataElement.Root)?.Parent is DataScreenActionFlow sourceDataAction)
            {
                existingSourceName = sourceDataAction.Name;
            }

            // newWidget must be an AbstractWidget, or the cast throws. The flag it produces gates
            // text healing in HealUIOnDataSourceChange.
            bool isAccelerator = FindParentAccelerator((AbstractWidget) newWidget);

            HealUIOnDataSourceChange(contentNode, mappingStrategy, sourceMapping, existingSourceName, isAccelerator);
        }

        /// <summary>
        /// Same healing flow as SafeHealingStructureType, but ReplaceDataActionsHelper decides the
        /// mappings from the parent and data action names, and the source name is not truncated.
        /// </summary>
        public static void SafeHealingDataActions(
            IWidgetWithReplaceableDataDescriptor newWidget,
            IContentNode contentNode,
            IWidgetDataSource originalWidgetSource,
            string dataParentName,
            string dataActionName)
        {
            ExecutionExtensions.ExecuteWithSilentErrorHandling(
                Safe.Action(() =>
                {
                    var mappingStrategy = ReplaceDataActionsHelper.DecideMappingStrategy(
                        contentNode,
                        originalWidgetSource,
                        dataParentName,
                        dataActionName,
                        out Dictionary<string, string> sourceMapping);

                    if (mappingStrategy != null)
                    {
                        HealingSourceHandler(newWidget, contentNode, originalWidgetSource, sourceMapping, mappingStrategy);
                    }
                }),
                "HealUIOnDataSourceChange");
        }

        /// <summary>
        /// Fills a freshly created data action so it exposes the referenced action's output. Its
        /// first output takes the name and type of outputParam, which requires the data action to
        /// have at least one output. It then builds Start, Execute Server Action, Assign and End
        /// nodes, stacked with Below and chained through Target. For a data action named GetOrders
        /// and an output Orders, the assignment reads Orders = GetOrders.Orders.
        /// </summary>
        private static ScreenDataElementDataSource BuildNodeAndLogic(
            BridaNia.Model.UI.Mobile.IDataAction dataAction,
            BridaNia.Model.Logic.IActionSignature referenceAction,
            ReferenceGenericOutputParameter outputParam)
        {
            var outputParamSignature = (BridaNia.Model.IParameterSignature) outputParam;
            var dataActionOutput = (BridaNia.Model.IParameter) dataAction.OutputParameters.First();
            dataActionOutput.Name = outputParam.Name;
            dataActionOutput.DataType = outputParamSignature.DataType;

            var startNode = dataAction.CreateNode<BridaNia.Model.Logic.Nodes.IStartNode>();

            var executeServerActionNode = dataAction.CreateNode<BridaNia.Model.Logic.Nodes.IExecuteServerActionNode>()
                    .Below(startNode);
            executeServerActionNode.Action = referenceAction;

            var assignNode = dataAction.CreateNode<BridaNia.Model.Logic.Nodes.IAssignNode>()
                .Below(executeServerActionNode);
            var assignment = assignNode.CreateAssignment();
            assignment.SetVariable(outputParam.Name);
            assignment.SetValue($@"{((BridaNia.Model.IFlowSignature) dataAction).Name}.{outputParam.DisplayName}");

            var endNode = dataAction.CreateNode<BridaNia.Model.Logic.Nodes.IEndNode>().Below(assignNode);

            // The nodes are linked only after all of them exist. Each Target points to the node
            // created below it, so the flow runs top to bottom.
            startNode.Target = executeServerActionNode;
            executeServerActionNode.Target = assignNode;
            assignNode.Target = endNode;

            return new ScreenDataElementDataSource(((ITreeElementWithTypeHierarchyRoot) dataActionOutput).AsDraggableObject());
        }

        /// <summary>
        /// Reuses the widget's current source when its type has the same absolute key as the
        /// output's type. Otherwise it creates a data action named after the action on a mobile
        /// screen or block and fills it. Other content nodes return null. If building yields
        /// nothing, the given source is returned instead.
        /// </summary>
        private static IScreenDataElement TryGetOrCreateDataAction(BridaNia.Model.Logic.IActionSignature action, IWidgetDataSource source, IWidgetWithReplaceableDataDescriptor widget, IContentNode contentNode, ReferenceGenericOutputParameter outputParam)
        {
            var dataActionSignature = (AbstractObject) action;
            // Keys are compared as strings. A null anywhere in the widget chain makes the left
            // side null, which never equals the key string, so a new data action is created.
            if (widget?.DataSource?.AsScreenDataElement?.Type?.AsAbstractType()?.GetAbsoluteKey().ToString() == ((outputParam.VariableType as AbstractObject).GetAbsoluteKey()).ToString())
            {
                return source.AsScreenDataElement;
            }

            BridaNia.Model.UI.Mobile.IDataAction dAction = null;
            switch (contentNode)
            {
                case BridaNia.Model.UI.Mobile.IMobileScreen mScreen:
                    dAction = mScreen.CreateDataAction(dataActionSignature.Name);
                    break;

                case BridaNia.Model.UI.Mobile.IMobileBlock mBlock:
                    dAction = mBlock.CreateDataAction(dataActionSignature.Name);
                    break;

                default:
                    return null;
            }

            var createdSource = BuildNodeAndLogic(dAction, action, outputParam);
            return createdSource?.AsScreenDataElement ?? source.AsScreenDataElement;
        }

        /// <summary>
        /// Regenerates an expression's text while substituting mapped names inside text literals
        /// only, leaving identifiers as they are. The caller reads TextChanged and, when it is set,
        /// writes the Text result back.
        /// </summary>
        private class ReplaceTextLiteralsVisitor : GenerateTextVisitor
        {
            public bool TextChanged { get; private set; }

            private IDictionary<string, string> Mapping;

            public ReplaceTextLiteralsVisitor(ScopeEntryRoot ownerScope, IDictionary<string, string> mapping, bool trimFormatting = false, bool stopOnIndexer = false, bool skipFormatting = false) : base(ownerScope, trimFormatting, stopOnIndexer, skipFormatting)
            {
                this.Mapping = mapping;
            }

            /// <summary>
            /// The substitution goes into a new TextLiteral that is handed to the base visitor, so
            /// the original element object is not changed and only the generated text differs.
            /// </summary>
            public override VisitorResult OnEnter(TextLiteral element)
            {
                var newValue = ReplaceOccurrences(Mapping, element.Value);
                if (newValue != null)
                {
                    element = new TextLiteral(element.OwnerExpression, newValue);
                    this.TextChanged = true;
                }

                return base.OnEnter(element);
            }
        }

        /// <summary>
        /// Maps replaced entities to UI text changes. It keeps only old entities that no dataset on
        /// the node still uses, so names that remain valid elsewhere are not rewritten. For Order
        /// to Customer it maps both "Orders" to "Customers" and "Order" to "Customer", then
        /// delegates to the name-based overload.
        /// </summary>
        internal IEnumerable<AbstractObject> HealUIOnContentNode(IContentNode contentNode, Dictionary<AbstractEntity, AbstractEntity> entsMapping)
        {
            var theResult = new List<AbstractObject>();

            IDictionary<AbstractEntity, AbstractEntity> destroyedEntitiesMap =
                entsMapping.Where(pair => !HasAnyReferenceToEntity(contentNode, pair.Key)).ToDictionary();
            if (destroyedEntitiesMap.IsEmpty())
            {
                return theResult;
            }

            IDictionary<string, string> namesMapping = destroyedEntitiesMap.SelectMany(pair => new[]
                {
                    new KeyValuePair<string, string>(pair.Key.GetPrettyNamePluralAllowingInvalidChars(), pair.Value.GetPrettyNamePluralAllowingInvalidChars()),
                    new KeyValuePair<string, string>(pair.Key.GetPrettyNameAllowingInvalidChars(), pair.Value.GetPrettyNameAllowingInvalidChars())
                })  // the singular/plural forms are different, but the pretty name are equals; the replace occurr only once
                .Distinct(pair => pair.Key).ToDictionary();

            var widgetTextChanges = HealUIOnContentNode(contentNode, namesMapping);
            return widgetTextChanges;
        }

        /// <summary>
        /// Text healing needs three things: a non-empty mapping, a widget under an accelerator, and
        /// the PGE_SelectData_AcceleratorsProcessor flag. Condition and pagination healing runs
        /// independently whenever a source mapping and an existing source name are present.
        /// </summary>
        private static void HealUIOnDataSourceChange(
            IContentNode contentNode,
            IDictionary<string, string> textMapping,
            IDictionary<string, string> sourceMapping,
            string existingSourceName,
            bool isAccelerator)
        {
            if (!textMapping.IsNullOrEmpty() && isAccelerator && FeaturesProvider.Values.PGE_SelectData_AcceleratorsProcessor)
            {
                HealUIOnContentNode(contentNode, textMapping);
            }

            // Nevertheless, we still need to heal the IF because a source can be transformed into another
            if (!sourceMapping.IsNullOrEmpty() && !existingSourceName.IsNullOrEmpty())
            {
                HealUIOnIfsSourceNode(contentNode, sourceMapping, existingSourceName);
            }
        }

        /// <summary>
        /// Returns a rewritten condition only when its DisplayName contains the existing source
        /// name (ordinal, case-sensitive) and the mapping actually changed it. Otherwise it returns
        /// an empty string, which callers read as leave unchanged. For example,
        /// "GetOrders.List.Empty" with GetOrders mapped to GetCustomers becomes
        /// "GetCustomers.List.Empty".
        /// </summary>
        private static string ReplaceIfExpression(IDictionary<string, string> namesMapping, AbstractExpression condition, string existingSourceName)
        {
            if (condition != null && condition.DisplayName.Contains(existingSourceName))
            {
                var resultExpression = ReplaceOccurrences(namesMapping, condition.DisplayName);

                if (!resultExpression.IsNullOrEmpty())
                {
                    return resultExpression;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Makes three passes over the node: front-end If widgets, If nodes in logic flows, and
        /// Pagination block instances' TotalCount argument. The widget list is materialized once
        /// and reused for the If widgets and the pagination search.
        /// </summary>
        private static void HealUIOnIfsSourceNode(IContentNode contentNode, IDictionary<string, string> namesMapping, string existingSourceName)
        {
            var allChildrenWidgets = contentNode.AsAbstractObject().GetAllChildrenOfType<AbstractWidget>().ToList();

            var ifsWebWidget = allChildrenWidgets.OfType<ServiceStudio.Model.NRWebWidgets.If>().ToList();
            foreach (var ifElementWebWidget in ifsWebWidget)
            {
                // If IFs in front-end
                var newCondition = ReplaceIfExpression(namesMapping, ifElementWebWidget.Condition, existingSourceName);
                if (!newCondition.IsNullOrEmpty())
                {
                    ifElementWebWidget.SetCondition(newCondition);
                }
            }

            var ifs = contentNode.AsAbstractObject().GetAllChildrenOfType<ServiceStudio.Model.Nodes.If>().ToList();
            foreach (ServiceStudio.Model.Nodes.If ifElement in ifs)
            {
                var newCondition = ReplaceIfExpression(namesMapping, ifElement.Condition, existingSourceName);
                if (!newCondition.IsNullOrEmpty())
                {
                    ifElement.SetCondition(newCondition);
                }
            }

            // Pagination blocks are found by a display name containing Navigation\Pagination,
            // since the C# escape gives one backslash. The argument must be named exactly
            // TotalCount. A missing argument or one that is not an Argument yields a null value
            // and is skipped.
            var paginationBlockInstance = allChildrenWidgets.OfType<ServiceStudio.Model.NRWebWidgets.WebBlockInstance>().Where(w => w.DisplayName.Contains("Navigation\\Pagination")).ToList();
            foreach (var pagination in paginationBlockInstance)
            {
                var paginationTotalCountArgument = pagination.InputArguments.FirstOrDefault(x => x.ParameterName.Equals("TotalCount"));
                var totalCountArgumentValue = (paginationTotalCountArgument as Argument)?.Value?.GetText();
                if (!totalCountArgumentValue.IsNullOrEmpty() && totalCountArgumentValue.Contains(existingSourceName))
                {
                    var newTotalCountArgumentValue = ReplaceOccurrences(namesMapping, totalCountArgumentValue);
                    // The new value is written through the Argument value property descriptor,
                    // rather than on a field, and only when the old text mentioned the existing
                    // source name.
                    Argument.ValuePropertyDescriptor.SetValue(paginationTotalCountArgument, newTotalCountArgumentValue);
                }
            }
        }

        /// <summary>
        /// Rewrites mapped names in every widget of the node and then in the screen title,
        /// returning each changed object. Plain text widgets are edited directly. Expressions from
        /// custom expression or input widgets, Input prompts, Button labels and inline expressions
        /// go through ReplaceTextLiteralsVisitor. A null or empty mapping returns an empty
        /// sequence.
        /// </summary>
        private static IEnumerable<AbstractObject> HealUIOnContentNode(IContentNode contentNode, IDictionary<string, string> namesMapping)
        {
            if (namesMapping.IsNullOrEmpty())
            {
                return Enumerable.Empty<AbstractObject>();
            }

            var result = new List<AbstractObject>();
            IEnumerable<AbstractWidget> children = contentNode.AsAbstractObject().GetAllChildrenOfType<AbstractWidget>();
            foreach (AbstractWidget widget in children)
            {
                AbstractExpression expression = null;

                switch (widget)
                {
                    case IText text:
                        var result2 = ReplaceOccurrences(namesMapping, text.Value);
                        if (result2 != null)
                        {
                            text.Value = result2;
                            result.Add(widget);
                        }

                        break;

                    case ICustomWidget customWidget:
                        IExpression targetExpression = null;
                        switch (customWidget.CustomWidgetDescriptor)
                        {
                            case IExpressionWidgetDescriptor descriptor:
                                targetExpression = descriptor?.GetExpression(customWidget);
                                break;

                            case IInputWidgetDescriptor inputWidget:
                                targetExpression = inputWidget.PromptProperty.GetExpression(customWidget);
                                break;

                            default:
                                // continue inside the inner switch applies to the foreach. Custom
                                // widgets whose descriptor exposes no text expression are skipped,
                                // and so are the other widget kinds below.
                                continue;
                        }

                        expression = targetExpression as AbstractExpression;
                        break;

                    case ServiceStudio.Model.WebWidgets.Input input:
                        expression = input.Prompt;
                        break;

                    case ServiceStudio.Model.WebWidgets.Button button:
                        expression = button.Label;
                        break;

                    case ServiceStudio.Model.WebWidgets.InlineExpression inlineExpression:
                        expression = inlineExpression.Value;
                        break;

                    default:
                        continue;
                }

                // Stays null for widgets that have, for example, no prompt or label expression.
                // Those widgets are left alone.
                if (expression != null)
                {
                    ReplaceTextLiteralsVisitor visitor = new ReplaceTextLiteralsVisitor(expression.Scope, namesMapping, false, false);
                    expression.RootExpressionElement.Accept(visitor);
                    if (visitor.TextChanged)
                    {
                        // Replaces the whole expression through its parent and associated property
                        // with the regenerated text, rather than editing elements in place.
                        AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, visitor.Text);
                        result.Add(widget);
                    }
                }
            }

            // A mobile screen title is plain text, while a web screen title is an expression. Only
            // one of the two branches can run.
            if (contentNode is BridaNia.Model.UI.Mobile.IMobileScreen mobileScreen && mobileScreen.Title != null)
            {
                var result3 = ReplaceOccurrences(namesMapping, mobileScreen.Title.Text);
                if (result3 != null)
                {
                    mobileScreen.SetTitle(result3);
                    result.Add(contentNode.AsAbstractObject());
                }
            }
            else if (contentNode is BridaNia.Model.UI.Web.IWebScreen webScreen && webScreen.Title != null && webScreen.Title is AbstractExpression titleExpression)
            {
                var visitor = new ReplaceTextLiteralsVisitor(titleExpression.Scope, namesMapping, false, false);
                titleExpression.RootExpressionElement.Accept(visitor);
                if (visitor.TextChanged)
                {
                    AbstractExpression.SetExpression(titleExpression.GetParent(), titleExpression.AssociatedProperty, visitor.Text);
                    result.Add(contentNode.AsAbstractObject());
                }
            }

            return result;
        }

        /// <summary>
        /// Heals a widget after its data was replaced. It walks the descendants of
        /// ContextForAfterReplaceData, renames attribute labels in text or label widgets as
        /// WidgetTypesToProcess says, retypes inputs bound to entity attributes and deletes invalid
        /// widgets. Emptied containers are removed after the walk, then the sort provider fixes
        /// list sort columns and deletes sorts it cannot fix. A null context returns an empty list.
        /// </summary>
        internal IEnumerable<AbstractObject> HealUIInsideWidget(IWidgetWithReplaceableDataDescriptor widget, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attrsMapping, Func<AbstractExpression, string> tryGetReplacement)
        {
            var result = new List<AbstractObject>();
            IWidget context = widget.ContextForAfterReplaceData;

            if (context == null)
            {
                return result;
            }

            AfterReplaceWidgets widgetTypesToProcess = widget.WidgetTypesToProcess;
            // Attributes without a label are skipped. Distinct on the old label avoids duplicate
            // dictionary keys. Mapping Order.Name to Customer.Name gives "Name" to "Name", which
            // changes no text.
            IDictionary<string, string> namesMapping = attrsMapping
                .Where(pair => pair.Key.Label != null)
                .Distinct(pair => pair.Key.Label)
                .ToDictionary(pair => pair.Key.Label, pair => pair.Value.Label);

            var allWidgets = context.AsAbstractObject().GetAllChildrenOfType<AbstractWidget>();
            var orderedWidgets = allWidgets.Reverse().ToList();
            // Containers emptied by deletions are gathered here and deleted only after every child
            // has been visited.
            var disconnectedInputWidgets = new List<ICustomWidget>();

            // Reverse to process deepper widgets first and not process removed widgets
            foreach (var child in orderedWidgets)
            {
                // Values other than Text and Label rename nothing, but input healing and
                // invalid-widget deletion still run for every child.
                switch (widgetTypesToProcess)
                {
                    case AfterReplaceWidgets.Text:
                    {
                        if (child is IText text)
                        {
                            var result2 = ReplaceOccurrences(namesMapping, text.Value);
                            if (result2 != null)
                            {
                                text.Value = result2;
                                result.Add(child);
                            }
                        }

                        break;
                    }

                    case AfterReplaceWidgets.Label:
                    {
                        if (child is ICustomWidget customWidget && customWidget.CustomWidgetDescriptor is ILabelWidgetDescriptor labelWidget)
                        {
                            string text = labelWidget.GetText(customWidget);
                            var result2 = ReplaceOccurrences(namesMapping, text);
                            if (result2 != null)
                            {
                                labelWidget.SetText(customWidget, result2);
                                result.Add(child);
                            }
                        }

                        break;
                    }
                }

                if (child is ICustomWidget widgetThatMightBeInput && widgetThatMightBeInput.CustomWidgetDescriptor is IInputWidgetDescriptor inputWidgetDescriptor)
                {
                    TryHealInputWidget(widgetThatMightBeInput, inputWidgetDescriptor);
                }

                DeleteChildWidgetIfInvalid(child, disconnectedInputWidgets);
            }

            disconnectedInputWidgets.Apply(parentWidget => parentWidget.Delete());

            var widgetSortProvider = context.AsAbstractObject().GetIntelliWarpProvider();
            if (widgetSortProvider != null)
            {
                // tryGetReplacement, from ReplaceData, rewrites sort expressions. The sorts it
                // cannot map come back in objectsToRemove and are deleted from a ToList copy.
                var fixedObjects = widgetSortProvider.FixListSortColumn(context.AsAbstractObject(), tryGetReplacement, out var objectsToRemove);
                objectsToRemove.ToList().Apply(sort => sort.Delete());

                result.AddRange(fixedObjects);
            }

            return result;
        }
        /// <summary>
        /// Deletes only loaded, invalid, user-deletable widgets. After the deletion, if its parent
        /// is a placeholder of a row-cell or container custom widget that now has no widgets, the
        /// owning custom widget is queued for deletion by the caller.
        /// </summary>
        private static void DeleteChildWidgetIfInvalid(AbstractWidget child, List<ICustomWidget> parentWidgetsToDelete)
        {
            if (child.IsLoaded && !child.IsValid && child.CanBeUserDeleted)
            {
                child.Delete();

                if (child.GetParent() is IPlaceholderWidget placeholderWidgetParent)
                {
                    ICustomWidget widgetParentDescriptor = placeholderWidgetParent.Parent;

                    if ((widgetParentDescriptor.CustomWidgetDescriptor is IRowCellWidgetDescriptor || widgetParentDescriptor.CustomWidgetDescriptor is IContainerWidgetDescriptor) && placeholderWidgetParent.Widgets.IsEmpty())
                    {
                        parentWidgetsToDelete.Add(widgetParentDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the descriptor's first VariableProperty, and First throws if there is none. When
        /// its expression is bound to a ReferenceEntityAttribute, the input type follows the
        /// attribute's underlying type. Max length takes the attribute's Length as an integer
        /// literal, or 0 when it is not one.
        /// </summary>
        private static void TryHealInputWidget(ICustomWidget inputWidget, IInputWidgetDescriptor inputWidgetDescriptor)
        {
            if (((ICustomWidgetDescriptor) inputWidgetDescriptor).Properties.OfType<VariableProperty>().First().GetExpression(inputWidget)?.GetAssociatedObject() is ReferenceEntityAttribute refAttribute)
            {
                inputWidgetDescriptor.SetInputType(inputWidget, refAttribute.Type.UnderlyingType.AsPlugInTypeKind());
                inputWidgetDescriptor.MaxLengthProperty.SetValue(inputWidget, refAttribute.Length.AsIntegerLiteral() ?? 0);
            }
        }

        /// <summary>
        /// True only for an entity that some dataset source on the node uses in its query.
        /// Non-dataset sources never count, and Any stops at the first match in the lazy
        /// GetDataSources sequence.
        /// </summary>
        internal bool HasAnyReferenceToEntity(IContentNode node, AbstractNamedRecord type)
        {
            return type is AbstractEntity && GetDataSources(node).Any(source =>
            {
                DataSetDataSource dataSet = source as DataSetDataSource;
                return dataSet != null && dataSet.DataSet.EntitiesUsedInQuery.Contains(type);
            });
        }

        /// <summary>
        /// Applies every pair in turn with ordinal, case-sensitive String.Replace, so later pairs
        /// see earlier results. For example, mapping "Order" to "Customer" turns "Order list" into
        /// "Customer list". It returns null for a null input and also when nothing changed, and
        /// callers treat null as no edit.
        /// </summary>
        private static string ReplaceOccurrences(IDictionary<string, string> mapping, string value)
        {
            if (value == null)
            {
                return null;
            }

            var newText = value;
            foreach (var pair in mapping)
            {
                newText = newText.Replace(pair.Key, pair.Value);
            }

            if (newText == value)
            {
                return null;
            }

            return newText;
        }

        /// <summary>
        /// Finds or makes the source for a type. A found source that already holds the type is
        /// reused as it is. A found source without it gets the type added, or the call fails if
        /// CanAdd refuses. With no source, creation happens only if allowed and the type belongs to
        /// the node's eSpace: email screens get a list input parameter, other nodes get a query. In
        /// test mode only names and flags are computed.
        /// </summary>
        public bool TryCreateOrUpdateDataSource(IContentNode contentNode, IEnumerable<IWidgetDataSource> currentWidgetSources, IStructureType type, DataSourceMultiplicity multiplicity, bool testOnly, out string dataSourceName, out bool returnsSingleRow, out IScreenDataElement createdOrUpdatedSource)
        {
            IWidgetDataSource source;

            source = GetDataSourceForType(contentNode, currentWidgetSources, type, multiplicity, out IScreenDataElement typeElement, out bool allowToCreateSource);
            if (source != null)
            {
                if (typeElement == null && !source.CanAdd(type))
                {
                    dataSourceName = null;
                    createdOrUpdatedSource = null;
                    returnsSingleRow = false;
                    return false;
                }

                if (typeElement == null)
                {
                    createdOrUpdatedSource = source.AsScreenDataElement;
                    if (testOnly)
                    {
                        // In test mode the name is predicted without adding anything. A source
                        // named GetOrders plus type Customer yields "GetOrders.Customer".
                        dataSourceName = createdOrUpdatedSource.FullName + "." + type.Name;
                    }
                    else
                    {
                        IStructureField field = source.Add(type);
                        createdOrUpdatedSource = createdOrUpdatedSource.Append(field);
                        dataSourceName = createdOrUpdatedSource.FullName;
                    }
                }
                else
                {
                    createdOrUpdatedSource = typeElement;
                    dataSourceName = typeElement.FullName;
                }

                returnsSingleRow = createdOrUpdatedSource.ReturnsSingleChild();
                return true;
            }

            // Creation is refused when lookup forbade it, for example because sources were
            // ambiguous, or when the type is owned by a different eSpace than the content node.
            if (!allowToCreateSource || contentNode.GetOwnerEspace() != ((IModelObject) type).GetOwnerEspace())
            {
                dataSourceName = null;
                createdOrUpdatedSource = null;
                returnsSingleRow = false;
                return false;
            }

            IScreenDataElement dataSourceElement;
            if (contentNode is IEmailScreen)
            {
                returnsSingleRow = false;
                if (!TryCreateInput(contentNode, type, testOnly, out dataSourceName, out dataSourceElement))
                {
                    dataSourceName = null;
                    createdOrUpdatedSource = null;
                    return false;
                }
            }
            else
            {
                if (!TryCreateQuery(contentNode, type, multiplicity, testOnly, out dataSourceName, out returnsSingleRow, out IWidgetDataSource query))
                {
                    dataSourceName = null;
                    createdOrUpdatedSource = null;
                    return false;
                }

                dataSourceElement = query?.AsScreenDataElement;
            }

            if (testOnly)
            {
                createdOrUpdatedSource = null;
            }
            else
            {
                // Narrows the new source to the element of the requested type. This is the source
                // itself, or the source when it is a list of that type, or otherwise its direct
                // child of that type.
                createdOrUpdatedSource = GetElementForType(dataSourceElement, type);
                dataSourceName = createdOrUpdatedSource.FullName;
            }

            return true;
        }

        /// <summary>
        /// Resolves the field's parent structure first, then extends the result by the field. A
        /// source named GetOrders.List.Order and a field Name gives GetOrders.List.Order.Name.
        /// </summary>
        public bool TryCreateOrUpdateDataSource(
            IContentNode contentNode,
            IEnumerable<IWidgetDataSource> currentWidgetSources,
            IStructureField field,
            DataSourceMultiplicity multiplicity,
            bool testOnly,
            out string dataSourceName,
            out bool returnsSingleRow,
            out IScreenDataElement createdOrUpdatedSource)
        {
            if (TryCreateOrUpdateDataSource(contentNode, currentWidgetSources, field.ParentStructure, multiplicity, testOnly, out dataSourceName, out returnsSingleRow, out createdOrUpdatedSource))
            {
                dataSourceName = dataSourceName + "." + field.Name;
                if (createdOrUpdatedSource != null)
                {
                    createdOrUpdatedSource = createdOrUpdatedSource?.Append(field);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Names the input after the plural of the type's scope name and, unless testing, creates
        /// it as a list of that type on the node. It always returns true, and in test mode newInput
        /// is null.
        /// </summary>
        private static bool TryCreateInput(IContentNode contentNode, IType masterType, bool testOnly, out string queryName, out IScreenDataElement newInput)
        {
            var name = masterType.AsAbstractType().NameForScope.ToPlural();
            queryName = name;

            if (!testOnly)
            {
                IInputParameter input = ((IObjectWithInputParameters) contentNode).CreateInputParameter(name, (IType) ((ESpace) ((BridaNia.Model.IObjectSignature) contentNode).GetESpace()).GetListType(masterType.AsAbstractType()), false);
                newInput = ((ITreeElementWithTypeHierarchyRoot) input).AsDraggableObject();
            }
            else
            {
                newInput = null;
            }

            return true;
        }

        /// <summary>
        /// SingleRow maps to QueryById.Yes, MultipleRows to No, and Any tries YesIfIdAvailable
        /// first, falling back to No. An unknown multiplicity throws InvalidOperationException.
        /// </summary>
        private static bool TryCreateQuery(IContentNode contentNode, IType masterType, DataSourceMultiplicity multiplicity, bool testOnly, out string queryName, out bool returnsSingleRow, out IWidgetDataSource query)
        {
            switch (multiplicity)
            {
                case DataSourceMultiplicity.SingleRow:
                    return TryCreateQuery(contentNode, masterType, QueryById.Yes, testOnly, out queryName, out returnsSingleRow, out query);

                case DataSourceMultiplicity.MultipleRows:
                    return TryCreateQuery(contentNode, masterType, QueryById.No, testOnly, out queryName, out returnsSingleRow, out query);
                
                case DataSourceMultiplicity.Any:
                    return TryCreateQuery(contentNode, masterType, QueryById.YesIfIdAvailable, testOnly, out queryName, out returnsSingleRow, out query)
                        || TryCreateQuery(contentNode, masterType, QueryById.No, testOnly, out queryName, out returnsSingleRow, out query);

                default:
                    throw new InvalidOperationException("Unknown case in switch: " + multiplicity);
            }
        }

        /// <summary>
        /// returnsSingleRow is true for every QueryById except No, so a successful YesIfIdAvailable
        /// attempt reports a single row. The calls go through the provider registered in
        /// UIProviders, not directly through this instance.
        /// </summary>
        private static bool TryCreateQuery(IContentNode contentNode, IType masterType, QueryById queryById, bool testOnly, out string queryName, out bool returnsSingleRow, out IWidgetDataSource query)
        {
            query = null;
            queryName = null;
            returnsSingleRow = queryById != QueryById.No;

            if (testOnly)
            {
                return PluginAPI.Model.UI.UIProviders.DataSourceOperations.TestCreateQuery(contentNode, masterType, out queryName, queryById);
            }

            query = PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateQuery(contentNode, masterType, queryById);
            return query != null;
        }

        /// <summary>
        /// Compares types by reference. A list whose element type is the requested type counts as a
        /// match. Otherwise the first direct child of that type is returned, or null, and a null
        /// source gives null.
        /// </summary>
        private static IScreenDataElement GetElementForType(IScreenDataElement source, IStructureType type)
        {
            IScreenDataElement screenData = source;
            if (screenData == null)
            {
                return null;
            }

            if (screenData.Type == type || (screenData.Type != null && screenData.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.List && screenData.Type.ListElementType == type))
            {
                return screenData;
            }

            return source.Children.FirstOrDefault(c => c.Type == type);
        }

        /// <summary>
        /// Library modules never offer or create sources for server entities. With widget sources,
        /// an exact type match wins. Failing that, a single candidate that has a screen element is
        /// returned without a type element, so the caller can add the type to it, while several
        /// candidates give null and block creation. With no widget sources, the search covers every
        /// source on the node with the requested multiplicity.
        /// </summary>
        public IWidgetDataSource GetDataSourceForType(IContentNode contentNode, IEnumerable<IWidgetDataSource> widgetSources, IStructureType type, DataSourceMultiplicity multiplicity, out IScreenDataElement typeElement, out bool allowToCreateSource)
        {
            if (SegmentationUtil.IsLibrary(((ESpace) contentNode.GetOwnerEspace()).ESpaceType) && type is BridaNia.Model.Data.IServerEntity)
            {
                typeElement = null;
                allowToCreateSource = false;
                return null;
            }

            allowToCreateSource = true;
            if (widgetSources.Any())
            {
                // Widget sources are always searched with multiplicity Any, whatever the caller
                // requested. allowToCreateSource is overwritten here, and the branches below set
                // it again when they return.
                IWidgetDataSource dataSourceNone = GetDataSourceForType(widgetSources, type, DataSourceMultiplicity.Any, out typeElement, out allowToCreateSource);
                if (dataSourceNone != null)
                {
                    return dataSourceNone;
                }

                // The AsScreenDataElement filter drops ReadOnlyDataSource entries, so expressions
                // that read no screen data never count as candidates.
                var potentialDataSources = widgetSources.Where(source => source.AsScreenDataElement != null);
                if (potentialDataSources.Count() == 1)
                {
                    allowToCreateSource = false;
                    return potentialDataSources.Single();
                }
                else if (potentialDataSources.Count() > 1)
                {
                    allowToCreateSource = false;
                    return null;
                }
            }

            return GetDataSourceForType(PluginAPI.Model.UI.UIProviders.DataSourceOperations.GetDataSources(contentNode), type, multiplicity, out typeElement, out allowToCreateSource);
        }

        /// <summary>
        /// An empty list allows creation. Candidates must contain the type and satisfy the
        /// multiplicity. Exactly one candidate is returned with its element. None allows creation.
        /// Two or more, such as two aggregates both returning Order, are ambiguous: the result is
        /// null and creation is not allowed.
        /// </summary>
        private static IWidgetDataSource GetDataSourceForType(IEnumerable<IWidgetDataSource> dataSources, IStructureType type, DataSourceMultiplicity multiplicity, out IScreenDataElement typeElement, out bool allowToCreateSource)
        {
            if (dataSources.Count() == 0)
            {
                typeElement = null;
                allowToCreateSource = true;
                return null;
            }

            var dsWithType = dataSources.Where(src => GetElementForType(src.AsScreenDataElement, type) != null && HasMultiplicity(src, multiplicity));
            if (dsWithType.Any())
            {
                allowToCreateSource = false;
                if (dsWithType.Count() == 1)
                {
                    IWidgetDataSource dataSource = dsWithType.Single();
                    typeElement = GetElementForType(dataSource.AsScreenDataElement, type);
                    return dataSource;
                }
            }
            else
            {
                allowToCreateSource = true;
            }

            typeElement = null;
            return null;
        }

        /// <summary>
        /// ReturnsSingleChild of the source's screen element decides the row count, and Any accepts
        /// every source.
        /// </summary>
        private static bool HasMultiplicity(IWidgetDataSource dataSource, DataSourceMultiplicity multiplicity)
        {
            switch (multiplicity)
            {
                case DataSourceMultiplicity.Any:
                    return true;

                case DataSourceMultiplicity.MultipleRows:
                    return !dataSource.AsScreenDataElement.ReturnsSingleChild();

                case DataSourceMultiplicity.SingleRow:
                    return dataSource.AsScreenDataElement.ReturnsSingleChild();

                default:
                    throw new InvalidOperationException("Unknown case in switch: " + multiplicity);
            }
        }

        /// <summary>
        /// Read-only adapter from a screen data element to IWidgetDataSource that cannot add types.
        /// Equality and hashing go through the wrapped element. Because Equals tests for this base
        /// type, a DataSetDataSource and a plain wrapper of the same element compare equal.
        /// </summary>
        public class ScreenDataElementDataSource : IWidgetDataSource
        {
            private readonly IScreenDataElement screenDataElement;

            public ScreenDataElementDataSource(IScreenDataElement screenDataElement)
            {
                this.screenDataElement = screenDataElement;
            }

            public IScreenDataElement AsScreenDataElement => screenDataElement;

            public string Name => screenDataElement.Name;

            public virtual bool ReadOnly => true;

            /// <summary>
            /// Only datasets expose their structures. Reading this on any other source throws
            /// InvalidOperationException.
            /// </summary>
            public virtual IEnumerable<IStructureType> StructureUsedInQuery => throw new InvalidOperationException("No dataset available in this context.");

            public virtual IStructureField Add(IType type)
            {
                throw new InvalidOperationException();
            }

            public virtual bool CanAdd(IType type)
            {
                return false;
            }

            public virtual bool Contains(IType type)
            {
                return false;
            }

            public override int GetHashCode()
            {
                return screenDataElement.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                ScreenDataElementDataSource ds = obj as ScreenDataElementDataSource;
                return ds != null && screenDataElement.Equals(ds.AsScreenDataElement);
            }

            public override string ToString()
            {
                return base.ToString() + ": " + screenDataElement.Name;
            }
        }

        /// <summary>
        /// Adapter for a dataset. It is writable unless the dataset is read-only, and it accepts a
        /// new type only when the query has no Group By and the type is an IDataSource the dataset
        /// allows.
        /// </summary>
        public class DataSetDataSource : ScreenDataElementDataSource
        {
            private readonly AbstractDataSet dataSet;

            public DataSetDataSource(AbstractDataSet dataSet) : base(dataSet.AsDraggableObject())
            {
                this.dataSet = dataSet;
            }

            public override bool ReadOnly => dataSet.IsReadOnly;

            public override bool CanAdd(IType type)
            {
                if (dataSet.HasGroupBy)
                {
                    return false;
                }

                return type is IDataSource source && dataSet.Allows(source);
            }

            public override IStructureField Add(IType type)
            {
                // Adds the source and its dependencies, then returns the element attribute named
                // after the new source. Single throws if there is not exactly one such attribute,
                // and a type that is not an IDataSource fails the cast, so CanAdd should be
                // checked first.
                AddSource dataSource = dataSet.Table.AddDataSourceAndDependencies((IDataSource) type, false);
                return (IStructureField) dataSet.GetElementAttributes().Single(attr => attr.Name == dataSource.Name);
            }

            public override bool Contains(IType type)
            {
                return dataSet.EntitiesUsedInQuery.Contains(type);
            }

            public override IEnumerable<IStructureType> StructureUsedInQuery => dataSet.EntitiesUsedInQuery;

            /// <summary>
            /// Internal access used by TryReplaceOnDataSource and HasAnyReferenceToEntity to reach
            /// the dataset's entities.
            /// </summary>
            internal AbstractDataSet DataSet => dataSet;
        }

        /// <summary>
        /// Shared null-object source returned by TryGetDataSource for expressions that read no
        /// screen data. It has no screen element, cannot add types, and throws when asked for Name
        /// or StructureUsedInQuery.
        /// </summary>
        public class ReadOnlyDataSource : IWidgetDataSource
        {
            private ReadOnlyDataSource()
            {
            }

            public IScreenDataElement AsScreenDataElement => null;

            public string Name => throw new InvalidOperationException();

            public bool ReadOnly => true;
            public IEnumerable<IStructureType> StructureUsedInQuery => throw new InvalidOperationException("No dataset available in this context.");

            public IStructureField Add(IType type)
            {
                throw new InvalidOperationException();
            }

            public bool CanAdd(IType type)
            {
                return false;
            }

            public bool Contains(IType type)
            {
                return false;
            }

            /// <summary>
            /// The private constructor leaves this static Instance as the only object of the type.
            /// </summary>
            public static readonly ReadOnlyDataSource Instance = new ReadOnlyDataSource();
        }
    }
}
