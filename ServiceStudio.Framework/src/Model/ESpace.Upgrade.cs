/*
 * Rewrites a Simple Query node into an equivalent Data Set node while the model is being upgraded.
 * It first builds one data source from the query's records, then rewrites each search-parameter
 * condition and substitutes parameter expressions into the condition texts. Next it creates the
 * filter, join and sort operations and the max-records value, then moves the flow links,
 * references and audit fields onto the dataset and deletes the query. Several dictionaries and a
 * single lazily created Assign node are shared across these steps, so the steps must run in the
 * order written. Private helpers build type-conversion expressions, uniquely named helper
 * variables and Assign nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.PluginAPI.Commands;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;

using BridaNia.Model.Implementation.Enumerations;

using static ServiceStudio.Model.Assignment;
using BridaNia.Model.Plugins;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;


namespace ServiceStudio.Model {
    public sealed partial class ESpace {

        /// <summary>
        /// Captures the query's audit fields first and restores them at the very end. All
        /// structural work runs inside the delayed-refresh block, which reads the query's links,
        /// arguments and referers before the query is deleted near its end.
        /// </summary>
        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static void UpgradeSimpleQueryToDataSet(Nodes.SimpleQuery query) {
            // This callback does not return any value and is invoked by the deserializer/upgrader when
            // a Simple Query should be upgraded to a Data Set.

            var originalQueryName = query.Name;
            // Saved now because the query is deleted inside the block below, and these values are
            // written back onto the dataset only after the block completes.
            var query_CreatedBy = query.CreatedBy;
            var query_LastModifiedBy = query.LastModifiedBy;
            var query_LastModifiedDate = query.LastModifiedDate;

            // Create dataset with a key derived from the query's key
            var datasetKey = BridaNia.Model.Implementation.Oml.Upgrader.KeyUpgrader.GetNewKeyFromString($"{query.Key} -> dataset");
            // The key is computed from the query's key plus a fixed suffix, so the new dataset's
            // identity depends only on the query it replaces. The name stays null until the
            // original name is applied after deletion.
            var dataset = Nodes.DataSet.CreateWithGivenKey(query.Parent, datasetKey, null);
           
            dataset.DelayRefreshImplicitParametersIn(() => {
                // The dataset takes the query's canvas position, which CreateAuxiliaryAssignFor
                // may later shift when it places an Assign in front of it.
                dataset.X = query.X;
                dataset.Y = query.Y;

                // Create upgraded data source and corresponding operation
                var upgradedDataSource = new DataTable(dataset);
                // The combine operation carries the query's name, and every record, filter, join
                // and sort created below is attached to it.
                var upgradedSourcesOperation = new DataSetOperations.CombineSources(upgradedDataSource, query.Name);
                // Maps each old query record to its new data source so that join conditions can
                // look up their left and right sources.
                var mapping = new Dictionary<SimpleQueryRecord, DataSource>();

                // All additions to upgradedSourcesOperation need to be under the maintained
                // order of all entries on query.QueryRecords!!
                foreach (var simpleQueryRecord in query.QueryRecords) {
                    var addSourceOperation = new DataSetOperations.AddSource(upgradedDataSource, simpleQueryRecord.Record);

                    // Preselects only the attributes that something inside the query refers to.
                    addSourceOperation.SetDefaultAttributesInPreview(
                        (AbstractEntityAttribute attr) => attr.Referers.Any(r => query.IsAncestorOf(r))
                    );
                    // A record that no longer resolves keeps its previous value for the upgrade,
                    // and the first entity record met in list order becomes the master source.
                    if (simpleQueryRecord.Record == null)
                        addSourceOperation.SetPreviousSourceValueDuringUpgrade(simpleQueryRecord.PreviousRecordValue);
                    else if (simpleQueryRecord.Record is AbstractEntity && upgradedDataSource.MasterSource == null)
                        upgradedDataSource.MasterSource = addSourceOperation;

                    var upgradedDataSource_qr = upgradedSourcesOperation.AddDataSource(simpleQueryRecord.Name, addSourceOperation);

                    mapping.Add(simpleQueryRecord, upgradedDataSource_qr);
                }

                // Upgrade condition expressions

                var conditions = query.QueryConditions;

                // Filter conditions become Filter operations and all other conditions become
                // joins; the conditions list itself is rewritten in place further below.
                var filters = conditions.Where(qc => qc.JoinType == JoinType.Filter).ToList();
                var rawJoins_QCs = conditions.Where(qc => qc.JoinType != JoinType.Filter).ToList();
                // Inner joins are emitted first, and the remaining join types follow in their
                // original relative order.
                var joins = 
                    rawJoins_QCs.Where(qc => qc.JoinType == JoinType.Inner)
                .Concat(rawJoins_QCs.Where(qc => qc.JoinType != JoinType.Inner));


                // search parameter => its auxiliary "_IsEmpty" parameter
                var isEmptyAuxParamsDict = new Dictionary<Variables.SimpleQueryParameter, Variables.SimpleQueryParameter>();
                // Each condition that references search parameters is prefixed so that it also
                // passes when a parameter holds its default value. With non-text params p1 then
                // p2, the prefix grows as "(p1 = d1) or " and then "(p2 = d2) or (p1 = d1) or ",
                // and the original text is appended in parentheses.
                foreach (var condition in conditions) {
                    // Calculate "defaultValueExpressionCondition": how a search parameter's condition needs to be altered
                    var queryParams = condition.Condition.ReferedObjects.OfType<Variables.SimpleQueryParameter>().Distinct().Where(qp => qp.IsSearchParam).ToArray();
                    var conditionText = condition.Condition.GetText();
                    var defaultValueExpressionCondition = "";
                    foreach (var queryParam in queryParams) {
                        var defaultValueExpression = queryParam.Type.GetDefaultValueExpressionText();

                        // Text parameters get one Boolean "_IsEmpty" companion each, shared across
                        // all conditions through the dictionary, and the condition tests that flag
                        // instead of comparing the text directly.
                        if (queryParam.Type.IsText()) {
                            Variables.SimpleQueryParameter isEmptyAuxParam = null;
                            isEmptyAuxParamsDict.TryGetValue(queryParam, out isEmptyAuxParam);
                            if (isEmptyAuxParam == null) {
                                isEmptyAuxParam = new Variables.SimpleQueryParameter(query, $"{queryParam.Name}_IsEmpty");
                                isEmptyAuxParam.Type = global::ServiceStudio.Model.BasicTypes.GetBooleanType(query.OwnerESpace);
                                isEmptyAuxParamsDict.Add(queryParam, isEmptyAuxParam);

                                // Set corresponding arguments to search-param-empty check
                                foreach (var argument in isEmptyAuxParam.ReferersOfType<Argument>().ToArray()) {
                                    // Each argument bound to the new flag is set to the search
                                    // parameter's own argument, converted to the parameter's type
                                    // and compared with the type default, for example "Input =
                                    // <default>".
                                    var queryArg = (Argument)argument.ParentInputParametersConsumer.GetCorrespondingArgument(queryParam);

                                    argument.SetValue($"{TypeConversionPlease(query, queryArg.Value.Type.Type, queryParam.Type, queryArg.Value.GetText())} = {defaultValueExpression}");
                                }
                            }
                            defaultValueExpressionCondition = $"({isEmptyAuxParam.NameForScope} = True) or {defaultValueExpressionCondition}";
                        }
                        else
                            defaultValueExpressionCondition = $"({queryParam.NameForScope} = {defaultValueExpression}) or {defaultValueExpressionCondition}";
                    }
                    // Runs only if at least one search parameter was found, giving e.g.
                    // "(Search_IsEmpty = True) or (User.Name = Search)".
                    if (!StringUtils.IsEmpty(defaultValueExpressionCondition))
                        condition.SetCondition(defaultValueExpressionCondition + "(" + conditionText + ")");
                }

                // Names of parameters nothing uses; they are used only for the cache reminder at
                // the end.
                var replacedIntoOblivion = query.QueryParameters.Where(qp => qp.IsUnused()).Select(qp => qp.Name).LegacyToHashSet();
                // Created at most once per query and shared by all helper-variable assignments and
                // the max-records assignment.
                Nodes.Assign auxAssign = null;  // Created only if an auxiliary variable is needed
                var refreshQueryAuxAssigns = new Dictionary<Nodes.RefreshQuery, Nodes.Assign>();
                // This query is deferred, so it is re-evaluated each time
                // NeedsHelperVariableInUpgrade enumerates it.
                var sourceNamesInScope = upgradedSourcesOperation.Sources.Select(ds => ds.NameForScope); // Needed for helper var creation

                // Each parameter yields either null (the argument is just the parameter itself) or
                // a replacement text. ToArray evaluates the lambda exactly once, which matters
                // because it creates variables and assignments as a side effect.
                var replacementParams = query.QueryParameters.Select(qp => {
                    var argument = query.Arguments.Single(a => a.Parameter == qp);
                    var originalParamExpressionText = argument.Value.GetText();
                    var queryParamExpressionText = TypeConversionPlease(query, argument.Value.Type.Type, ((global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)argument.Parameter).Type, originalParamExpressionText);

                    if (NeedsHelperVariableInUpgrade(sourceNamesInScope, isEmptyAuxParamsDict.Keys.Select(qparam => qparam.Name), argument, qp)) {
                        // Non-null only when qp is the "_IsEmpty" companion of exactly one search
                        // parameter, and that case selects the special description.
                        var helperVarNeedsSearchParamSpecialHandling = isEmptyAuxParamsDict.Where(kvp => kvp.Value == qp).Select(kvp => kvp.Key).FirstIfSingleOrDefault();
                        var helperVarDescription = helperVarNeedsSearchParamSpecialHandling != null
                            ? $"Created by the upgrade of '{query.Name}' to an {Nodes.DataSet.Kind.Instance.DisplayName}. Required to ensure the \"search parameter\" behavior of the old query parameter '{helperVarNeedsSearchParamSpecialHandling.NameForScope}' in Oracle databases."
                            : $"Created by the upgrade of '{query.Name}' to an {Nodes.DataSet.Kind.Instance.DisplayName}. Corresponds to the old query parameter '{qp.Name}'.";
                        var auxLocalVar = CreateAuxiliaryVariableFor(query, qp.NameForScope, argument.Type, helperVarDescription);

                        // When qp is a search parameter with an "_IsEmpty" companion, the
                        // companion's arguments are rewritten to test the new helper variable
                        // against the default value.
                        if (isEmptyAuxParamsDict.ContainsKey(qp)) {
                            // Only fix referer arguments.
                            foreach (var auxIsEmptyArgument in isEmptyAuxParamsDict[qp].ReferersOfType<Argument>().ToArray()) {
                                auxIsEmptyArgument.SetValue($"{auxLocalVar.NameForScope} = {qp.Type.GetDefaultValueExpressionText()}");
                            }
                        }

                        // On first need, the query gets its Assign and every RefreshQuery pointing
                        // at the query gets its own Assign. Refresh queries are collected only at
                        // this moment.
                        if (auxAssign == null) {
                            var assignDescription = $"Created by the upgrade of '{query.Name}' to an {Nodes.DataSet.Kind.Instance.DisplayName}.";
                            auxAssign = CreateAuxiliaryAssignFor(query, dataset, assignDescription);
                            foreach (var referingRefreshQuery in query.ReferersOfType<Nodes.RefreshQuery>().ToArray()) {
                                refreshQueryAuxAssigns[referingRefreshQuery] = CreateAuxiliaryAssignFor(referingRefreshQuery, referingRefreshQuery, assignDescription);
                            }
                        }

                        // The helper variable receives the converted argument expression in the
                        // shared Assign.
                        var newAssign = new Assignment(auxAssign);
                        newAssign.SetVariable(auxLocalVar.NameForScope);
                        newAssign.SetValue(queryParamExpressionText);
                        // If the old argument did have translations, move those to the new assignment
                        if (argument.TextResources != null)
                            ObjectCloner.MoveObject(argument.TextResources, newAssign);

                        // And do the same for RefreshQueries
                        foreach (var (referingRefreshQuery, referingAuxAssign) in refreshQueryAuxAssigns) {
                            // Each refresh query's Assign gets a clone of the assignment, with its
                            // value replaced by that refresh query's own argument converted to the
                            // parameter type. This relies on those arguments still existing, and
                            // they are only deleted after the replacement rules are built.
                            var refreshQueryAuxAssign = (Assignment)ObjectCloner.CloneObject(newAssign, referingAuxAssign);
                            var refreshQueryArg = referingRefreshQuery.Arguments.Single(a => a.Parameter == qp);
                            var queryParamType = refreshQueryArg.Value.Type.Type;
                            var refreshQueryExpressionText = TypeConversionPlease(query, queryParamType, qp.Type, refreshQueryArg.Value.GetText());
                            refreshQueryAuxAssign.SetValue(refreshQueryExpressionText);
                        }

                        return new {
                            replacement = qp,
                            replacementText = auxLocalVar.NameForScope
                        };
                    }
                    else {
                        // we don't need a helper variable
                        if (argument.Value.RootExpressionElement is global::ServiceStudio.Expressions.ExpressionElements.Identifier && queryParamExpressionText == qp.NameForScope) {
                            // In the default case, the Argument expression is just the local variable itself.
                            // Obviously no replacement is needed.
                            return null;
                        }
                        else {
                            // Parentheses are added only when no conversion wrapped the text and
                            // its root is an operation. For example, "a + b" plugged into "x * p"
                            // becomes "x * (a + b)" rather than "x * a + b".
                            if (queryParamExpressionText == originalParamExpressionText && argument.Value.RootExpressionElement.IsOperation) {
                                // Need to add parenthesis since the argument's expression is being plugged into
                                // a query condition where it would not be idempotent to the original expression.
                                queryParamExpressionText = $"({queryParamExpressionText})";
                            }
                            return new {
                                replacement = qp,
                                replacementText = queryParamExpressionText
                            };
                        }
                    }
                }).Where(r => r != null).ToArray();

                // Now that we have replacement rules, we can delete all old RefreshQuery arguments
                foreach (var refreshQuery in query.ReferersOfType<Nodes.RefreshQuery>().ToArray()) {
                    // All replacement texts are already computed, including those read from
                    // refresh-query arguments, so deleting the arguments here loses nothing.
                    foreach (var arg in refreshQuery.Arguments.ToArray()) {
                        arg.Delete();
                    }
                }

                // Example: in "A > p1 and B = p2", p2 starting at 15 is replaced before p1 at 4,
                // so p1's offset is still correct when its turn comes.
                foreach (var cond in conditions) {
                    // First, sort in reverse order of region start. Iterating in normal order
                    // would change indexes of the options which are further on in 'cond'.
                    // Iterating in reverse of start guarantees the indexes remain valid.
                    var areas = replacementParams
                        .SelectMany(replacement => cond.Condition.GetReferedObjectLocations(replacement.replacement),
                            (replacement, region) => new {
                                replacement = replacement,
                                region = region,
                            })
                        .OrderByDescending(a => a.region.SelectionStart)
                        .Select(a => new {
                            Region = a.region,
                            Replacement = a.replacement.replacementText
                        });

                    var txt = cond.Condition.GetText();
                    foreach (var area in areas) {
                        // Each region is spliced out by its start and length, and the replacement
                        // text of whatever length is put in its place.
                        txt = txt.Substring(0, area.Region.SelectionStart) +
                              area.Replacement +
                              txt.Substring(area.Region.SelectionStart + area.Region.SelectionLength);
                    }
                    cond.SetCondition(txt);
                }

                // Create filter and join operations in the combined sources operation
                filters.Apply(condition => {
                    // Filter operations read the condition text after the substitutions above,
                    // which is why they are created only after that loop.
                    var filterOp = new Filter(upgradedSourcesOperation);
                    filterOp.SetCondition(condition.Condition.GetText());
                });

                foreach (var join in joins) {
                    var joinOp = new JoinCondition(upgradedSourcesOperation);
                    // a right join becomes a left join with its sources swapped
                    if (join.JoinType == JoinType.Right) {
                        joinOp.JoinType = JoinType.Left;
                        joinOp.LeftSource = mapping[join.RightTable];
                        joinOp.RightSource = mapping[join.LeftTable];
                    }
                    else {
                        joinOp.JoinType = join.JoinType;
                        joinOp.LeftSource = mapping[join.LeftTable];
                        joinOp.RightSource = mapping[join.RightTable];
                    }

                    joinOp.SetCondition(join.Condition.GetText());
                }

                // Add and sort by attributes
                foreach (var queryOrderItem in query.QueryOrderItems) {
                    var sortAttr = new AttributeSort(upgradedSourcesOperation);
                    string sortOriginalAttr;
                    // Attribute sorts keep their direction and are static. Parameter sorts become
                    // dynamic and use the replacement text when one exists, otherwise the
                    // parameter's argument text unchanged.
                    if (queryOrderItem is QueryOrderByAttribute queryOrderByAttribute) {
                        sortOriginalAttr = $"{queryOrderByAttribute.QueryRecord.Name}.{queryOrderByAttribute.Attribute.Name}";
                        sortAttr.Sort = queryOrderByAttribute.Sort;
                        sortAttr.IsDynamic = false;
                    }
                    else {
                        var orderByParam = (QueryOrderByParameter)queryOrderItem;
                        var oldParam = replacementParams.FirstOrDefault(r => r.replacement == orderByParam.Parameter);
                        if (oldParam != null) {
                            sortOriginalAttr = oldParam.replacementText;
                        }
                        else {
                            sortOriginalAttr = query.Arguments.Single(a => a.Parameter == orderByParam.Parameter).Value.GetText();
                        }
                        sortAttr.IsDynamic = true;
                    }
                    sortAttr.SetOriginalAttribute(sortOriginalAttr);
                }

                // The combine operation becomes the root before the tree is reduced.
                upgradedDataSource.RootOperation = upgradedSourcesOperation;
                upgradedDataSource.ReduceOperationTree();

                // Dataset MaxRecords
                if (query.MaxRecords != null) {
                    var maxRecordsArgExtText = query.MaxRecords.GetText();
                    // A non-literal value is stored in an Integer helper variable assigned in the
                    // shared Assign, and the dataset then refers to that variable's name. An
                    // Assign created here gets no refresh-query counterparts.
                    if (query.Referers.Contains(query.MaxRecords)) {
                        // not a literal => create an auxiliary local var
                        var maxRecordDescription = $"Created by the upgrade of '{query.Name}' to an {Nodes.DataSet.Kind.Instance.DisplayName}. Stores the value of the Max Records property.";
                        var auxLocalVar = CreateAuxiliaryVariableFor(query, "MaxRecords", global::ServiceStudio.Model.BasicTypes.GetIntegerType(query.OwnerESpace), maxRecordDescription);
                        if (auxAssign == null) {
                            var assignDescription = $"Created by the upgrade of '{query.Name}' to an {Nodes.DataSet.Kind.Instance.DisplayName}.";
                            auxAssign = CreateAuxiliaryAssignFor(query, dataset, assignDescription);
                        }
                        var maxRecordsAssignment = new Assignment(auxAssign);
                        maxRecordsAssignment.SetVariable(auxLocalVar.NameForScope);
                        maxRecordsAssignment.SetValue(maxRecordsArgExtText);
                        maxRecordsArgExtText = auxLocalVar.NameForScope;
                    }

                    dataset.SetMaxRecords(maxRecordsArgExtText);
                }
                
                // The order of these statements must be kept for the operations to be correctly linked.
                if (auxAssign != null) {
                    // Set original incoming links to go directly to the assign
                    foreach (var link in query.InLinks.ToList()) {
                        link.TargetNode = auxAssign;
                    }

                    // Set upgraded dataset as target for the assign
                    auxAssign.LinkTo(dataset);
                }

                // Each refresh query gets the same treatment: its incoming links now enter its
                // Assign, which then flows into it.
                foreach (var (referingRefreshQuery, referingAuxAssign) in refreshQueryAuxAssigns) {
                    foreach (var link in referingRefreshQuery.InLinks.ToList())
                        link.TargetNode = referingAuxAssign;

                    referingAuxAssign.LinkTo(referingRefreshQuery);
                }

                // Set original outgoing links to go directly the dataset
                foreach (var link in query.Links) {
                    dataset.LinkTo(link.TargetNode);
                }

                // References are redirected before deletion, so nothing still points at the
                // removed query.
                query.ReplaceAllReferences(dataset);

                query.Delete();

                // The name saved at the start is applied only after the query is gone.
                dataset.SetName(originalQueryName);
                dataset.Timeout = query.Timeout;
                dataset.Cache = query.Cache;
                dataset.Description = query.Description;
                // The reminder is added only when unused parameters were dropped and the query had
                // a cache setting.
                if (replacedIntoOblivion.Any()) {
                    if (dataset.Cache != null) {
                        CreateCacheUpgradeCheckReminder(dataset, replacedIntoOblivion);
                    }
                }
            });

            // Set after the block so that the dataset ends with the query's audit values.
            dataset.CreatedBy = query_CreatedBy;
            dataset.LastModifiedBy = query_LastModifiedBy;
            dataset.LastModifiedDate = query_LastModifiedDate;
        }

        /// <summary>
        /// When the two types share an underlying kind, the text is returned unchanged. Otherwise a
        /// built-in "FromToTo" function is used if it exists in scope, for example
        /// "IntegerToText(x)". Identifier to Decimal falls back to chaining two functions, and any
        /// conversion to Text falls back to concatenating an empty string.
        /// </summary>
        private static string TypeConversionPlease(AbstractObject objForScope, AbstractType fromType, AbstractType toType, string expressionText) {
            if (fromType.UnderlyingType != toType.UnderlyingType) {
                var typeConvertFunction = $"{fromType.TypeNameForConversionBuiltInFunction}To{toType.TypeNameForConversionBuiltInFunction}";
                if (objForScope.Scope.Lookup(typeConvertFunction, true) != null) {
                    return $"{typeConvertFunction}({expressionText})";
                }
                else if (fromType.UnderlyingType == TypeKind.Identifier && toType.IsDecimal()) {
                    var convertIdentifierToInteger = "IdentifierToInteger";
                    var convertIntegerToDecimal = "IntegerToDecimal";
                    return $"{convertIntegerToDecimal}({convertIdentifierToInteger}({expressionText}))";
                }
                else if (toType.IsText()) {
                    return $"({expressionText}+\"\")"; // This probably does nothing at runtime, but is needed to pass compilation
                }
            }

            return expressionText;
        }

        private static void CreateCacheUpgradeCheckReminder(Nodes.AbstractDataSet dataset, IEnumerable<string> replacedIntoOblivion) {
            // The reminder is placed 228 units right of and below the dataset, lists the removed
            // names alphabetically, and is linked to the dataset.
            var reminder = new Nodes.Comment(dataset.Parent) {
                X = dataset.X + 228,
                Y = dataset.Y + 228,
                Text = "UPGRADE WARNING: Unused query parameters were removed, but they could have been used to force cache invalidation\n" +
                       "Please verify that the desired cache behavior was kept.\n" +
                       "Unused parameters removed: " + replacedIntoOblivion.OrderBy(x => x).StrCat(", "),
                IsReminder = true
            };
            reminder.LinkTo(dataset);
        }

        private static Variables.LocalVariable CreateAuxiliaryVariableFor(AbstractObject obj, string name, AbstractType type, string description) {
            // A parent that can hold local variables must exist; MustBeSet checks this for
            // localVarParent.
            var localVarParent = obj.FindParent<Interfaces.IParent<Variables.LocalVariable>>();
            DebugExtensions.MustBeSet(localVarParent);

            // Find a name that is not yet taken in the enclosing scope
            var baseName = $"{obj.Name}_{name}";
            var localVarName = baseName;
            var suffix = 2;
            // The first free name is chosen, checked against non-function names in the parent
            // scope. For example "Q_Search", then "Q_Search_2", "Q_Search_3" and so on.
            while (obj.GetParent().Scope.Lookup(localVarName, ServiceStudio.Scope.ScopeLookupKind.NotFunction) != null) {
                localVarName = $"{baseName}_{suffix}";
                suffix++;
            }

            // The key comes from the object's key and the final chosen name. The description is
            // marked as not translated.
            var localVarKey = BridaNia.Model.Implementation.Oml.Upgrader.KeyUpgrader.GetNewKeyFromString($"{obj.Key} -> local var {localVarName}");
            var localVar = Variables.LocalVariable.CreateWithGivenKey(localVarParent, localVarKey, localVarName);
            localVar.Type = type;
            localVar.Description = description;
            localVar.CreateOrUpdateTranslationBehavior("Description", BridaNia.MetaModel.Enumerations.TranslationBehavior.DontTranslate);
            return localVar;
        }

        /// <summary>
        /// The Assign is created beside the target, with a key derived from the source's key, and
        /// its label is marked as not translated.
        /// </summary>
        private static Nodes.Assign CreateAuxiliaryAssignFor(AbstractNode source, AbstractNode target, string label) {
            var assignKey = BridaNia.Model.Implementation.Oml.Upgrader.KeyUpgrader.GetNewKeyFromString($"{source.Key} -> assign");
            var assign = Nodes.Assign.CreateWithGivenKey(target.Parent, assignKey);
            assign.Label = label;
            assign.CreateOrUpdateTranslationBehavior("Label", BridaNia.MetaModel.Enumerations.TranslationBehavior.DontTranslate);

            // Place the assign before the target and move the target away to make room
            assign.X = target.X - 228;
            // Example: a target at (500, 300) puts the Assign at (272, 72) and moves the target to
            // (728, 528).
            assign.Y = target.Y - 228;
            target.X += 228;
            target.Y += 228;
            return assign;
        }
    }
}
