/*
 * Converts a SimpleQueryAction into a DataSet whose CombineSources operation rebuilds the query's
 * records, joins, filters, sorts and Max Records value, and moves members held by container
 * objects onto their owning object. The query upgrade runs in a fixed order. Sources are added
 * first, then conditions are rewritten for empty text parameters and parameter references are
 * replaced by argument expressions or helper variables. Joins, filters and sorts are built next,
 * flow links are rewired through an auxiliary Assign, and only then are references redirected and
 * the query deleted. The Move methods share one pattern: guard through ErrorExceptions.Report and
 * return early, then hand the children to the owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Presenter;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// Replaces one query node in its flow with an equivalent DataSet node. The DataSet takes
        /// the query's position, name, links, timeout, cache and description. Every condition, sort
        /// and Max Records expression is re-expressed in terms of the caller's argument values,
        /// because the DataSet has no input parameters of its own.
        /// </summary>
        private static void UpgradeDataSetsToDataSourceCombinationsForQuery(SimpleQueryAction query)
        {
            // The new node is placed at the query's canvas coordinates so it appears where the
            // query was.
            DataSet dataset = new DataSet();
            // The name is captured here because it is only applied after the query has been
            // deleted further down.
            string originalQueryName = query.Name;
            dataset.X = query.X;
            dataset.Y = query.Y;

            // The DataTable's root operation is the combine operation built below. It is assigned
            // and reduced only after every source, join, filter and sort has been attached.
            DataTable root = new DataTable(dataset);
            DataSetOperations.CombineSources combineOp = new DataSetOperations.CombineSources(root, query.Name);

            // Maps each query record to the DataSource created for it, so join conditions can
            // resolve their LeftTable and RightTable records. Add throws if the same record object
            // appears twice.
            var dataSourcesToQueryRecordObjects = new Dictionary<SimpleQueryRecord, DataSource>();

            foreach (var record in query.QueryRecords)
            {
                // One AddSource per query record, in the query's record order.
                DataSetOperations.AddSource addSource = new DataSetOperations.AddSource(root, record.Record);

                // Only attributes referenced from somewhere inside this query are selected by
                // default in the preview.
                addSource.SetDefaultAttributesInPreview(attr =>
                    attr.Referers.Any(r => query.IsAncestorOf(r))
                );

                // A record whose target no longer resolves keeps its previous value on the source
                // so the broken reference survives the upgrade. Among resolved records, the first
                // one that is an AbstractEntity becomes the master source, and later entities do
                // not replace it.
                if (record.Record == null)
                {
                    addSource.SetPreviousSourceValueDuringUpgrade(record.PreviousRecordValue);
                }
                else if (record.Record is AbstractEntity && root.MasterSource == null)
                {
                    root.MasterSource = addSource;
                }

                // The source keeps the query record's name, so expressions such as
                // "Record.Attribute" in conditions and sorts still resolve.
                DataSource dataSource = combineOp.AddDataSource(record.Name, addSource);
                dataSourcesToQueryRecordObjects.Add(record, dataSource);
            }

            // The conditions are split by join type. Filters come from cross joins. Joins come
            // from Left, Right and Inner conditions, ordered so those whose OldTypeOfJoin is unset
            // or Inner come before those whose OldTypeOfJoin is Left. Conditions whose
            // OldTypeOfJoin holds any other value produce no join.
            var conditions = query.QueryConditions;
            // Conditions marked as cross joins are turned into plain filters further down, not
            // into joins.
            var copyType = conditions.Where(cond => cond.JoinType == JoinType.CrossJoin).ToList();
            // Materialised here, while oldTypeConditions is a lazy query that is only enumerated
            // when the joins are created, after the condition texts have been rewritten.
            var oldType = conditions.Where(cond => (cond.JoinType == JoinType.Left || cond.JoinType == JoinType.Right || cond.JoinType == JoinType.Inner)).ToList();
            var oldTypeConditions = oldType.Where(cond => (!cond.OldTypeOfJoin.HasValue || cond.OldTypeOfJoin == JoinType.Inner)).Concat(oldType.Where(cond => cond.OldTypeOfJoin == JoinType.Left));

            // Modify conditions to be compatible with EXISTS checks
            // we have to change the way of comparing the parameters with IS EMPTY
            var isEmptyAuxParamsDict = new Dictionary<SimpleQueryParameter, SimpleQueryParameter>();
            // Each condition that uses parameters of an AbstractTextType is prefixed so it also
            // holds when such a parameter has its default value. For a condition "Name = S" with a
            // text parameter S, the condition becomes "(S_IsEmpty = True) or (Name = S)". With two
            // parameters A then B, the prefixes accumulate in reverse: "(B_IsEmpty = True) or
            // (A_IsEmpty = True) or (...)".
            foreach (var cond in conditions)
            {
                // Distinct keeps a parameter used several times in one condition from adding
                // several prefixes.
                var qpsUsedInCond = cond.Condition.ReferedObjects.OfType<SimpleQueryParameter>().Distinct().Where(r => (r.Type is AbstractTextType)).ToArray();
                var condText = cond.Condition.GetText();
                var modifiedCondText = "";
                foreach (var qparam in qpsUsedInCond)
                {
                    // The parameter's default value as expression text. Non-text parameters are
                    // compared directly against it, for example "(P = 0) or ".
                    var qparamDefaultValue = qparam.Type.GetDefaultValueExpressionText();
                    // NOTE: the parameters of textual types have a special handling for the IS EMPTY check
                    if (qparam.Type.IsText())
                    {
                        // One boolean _IsEmpty parameter is created per text parameter and shared
                        // by every condition that uses it; the dictionary holds it between
                        // conditions.
                        SimpleQueryParameter qparamIsEmpty = null;
                        isEmptyAuxParamsDict.TryGetValue(qparam, out qparamIsEmpty);
                        if (qparamIsEmpty == null)
                        {
                            qparamIsEmpty = new SimpleQueryParameter(query, qparam.Name + "_IsEmpty");
                            qparamIsEmpty.Type = BasicTypes.GetBooleanType(query.OwnerESpace);

                            isEmptyAuxParamsDict.Add(qparam, qparamIsEmpty);
                            // Every Argument that refers to the new flag parameter is given a
                            // value comparing the original parameter's corresponding argument
                            // (converted to the parameter's type) with the default value. The flag
                            // is therefore True exactly when the caller passes an empty value.
                            foreach (var arg in qparamIsEmpty.ReferersOfType<Argument>().ToArray())
                            {
                                var correspondingArg = (Argument)ArgumentUtils.GetCorrespondingArgument(arg.ParentInputParametersConsumer, qparam);
                                arg.SetValue(StringUtils.F("{0} = {1}", (TypeConversionPlease(query, correspondingArg.Value.Type.Type, qparam.Type, correspondingArg.Value.GetText())), qparamDefaultValue));
                            }
                        }
                        modifiedCondText = StringUtils.F("({0} = True) or {1}", qparamIsEmpty.NameForScope, modifiedCondText);
                    }
                    else
                    {
                        modifiedCondText = StringUtils.F("({0} = {1}) or {2}", qparam.NameForScope, qparamDefaultValue, modifiedCondText);
                    }
                }

                // Conditions that use no such parameters keep their text unchanged.
                if (!modifiedCondText.IsEmpty())
                {
                    cond.SetCondition(modifiedCondText + "(" + condText + ")");
                }
            }

            // Names of parameters referenced by the query. After the upgrade, a non-empty set
            // triggers the cache verification reminder for the new DataSet.
            var qparamNamesUsedInConditions = query.QueryParameters.Where(qps => qps.ReferersOfType<SimpleQueryAction>().Any())
                .Select(qps => qps.NameForScope)
                .LegacyToHashSet();

            // A single Assign placed before the DataSet holds every helper-variable assignment. It
            // is created lazily the first time one is needed, together with one Assign per
            // RefreshQuery that refers to this query.
            Assign auxAssign = null;
            var refreshQueryAuxAssigns = new Dictionary<RefreshQuery, Assign>();

            // NOTE: For each query parameter we compute the expression that replaces it in the upgraded DataSet;
            // parameters that need a helper variable get it assigned before the DataSet
            var sourceNamesInScope = combineOp.Sources.Select(ds => ds.Name);
            // Builds one entry per query parameter pairing it with the text that replaces it: a
            // helper variable's name, or the converted argument expression. Parameters that need
            // no change yield null and are dropped. Single throws unless exactly one argument
            // binds the parameter. The closing ToArray forces all of this to run before the
            // refresh query arguments are deleted below.
            var replacements = query.QueryParameters.Select(qp =>
            {
                var arg = query.Arguments.Single(a => a.Parameter == qp);
                var parameterValue = arg.Value.GetText();
                var replacement = TypeConversionPlease(query, arg.Value.Type.Type, qp.Type, parameterValue);

                // When a helper variable is needed, the argument's value is assigned to a new
                // local variable before the DataSet runs, and the parameter is replaced by that
                // variable's name.
                if (ESpace.NeedsHelperVariableInUpgrade(sourceNamesInScope, isEmptyAuxParamsDict.Keys.Select(qparam => qparam.Name), arg, qp))
                {
                    string description;
                    // Non-null only when qp is one of the _IsEmpty flags created above, in which
                    // case it is the text parameter the flag was made for.
                    var searchParameter = isEmptyAuxParamsDict.Where(kvp => kvp.Value == qp).Select(kvp => kvp.Key).FirstIfSingleOrDefault();
                    if (searchParameter != null)
                    {
                        description = StringUtils.F("Created by the upgrade of '{0}' to an {1}. " +
                            "Required to ensure the \"search parameter\" behavior of the old query parameter '{2}' in Oracle databases.",
                            query.Name, DataSet.Kind.Instance.DisplayName, searchParameter.NameForScope);
                    }
                    else
                    {
                        description = StringUtils.F("Created by the upgrade of '{0}' to an {1}. Corresponds to the old query parameter '{2}'.",
                            query.Name, DataSet.Kind.Instance.DisplayName, qp.Name);
                    }

                    // The variable takes the parameter's scope name and the argument's type, so
                    // conditions referring to it read like the old parameter.
                    LocalVariable newVariable = CreateAuxiliaryVariableFor(query, qp.NameForScope, arg.Type, description);

                    // Create a logical variable to identify whether the normal parameter is empty so that we can set the auxiliary to the value we need
                    if (isEmptyAuxParamsDict.ContainsKey(qp))
                    {
                        // The flag's arguments are re-pointed at the helper variable: "Var =
                        // default" instead of comparing the caller's expression directly.
                        isEmptyAuxParamsDict[qp].ReferersOfType<Argument>().ToArray().Apply(a => a.SetValue(StringUtils.F("{0} = {1}", newVariable.NameForScope, (qp.Type.GetDefaultValueExpressionText()))));
                    }

                    if (auxAssign == null)
                    {
                        // NOTE: This comment's text will only be persisted if this assignment is actually used in the upgraded DataSet's address
                        var assignDescription = StringUtils.F("Created by the upgrade of '{0}' to an {1}.", query.Name, DataSet.Kind.Instance.DisplayName);
                        // The same description is used for the DataSet's Assign and for one Assign
                        // per RefreshQuery. Those refresh query Assigns are created only here, on
                        // the first helper variable; later iterations reuse them.
                        auxAssign = CreateAuxiliaryAssignFor(query, dataset, assignDescription);
                        foreach (var refreshQuery in query.ReferersOfType<RefreshQuery>().ToArray())
                        {
                            refreshQueryAuxAssigns[refreshQuery] = CreateAuxiliaryAssignFor(refreshQuery, refreshQuery, assignDescription);
                        }
                    }

                    // The assignment is created inside auxAssign, storing the converted argument
                    // value into the helper variable.
                    var newAssignment = new Assignment(auxAssign, newVariable.NameForScope, replacement);

                    // Move the old comment to the new variable
                    if (arg.TextResources != null)
                    {
                        // The argument's text resources move to the assignment, so a comment
                        // written on the old argument stays with the value it described.
                        ObjectCloner.MoveObject(arg.TextResources, newAssignment);
                    }

                    // Create equivalent assignments for each refresh query, cloning the auxiliary var assign we've just created for the DataSource
                    foreach (var refreshPair in refreshQueryAuxAssigns)
                    {
                        var refreshQuery = refreshPair.Key;
                        var refreshQueryAuxAssign = refreshPair.Value;

                        // Each RefreshQuery gets a clone of the assignment in its own Assign. The
                        // clone's value is then replaced by that RefreshQuery's own argument, so a
                        // refresh recomputes the variable from its own inputs rather than from the
                        // query's.
                        var auxClone = (Assignment)ObjectCloner.CloneObject(newAssignment, refreshQueryAuxAssign);

                        var correspondingRefreshArg = refreshQuery.Arguments.Single(a => a.Parameter == qp);
                        var argValue = TypeConversionPlease(query, correspondingRefreshArg.Value.Type.Type, qp.Type, correspondingRefreshArg.Value.GetText());
                        auxClone.SetValue(argValue);
                    }

                    return new { Parameter = qp, Replacement = newVariable.NameForScope };
                }

                // The argument is just the parameter's own name, so substituting it would change
                // nothing and the entry is dropped.
                if (arg.Value.RootExpressionElement is Identifier && replacement == qp.NameForScope)
                {
                    return null;
                }

                // An unconverted operation is parenthesised so operator precedence holds after
                // substitution. For example, argument "A + B" for P in "P * 2" yields "(A + B) *
                // 2", not "A + B * 2".
                if (replacement == parameterValue && arg.Value.RootExpressionElement.IsOperation)
                {
                    replacement = "(" + replacement + ")";
                }

                return new { Parameter = qp, Replacement = replacement };
            }).Where(r => r != null).ToArray();

            // NOTE: This is not optimal but will prevent if for now bugs from refresh queries and queries that use the same auxiliary assignment variable
            foreach (var oldRefreshQuery in query.ReferersOfType<RefreshQuery>().ToArray())
            {
                // The arguments of every RefreshQuery on this query are deleted. Their values were
                // copied into the cloned assignments while building replacements above.
                oldRefreshQuery.Arguments.ToArray().Apply(a => a.Delete());
            }

            // Each condition's text is rewritten by splicing replacements into the exact character
            // ranges where the replaced parameters occur.
            foreach (var item in conditions)
            {
                // All occurrences of all replaced parameters, sorted by start position from last
                // to first. Splicing from the end keeps earlier offsets valid. In "P = Q" with P
                // at 0 and Q at 4, replacing Q first gives "P = X", then P gives "(A+B) = X". In
                // ascending order, the P edit would shift Q's position.
                var replacementsOrdered = replacements.SelectMany(replacement => item.Condition.GetReferedObjectLocations(replacement.Parameter)
                    .Select(selection => new { Sel = selection, Rep = replacement }))
                    .OrderByDescending(k => k.Sel.SelectionStart)
                    .Select(k => new { Region = k.Sel, Replacement = k.Rep.Replacement });

                var condition = item.Condition.GetText();
                foreach (var replacement in replacementsOrdered)
                {
                    condition = condition.Substring(0, replacement.Region.SelectionStart) + replacement.Replacement + condition.Substring(replacement.Region.SelectionStart + replacement.Region.SelectionLength);
                }

                item.SetCondition(condition);
            }

            // Each cross join condition becomes a Filter on the combine operation, carrying
            // its already substituted text.
            copyType.Apply(r =>
            {
                // Each Filter is created on the combine operation.
                var filter = new Filter(combineOp);
                filter.SetCondition(r.Condition.GetText());
            });

            // Each Left, Right or Inner condition becomes a JoinCondition on the combine
            // operation. The dictionary lookups throw if a condition names a record that was not
            // added as a source above.
            foreach (var cond in oldTypeConditions)
            {
                var join = new JoinCondition(combineOp);
                // A right join is stored as a left join with the sides swapped, so "A right join
                // B" becomes "B left join A" with the same condition text.
                if (cond.JoinType == JoinType.Right)
                {
                    join.JoinType = JoinType.Left;
                    join.LeftSource = dataSourcesToQueryRecordObjects[cond.RightTable];
                    join.RightSource = dataSourcesToQueryRecordObjects[cond.LeftTable];
                }
                else
                {
                    join.JoinType = cond.JoinType;
                    join.LeftSource = dataSourcesToQueryRecordObjects[cond.LeftTable];
                    join.RightSource = dataSourcesToQueryRecordObjects[cond.RightTable];
                }

                join.SetCondition(cond.Condition.GetText());
            }

            // Each order item becomes an AttributeSort in the query's order. Attribute sorts are
            // static "Record.Attribute" text; parameter sorts are dynamic and use the parameter's
            // replacement.
            foreach (var orderItem in query.QueryOrderItems)
            {
                var sort = new AttributeSort(combineOp);
                string sortAttribute;
                var orderByAttribute = orderItem as QueryOrderByAttribute;
                if (orderByAttribute != null)
                {
                    // Built from the query record name, which is also the DataSource name given in
                    // AddDataSource above.
                    sortAttribute = orderByAttribute.QueryRecord.Name + "." + orderByAttribute.Attribute.Name;
                    sort.Sort = orderByAttribute.Sort;
                    sort.IsDynamic = false;
                }
                else
                {
                    var orderByParam = (QueryOrderByParameter)orderItem;
                    // A parameter that yielded no replacement (its argument is just its own name)
                    // falls back to the argument's raw text.
                    var paramReplacement = replacements.FirstOrDefault(r => r.Parameter == orderByParam.Parameter);
                    if (paramReplacement != null)
                    {
                        sortAttribute = paramReplacement.Replacement;
                    }
                    else
                    {
                        sortAttribute = query.Arguments.Single(a => a.Parameter == orderByParam.Parameter).Value.GetText();
                    }
                    sort.IsDynamic = true;
                }

                sort.SetOriginalAttribute(sortAttribute);
            }

            // The tree is reduced only once it is complete, after all joins, filters and sorts are
            // attached to combineOp.
            root.RootOperation = combineOp;
            root.ReduceOperationTree();

            if (query.MaxRecords != null)
            {
                // By default the expression text is copied as is into the DataSet.
                var oldMaxRecValue = query.MaxRecords.GetText();

                // NOTE: The MaxRecords reference referes to an input parameter, we need to load the value
                // in a local variable and use it in the new DataSet
                if (query.Referers.Contains(query.MaxRecords))
                {
                    var description = StringUtils.F("Created by the upgrade of '{0}' to an {1}. Stores the value of the Max Records property.", query.Name, DataSet.Kind.Instance.DisplayName);
                    // An integer helper variable named MaxRecords takes the value in the shared
                    // auxiliary Assign, which is created here if no parameter needed a helper
                    // variable.
                    var auxVar = CreateAuxiliaryVariableFor(query, "MaxRecords", BasicTypes.GetIntegerType(query.OwnerESpace), description);
                    if (auxAssign == null)
                    {
                        var description2 = StringUtils.F("Created by the upgrade of '{0}' to an {1}.", query.Name, DataSet.Kind.Instance.DisplayName);
                        auxAssign = CreateAuxiliaryAssignFor(query, dataset, description2);
                    }
                    new Assignment(auxAssign, auxVar.NameForScope, oldMaxRecValue);
                    oldMaxRecValue = auxVar.NameForScope;
                }

                dataset.SetMaxRecords(oldMaxRecValue);
            }

            // Every incoming link of the query is redirected to the auxiliary Assign, which then
            // links to the DataSet. Flow becomes predecessors → Assign → DataSet. Without helper
            // variables, the query keeps its in-links until references are replaced below.
            if (auxAssign != null)
            {
                foreach (var oldInLink in query.InLinks.ToList())
                {
                    oldInLink.TargetNode = auxAssign;
                }
                auxAssign.LinkTo(dataset);
            }

            // Each RefreshQuery is wired the same way through its own Assign: its predecessors now
            // enter the Assign, which links on to the refresh node.
            if (refreshQueryAuxAssigns != null)
            {
                foreach (var oldRefreshQueryLinkPair in refreshQueryAuxAssigns)
                {
                    foreach (var oldInLink in oldRefreshQueryLinkPair.Key.InLinks.ToList())
                    {
                        oldInLink.TargetNode = oldRefreshQueryLinkPair.Value;
                    }
                    oldRefreshQueryLinkPair.Value.LinkTo(oldRefreshQueryLinkPair.Key);
                }
            }

            // The DataSet gets a link to each node the query linked to.
            foreach (var link in query.Links)
            {
                dataset.LinkTo(link.TargetNode);
            }

            // References are moved to the DataSet before the query is deleted, so RefreshQuery
            // nodes and other referers keep a valid target.
            ModelExtensions.ReplaceAllReferences(query, dataset);

            query.Delete();

            // The name is set only after the query is gone, so the two nodes never hold it at the
            // same time.
            dataset.SetName(originalQueryName);
            dataset.Timeout = query.Timeout;
            dataset.Cache = query.Cache;
            dataset.Description = query.Description;

            // NOTE: We do not automatically upgrade the cache properly in this case. This is a warning for the user so that s/he can verify that everything is OK.
            // Even if we did upgraded it automatically there is always a change things saying bad (i.e. bad usage of parameters). s/he will be warned about
            // this in the future anyway when upgrading the default value of this property. So, s/he may actually want to double check things even in case we upgraded
            // this automatically
            if (qparamNamesUsedInConditions.Any())
            {
                //NOTE: We could skip this check if the Cache has been set to Specific 0, since it means that the admin wasn't caching anything before
                if (dataset.Cache != null)
                {
                    // The reminder is created only when the query had parameters referenced in it
                    // and the DataSet has a cache value.
                    CreateCacheUpgradeCheckReminder(dataset, qparamNamesUsedInConditions);
                }
            }
        }

        /// <summary>
        /// Moves the children of six collections (entities, structure types, business types, site
        /// properties, JavaScript controller references and site info) from a detached, unnamed
        /// container onto owner. The blocks run in that order. Any failed guard returns from the
        /// whole method, which leaves every later collection on the container. A null owner moves
        /// nothing.
        /// </summary>
        private static void MoveCommonMembersFromAbstractContainerToModel(AbstractContainer abstractContainer, AbstractObject owner)
        {
            // Debug-only preconditions: owner is not itself a container, the container is detached
            // and it has no writable name.
            Debug.Assert(!(owner is AbstractContainer), "UpgradeToModelAllObjectsFromCommonType - Common type shouldn't be migrated to an AbstractContainer object.");
            Debug.Assert(abstractContainer.Detached);
            Debug.Assert(!((AbstractObject)abstractContainer is IObjectWithWritableName), "AbstractContainer should not have a name");
            if (owner == null)
            {
                return;
            }
            //move all the entities/business types/structures/site properties/javascript controllers/site info
            {
                // Each block repeats the same guards, and the method returns when
                // ErrorExceptions.Report returns true. The guards check that the owner is not
                // disposed and that both the container and the owner expose the collection.
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.Entities != null, "Looks like this AbstractContainer object has no 'Entities' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.Entities != null, "Looks like this AbstractContainer object has no parent with an 'Entities' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // An empty collection is skipped entirely; nothing is reset for it.
                    var child = abstractContainer.Entities;
                    if (child.Count > 0)
                    {
                        if (owner.Entities == null)
                        {
                            // If the owner had no collection, it adopts the container's collection
                            // object as a whole.
                            owner.Entities = child;
                        }
                        else
                        {
                            // Otherwise the children are walked as a linked list through
                            // _firstChild and _nextSibling, and each is re-parented to owner. The
                            // next sibling is read before Parent is assigned, so the walk does not
                            // depend on the node's links after it moves.
                            AbstractEntity local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                AbstractEntity local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        // The container's collection is re-read because Count is then forced to 0
                        // and the collection emptied. Detached is cleared only around Empty() and
                        // restored afterwards, so the collection is left empty and still marked
                        // detached.
                        child = abstractContainer.Entities;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;
                    }
                }
            }
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.StructureTypes != null, "Looks like this AbstractContainer object has no 'StructureTypes' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.StructureTypes != null, "Looks like this AbstractContainer object has no parent with a 'StructureTypes' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same transfer as the entities block, for structure types.
                    var child = abstractContainer.StructureTypes;
                    if (child.Count > 0)
                    {
                        if (owner.StructureTypes == null)
                        {
                            owner.StructureTypes = child;
                        }
                        else
                        {
                            AbstractStructureType local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                AbstractStructureType local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        child = abstractContainer.StructureTypes;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;
                    }
                }
            }
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.BusinessTypes != null, "Looks like this AbstractContainer object has no 'BusinessTypes' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.BusinessTypes != null, "Looks like this AbstractContainer object has no parent with a 'BusinessTypes' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same transfer as the entities block, for business types.
                    var child = abstractContainer.BusinessTypes;
                    if (child.Count > 0)
                    {
                        if (owner.BusinessTypes == null)
                        {
                            owner.BusinessTypes = child;
                        }
                        else
                        {
                            AbstractBusinessType local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                AbstractBusinessType local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        child = abstractContainer.BusinessTypes;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;
                    }
                }
            }
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.SiteProperties != null, "Looks like this AbstractContainer object has no 'SitePropeties' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.SiteProperties != null, "Looks like this AbstractContainer object has no parent with a 'SitePropeties' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same transfer as the entities block, for site properties.
                    var child = abstractContainer.SiteProperties;
                    if (child.Count > 0)
                    {
                        if (owner.SiteProperties == null)
                        {
                            owner.SiteProperties = child;
                        }
                        else
                        {
                            SiteProperty local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                SiteProperty local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        child = abstractContainer.SiteProperties;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;
                    }
                }
            }
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.JavaScriptControllerReferences != null, "Looks like this AbstractContainer object has no 'JavaScriptControllerReferences' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.JavaScriptControllerReferences != null, "Looks like this AbstractContainer object has no parent with a 'JavaScriptControllerReferences' collection", owner.GetType().Name, owner.Name))
                    return;
                {

                    // Same transfer as the entities block, for JavaScript controller references.
                    var child = abstractContainer.JavaScriptControllerReferences;
                    if (child.Count > 0)
                    {

                        if (owner.JavaScriptControllerReferences == null)
                        {
                            owner.JavaScriptControllerReferences = child;
                        }
                        else
                        {

                            JavaScriptControllerReference local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                JavaScriptControllerReference local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        child = abstractContainer.JavaScriptControllerReferences;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;


                    }
                }
            }
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainer.SiteInfo != null, "Looks like this AbstractContainer object has no 'SiteInfo' collection", abstractContainer.GetType().Name, abstractContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.SiteInfo != null, "Looks like this AbstractContainer object has no parent with a 'SiteInfo' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same transfer as the entities block, for site info.
                    var child = abstractContainer.SiteInfo;
                    if (child.Count > 0)
                    {
                        if (owner.SiteInfo == null)
                        {
                            owner.SiteInfo = child;
                        }
                        else
                        {
                            SiteInfo local_02 = child._firstChild;
                            while (local_02 != null)
                            {
                                SiteInfo local_03 = local_02._nextSibling;

                                local_02.Parent = owner;

                                local_02 = local_03;
                            }
                        }

                        child = abstractContainer.SiteInfo;
                        Debug.Assert(child != null, "Child is null");
                        child.Count = 0;

                        child.Detached = false;
                        child.Empty();
                        child.Detached = true;
                    }
                }
            }
        }

        /// <summary>
        /// The CommonType has a collection for the javascript controllers.
        /// The JsModule has just 1 javascript controller that can not be null.
        /// We then need to follow the reference, and if abstractContainer is actually referring the JsController
        /// we move it to the Model
        /// </summary>
        /// <param name="jsController"></param>
        /// <param name="owner"></param>
        private static void MoveJSControllerToModel(JavaScriptController jsController, AbstractObject owner)
        {
            // Rescue JavaScript controller
            if (owner == null) return;
            // Only the first reference is consulted. A controller with no references is left where
            // it is, and nothing is reported.
            JavaScriptControllerReference controllerReference = jsController.JavaScriptControllerReferences.FirstOrDefault();

            if (controllerReference == null) return;
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(jsController != null, "Looks like this AbstractContainer object has no 'JavaScript' collection", jsController.GetType().Name, jsController.Name))
                    return;
                if (ErrorExceptions.Report(owner.JavaScript != null, "Looks like this AbstractContainer object has no parent with a 'JavaScript' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    var child = jsController;
                    if (child != null)
                    {
                        // The whole controller object becomes the owner's JavaScript; a debug
                        // check is made on the owner's previous value first.
                        DebugExtensions.MustNotBeSet(owner.JavaScript);
                        owner.JavaScript = child;
                    }
                }
            }
        }


        /// <summary>
        /// The CommonType has a collection for the Invisible StyleSheets
        /// The WebScreen and every other AbstractScreen has just 1 Invisible StyleSheet.
        /// We then need to follow the reference, and if abstractContainer is actually referring the StyleSheet
        /// we move it to the owner
        /// </summary>
        /// <param name="styleSheet"></param>
        /// <param name="owner"></param>
        private static void MoveCrapStyleSheetToOwner(global::ServiceStudio.Model.AbstractGridLayoutHelper.StyleSheet styleSheet, AbstractObject owner)
        {
            // A null owner moves nothing. Otherwise, after the guards, the style sheet object
            // itself is assigned as the owner's InvisibleStyleSheet.
            if (owner == null) return;

            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(styleSheet != null, "Looks like this AbstractContainer object has no 'InvisibleStyleSheet' collection", styleSheet.GetType().Name, styleSheet.Name))
                    return;
                if (ErrorExceptions.Report(owner.InvisibleStyleSheet != null, "Looks like this AbstractContainer object has no parent with a 'InvisibleStyleSheet' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    var child = styleSheet;
                    if (child != null)
                    {
                        // A debug check is made on the owner's previous InvisibleStyleSheet before
                        // it is replaced.
                        DebugExtensions.MustNotBeSet(owner.InvisibleStyleSheet);
                        owner.InvisibleStyleSheet = child;
                    }
                }
            }
        }

        /// <summary>
        /// CommonType has a collection of Processes.
        /// ProcessesContainer has a collection of Processes as well.
        /// If abstractContainer is actually referring the ProcessesContainer
        /// we move it to the owner
        /// </summary>
        /// <param name="processesContainer"></param>
        /// <param name="owner"></param>
        private static void MoveProcessFlowsToOwner(ProcessesContainer processesContainer, AbstractObject owner)
        {
            // Move ProcesssFlow collection from ProcessesContainer to ESpace or other...
            if (owner == null) return;
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(processesContainer != null, "Looks like this AbstractContainer object has no 'Processes' collection", processesContainer.GetType().Name, processesContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.Processes != null, "Looks like this AbstractContainer object has no parent with a 'Processes' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Unlike the linked-list blocks above, processes are moved one by one with Add
                    // and Remove, and an empty source collection is skipped.
                    var child = processesContainer.Processes;
                    if (child.Count > 0)
                    {
                        if (owner.Processes == null)
                        {
                            // When the owner has no collection, a fresh one is created from the
                            // owner and the processes collection metadata. Under the
                            // SetModelFieldIsLoadedOnAdd feature, the field is also flagged as
                            // loaded.
                            owner.Processes = Collections.Initialize(
                                owner.Processes,
                                owner,
                                ProcessesCollectionMetadata
                            );
                            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                            {
                                owner._processesIsLoaded = true;
                            }
                        }

                        // The loop iterates over a snapshot because each iteration removes the
                        // process from the collection being read. AndCheckResult checks the result
                        // of every Add and Remove.
                        foreach (var process in child.ToArray())
                        {
                            DebugExtensions.AndCheckResult(owner.Processes.Add(process));
                            DebugExtensions.AndCheckResult(processesContainer.Processes.Remove(process));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CommonType has a collection of WebFlows
        /// WebBlocksContainer has a collection of Webflows as well.
        /// If abstractContainer is actually referring the WebBlocksContainer
        /// we move it to the owner
        /// </summary>
        /// <param name="webBlocksContainer"></param>
        /// <param name="owner"></param>
        private static void MoveWebFlowsToOwner(WebBlocksContainer webBlocksContainer, AbstractObject owner)
        {
            // Move WebBlock collection from WebBlocksContainer to ESpace or other...
            if (owner == null) return;
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(webBlocksContainer != null, "Looks like this AbstractContainer object has no 'WebFlows' collection", webBlocksContainer.GetType().Name, webBlocksContainer.Name))
                    return;
                if (ErrorExceptions.Report(owner.WebFlows != null, "Looks like this AbstractContainer object has no parent with a 'WebsFlows' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same Add-then-Remove transfer as for processes, for web flows, with its own
                    // metadata and loaded flag.
                    var child = webBlocksContainer.WebFlows;
                    if (child.Count > 0)
                    {
                        if (owner.WebFlows == null)
                        {
                            owner.WebFlows = Collections.Initialize(
                                owner.WebFlows,
                                owner,
                                WebFlowsCollectionMetadata
                            );
                            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                            {
                                owner._webFlowsIsLoaded = true;
                            }
                        }

                        foreach (var WebFlow in child.ToArray())
                        {
                            DebugExtensions.AndCheckResult(owner.WebFlows.Add(WebFlow));
                            DebugExtensions.AndCheckResult(webBlocksContainer.WebFlows.Remove(WebFlow));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CommonType has a collection of NRWebFlows
        /// AbstractContainerWithNRWebFlows has a collection of NRWebflows as well.
        /// If abstractContainer is actually referring the AbstractContainerWithNRWebFlows
        /// we move it to the owner
        /// </summary>
        /// <param name="abstractContainerWithNRWebFlows"></param>
        /// <param name="owner"></param>
        private static void MoveNRWebFlowsToOwner(AbstractContainerWithNRWebFlows abstractContainerWithNRWebFlows, AbstractObject owner)
        {
            // Move WebBlock collection from AbstractContainerWithNRWebFlows to ESpace or other...
            if (owner == null) return;
            {
                if (ErrorExceptions.Report(((AbstractObject)owner).Disposed == false, "Rescueing objects attached to a disposed object", ((AbstractObject)owner).GetType().Name, ((AbstractObject)owner).Name))
                    return;
                if (ErrorExceptions.Report(abstractContainerWithNRWebFlows != null, "Looks like this AbstractContainer object has no 'NRWebFlows' collection", abstractContainerWithNRWebFlows.GetType().Name, abstractContainerWithNRWebFlows.Name))
                    return;
                if (ErrorExceptions.Report(owner.NRWebFlows != null, "Looks like this AbstractContainer object has no parent with a 'NRWebsFlows' collection", owner.GetType().Name, owner.Name))
                    return;
                {
                    // Same Add-then-Remove transfer as for processes, for NR web flows, with its
                    // own metadata and loaded flag.
                    var child = abstractContainerWithNRWebFlows.NRWebFlows;
                    if (child.Count > 0)
                    {
                        if (owner.NRWebFlows == null)
                        {
                            owner.NRWebFlows = Collections.Initialize(
                                owner.NRWebFlows,
                                owner,
                                NRWebFlowsCollectionMetadata
                            );
                            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                            {
                                owner._nrWebFlowsIsLoaded = true;
                            }
                        }

                        foreach (var NRWebFlow in child.ToArray())
                        {
                            DebugExtensions.AndCheckResult(owner.NRWebFlows.Add(NRWebFlow));
                            DebugExtensions.AndCheckResult(abstractContainerWithNRWebFlows.NRWebFlows.Remove(NRWebFlow));
                        }
                    }
                }
            }
        }
    }
}
