/*
 * Builds and queries a plan for swapping entities in a data set for other entities. MapEntity,
 * SpecifyJoin and AddSourceInfo fill shared maps: old entity to new entities, old source (and its
 * name) to new sources, and requested joins. The TryGet methods read those maps, so these lookups
 * only find something after the maps are filled. They pick a replacement data source or anonymous
 * structure attribute, preferring a mapped attribute's owner, then a mapped entity, then the first
 * candidate. Other helpers gather the expressions and widgets that refer to replaced objects,
 * recording usages and modified properties.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Logic.Aggregates;
    using BridaNia.Model.Logic.Aggregates.Database;
    using BridaNia.Model.Logic.Aggregates.Full;
    using ServiceStudio.Expressions;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;
    
    public static partial class Nodes
    {
        public abstract partial class AbstractDataSet : ServiceStudio.Model.Nodes.AbstractQuery, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Aggregates.IAggregate, BridaNia.Model.Logic.Aggregates.Full.IFullAggregate, BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate, ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot, ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchy, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Framework.Commands.IObjectCommandTarget
        {
            public partial class ReplacementPlan
            {
                /// <summary>
                /// Expressions that refer to replaced objects, gathered by
                /// CollectRefererExpressions and tagged by where they occur.
                /// </summary>
                private HashSet<EntityUsage> usages;
                /// <summary>
                /// Joins requested through SpecifyJoin, in call order.
                /// </summary>
                private List<Join> joins;
                /// <summary>
                /// A null newEntities is stored as an empty set. Dynamic-sort names are mapped only
                /// when hasDynamicSorts is set.
                /// </summary>
                public void MapEntity(AbstractEntity oldEntity, IEnumerable<AbstractEntity> newEntities)
                {
                    this.entitiesMapping.Add(oldEntity, ((HashSet<AbstractEntity>) (newEntities == null ? null : BridaNia.RuntimeCommon.CollectionsExtensions.LegacyToHashSet<AbstractEntity>(newEntities)) ?? new HashSet<AbstractEntity>()));
                    if (!this.hasDynamicSorts)
                    {
                        return;
                    }
                    // Source names are matched on the display name as a prefix. Every occurrence
                    // of it in a source name is then replaced by each new entity's display name.
                    // For example, old entity "Order" with source "Order2" and new entities
                    // "Invoice" and "Receipt" gives "Order2" mapped to {"Invoice2", "Receipt2"},
                    // each wrapped by BuildEntityDynamicString.
                    string oldEntityName = oldEntity.DisplayName;
                    foreach (string sourceName in from name in this.GetAddSources(oldEntity).Select(s => s.DisplayName)
                                                 where name.StartsWith(oldEntityName)
                                                 select name)
                    {
                        // One dynamic string per new entity, so duplicate display names collapse
                        // in the set. A null newEntities again yields an empty set.
                        HashSet<string> value = (HashSet<string>) (newEntities == null ? null : BridaNia.RuntimeCommon.CollectionsExtensions.LegacyToHashSet<string>(newEntities.Select(e => DynamicSortReplacementHelpers.BuildEntityDynamicString(sourceName.Replace(oldEntityName, e.DisplayName))))) ?? new HashSet<string>();
                        this.entitiesMappingByName.Add(DynamicSortReplacementHelpers.BuildEntityDynamicString(sourceName), value);
                    }
                }
                
                /// <summary>
                /// Only records the join.
                /// </summary>
                public void SpecifyJoin(AbstractEntityAttribute leftAttribute, AbstractEntityAttribute rightAttribute, JoinType joinType)
                {
                    this.joins.Add(new Join(leftAttribute, rightAttribute, joinType));
                }

                /// <summary>
                /// Keeps two parallel one-to-many maps: by AddSource object and by source name. The
                /// lists are created on first use, so every stored list has at least one entry,
                /// which TryGetNewSource relies on.
                /// </summary>
                private void AddSourceInfo(DataSetOperations.AddSource oldSource, string oldSourceName, DataSetOperations.AddSource newSource, string newSourceName)
                {
                    List<DataSetOperations.AddSource> newSources;
                    List<string> newSourcesNames;
                    if (!this.oldToNewSources.TryGetValue(oldSource, out newSources)) {
                        newSources = new List<DataSetOperations.AddSource>();
                        this.oldToNewSources[oldSource] = newSources;
                    }
                    newSources.Add(newSource);
                    if (!this.oldToNewSourcesNames.TryGetValue(oldSourceName, out newSourcesNames)) {
                        newSourcesNames = new List<string>();
                        this.oldToNewSourcesNames[oldSourceName] = newSourcesNames;
                    }
                    newSourcesNames.Add(newSourceName);
                }

                /// <summary>
                /// Returns the entity attribute named after the first part of a compound
                /// identifier, such as the attribute in Source.Attribute. Returns null for any
                /// other element, a missing rest or a non-entity target.
                /// </summary>
                private AbstractEntityAttribute GetAttributeInRest(ReferenceExpressionElement element)
                {
                    CompoundIdentifier compoundIdentifier = element as CompoundIdentifier;
                    return ((compoundIdentifier != null) ? (compoundIdentifier.Rest?.ReferedObject as AbstractEntityAttribute) : null);
                }

                /// <summary>
                /// Chooses among the new sources recorded for the old source's AddSource, in three
                /// tiers. First, the source whose entity owns the mapped attribute from the
                /// element. Next, a source whose entity is one of those mapped from the old
                /// source's entity. Otherwise, the first new source. Returns false when no recorded
                /// sources exist, or when the chosen AddSource has no DataSource in any
                /// CombineSources.
                /// </summary>
                private bool TryGetNewSource(DataSource oldDataSource, ReferenceExpressionElement element, out DataSource newDataSource)
                {
                    List<DataSetOperations.AddSource> newSources;
                    if (this.oldToNewSources.TryGetValue(oldDataSource.SourceOperation as DataSetOperations.AddSource, out newSources)) {
                        AbstractEntityAttribute attributeInRest = this.GetAttributeInRest(element);
                        DataSetOperations.AddSource addSource = null;
                        AbstractEntityAttribute newAttribute;
                        HashSet<AbstractEntity> value;
                        // Tier one needs an attribute mapping: for Orders.Id mapped to Invoice.Id,
                        // the Invoice source wins.
                        if (this.TryGetNewAttribute(attributeInRest, out newAttribute)) {
                            AbstractEntity targetEntity = newAttribute.GetParent();
                            addSource = newSources.FirstOrDefault((DataSetOperations.AddSource o) => o.Source == targetEntity);
                        }
                        AbstractEntity askForValue;
                        if (addSource == null && ((askForValue = (oldDataSource.SourceOperation as DataSetOperations.AddSource)?.Source as AbstractEntity)) != null && this.entitiesMapping.TryGetValue(askForValue, out value)) {
                            addSource = newSources.FirstOrDefault(o => value.Contains<IDataSource>(o.Source));
                        }
                        // The list is never empty here, because AddSourceInfo only creates lists
                        // while adding to them.
                        if (addSource == null) {
                            addSource = newSources[0];
                        }
                        newDataSource = this.GetDataSource(addSource);
                        return newDataSource != null;
                    }
                    newDataSource = null;
                    return false;
                }

                /// <summary>
                /// Candidates are attributes of the new element type whose names were recorded as
                /// new source names for the old attribute's name. The same three-tier preference as
                /// TryGetNewSource then picks one: the target attribute's owning entity, then a
                /// mapped entity, then the first candidate. Fails only when the name is unrecorded
                /// or no attribute carries a recorded name.
                /// </summary>
                private bool TryGetNewAnonymousStructureAttribute(AnonymousStructureAttribute oldAnonAttr, TryGetFunc<AbstractEntityAttribute> tryGetTargetAttr, out AnonymousStructureAttribute newAnonAttr)
                {
                    List<string> targetAttrNames;
                    if (this.oldToNewSourcesNames.TryGetValue(oldAnonAttr.Name, out targetAttrNames)) {
                        IEnumerable<AnonymousStructureAttribute> possibleTargetAttrs = ((IEnumerable<AnonymousStructureAttribute>) this.newElementType.Attributes).Where(x => targetAttrNames.Contains(x.Name));
                        newAnonAttr = null;
                        AbstractEntityAttribute targetAttr;
                        // The callback decides which old attribute drives tier one, which lets the
                        // two overloads below share this logic.
                        if (tryGetTargetAttr.Invoke(out targetAttr)) {
                            AbstractEntity targetEntity = targetAttr.GetParent();
                            newAnonAttr = possibleTargetAttrs.FirstOrDefault(a => a.Type == targetEntity);
                        }
                        AbstractEntity oldAttrType;
                        HashSet<AbstractEntity> associatedEntities;
                        if (newAnonAttr == null && (((oldAttrType = oldAnonAttr.Type as AbstractEntity)) != null) && this.entitiesMapping.TryGetValue(oldAttrType, out associatedEntities)) {
                            newAnonAttr = possibleTargetAttrs.FirstOrDefault(a => associatedEntities.Contains<AbstractType>(a.Type));
                        }
                        if (newAnonAttr == null) {
                            newAnonAttr = possibleTargetAttrs.FirstOrDefault();
                        }
                        return newAnonAttr != null;
                    }
                    newAnonAttr = null;
                    return false;
                }
                
                /// <summary>
                /// Uses the attribute after the first part of the element, as TryGetNewSource does,
                /// to steer the choice.
                /// </summary>
                private bool TryGetNewAnonymousStructureAttribute(AnonymousStructureAttribute oldAnonAttr, ReferenceExpressionElement element, out AnonymousStructureAttribute newAnonAttr)
                {
                    TryGetFunc<AbstractEntityAttribute> tryGetFunc = delegate (out AbstractEntityAttribute result)
                    {
                        return this.TryGetNewAttribute(this.GetAttributeInRest(element), out result);
                    };
                    return this.TryGetNewAnonymousStructureAttribute(oldAnonAttr, tryGetFunc, out newAnonAttr);
                }

                /// <summary>
                /// Works only when the old parent is an anonymous structure attribute; otherwise it
                /// returns false with null. Tier one uses oldAttr itself when it is an entity
                /// attribute.
                /// </summary>
                private bool TryGetNewAnonymousStructureAttribute(AbstractAttribute oldAttr, AbstractAttribute oldAttrParent, out AnonymousStructureAttribute newAttrParent)
                {
                    TryGetFunc<AbstractEntityAttribute> tryGetFunc = delegate (out AbstractEntityAttribute result)
                    {
                        if (oldAttr is AbstractEntityAttribute attribute)
                        {
                            return this.TryGetNewAttribute(attribute, out result);
                        }
                        result = null;
                        return false;
                    };
                    newAttrParent = null;
                    AnonymousStructureAttribute oldAttrInParent = oldAttrParent as AnonymousStructureAttribute;
                    return oldAttrInParent != null && this.TryGetNewAnonymousStructureAttribute(oldAttrInParent, tryGetFunc, out newAttrParent);
                }

                /// <summary>
                /// Only entity attributes can be mapped; any other attribute type yields false and
                /// null.
                /// </summary>
                private bool TryGetNewAttribute(AbstractAttribute oldAttr, out AbstractEntityAttribute newAttr)
                {
                    newAttr = null;
                    return oldAttr is AbstractEntityAttribute attribute && this.TryGetNewAttribute(attribute, out newAttr);
                }
                
                /// <summary>
                /// attributesMapping may be null. In that case, and for a null attribute, nothing
                /// maps.
                /// </summary>
                private bool TryGetNewAttribute(AbstractEntityAttribute oldAttribute, out AbstractEntityAttribute newAttribute)
                {
                    if (oldAttribute != null && this.attributesMapping != null)
                    {
                        return this.attributesMapping.TryGetValue(oldAttribute, out newAttribute);
                    }
                    newAttribute = null;
                    return false;
                }
                
                /// <summary>
                /// Both lookups must succeed. The &amp;&amp; short-circuits, so if the attribute is
                /// unmapped, the parent is never looked up and stays null.
                /// </summary>
                private bool TryGetNewAttributeAssignments(AbstractAttribute oldAttr, AbstractAttribute oldAttrParent, out AbstractEntityAttribute newAttr, out AnonymousStructureAttribute newAttrParent)
                {
                    newAttr = null;
                    newAttrParent = null;
                    return this.TryGetNewAttribute(oldAttr, out newAttr) && this.TryGetNewAnonymousStructureAttribute(oldAttr, oldAttrParent, out newAttrParent);
                }

                /// <summary>
                /// Copies the referers to a list first, because they are walked twice. Usages are
                /// tagged inside or outside the aggregate depending on whether objToFind lies under
                /// this data set; outside usages also keep objToFind.
                /// </summary>
                private void CollectRefererExpressions(AbstractObject objToFind)
                {
                    List<ParsedExpression> parents = (from e in objToFind.Referers.OfType<ParsedExpression>() select e).ToList<ParsedExpression>();
                    
                    if (objToFind.IsChildOf(this.dataSet))
                    {
                        BridaNia.RuntimeCommon.CollectionsExtensions.AddRange<Nodes.AbstractDataSet.ReplacementPlan.EntityUsage>(this.usages, from e in parents select new Nodes.AbstractDataSet.ReplacementPlan.EntityUsageInsideAggregate(e));
                    }
                    else
                    {
                        BridaNia.RuntimeCommon.CollectionsExtensions.AddRange<Nodes.AbstractDataSet.ReplacementPlan.EntityUsage>(this.usages, from e in parents select new Nodes.AbstractDataSet.ReplacementPlan.EntityUsageOutsideAggregate(e, objToFind));
                    }
                    // An expression whose property supports type conversion can drag in further
                    // expressions. These are the parsed source values of the conversion's
                    // attribute mappings, and they are recorded as type-conversion usages.
                    // Non-parsed mapping values are skipped.
                    foreach (ParsedExpression expression in parents)
                    {
                        if (expression.AssociatedProperty.AsPropertyDescriptor is IExpressionPropertyDescriptor descriptor && descriptor.SupportsTypeConversion)
                        {
                            TypeConversion typeConversion = descriptor.GetTypeConversion(expression.GetParent());
                            if (typeConversion != null)
                            {
                                foreach (ParsedExpression e in from m in typeConversion.AttributesMappings
                                                               select m.SourceValue.Value into e
                                                               where e is ParsedExpression
                                                               select (ParsedExpression)e)
                                {
                                    this.usages.Add(new Nodes.AbstractDataSet.ReplacementPlan.EntityUsageInTypeConversion(e));
                                }
                            }
                        }
                    }
                }
                
                /// <summary>
                /// A lazy iterator: each widget is registered as modified only when the caller
                /// enumerates past it. A partial enumeration therefore registers only the widgets
                /// already yielded.
                /// </summary>
                private IEnumerable<AbstractWidget> GetWidgetsUsingDataSetAsTheirSource()
                {
                    foreach (ParsedExpression recordListSourceWidget in this.dataSet.Referers.OfType<ParsedExpression>())
                    {
                        // For a record list widget, the expression must be the widget's source
                        // record list and must resolve to this data set. Otherwise the data set is
                        // only used elsewhere in the widget.
                        if (recordListSourceWidget.GetParent() is IRecordListCompositeWidget recordListWidget)
                        {
                            if (recordListSourceWidget == recordListWidget.SourceRecordList && WidgetExtensions.TryGetDataSet(recordListSourceWidget) == this.dataSet)
                            {
                                AbstractWidget widget = ((IWidget)recordListWidget).AsAbstractWidget;
                                this.AddModifiedObjectAndProperties(widget, new PropertyDescriptor[] { recordListWidget.SourceRecordListPropertyDescriptor });
                                yield return widget;
                            }
                        }
                        else if (recordListSourceWidget.GetParent() is IRecordCompositeWidget recordWidget)
                        {
                            // Same test for single-record widgets, against their source record.
                            if (recordListSourceWidget == recordWidget.SourceRecord && WidgetExtensions.TryGetDataSet(recordListSourceWidget) == this.dataSet)
                            {
                                AbstractWidget widget = ((IWidget)recordWidget).AsAbstractWidget;
                                this.AddModifiedObjectAndProperties(widget, new PropertyDescriptor[] { recordWidget.SourceRecordPropertyDescriptor });
                                yield return widget;
                            }
                        }
                        else if (recordListSourceWidget.GetParent() is CustomProperty customProperty && customProperty.Parent is WebWidgets.CustomWidget widget)
                        {
                            if (customProperty == widget.GetSourceRecordListProperty() || customProperty == widget.GetSourceRecordProperty())
                            {
                                this.AddModifiedObjectAndProperties(widget, new PropertyDescriptor[] { recordListSourceWidget.AssociatedProperty?.AsPropertyDescriptor });
                                yield return widget;
                            }
                        }
                    }
                }

                /// <summary>
                /// Returns every AddSource in the table that adds this entity. An entity added more
                /// than once gives several entries; an absent entity gives an empty array.
                /// </summary>
                private DataSetOperations.AddSource[] GetAddSources(AbstractEntity entity)
                {
                    return (from o in this.dataSet.Table.TableOperations.OfType<DataSetOperations.AddSource>()
                            where o.Source == entity
                            select o).ToArray<DataSetOperations.AddSource>();
                }
                
                /// <summary>
                /// Produces an array aligned by index with entities, holding the first AddSource
                /// for each. An entity with no AddSource leaves null in its slot.
                /// </summary>
                private DataSetOperations.AddSource[] GetSetOfAddDataSources(AbstractEntity[] entities) 
                {
                    DataSetOperations.AddSource[] sources = 
                        (from e in entities select this.dataSet.Table.TableOperations.OfType<DataSetOperations.AddSource>().FirstOrDefault((DataSetOperations.AddSource o) => o.Source == e))
                        .ToArray<DataSetOperations.AddSource>();
                    return !(sources.Length != entities.Length) ? sources : null;
                }
                
                /// <summary>
                /// Searches the Sources of every CombineSources operation for the one created by
                /// op. Returns the first match, or null when none exists.
                /// </summary>
                private DataSource GetDataSource(DataSetOperations.AddSource op)
                {
                    return this.dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>().SelectMany(c => c.Sources).FirstOrDefault(s => s.SourceOperation == op);
                }

                /// <summary>
                /// Prefers the data source's name and falls back to the AddSource's own name when
                /// no data source is found.
                /// </summary>
                private string GetSourceName(DataSetOperations.AddSource op)
                {
                    return this.GetDataSource(op)?.Name ?? op.Name;
                }
            }
        }
    }
}
