/*
 * Reports what a data set reads and allows by inspecting the operations of its Table: which
 * entities it draws from, whether it has any sources and whether it groups. Being client-side, and
 * being a web screen data set, decide which properties the user sees and which data sources it
 * accepts. On import, StartIndex is cleared for every data set except screen data sets. When an
 * object referred to in scope is deleted or renamed, the parsed expressions that refer to it (or
 * to the implicit parameters that implement it) are rebound and their verify caches invalidated.
 * Small private helpers clear the Table, map foreign objects to local ones, refresh implicit
 * parameters, and read the joins, filters and sorts of the details or group-by combine-sources
 * with an empty fallback.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using JetBrains.Annotations;
using BridaNia.Telemetry;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.CopyPaste;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.Logic.Aggregates;
using SELF = ServiceStudio.Model.Nodes.AbstractDataSet;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;

namespace ServiceStudio.Model
{
    using BridaNia.ObjectKeys;
    using System.Collections.Immutable;
    using static Metadata;
    using Commands;

    public static partial class Nodes
    {
        /// <summary>
        /// IObject implementation
        /// </summary>
        public abstract partial class AbstractDataSet : AbstractQuery, IFullAggregate, IDatabaseAggregate, ITreeElementWithTypeHierarchyRoot, ITreeElementWithTypeHierarchy, ServiceStudio.Framework.Commands.IObjectCommandTarget
        {
            #region IObject overrides

            /// <summary>
            /// Returns all the referred entities
            /// </summary>
            public override IEnumerable<AbstractEntity> EntitiesUsedInQuery
            {
                get
                {
                    // With no Table there are no operations to scan, so an empty sequence is
                    // returned rather than failing on the null.
                    if (Table == null)
                    {
                        return Enumerable.Empty<AbstractEntity>();
                    }

                    // Only AddSource operations count; the second OfType drops sources that are
                    // not entities and also null sources, so the result can be shorter than the
                    // number of AddSource operations.
                    return (from operation in Table.TableOperations.OfType<DataSetOperations.AddSource>()
                            select operation.Source).OfType<AbstractEntity>();
                }
            }
            #endregion

            #region IQueryTarget Members

            /// <summary>
            /// True if the underlying table defines at least one <see cref="DataSetOperations.AddSource"/> element.
            /// </summary>
            public bool HasSources
            {
                get
                {
                    // No Table means no sources.
                    if (Table == null)
                    {
                        return false;
                    }
                    // An AddSource whose Source is null does not count: a table whose only
                    // AddSource has lost its source reports false.
                    return Table.TableOperations.OfType<DataSetOperations.AddSource>().Any(op => op.Source != null);
                }
            }
            #endregion

            #region ITreeElementWithTypeHierarchyRoot
            /// <summary>
            /// Screen data is decided by runtime type alone, the same test PropertyIsUserVisible
            /// and FixOnImport use.
            /// </summary>
            bool ITreeElementWithTypeHierarchyRoot.IsScreenData { get { return this is NRNodes.WebScreenDataSet; } }
            #endregion

            #region IModelObject overrides - tree traits

            /// <summary>
            /// Ad hoc children of a data set in the type hierarchy tree can be dragged out but not
            /// edited.
            /// </summary>
            bool ITreeElementWithTypeHierarchy.IsAdhocChildrenDraggable { get { return true; } }

            bool ITreeElementWithTypeHierarchy.IsAdhocChildrenReadOnly { get { return true; } }

            #endregion

            #region AbstractObject Overrides

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                // Cache and Timeout are hidden whenever the data set runs client-side.
                if (prop.IsOneOf(CachePropertyDescriptor, TimeoutPropertyDescriptor))
                {
                    return !IsClientSide;
                }

                if (prop == StartIndexPropertyDescriptor)
                {
                    // StartIndex is shown only for a server-side web screen data set, consistent
                    // with FixOnImport clearing it for every other kind.
                    return (this is NRNodes.WebScreenDataSet) && !IsClientSide;
                }
                else
                {
                    return base.PropertyIsUserVisible(prop);
                }
            }

            #endregion

            #region IDataSourceTarget Members

            /// <summary>
            /// Returns true if the specified data source <paramref name="source"/> can by source of this data set.
            /// </summary>
            /// <remarks>
            /// The condition is that both the data source and this data set are of the same type client/server.
            /// </remarks>
            public bool Allows(IDataSource source)
            {
                // The sides must match: a client-side data set given a source inside server-side
                // code returns false, and a server-side data set given a client-side source also
                // returns false.
                return this.IsClientSide == source.AsAbstractObject.IsInsideClientSide;
            }

            public bool Allows(ServiceStudio.Model.Interfaces.IDataSourceAttribute source)
            {
                // An attribute is judged by its parent; the cast throws if that parent is not an
                // IDataSource.
                return Allows((IDataSource)source.AsAbstractObject.GetParent());
            }
            #endregion

            #region IDatabaseAggregate Members

            public bool HasGroupBy
            {
                get
                {
                    // True only when a Table exists and holds at least one GroupBy operation.
                    return Table != null && !Table.TableOperations.OfType<DataSetOperations.GroupBy>().IsEmpty();
                }
            }

            #endregion

            #region Fix on import
            internal override void FixOnImport(Importer importer, IImportTarget target)
            {
                // Base import fixing runs before StartIndex is cleared.
                base.FixOnImport(importer, target);

                // Unless it's a screen data set:
                if (!(this is NRNodes.WebScreenDataSet))
                {
                    // Force StartIndex to null
                    SetStartIndex((string)null);
                }
            }

            #endregion

            #region Metadata

            private IEnumerable<AbstractMetadata> IterateMetadata()
            {
                return this.Metadata;
            }
            #endregion
        }

        public abstract partial class AbstractDataSet
        {
            #region Globalization

            private IEnumerable<AbstractMetadata> IterateTranslatableMetadata()
            {
                return this.Metadata;
            }

            #endregion
        }
        /// <summary>
        /// OnUpdated
        /// </summary>
        public abstract partial class AbstractDataSet
        {
            #region Fixing Subscription

            internal static void OnDeleteInternalObjectReferedInScope(IReferedInScope obj)
            {
                // Possible referers' scope caches are invalidated before rebinding, so the rebound
                // expressions resolve against fresh scope entries.
                obj.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                RebindRefererIdentifiers(obj.AsAbstractObject);
            }

            internal void OnRenameInternalObjectReferedInScope(IReferedInScope obj)
            {
                // Only implicit parameters that implement the renamed object are rebound; ToArray
                // takes the matching set before any rebinding happens.
                foreach (var parameter in ImplicitParameters.Where(b => b.Implements(obj)).ToArray())
                {
                    RebindRefererIdentifiers(parameter);
                }
            }

            private static void RebindRefererIdentifiers(AbstractObject obj)
            {
                // The referers are copied to an array first, so the loop is not disturbed if
                // rebinding changes the set of referers.
                foreach (ParsedExpression refererExpression in obj.ReferersOfType<ParsedExpression>().ToArray())
                {
                    refererExpression.Rebind();
                    // Invalidating recursively after the rebind makes later verification reflect
                    // the new binding for the expression and its children.
                    refererExpression.RecursiveInvalidateVerifyCache();
                }
            }
            #endregion
        }

        /// <summary>
        /// Fixing
        /// </summary>
        public abstract partial class AbstractDataSet
        {
            /// <summary>
            /// Clears the <code>Table</code> property as the result of a Fix.
            /// </summary>
            private void Fix1()
            {
                // Fix1 expects a Table to be present before it clears it.
                DebugExtensions.MustBeSet(Table);
                Table = null;
            }

            private AbstractObject Map(AbstractObject obj)
            {
                // Translates an object from the foreign model of a match into its local
                // counterpart.
                return MatchTree.ForeignToLocal(obj);
            }

            private void Fix5()
            {
                // Fix5 recomputes the implicit parameters from the current state.
                this.RefreshImplicitParameters();
            }
        }

        public abstract partial class AbstractDataSet
        {
            /// <summary>
            /// Each of these helpers yields an empty sequence when the details or group-by
            /// combine-sources object is absent, so callers can iterate without null checks.
            /// </summary>
            private IEnumerable<JoinCondition> GetDetailsJoins() { return GetDetailsCombineSources()?.Joins ?? Enumerable.Empty<JoinCondition>(); }
            private IEnumerable<Filter> GetDetailsFilters() { return GetDetailsCombineSources()?.Filters ?? Enumerable.Empty<Filter>(); }
            private IEnumerable<Filter> GetGroupByFilters() { return GetGroupByCombineSources()?.Filters ?? Enumerable.Empty<Filter>(); }
            private IEnumerable<AttributeSort> GetDetailsSorts() { return GetDetailsCombineSources()?.Sorts ?? Enumerable.Empty<AttributeSort>(); }
            private IEnumerable<AttributeSort> GetGroupBySorts() { return GetGroupByCombineSources()?.Sorts ?? Enumerable.Empty<AttributeSort>(); }
        }
    }
}
