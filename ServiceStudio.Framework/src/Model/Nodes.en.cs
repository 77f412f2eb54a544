/*
 * Re-targets a data set (an aggregate) from one group of entities to another, keeping its sources,
 * joins, filters, sorts, name and every expression that refers to it in line with the new
 * entities. Execute reads the entity mapping (each source entity to the set of entities that
 * replace it) and the optional attribute mapping. It first collects every expression that refers
 * to the data set's sources, while the old sources still exist. It then handles each group of
 * source entities that share one target set: it deletes their sources, swaps one source for one or
 * more, or merges several into one. After that it rebinds the collected usages, deletes the
 * obsolete sources and recalculates the type, the client-side flag and the name. It returns the
 * objects and properties it touched, and dataSet.shouldDeferTypeRefresh stays raised for the whole
 * run.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;

using ServiceStudio.Verify;

namespace ServiceStudio.Model {
    public static partial class Nodes
    {
        /// <summary>
        /// True when the expression refers to any of the data sources.
        /// </summary>
        internal static bool ReferencesDataSources(this ServiceStudio.Expressions.AbstractExpression expr, IEnumerable<DataSource> dataSources)
        {
            // A null expression counts as referencing nothing; otherwise any referred object that
            // is one of the given DataSource instances makes this true.
            return expr != null && expr.ReferedObjects.Any(o => o is DataSource source && dataSources.Contains(source));
        }

        public abstract partial class AbstractDataSet
        {
            public partial class ReplacementPlan
            {
                private readonly AbstractDataSet dataSet;
                /// <summary>
                /// May be null, in which case preview attributes keep their current attribute and
                /// the ownership assertions are skipped.
                /// </summary>
                private readonly Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attributesMapping;
                /// <summary>
                /// Key is a source entity, value the entities that replace it; an empty set means
                /// the entity's sources are removed rather than replaced.
                /// </summary>
                private readonly Dictionary<AbstractEntity, HashSet<AbstractEntity>> entitiesMapping;
                /// <summary>
                /// Collects what Execute changed, owner to the properties touched; an owner with an
                /// empty set means the object as a whole.
                /// </summary>
                private readonly Dictionary<AbstractObject, HashSet<PropertyDescriptor>> modifiedObjectsAndProps;
                /// <summary>
                /// Gates both the up-front computation of attributesWithoutMapping and the healing
                /// of dynamic sorts at the end of Execute.
                /// </summary>
                private readonly bool hasDynamicSorts;
                private readonly Dictionary<DataSetOperations.AddSource, List<DataSetOperations.AddSource>> oldToNewSources;
                /// <summary>
                /// Maps an old name to the names that replace it; several new names can hang off
                /// one old name.
                /// </summary>
                private readonly Dictionary<string, List<string>> oldToNewSourcesNames;
                private readonly AnonymousStructure oldElementType;
                /// <summary>
                /// Set during Execute from the data set's recalculated list type, after the
                /// aggregate's own usages are rebound but before the rest of the screen is.
                /// </summary>
                private AnonymousStructure newElementType;
                /// <summary>
                /// Only filled when hasDynamicSorts is set; holds full dynamic-sort attribute
                /// strings, one per source of each entity, for attributes that have no entry in
                /// attributesMapping.
                /// </summary>
                internal HashSet<string> attributesWithoutMapping;
                /// <summary>
                /// Identifier name the standard "ById" data set name assumes; any other identifier
                /// name triggers the suffix rewrite near the end of Execute.
                /// </summary>
                private const string DefaultIdName = "Id";
                /// <summary>
                /// The returned dictionary is a fresh copy without zombie owners, except on the
                /// early exit with no Table, where the field itself is returned.
                /// </summary>
                public Dictionary<AbstractObject, HashSet<PropertyDescriptor>> Execute()
                {
                    // Holds off type refreshes while sources are swapped one at a time; it is
                    // lowered again before the final CalculateType and, through finally, on every
                    // exit including exceptions.
                    dataSet.shouldDeferTypeRefresh = true;
                    try
                    {
                        // Without a table there is nothing to re-target, so nothing is recorded as
                        // modified.
                        if (dataSet.Table == null)
                            return modifiedObjectsAndProps;

                        // Union of all target entities, with duplicates removed; its first element
                        // later decides the client-side flag.
                        var targetEntities = entitiesMapping.SelectMany(kvp => kvp.Value).Distinct().ToArray();
                        var sourceEntities = entitiesMapping.Keys.ToArray();
                        // Source entities are grouped by their target set, so e.g. A→{X}, B→{X},
                        // C→{Y,Z} yields two groups: key {X} with [A,B] and key {Y,Z} with [C].
                        var replacementSets = sourceEntities.GroupBy(e => entitiesMapping[e], new HashSetEqualityComparer<AbstractEntity>());

                        if(attributesMapping != null)
                        {
                            DebugExtensions.MustBeTrue(attributesMapping.Keys.All(a => sourceEntities.Contains(a.GetParent())), "Source attributes must belong to one of the source entities");
                            DebugExtensions.MustBeTrue(attributesMapping.Values.All(a => targetEntities.Contains(a.GetParent())), "Target attributes must belong to one of the target entities");
                        }

                        if (hasDynamicSorts)
                        {
                            // Computed before any source is touched, because the names are built
                            // from the display names of the sources that still use the old
                            // entities.
                            attributesWithoutMapping = GetAttributesWithoutMapping();
                        }

                        foreach (var replacementSet in replacementSets)
                        {
                            var setOfCurrentEntities = replacementSet.ToArray();

                            // A group is unsupported only when it is many-to-many, e.g. [A,B]
                            // replaced by [X,Y]; one-to-many and many-to-one are handled below.
                            // This loop only asserts.
                            var isSourceSetUnsupported = setOfCurrentEntities.Length > 1 && replacementSet.Key.Count > 1;
                            DebugExtensions.MustBeFalse(isSourceSetUnsupported, $"Unsupported case. Trying to replace [{setOfCurrentEntities.Select(e => e.Name).StrCat(", ")}] by [{replacementSet.Key.Select(e => e.Name).StrCat(", ")}]");
                        }

                        // Update attribute mappings

                        if (attributesMapping != null)
                        {
                            // Only visible preview attributes are remapped; attributes without a
                            // mapping entry keep pointing at the old attribute.
                            foreach (var source in dataSet.Table.TableOperations.OfType<DataSetOperations.AddSource>())
                                foreach (var attr in source.AttributesInPreview.Where(a => a.IsVisible))
                                    if (attr.Attribute is AbstractEntityAttribute currAttr && attributesMapping.TryGetValue(currAttr, out var newAttr))
                                        attr.Attribute = newAttr;
                        }

                        // Build lambda mapping dictionaries before replacement
                        CollectRefererExpressions(dataSet);

                        // Sources nested inside CombineSources operations carry their own
                        // references, so they are collected as well as the data set itself.
                        dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                            .SelectMany(op => op.Sources)
                            .Apply(src => CollectRefererExpressions(src));

                        // The widget sequence is materialized first so collecting from widgets
                        // works over a fixed list.
                        foreach (var widget in GetWidgetsUsingDataSetAsTheirSource().ToList())
                        {
                            CollectRefererExpressions(widget);
                        }

                        // Runs after all referer expressions are gathered, since the lambda
                        // mapping is built from what those passes collected.
                        CollectLambdaExpressions();

                        // Obsolete DataSources are only deleted after the whole screen is rebound,
                        // so usages can still resolve them while being replaced.
                        var oldSources = new List<DataSource>();
                        // Sorts deleted here are excluded from mapping-based healing later and
                        // handed to default-sort healing instead.
                        var dynamicSortsToBeRemoved = new Dictionary<AttributeSort, HashSet<string>>();
                        
                        foreach (var replacementSet in replacementSets)
                        {
                            var setOfCurrentEntities = replacementSet.ToArray();
                            var setOfNewEntities = replacementSet.Key.ToArray();
                            
                            // Empty target set: the entities are dropped, together with every
                            // join, filter and dynamic sort that depends on their sources.
                            if (setOfNewEntities.Length == 0)
                            {
                                // Remove all source attributes that use these entities

                                var sourcesToDelete = setOfCurrentEntities.SelectMany(e => GetAddSources(e));
                                // Materialized once so the joins and filters below test against
                                // the same DataSource instances that are queued for deletion.
                                var oldSourcesToDelete = sourcesToDelete.Select(o => GetDataSource(o)).ToArray();
                                oldSources.AddRange(oldSourcesToDelete);

                                // Remove all joins and filter conditions that make use of these entities
                                dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                                    .SelectMany(op => op.Joins.Where(j => j.LeftSource.IsOneOf(oldSourcesToDelete) || j.RightSource.IsOneOf(oldSourcesToDelete)).ToArray()).Apply(j => j.Delete());

                                // Filters go when their condition refers to any deleted source; a
                                // null condition is kept because ReferencesDataSources returns
                                // false for it.
                                dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                                    .SelectMany(op => op.Filters.Where(f => f.Condition.ReferencesDataSources(oldSourcesToDelete)).ToArray()).Apply(j => j.Delete());

                                // Lazy sequence over sourcesToDelete, re-evaluated by
                                // GetDynamicSortsToRemove to match dynamic sorts by source display
                                // name.
                                var namesOfSourcesToDelete = sourcesToDelete.Select(s => s.DisplayName);
                                var dynamicSortsToDelete = dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                                    .SelectMany(op => op.Sorts).Where(s => s.IsDynamic);

                                // The out argument receives the removed sorts with their names for
                                // later healing; the returned sorts are copied to an array before
                                // being deleted.
                                GetDynamicSortsToRemove(namesOfSourcesToDelete, dynamicSortsToDelete, out dynamicSortsToBeRemoved)
                                    .ToArray()
                                    .Apply(s => s.Delete());

                                continue;
                            }

                            // One old entity becomes one or more new ones. Each AddSource that
                            // uses the old entity is handled on its own, since the entity can
                            // appear in the data set more than once.
                            if(setOfCurrentEntities.Length == 1)
                            {
                                var sourceEntity = setOfCurrentEntities[0];

                                var oldSourcesToReplace = GetAddSources(sourceEntity);

                                foreach (var oldSourceToReplace in oldSourcesToReplace)
                                {
                                    // The first target reuses the existing AddSource, so its
                                    // joins, filters and position survive; only the extra targets
                                    // get new sources.
                                    var newEntity = setOfNewEntities[0];
                                    // Maps each target entity to the AddSource that now carries
                                    // it, so join endpoints can be resolved to concrete sources.
                                    var sourceEntityToNewEntity = new Dictionary<AbstractEntity, DataSetOperations.AddSource> { { newEntity, oldSourceToReplace } };
                                    // The alias is read before the swap because the source's name
                                    // may follow its new entity.
                                    var oldSourceAlias = oldSourceToReplace.Name;

                                    // Replace source entities

                                    // Replacing the sources of this source break case oriented lambdas (that allow multiple sources). 
                                    // While these lambdas are replaced later, the first source is invalid at this point and will break
                                    // other verifications in the dialog, by marking it as disposed. This is a pragmatic solution.
                                    dataSet.OwnerESpace.ExecuteWithoutRebinds(() => oldSourceToReplace.Source = newEntity);
                                    // Pairs the pre-swap alias with the name the same source has
                                    // after the swap.
                                    AddSourceInfo(oldSourceToReplace, oldSourceAlias, oldSourceToReplace, GetSourceName(oldSourceToReplace));

                                    for (int i = 1; i < setOfNewEntities.Length; i++)
                                    {
                                        // Each extra target, e.g. Y and Z when C becomes {X,Y,Z},
                                        // gets its own new AddSource registered against the old
                                        // alias.
                                        newEntity = setOfNewEntities[i];
                                        var newSource = dataSet.Table.AddSource(newEntity);

                                        sourceEntityToNewEntity.Add(newEntity, newSource);
                                        AddSourceInfo(oldSourceToReplace, oldSourceAlias, newSource, GetSourceName(newSource));
                                    }
                                    
                                    // Add joins
                                    foreach (var join in joins)
                                    {
                                        // A join is added only when both its attributes belong to
                                        // targets of this old source; e.g. with targets Order and
                                        // Customer, a join Order.CustomerId = Customer.Id becomes
                                        // the condition string "Order.CustomerId = Customer.Id"
                                        // built from the source names.
                                        if (sourceEntityToNewEntity.TryGetValue(join.LeftAttribute.GetParent(), out DataSetOperations.AddSource leftObj) && sourceEntityToNewEntity.TryGetValue(join.RightAttribute.GetParent(), out DataSetOperations.AddSource rightObj))
                                        {
                                            // If the join condition is already there, it will be ignored by the dataset
                                            string conditionString = GetSourceName(leftObj) + "." + join.LeftAttribute.Name + " = " + GetSourceName(rightObj) + "." + join.RightAttribute.Name;
                                            dataSet.Table.AddJoinCondition(leftObj, rightObj, conditionString, join.JoinType);
                                        }
                                    }
                                }

                                // Skips the many-to-one branch below, which only applies when the
                                // group has several old entities.
                                continue;
                            }

                            // 1: More than one current entity, one new entity

                            if (setOfNewEntities.Length == 1)
                            {
                                // Several old entities collapse into one: the first old source is
                                // kept and re-pointed, and the others are queued for deletion.
                                var newEntity = setOfNewEntities[0];

                                // Delete Join conditions
                                var oldSourcesToReplace = GetSetOfAddDataSources(setOfCurrentEntities);
                                var oldDataSources = oldSourcesToReplace.Select(o => GetDataSource(o)).ToArray();
                                // Index 0 of the array is the survivor; every alias of the group
                                // is mapped to its name below.
                                var oldSourceToBeKept = oldSourcesToReplace[0];

                                // Joins between two sources of the merged group are deleted
                                // because after the merge both ends would be the single kept
                                // source; joins to sources outside the group remain.
                                dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                                     .SelectMany(op => op.Joins.Where(j => oldDataSources.Contains(j.LeftSource) && oldDataSources.Contains(j.RightSource)).ToArray())
                                     .Apply(j => j.Delete());

                                // oldDataSources is index-aligned with oldSourcesToReplace, so
                                // oldSourceNameToReplace is the DataSource of the same entry.
                                for(int i = 0; i < oldSourcesToReplace.Length; i++)
                                {
                                    var oldSourceToReplace = oldSourcesToReplace[i];
                                    var oldSourceNameToReplace = oldDataSources[i];

                                    var oldSourceAlias = GetSourceName(oldSourceToReplace);
                                    if (i == 0)
                                    {
                                        // Replace source entities

                                        // Replacing the sources of this source break case oriented lambdas (that allow multiple sources). 
                                        // While these lambdas are replaced later, the first source is invalid at this point and will break
                                        // other verifications in the dialog, by marking it as disposed. This is a pragmatic solution.
                                        dataSet.OwnerESpace.ExecuteWithoutRebinds(() => oldSourceToReplace.Source = newEntity);
                                    }
                                    else
                                    {
                                        // These Data Sources will get deleted, but there might still be usages of them
                                        oldSources.Add(oldSourceNameToReplace);
                                    }
                                    // For i = 0 this maps the kept source's alias to its own new
                                    // name; for the others it redirects their aliases to the
                                    // survivor.
                                    AddSourceInfo(oldSourceToReplace, oldSourceAlias, oldSourceToBeKept, GetSourceName(oldSourceToBeKept));
                                }
                            }
                        }

                        // Update usages

                        var usagesInAttrsWithCustomName = usages.OfType<EntityUsageInsideAggregate>().Where(u => u.ExpressionParentForModifiedObjects is AggregateAttribute or GroupByAttribute);

                        if (!usagesInAttrsWithCustomName.IsEmpty())
                        {
                            var modifiedExpressionParents = usagesInAttrsWithCustomName.Select(u => u.ExpressionParentForModifiedObjects);

                            // Refreshing the names of AggregateAttribute and GroupByAttribute is a runtime operation that
                            // depends on its referenced expression, if it used the default name. Regarding this dialog, replacing the reference
                            // of the referenced expression should not have any impact on the names of these elements so in order to have the undo history
                            // more focus we disable it with ExecuteWithoutRebinds >> RunPendingRebinds.
                            var aggregateAttributes = modifiedExpressionParents.OfType<AggregateAttribute>();
                            var groupByAttributes = modifiedExpressionParents.OfType<GroupByAttribute>();

                            // Display names are captured before rebinding so each old name can
                            // later be paired with the name after RefreshName.
                            var oldAttrsWithCustomName = modifiedExpressionParents.ToDictionary(k => k, v => v.DisplayName);

                            // Rebinds only the aggregate's internal usages first, so names are
                            // refreshed against the new references before the rest of the screen
                            // is rebound.
                            dataSet.OwnerESpace.ExecuteWithoutRebinds(RebindAggregateNodes);

                            // Also, we cannot call RefreshName while the call inside the rebind is being executed, it results in a chained loop that locks everything and Service Studio hangs
                            dataSet.OwnerESpace.ExecuteWithoutRebinds(() => aggregateAttributes.Apply(a => a.RefreshName()));
                            dataSet.OwnerESpace.ExecuteWithoutRebinds(() => groupByAttributes.Apply(a => a.RefreshName()));
                            // Runs after RefreshName, so the DisplayName read inside is the
                            // refreshed one, paired with the name captured before.
                            AddAttributesWithCustomNameToSourceNames(oldAttrsWithCustomName);
                        }

                        // Calculated with the aggregate already rebound; null when the type is
                        // null or its element type is not an AnonymousStructure.
                        newElementType = ((ListType)dataSet.CalculateType(true))?.ElementType as AnonymousStructure;

                        // Rebinds every collected usage, including the aggregate ones already
                        // moved, while rebinds are suspended.
                        dataSet.OwnerESpace.ExecuteWithoutRebinds(rebindTheWholeScreen);

                        //Remove sources that are no longer used
                        oldSources.Apply(s =>
                        {
                            // The source's own operation is deleted first when it has one, then
                            // the DataSource itself.
                            s.SourceOperation?.Delete();
                            s.Delete();
                        });


                        // Update isClientSide flag
                        bool isClientSide = targetEntities.FirstOrDefault()?.IsClientEntity ?? false;
                        dataSet.SetIsClientSide(isClientSide, SetReason.PropertyChanged);
                        // Lowered here, before the finally block, so this CalculateType call
                        // produces the real type for the re-targeted sources.
                        dataSet.shouldDeferTypeRefresh = false;
                        dataSet.Type = dataSet.CalculateType();

                        // Usages are rebound once more against the final type, then any rebinds
                        // deferred during the run are flushed.
                        usages.Apply(u => u.Rebind());
                        dataSet.OwnerESpace.RunPendingRebinds();

                        // Each source/target pair tries the plural pretty name, then the singular,
                        // then the raw entity name; only the first match is replaced. E.g.
                        // "GetCustomers" with Customer→Client becomes "GetClients".
                        string newDataSetName = dataSet.Name;
                        foreach (KeyValuePair<AbstractEntity, HashSet<AbstractEntity>> kvp in entitiesMapping)
                        {
                            AbstractEntity kEntity = kvp.Key;
                            foreach (AbstractEntity targetEntity in kvp.Value)
                            {
                                var kPrettyNamePlural = kEntity.GetPrettyNamePluralAllowingInvalidChars();
                                var targetPrettyNamePlural = targetEntity.GetPrettyNamePluralAllowingInvalidChars();

                                var kPrettyName = kEntity.GetPrettyNameAllowingInvalidChars();
                                var targetPrettyName = targetEntity.GetPrettyNameAllowingInvalidChars();
                                if (kPrettyNamePlural != null && targetPrettyNamePlural != null && newDataSetName.Contains(kPrettyNamePlural.WithoutInvalidChars()))
                                {
                                    newDataSetName = newDataSetName.Replace(kPrettyNamePlural.WithoutInvalidChars(), targetPrettyNamePlural.WithoutInvalidChars());
                                }
                                else if (kPrettyName != null && targetPrettyName != null && newDataSetName.Contains(kPrettyName.WithoutInvalidChars()))
                                {
                                    newDataSetName = newDataSetName.Replace(kPrettyName.WithoutInvalidChars(), targetPrettyName.WithoutInvalidChars());
                                }
                                else if (newDataSetName.Contains(kEntity.GetName()))
                                {
                                    newDataSetName = newDataSetName.Replace(kEntity.GetName(), targetEntity.GetName());
                                }

                                // When the result equals the standard detail-screen name for the
                                // target and the identifier is not named "Id", the "ById" part is
                                // renamed after it, e.g. identifier Code gives "ByCode". An entity
                                // with no identifier keeps "ById".
                                if (newDataSetName == GetStandardDetailScreenDataSetName(targetEntity))
                                {
                                    // To ensure the naming consistency with standard OT-derived ClientDataSet DataSets we change to "ById" suffix, instead of the default "ID"
                                    if ((targetEntity.GetIdentifier()?.Name ?? DefaultIdName) != DefaultIdName)
                                        newDataSetName = newDataSetName.Replace("ById", $"By{targetEntity.GetIdentifier().Name}");
                                }
                            }
                        }

                        // Filters whose condition still fails verification after the rebinds are
                        // deleted rather than left broken.
                        dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                            .SelectMany(op => op.Filters).Where(f => f.Condition.GetVerifyErrors().IsNotEmpty()).ToArray()
                            .Apply(j => j.Delete());

                        if (hasDynamicSorts)
                        {
                            // Surviving dynamic sorts are healed through the attribute mapping,
                            // and the removed ones through the default sort attribute.
                            var defaultSortAttributeName = GetDefaultSortAttributeName();
                            var dynamicSortsToBeHealed = dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()
                                .SelectMany(o => o.Sorts).Where(s => s.IsDynamic).Except(dynamicSortsToBeRemoved.Keys);

                            HealDynamicSortsByMappings(dynamicSortsToBeHealed, defaultSortAttributeName);
                            HealDynamicSortsByDefaultSort(dynamicSortsToBeRemoved, defaultSortAttributeName);
                        }

                        // Update name
                        dataSet.SetName(newDataSetName);

                        // Replace usages

                        ReplaceLegacyWidgetsUsages(usages);

                        // A usage with a related property marks only that property; otherwise its
                        // parent is recorded as modified with no specific property.
                        foreach (var usage in usages)
                        {
                            var propToMark = usage.RelatedPropertyForModifiedProperties;
                            if (propToMark != null)
                            {
                                AddModifiedObjectAndProperties(usage.ExpressionParentForModifiedObjects, propToMark);
                            }
                            else
                            {
                                AddModifiedObjectAndProperties(usage.ExpressionParentForModifiedObjects);
                            }
                        }

                        // The data set is always recorded, even when no usage changed.
                        AddModifiedObjectAndProperties(dataSet);

                        // Owners deleted during the run are zombies and are left out of the
                        // returned copy.
                        return new Dictionary<AbstractObject, HashSet<PropertyDescriptor>>(CollectionsExtensions.ToDictionary(modifiedObjectsAndProps.Where(p => !p.Key.IsZombie)));
                    }
                    finally
                    {
                        // Ensures an exception or early return never leaves the data set with type
                        // refreshes deferred.
                        dataSet.shouldDeferTypeRefresh = false;
                    }
                }

                /// <summary>
                /// Creates the property set the first time an owner is seen; called with no
                /// properties it only ensures the owner is present, without clearing properties
                /// recorded earlier.
                /// </summary>
                private void AddModifiedObjectAndProperties(AbstractObject owner, params PropertyDescriptor[] propertiesToAdd)
                {
                    if (!modifiedObjectsAndProps.TryGetValue(owner, out var props))
                    {
                        props = new HashSet<PropertyDescriptor>();
                        modifiedObjectsAndProps[owner] = props;
                    }

                    props.AddRange(propertiesToAdd);
                }

                /// <summary>
                /// Each custom-named attribute's old display name maps to its current one; several
                /// attributes can share one old name, so the value is a list.
                /// </summary>
                /// <summary>
                /// Points the expressions inside the aggregate (its attributes, filters and sorts) at the new sources
                /// and attributes.
                /// </summary>
                private void RebindAggregateNodes()
                {
                    // Called from Execute under ExecuteWithoutRebinds; the usages are copied to an
                    // array so Replace works over a fixed snapshot.
                    usages.OfType<EntityUsageInsideAggregate>().ToArray().Apply(u => u.Replace(this));
                }

                /// <summary>
                /// Points every collected usage, inside the aggregate and on the screen around it, at the new sources
                /// and attributes; usages already moved keep their new references.
                /// </summary>
                private void rebindTheWholeScreen()
                {
                    // Also run under ExecuteWithoutRebinds; Replace receives this plan, so it sees
                    // the mappings gathered during Execute.
                    usages.ToArray().Apply(u => u.Replace(this));
                }

                /// <summary>
                /// Each old display name gains the attribute's current display name; e.g. two
                /// attributes once named CustomerName both add their refreshed names under that one
                /// key.
                /// </summary>
                private void AddAttributesWithCustomNameToSourceNames(Dictionary<AbstractObject, string> oldAttrsWithCustomName)
                {
                    foreach (KeyValuePair<AbstractObject, string> oldAttrNameUsed in oldAttrsWithCustomName)
                    {
                        string oldSourceName = oldAttrNameUsed.Value;
                        // A list is created on first use of a key, so names recorded earlier for
                        // the same old name are kept.
                        if (!oldToNewSourcesNames.TryGetValue(oldSourceName, out var newSourceNames))
                        {
                            newSourceNames = new List<string>();
                            oldToNewSourcesNames[oldSourceName] = newSourceNames;
                        }
                        newSourceNames.Add(oldAttrNameUsed.Key.DisplayName);
                    }
                }

                /// <summary>
                /// Every attribute of every source entity that has no entry in attributesMapping is
                /// expanded to one full dynamic-sort string per source of its entity; duplicate
                /// strings collapse into the set.
                /// </summary>
                private HashSet<string> GetAttributesWithoutMapping()
                {
                    return entitiesMapping
                        .SelectMany(p => p.Key.EntityAttributes)
                        .Where(a => !attributesMapping.ContainsKey(a))
                        .SelectMany(a => GetFullyQualifiedAttributeName(a))
                        .LegacyToHashSet();
                }

                /// <summary>
                /// Yields one string per AddSource of the attribute's entity; e.g. an entity used
                /// as sources Customer and Customer2 gives two strings for the same attribute, and
                /// none if the entity has no source.
                /// </summary>
                private HashSet<string> GetFullyQualifiedAttributeName(AbstractEntityAttribute attr)
                {
                    HashSet<string> sourceAttrNames = new HashSet<string>();
                    var attrName = attr.DisplayName;
                    GetAddSources(attr.GetParent()).Select(s => s.DisplayName).Apply(n => sourceAttrNames.Add(DynamicSortReplacementHelpers.BuildFullAttributeDynamicString(n, attrName)));
                    return sourceAttrNames;
                }
            }
        }
    }
}
