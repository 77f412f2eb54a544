using JetBrains.Annotations;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IEspace {

        [UsedImplicitly]
        private static void UpgradeCalculatedNamesWithTrailingDigits(ESpace eSpace) {
            // Renames are collected first and applied later, so the set being walked by
            // GetAllChildrenOfType is not changed while it is enumerated.
            var objsWhoseNameWillChange = new List<Pair<IObjectWithCalculatedName, string>>();
            foreach (IObjectWithCalculatedName obj in eSpace.GetAllChildrenOfType<IObjectWithCalculatedName>()) {

                if (!obj.CustomNameIsSuffix || obj is AnonymousStructureAttribute || obj is AbstractQueryRecord) {
                    // Ignore the case of anonymous structure attributes, because their name is a composite
                    // containing the name of the data set and then the attribute name.
                    // Ignore AnonymousStructure as well - the name is then pretty much directly built with constant prefix
                    // and the calculated part and it matters little if the resulting condition is true anyway (We don't
                    // expect a user to name the anonymous structure "Atribute 1" and the attribute "3). This was causing
                    // more problems than it was actually attempting to solve.
                    continue;
                }

                string name = obj.NamePrefix;
                string nameWithoutDigitsAtTheEnd = StringUtils.WithoutTrailingDigits(name);
                // A change is queued only when the prefix really ends in digits; the new name is
                // the stripped prefix followed by the unchanged CustomName.
                if (name.Length > nameWithoutDigitsAtTheEnd.Length) {
                    objsWhoseNameWillChange.Add(Pair.Create(obj, nameWithoutDigitsAtTheEnd + obj.CustomName));
                }
            }
            // Every affected object leaves its scope before any rename, so a new name never
            // collides with an old name that another object in the batch has not yet given up.
            foreach (var pair in objsWhoseNameWillChange) {
                pair.First.Object.RemoveFromScopeUntilNextRefreshState();
            }
            // Renames run with duplicate scope entries tolerated, because mid-batch two objects
            // can briefly share a name until the batch ends.
            eSpace.DoIgnoringDuplicateScopeEntries(() => {
                foreach (var pair in objsWhoseNameWillChange) {
                    AbstractObject obj = ((IObject)pair.First).AsAbstractObject;
                    var objName = obj.Name;
                    ((IObjectWithWritableName)pair.First).SetName(pair.Second);
                    // SetName can leave Name as it was (only the prefix's digits differ), and then
                    // no refresh would fire on its own.
                    if (obj.Name == objName) {
                        // The Name here is only used for caching the icon selector, so we just need to refresh.
                        obj.RefreshState(RefreshReason.ChangedProperty, _ => false, null);
                    }
                }
            });
        }

        /// <summary>
        /// The resulting type of average aggregations over integer attributes has changed.
        /// This upgrade script refreshes the group by operations under the <paramref name="dataSet"/> and
        /// rebinds the expressions that use such average attributes.
        /// </summary>
        [UsedImplicitly]
        private static void UpgradeDataSetAverageAggregations(AbstractDataSet dataSet) {

            // A data set without a Table has no operations to refresh.
            if (dataSet.Table == null)
                return;

            BasicTypes.Integer integerType = global::ServiceStudio.Model.BasicTypes.GetIntegerType(dataSet.OwnerESpace);
            // This query is lazy and is evaluated later, after the group-by types have been
            // invalidated; the filter only uses the original attribute's type, so the result is
            // the same.
            IEnumerable<AggregateAttribute> avgAggrAttrsWhoseTypeHasChanged =
                from groupOp in dataSet.Table.TableOperations.OfType<DataSetOperations.GroupBy>()
                from aggrAttr in groupOp.AggregateAttributes
                where aggrAttr.AggregationType == AggregationType.Average
                        && aggrAttr.OriginalAttribute != null && aggrAttr.OriginalAttribute.Type != null
                        && aggrAttr.OriginalAttribute.Type.Type == integerType
                select aggrAttr;

            // - GroupBy with average aggregation: refresh, reset resulting type
            foreach (DataSetOperations.GroupBy groupOp in dataSet.Table.TableOperations.OfType<DataSetOperations.GroupBy>()) {

                // The resulting type of the AggregateAttribute average will change. We must refresh the validity.
                groupOp.InvalidateResultingType();
                // Scope caches hold the old average type; consumers of the group-by must rebuild
                // them.
                groupOp.InvalidateTopLevelScopeEntriesCaches();

                // Refresh the average result sources, if any.
                groupOp.ReferersOfType<DataSource>().Apply(ds => { ds.Parent.InvalidateTopLevelScopeEntriesCaches(); });
            }

            // - ParsedExpressions that use such average attributes (single): refresh, reset bindings
            foreach (AggregateAttribute avgAggrAttr in avgAggrAttrsWhoseTypeHasChanged) {
                // Binding to null forces each expression using an integer average to bind again
                // against the new resulting type.
                avgAggrAttr.ReferersOfType<ParsedExpression>().Apply(exp => {
                    exp.Rebind(null);
                    exp.InvalidateSelfVerifyCache();
                });
            }
        }

        /// <summary>
        /// All the attributes used as "condition fields" were Hidden from the preview by default.
        /// Now we will introduce a value for the preview that will let us specify that.
        /// As a first step their value will be IsVisible = true, which is what it is now
        /// </summary>
        [UsedImplicitly]
        private static void UpgradeHiddenPreviewAttributes(ESpace eSpace) {
            // - DataSources: unhide attributes in the preview (all of them until we have UI to support this)
            foreach (AbstractDataSet dataSet in eSpace.GetAllChildrenOfType<AbstractDataSet>()) {
                // Data sets without a Table have no preview attributes to change.
                if (dataSet.Table == null) {
                    continue;
                }

                // Unhide all PreviewAttributes
                foreach (AbstractTableOperation tableOp in dataSet.Table.TableOperations) {
                    tableOp.PreviewAttributes.Apply(
                        attrRef => { attrRef.IsVisible = true; });
                }

                // Add-source preview attributes are matched to the source's current attributes
                // after every one is made visible.
                foreach (DataSetOperations.AddSource addSource in dataSet.Table.TableOperations.OfType<DataSetOperations.AddSource>()) {
                    addSource.SynchronizePreviewAttributesWithSource();
                }

                // Calculated, group-by and aggregate attributes each get a hidden preview
                // reference when they have none, so every such attribute has a preview entry.
                foreach (DataSetOperations.CombineSources combineSource in dataSet.Table.TableOperations.OfType<DataSetOperations.CombineSources>()) {
                    combineSource.CalculatedAttributes.Apply(
                        ca => { AddInvisibleAttributeReferenceIfNone(ca); });
                }

                foreach (DataSetOperations.GroupBy groupBy in dataSet.Table.TableOperations.OfType<DataSetOperations.GroupBy>()) {
                    groupBy.GroupByAttributes.Apply(
                        ga => { AddInvisibleAttributeReferenceIfNone(ga); });
                    groupBy.AggregateAttributes.Apply(
                        aa => { AddInvisibleAttributeReferenceIfNone(aa); });
                }
            }
        }

        /// <summary>
        /// Does nothing when a preview reference already exists, so running it twice adds no
        /// duplicates.
        /// </summary>
        private static void AddInvisibleAttributeReferenceIfNone<T>(T attributeReferenceParent) where T : IAttributeReferenceProvider, IParent<AttributeReference> {
            // This is saved invisible to be "as we imagined it should be" on start.
            if (attributeReferenceParent.PreviewAttributes.IsEmpty()) {
                // The constructor attaches the new reference to its parent, so the result does not
                // need to be stored.
                new AttributeReference(attributeReferenceParent) {
                    IsVisible = false
                };
            }
        }

        /// <summary>
        /// All JoinConditions that are Right Joins will be converted to Left Joins with sources swapped
        /// </summary>
        [UsedImplicitly]
        private static void UpgradeDataSetRightJoins(ESpace eSpace) {
            // ToArray takes a snapshot, so later changes to the module's children do not disturb
            // this loop.
            foreach (AbstractDataSet dataSet in eSpace.GetAllChildrenOfType<AbstractDataSet>().ToArray()) {
                if (dataSet.Table == null) {
                    continue;
                }

                // The matching joins are copied out before any is changed, since changing JoinType
                // affects the Where filter over a live sequence.
                foreach (JoinCondition rightJoin in dataSet.Table.TableOperations
                                                       .OfType<DataSetOperations.CombineSources>()
                                                       .SelectMany(combine => combine.Joins)
                                                       .Where(jc => jc.JoinType == JoinType.Right).ToArray()) {
                    UpgradeDataSetJoinCondition(rightJoin);
                }
            }
        }

        /// <summary>
        /// Swaps the two sources and flips the type, so "A right join B" becomes "B left join A"
        /// and keeps the same rows.
        /// </summary>
        private static void UpgradeDataSetJoinCondition(JoinCondition jc) {
            // Both sources are read into locals before either setter runs; assigning in place
            // would overwrite one source with the other.
            DataSource rightSource = jc.LeftSource;
            DataSource leftSource = jc.RightSource;
            jc.JoinType = JoinType.Left;
            jc.RightSource = rightSource;
            jc.LeftSource = leftSource;
        }

        /// <summary>
        ///     All queries are to be converted to queries AND data sets
        /// </summary>
        [UsedImplicitly]
        private static void UpgradeSimpleQueriesToDataSets(ESpace eSpace) {
            // Queries are ordered by Key so the upgrade runs in the same order on every load.
            var queries = eSpace.GetAllChildrenOfType<SimpleQuery>().OrderBy(q => q.Key);
            // Every query must be valid before any is converted; if one is not, the upgrade throws
            // and none are converted.
            if (queries.Any(q => !q.IsValid)) {
                // We cannot upgrade them this way, because we're no longer able to verify the queries while
                // upgrades run, which deprives us from the kind of debugging tools we had before.
                throw new UnsupportedUpgradeException("invalid Simple Queries", "Fix the queries in Platform 8 or earlier");
            }
            // ToArray fixes the list first, because each conversion adds data sets to the module
            // and the OrderBy query would otherwise be evaluated again.
            foreach (SimpleQuery query in queries.ToArray()) {
                UpgradeSimpleQueryToDataSet(query);
            }
        }

    }
}
