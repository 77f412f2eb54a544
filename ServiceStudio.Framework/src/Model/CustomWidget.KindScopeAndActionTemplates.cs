/*
 * Defines the custom-widget kind's metadata, its conversions to and from the reference
 * custom-widget kind, its scope entries, and a helper that fills in screen actions for an
 * editable-table widget. The kind lists the widget's properties, child collections, its one
 * runtime property "Id" and where the widget may be placed. ActionTemplates starts from a screen
 * action whose start node leads to an UpdateScreen node, when that action is bound to a table
 * widget's row-save or row-delete event. It finds the table's master entity and inserts the
 * CreateOrUpdate or Delete entity call, plus an Assign and a Comment for saves, just before the
 * UpdateScreen node. Each new node is linked in and positioned from the node above it, so the
 * inserts must run in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Web widgets that render HTML components.
        /// </summary>
        public partial class CustomWidget : AbstractTopLevelWidget, ILegacyCustomWidget, IReferenceableCustomObject, IWidgetWithPlaceholders, ICustomObjectWithEventHandlers, IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            #region Kind

            public new partial class Kind : AbstractTopLevelWidgetKind<Kind>, ICustomObjectKind
            {
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgets_CustomWidget; } }

                /// <summary>
                /// Each entry pairs a property descriptor with its metadata: the custom style, name
                /// and implementation key first, then the width and margin values and their
                /// effective counterparts.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // The triplet reads as name "Id", a true flag and type "Text", matching
                        // the RuntimeProperty that CustomWidgetScopeEntry adds to the scope.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// The child collections a custom widget owns: metadata, custom properties,
                /// placeholders, event handlers and extended properties.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return CustomPropertiesCollectionMetadata;
                        yield return ChildPlaceholdersCollectionMetadata;
                        yield return EventHandlersCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields one conversion in each direction between this kind and
                /// ReferenceObjectKind, built from the concrete classes below so both ends are the
                /// instances supplied here rather than the generic static kinds.
                /// </summary>
                public IEnumerable<IKindConversion> ConcreteConversions
                {
                    get
                    {
                        yield return new Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(this, ReferenceObjectKind);
                        yield return new Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(ReferenceObjectKind, this);
                    }
                }

                public override bool KindIsShownInTools { get { return false; } }
                
                public override Icon Icon { get { return "ServiceStudio.Framework/Images/Container.ico".ToIcon(); } }
                
                public override bool NotAllowedInEmail { get { return true; } }
                
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Widens the base rule so a custom widget may also sit directly inside a Link.
                    return base.IsAllowedInKind(parentKind) || parentKind == Link.Kind.Instance;
                }
            }
            
            /// <summary>
            /// Conversion whose source and target kinds are fixed when it is built, unlike its base
            /// class, which always reports the static CustomWidget and ReferenceCustomWidget kinds;
            /// IsSingleton returns false for it.
            /// </summary>
            private class Concrete_FromCustomWidgetToReferenceCustomWidgetConversion : FromCustomWidgetToReferenceCustomWidgetConversion
            {
                private readonly AbstractObjectKind sourceKind;
                private readonly AbstractObjectKind targetKind;

                public Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind)
                {
                    this.sourceKind = sourceKind;
                    this.targetKind = targetKind;
                }

                internal override bool IsSingleton { get { return false; } }

                public override AbstractObjectKind SourceKind
                {
                    get { return this.sourceKind; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return this.targetKind; }
                }
            }

            /// <summary>
            /// Default custom widget to reference custom widget conversion, with both ends bound to
            /// the shared static kind instances.
            /// </summary>
            public class FromCustomWidgetToReferenceCustomWidgetConversion : FromReferenceableElementToReferenceElementConversion<FromCustomWidgetToReferenceCustomWidgetConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractTopLevelWidgetKind<CustomWidget.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceTopLevelWidgetKind<ReferenceCustomWidget.Kind>.Instance; }
                }
            }
            
            /// <summary>
            /// Mirror of the class above for the reference to custom widget direction, again
            /// holding the kinds passed in and reporting IsSingleton as false.
            /// </summary>
            private class Concrete_FromReferenceCustomWidgetToCustomWidgetConversion : FromReferenceCustomWidgetToCustomWidgetConversion
            {
                private readonly AbstractObjectKind sourceKind;
                private readonly AbstractObjectKind targetKind;

                public Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind)
                {
                    this.sourceKind = sourceKind;
                    this.targetKind = targetKind;
                }

                internal override bool IsSingleton { get { return false; } }

                public override AbstractObjectKind SourceKind
                {
                    get { return this.sourceKind; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return this.targetKind; }
                }
            }

            /// <summary>
            /// Default reference to custom widget conversion, built on the auto-registering
            /// conversion base and bound to the shared static kinds.
            /// </summary>
            public class FromReferenceCustomWidgetToCustomWidgetConversion : AutoRegistryKindConversion<FromReferenceCustomWidgetToCustomWidgetConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractReferenceTopLevelWidgetKind<ReferenceCustomWidget.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractTopLevelWidgetKind<CustomWidget.Kind>.Instance; }
                }
            }

            #endregion

            #region ScopeCache
            private class CustomWidgetScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private CustomWidget Owner
                {
                    get { return (CustomWidget)this.owner; }
                }

                public CustomWidgetScopeCache(CustomWidget owner)
                    : base(owner)
                { }

                /// <summary>
                /// Adds no entries of its own; everything comes from the top-level widget base
                /// cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region ScopeEntry
            private new partial class CustomWidgetScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private CustomWidget Owner
                {
                    get { return (CustomWidget)this.OwnerObject; }
                }

                public CustomWidgetScopeEntry(ScopeEntry parent, AbstractObject context, CustomWidget owner) :
                    base(parent, context, owner)
                { }

                /// <summary>
                /// The widget's scope children are the base children followed by the runtime "Id"
                /// property.
                /// </summary>
                override protected IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(this.GetRuntimeProperties());
                }
                
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // A Text-typed "Id" runtime property scoped to this entry and its context; the
                    // true argument matches the flag in Kind.RuntimeProperties.
                    yield return new RuntimeProperty(this, this.context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }

                override protected IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    // Extra children are the base ones followed by the widget's custom runtime
                    // properties.
                    return base.GetExtraChildren().Concat(this.GetCustomRuntimeProperties());
                }
            }
            #endregion

            #region ActionTemplates

            private partial class ActionTemplates
            {
                private const string CreateOrUpdateNodeName = "CreateOrUpdate";
                private const string DeleteNodeName = "Delete";
                private const string SetRowIdNodeName = "Set Row Id";
                private const string EditableTableListRef = "List";
                // Text of the comment placed beside the "Set Row Id" assignment.
                private const string CommentText = "The saved row gets the Id of the record just created or updated, so that later saves of the row update that record."; // chosen: the tree holds no value for this

                /// <summary>
                /// Vertical gap used when stacking inserted nodes; half of it (750, by integer
                /// division) offsets the save comment from its Assign node.
                /// </summary>
                private static readonly int SpaceBetweenNodes = 1500;
                private static readonly string SaveEventName = "OnTableRowSave";
                private static readonly string DeleteEventName = "OnTableRowDelete";
                private static readonly string MasterEntityPropName = "MasterTypeDroppedToTable";
                private static readonly string SourceRecordListPropName = "SourceRecordList";
                /// <summary>
                /// Implementation key of the editable table widget; any other custom widget is
                /// ignored by TryCreateSaveEventAction.
                /// </summary>
                private static readonly Guid EditableTableGuid = new Guid("B2C916FE-9E70-4C56-920C-6B8F38AD29AD");

                /// <summary>
                /// The table widget whose name, properties and key drive every expression and check
                /// below.
                /// </summary>
                private readonly CustomWidget widget;

                public ActionTemplates(CustomWidget widget)
                {
                    this.widget = widget;
                }

                /// <summary>
                /// Creates a SaveAction according to what eas left dragged to it's OnTableRowSave event handler
                /// The action is created from a template and will try to insert an entity to self when the event is triggered
                /// Only created when certain conditions are met and an entity was left dragged to the OnTableRowSave/Delete widget event, and in its absence,
                /// retrieving the entity that was associated with the property SourceRecordList that is expected to exist in custom table widgets when associating it to the OnTableRowSave/Delete event
                /// </summary>
                internal void TryCreateSaveEventAction(Flows.WebScreenAction action, AbstractObject property)
                {
                    if (action == null)
                    {
                        return;
                    }

                    // Only the editable table's OnTableRowSave and OnTableRowDelete handlers get
                    // generated nodes; any other widget or event leaves the action untouched.
                    if (!widget.CustomObjectImplKey.Equals(EditableTableGuid) || !property.Name.IsOneOf(SaveEventName, DeleteEventName))
                    {
                        return;
                    }

                    // Check if it has an identifier
                    AbstractEntity entity = GetTableMasterEntity();
                    // The entity needs an identifier, because the Delete argument and the Set Row
                    // Id assignment both reference it by name.
                    AbstractAttribute entityId = entity == null ? null : entity.GetIdentifier();

                    // Entities without exposed create and change actions are skipped, since their
                    // CreateOrUpdate and Delete actions are looked up below.
                    if (entityId == null || !entity.ExposeCreateAndChangeActions)
                    {
                        return;
                    }

                    // Single throws unless the action holds exactly one Start node.
                    Nodes.Start start = action.Nodes.Single(node => node is Nodes.Start) as Nodes.Start;
                    AbstractNode endScreenNode = start.Links.FirstIfSingleOrDefault().TargetNode;
                    Nodes.UpdateScreen endScreenUpdateNode = endScreenNode as Nodes.UpdateScreen;
                    // Nodes are only inserted when the start node leads straight to an
                    // UpdateScreen node; any other flow is left as the user built it.
                    if (endScreenUpdateNode == null) return;

                    bool needsStructureName = this.NeedsStructureNameInExpressions(this.widget);

                    if (property.Name == SaveEventName)
                    {
                        AddCreateOrUpdateNode(action, endScreenUpdateNode, entity, needsStructureName);
                        // For a table named Table1 and an entity Order whose identifier is Id,
                        // this is "Table1.List.Current.Order.Id" when the structure name is needed
                        // and "Table1.List.Current.Id" when not.
                        string valueBeingSaved = $"{widget.Name}.{EditableTableListRef}.Current.{(needsStructureName ? entity.Name + "." : "")}{entityId.Name}";
                        // Names the Id output of the CreateOrUpdate call, for example
                        // "CreateOrUpdateOrder.Id" for entity Order.
                        string scopeSourceVariable = $"{CreateOrUpdateNodeName}{entity.Name}.Id";
                        // The row expression is passed as the assignment's variable and the
                        // CreateOrUpdate output as its value, so the current row's identifier
                        // receives the created or updated Id; this runs after
                        // AddCreateOrUpdateNode so the Assign lands between that node and
                        // UpdateScreen.
                        Nodes.Assign assignNode = AddAssignNode(action, endScreenUpdateNode, SetRowIdNodeName, valueBeingSaved, scopeSourceVariable);
                        // The comment sits 750 right of and 750 below the Assign node; it is not
                        // linked into the flow.
                        AddCommentNode(action, CommentText, assignNode.X + SpaceBetweenNodes / 2, assignNode.Y + SpaceBetweenNodes / 2);
                    }
                    else
                    {
                        // Deletes need only the call itself; no identifier is written back.
                        AddDeleteNode(action, endScreenUpdateNode, entity, needsStructureName);
                    }
                }

                /// <summary>
                /// Tries to reflect the expression of the result type in runtime and disceber the structure name of the entity
                /// For the case of a list the structure name is unecessary for runtime lists so it may need to not have it
                /// Anonymous structures are fine, as the actual id is not valid and will not be used in the update and delete nodes
                /// </summary>
                private bool NeedsStructureNameInExpressions(CustomWidget widget)
                {
                    // Decides whether expressions must go through the entity's structure name, as
                    // in Current.Order.Id, or use the record directly, as in Current.Id.
                    AbstractExpression sourceRecordListExpression = widget.GetPropertyValue(SourceRecordListPropName) as AbstractExpression;
                    if (sourceRecordListExpression == null || sourceRecordListExpression.Type == null) // no expression = doesn't have a structure name, null type = can't determine type yet
                    {
                        // With no expression or no resolved type, the structure name is assumed to
                        // be needed.
                        return true; 
                    }

                    if (sourceRecordListExpression.Type.Type is ListType listType)
                    {
                        // A list whose element type is missing or an anonymous structure needs the
                        // structure name; a list of a named type does not.
                        return listType.ElementType == null || listType.ElementType is AnonymousStructure;
                    }
                    
                    // A non-list type needs the structure name only when it is itself an anonymous
                    // structure.
                    return sourceRecordListExpression.Type.Type is AnonymousStructure;
                }

                /// <summary>
                /// If an entity is left dragged to the OnTableRowSave/Delete event
                /// We use the SourceRecordList expression to extract information about the entity's structure
                /// A custom widget as orginally defined, coming from BootstrapPlugin or other, will have this expression spoofed to while we assume the existance
                /// of the structure that the expression is associated with, the expression is only holding a reference to the user expected value, to avoid errors on the definition and to mantain any bindings from properties that expect a data set type as input;
                /// in this case we look up the element type of the list
                /// </summary>
                private AbstractEntity GetTableMasterEntity()
                {
                    // As the expression might not be able to be mapped properly, (in the case of bootstrap/dev made custom widgets with "dummy" expression), we use the property that is holding
                    // onto the master entity, but it is not always guarantee that it is the same as the original entity...
                    AbstractExpression sourceRecordListExpression = widget.GetPropertyValue(SourceRecordListPropName) as AbstractExpression;
                    // Tries the most specific sources first: a data set behind the expression,
                    // then the expression's list type, and only then the master entity property
                    // stored on the widget.
                    if (sourceRecordListExpression != null)
                    {
                        Nodes.AbstractDataSet expressionDataSet = sourceRecordListExpression.TryGetDataSet();
                        if (expressionDataSet != null)
                        {
                            return expressionDataSet.GetMasterEntity();
                        }

                        // The expression's type is resolved as a Record first and, failing that,
                        // as a Structure; either way only a list whose element type is an entity
                        // yields a result.
                        ListType listType = ScopeUtils.GetTypeDependingOnExpression(widget, sourceRecordListExpression, TypeKind.Record) as ListType;
                        if (listType == null)
                        {
                            listType = ScopeUtils.GetTypeDependingOnExpression(widget, sourceRecordListExpression, TypeKind.Structure) as ListType;
                        }

                        if ((listType?.ElementType as AbstractEntity) is { } element)
                        {
                            return element;
                        }
                    }
                    // Used when the expression is missing or gives no entity; may return null,
                    // which TryCreateSaveEventAction treats as nothing to do.
                    return widget.GetPropertyValue(MasterEntityPropName) as AbstractEntity;
                }

                private Nodes.AbstractExecuteAction AddCreateOrUpdateNode(Flows.WebScreenAction action, AbstractNode endNode, AbstractEntity masterEntity, bool needsStructureName)
                {
                    // Single throws unless the entity has exactly one CreateOrUpdateEntity action.
                    EntityActions.CreateOrUpdateEntity entAction = masterEntity.EntityActions.OfType<EntityActions.CreateOrUpdateEntity>().Single();
                    // The label is the node name and the entity name joined by a space, for
                    // example "CreateOrUpdate Order".
                    Nodes.ExecuteAction executeAction = new Nodes.ExecuteAction(action, (CreateOrUpdateNodeName + ' ' + masterEntity.Name));
                    executeAction.Action = entAction;
                    
                    // Change the argument expression user a custom one made on the fly
                    executeAction.Arguments.Single().SetValue($"{widget.Name}.{EditableTableListRef}.Current{(needsStructureName ? "." + masterEntity.Name : "")}");
                    // Inserting before positioning matters: ArrangeNewNode reads the source node
                    // from the in-link this call creates.
                    AddNodeBeforeTarget(executeAction, endNode);
                    ArrangeNewNode(executeAction, endNode);
                    return executeAction;
                }

                private Nodes.AbstractExecuteAction AddDeleteNode(Flows.WebScreenAction action, AbstractNode endNode, AbstractEntity masterEntity, bool needsStructureName)
                {
                    // Single throws unless the entity has exactly one DeleteEntity action.
                    EntityActions.DeleteEntity entAction = masterEntity.EntityActions.OfType<EntityActions.DeleteEntity>().Single();
                    Nodes.ExecuteAction executeAction = new Nodes.ExecuteAction(action, (DeleteNodeName + ' ' + masterEntity.Name));
                    executeAction.Action = entAction;
                    
                    // The delete call takes only the identifier of the current row, built the same
                    // way as the saved-row expression in TryCreateSaveEventAction.
                    executeAction.Arguments.Single().SetValue($"{widget.Name}.{EditableTableListRef}.Current.{(needsStructureName ? masterEntity.Name + "." : "")}{masterEntity.GetIdentifier().Name}");
                    AddNodeBeforeTarget(executeAction, endNode);
                    ArrangeNewNode(executeAction, endNode);
                    return executeAction;
                }

                /// <summary>
                /// Builds an Assign node with one assignment of value to variable, labels it, then
                /// links and positions it before endNode like the other inserted nodes.
                /// </summary>
                private Nodes.Assign AddAssignNode(Flows.WebScreenAction action, AbstractNode endNode, string assignLabel, string variable, string value)
                {
                    Nodes.Assign assign = new Nodes.Assign(action);
                    Assignment assignment = new Assignment(assign);
                    assignment.SetVariable(variable);
                    assignment.SetValue(value);
                    assign.Label = assignLabel;

                    AddNodeBeforeTarget(assign, endNode);
                    ArrangeNewNode(assign, endNode);
                    return assign;
                }

                private void AddCommentNode(Flows.WebScreenAction action, string comment, int posX, int posY)
                {
                    // The constructor is given the action, and the object is not kept, so the
                    // action is expected to take it in as one of its nodes.
                    new Nodes.Comment(action) {
                        Text = comment,
                        X = posX,
                        Y = posY
                    };
                }


                /// <summary>
                /// Splices newNode into the flow so every node that linked into targetNode now
                /// links into newNode, and newNode links on to targetNode.
                /// </summary>
                private void AddNodeBeforeTarget(AbstractNode newNode, AbstractNode targetNode)
                {
                    List<AbstractNode> sourceNodes = new List<AbstractNode>();
                    // The sources are copied before Disconnect, since Disconnect drops the
                    // target's links and the sources could no longer be read from them.
                    targetNode.InLinks.Apply(link => sourceNodes.Add(link.SourceNode));

                    // Remove all links to the target node
                    targetNode.Disconnect();

                    // Connect each source node to new node
                    sourceNodes.Apply(node => node.LinkTo(newNode));

                    // Connect new node to target node
                    newNode.LinkTo(targetNode);
                }

                /// <summary>
                /// Places newNode in endNode's column, one gap below the node linking into it, and
                /// pushes endNode a gap further down. With Start at Y 0, a CreateOrUpdate node
                /// lands at 1500 and UpdateScreen moves to 3000; an Assign inserted next lands at
                /// 3000 and UpdateScreen moves to 4500.
                /// </summary>
                private void ArrangeNewNode(AbstractNode newNode, AbstractNode endNode)
                {
                    // The source is read from newNode's incoming link, which AddNodeBeforeTarget
                    // has just created.
                    AbstractNode sourceNode = newNode.InLinks.FirstIfSingleOrDefault().SourceNode;
                    newNode.X = endNode.X;
                    newNode.Y = sourceNode.Y + SpaceBetweenNodes;
                    endNode.Y = newNode.Y + SpaceBetweenNodes;
                }
            }
            #endregion
        }
    }
}
