/*
 * Small nested helper classes that each hold state for the enclosing data set editor presenter and
 * expose one method, used as a command body or as a delegate passed to LINQ. The largest,
 * DataTableBuildContext, turns the model DataTable into the DSDataTable view object. It returns
 * the cached table when nothing changed; otherwise it collects and orders the attribute lists,
 * counts leading attributes into trailing and preceding counts, assigns data indexes, and packs
 * sources, filters, joins and sorts. PrecedingHiddenCounter is wired to it as a callback.
 * AttributeBuildContext and DisplayOrderComparer2 count, for each attribute, the references that
 * fall before it in display order.
 */
#region Imports

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.View;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Presenter.Commands.DataSetEditorCommands;
using System.Collections.Generic;
using System.Linq;

#endregion Imports
namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter,
        IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection,
        IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction,
        IPresenterWithEditorWithSelectionPresenter, ICommandTarget, IPendingStateProvider
    {
        private sealed partial class DataSourceAdder
        {
            /// <summary>
            /// Only the first call creates the data source; later calls find AddedSource set and
            /// only rename it, so repeating this keeps one source. The debug checks require the
            /// pending operation to be AddSource and the root operation to be set and not a
            /// CombineSources.
            /// </summary>
            internal void Execute3()
            {
                if (AddedSource == null)
                {
                    AbstractObject pendingOperation = PendingOperation;
                    DebugExtensions.MustBe<AddSource>(pendingOperation);

                    ITableOperation rootOperation = OwnerPresenter.dataSet.Table.RootOperation;
                    DebugExtensions.MustBeSet(rootOperation);
                    DebugExtensions.MustNotBe<CombineSources>(OwnerPresenter.dataSet.Table.RootOperation);

                    // The lambda passed to AddLocal takes Sources.Single(), which throws unless
                    // there is exactly one element.
                    AddedSource = OwnerPresenter.dataSet.Table.DetailsRootOperation.AddLocal<DataSource>(c => c.Sources.Single());
                }

                DebugExtensions.MustBeSet(AddedSource);
                // Renaming runs on every call, after the source exists, so the latest SourceName
                // always wins.
                OwnerPresenter.RenameObjectName(AddedSource, SourceName);
            }
        }

        /// <summary>
        /// Writes the converted join kind onto Condition and answers with a result that selects
        /// that condition.
        /// </summary>
        private sealed class JoinKindState
        {
            public JoinCondition Condition;
            public DSJoinKind JoinKind;

            internal CommandResult Apply()
            {
                Condition.JoinType = ConvertJoinKind(JoinKind);
                return CommandResult.Select(Condition);
            }
        }

        private sealed class JoinEditState
        {
            public AbstractObject LeftSource;
            public JoinCondition Condition;
            public AbstractObject RightSource;

            /// <summary>
            /// A null side is skipped and keeps its current value, so one side of the join can be
            /// reassigned alone. A non-null side is cast to DataSource, which throws if it is some
            /// other type.
            /// </summary>
            internal CommandResult AssignSources()
            {
                if (LeftSource != null)
                {
                    DebugExtensions.MustBe<DataSource>(LeftSource);
                    Condition.LeftSource = (DataSource)LeftSource;
                }

                if (RightSource != null)
                {
                    DebugExtensions.MustBe<DataSource>(RightSource);
                    Condition.RightSource = (DataSource)RightSource;
                }

                return CommandResult.Select(Condition);
            }
        }

        private sealed class SortApplier
        {
            public AttributeSort SortTarget;
            public DSSortDirection SortDirection;

            /// <summary>
            /// Always writes the converted direction. Only selects the sort target when its
            /// original object is a visible AttributeReference; otherwise it returns null.
            /// </summary>
            internal CommandResult ApplySort()
            {
                SortTarget.Sort = ConvertSortDirection(SortDirection);

                if (SortTarget.GetOriginalObject() is AttributeReference att && att.IsVisible)
                {
                    return CommandResult.Select(SortTarget);
                }

                return null;
            }
        }

        /// <summary>
        /// Carries the selected attributes and command arguments so each method can serve as a
        /// parameterless command body. Every method that calls Attributes.Single() throws unless
        /// exactly one attribute is selected.
        /// </summary>
        private sealed class AttributeCommandContext
        {
            public AttributeReference[] Attributes;
            public AbstractDataSet DataSet;
            public DataSetEditorPresenter Presenter;
            public DSInteractionKind InteractionKind;
            public string Value;
            public System.Func<DSDataTableAttribute, AttributeReference> GroupedAttributeSelector;
            public System.Func<DSDataTableAttribute, AttributeReference> AttributeSelector;

            internal CommandResult SelectAndApply()
            {
                // Hides every attribute in Attributes, then selects the whole data set rather than
                // any attribute.
                Attributes.Apply(a => a.IsVisible = false);

                return CommandResult.Select(DataSet);
            }

            internal DSDataTableAttribute ToTableAttribute(AttributeReference reference)
            {
                // The success flag is discarded, so the method returns whatever the lookup left in
                // the out argument.
                Presenter.TryGetViewData<DSDataTableAttribute>(reference.Key.ToString(), out var attribute, out long _);
                return attribute;
            }

            /// <summary>
            /// Used by InteractionDispatch as the selector over the grouped attribute list; keys
            /// with no object give results that WhereNotNull drops there.
            /// </summary>
            internal AttributeReference FindAttributeReference(DSDataTableAttribute attribute)
            {
                return Presenter.GetObject<AttributeReference>(attribute.key);
            }

            /// <summary>
            /// Same lookup as FindAttributeReference, used as the selector over the non-grouped
            /// list.
            /// </summary>
            internal AttributeReference FindAttributeReferenceForKey(DSDataTableAttribute attribute)
            {
                return Presenter.GetObject<AttributeReference>(attribute.key);
            }

            internal CommandResult GroupSelectedAttributes()
            {
                // Hands every selected attribute, with the converted interaction kind, to the
                // group-by result builder.
                return GroupByCommands.BuildGroupByResult(Attributes, Presenter.ConvertInteractionKind(InteractionKind));
            }

            internal CommandResult RegroupSelectedAttributes()
            {
                return GroupByCommands.BuildGroupByResult(Attributes, Presenter.ConvertInteractionKind(InteractionKind));
            }

            internal CommandResult ExecuteOnSingleAttribute()
            {
                return Presenter.AddCalculatedAttributeAfter(Attributes.Single(), InteractionKind);
            }

            internal CommandResult ExecuteOnSingleAttributeKind()
            {
                return Presenter.OpenCalculatedAttribute(Attributes.Single(), InteractionKind);
            }

            internal CommandResult ExecuteOnSingleAttributeMode()
            {
                return Presenter.EditFilterCondition(Attributes.Single(), InteractionKind);
            }

            /// <summary>
            /// Passes the single attribute and Value to ToggleStaticRecordSelection.
            /// </summary>
            internal CommandResult RenameSingleAttribute()
            {
                return Presenter.ToggleStaticRecordSelection(Attributes.Single(), Value);
            }

            internal CommandResult SortSingleAttributeAscending()
            {
                return Presenter.SetAttributeSort(Attributes.Single(), BridaNia.Model.Implementation.Enumerations.Sort.Ascending);
            }

            internal CommandResult SortSingleAttributeDescending()
            {
                return Presenter.SetAttributeSort(Attributes.Single(), BridaNia.Model.Implementation.Enumerations.Sort.Descending);
            }

            internal CommandResult MoveSingleAttribute()
            {
                // Passes the data set and single attribute to DeleteGroupedAttribute.
                return Presenter.DeleteGroupedAttribute(DataSet, Attributes.Single(), InteractionKind);
            }
        }

        private sealed class InteractionDispatch
        {
            public IEnumerable<DSDataTableAttribute> SelectedAttributes;
            public AttributeCommandContext Context;

            /// <summary>
            /// Hides every other attribute in each list the selection touches, keeping
            /// Context.Attributes visible. For example, with grouped A, B, C and only grouped B
            /// selected, A and C are hidden and the non-grouped list is left alone.
            /// </summary>
            internal CommandResult RefreshTable()
            {
                if (SelectedAttributes.Any(a => a.isGrouped))
                {
                    DSDataTable table = Context.Presenter.datasetVO.table;
                    // The ??= stores the selector on the Context on first use, so later calls
                    // reuse it. The hash set removes duplicates before the selected references are
                    // excluded.
                    NonNullExtensions.WhereNotNull(table.groupedAttributes.Select(Context.GroupedAttributeSelector ??= Context.FindAttributeReference))
                        .LegacyToHashSet().Except(Context.Attributes).Apply(r => r.IsVisible = false);
                }

                if (SelectedAttributes.Any(a => !a.isGrouped))
                {
                    DSDataTable table = Context.Presenter.datasetVO.table;
                    NonNullExtensions.WhereNotNull(table.attributes.Select(Context.AttributeSelector ??= Context.FindAttributeReferenceForKey))
                        .LegacyToHashSet().Except(Context.Attributes).Apply(r => r.IsVisible = false);
                }

                // The view is refreshed only after both lists are updated, so it redraws once.
                Context.Presenter.RefreshView();

                return CommandResult.Select(Context.DataSet);
            }
        }

        private sealed class AttributeMatcher
        {
            public ObjectKey Key;
            public AbstractEntity Entity;
            public AttributeState ReferenceNameContext;

            /// <summary>
            /// Plain key equality, meant as a predicate for finding one record.
            /// </summary>
            internal bool MatchesKey(AbstractStaticRecord record)
            {
                return record.Key == Key;
            }

            internal string BuildReferenceName(AbstractStaticRecord record)
            {
                // Joins the entity's reference name, string resource 7077 and the record's
                // reference name, both names taken under the same filter.
                return Entity.GetIdentifier().GetNameUsedInReference(ReferenceNameContext.Filter) + StringResources.LookupString(7077) +
                    record.GetNameUsedInReference(ReferenceNameContext.Filter);
            }
        }

        private sealed class DataTableBuildContext
        {
            public DataTable Table;
            public DataSetEditorPresenter Presenter;
            public Dictionary<string, string> Details;
            public bool IsClientSideDataSet;

            /// <summary>
            /// Each Details.Add records whether a value is null just before code that dereferences
            /// it. Dictionary.Add throws on a duplicate key, so Details must not already hold these
            /// keys.
            /// </summary>
            internal DSDataTable BuildDataTable()
            {
                var counter = new PrecedingHiddenCounter();
                counter.Builder = this;

                // The counter is created before this check, but a null table returns the default
                // value without using it.
                if (Table == null)
                {
                    return default(DSDataTable);
                }

                // Reuses the previous view table when the table's generation equals the last
                // preview version and neither a forced refresh nor a stale data set asks for a
                // rebuild.
                if (Table.ViewGeneration == Presenter.lastPreviewVersion && !Presenter.ForceRefresh && !Presenter.isDatasetStale)
                {
                    return Presenter.datasetVO.table;
                }

                Details.Add("Recreating preview", (Table.Key == null).ToString());

                // Registers the table under its key string so it can later be fetched by that key.
                Presenter.SetObject(Table.Key.ToString(), Table);

                Details.Add("Logging preview", (Table.RootOperation == null).ToString());

                IEnumerable<AttributeReference> detailsOpPreviewAttributes;
                GroupBy groupByOperation = Table.RootOperation.TryGetLocalScopeGroupByOperation();
                // Without a local group-by, the root list is empty and the details list is the
                // root operation's preview attributes. With one, the root operation's attributes
                // form the root list and the group-by's source operation supplies the details.
                if (groupByOperation == null)
                {
                    counter.Attributes = Enumerable.Empty<AttributeReference>();
                    detailsOpPreviewAttributes = Table.RootOperation.PreviewAttributes;
                }
                else
                {
                    counter.Attributes = Table.RootOperation.PreviewAttributes;
                    Details.Add("rootOp is not already groupBy", (groupByOperation.SourceOperation == null).ToString());
                    detailsOpPreviewAttributes = groupByOperation.SourceOperation.PreviewAttributes;
                }
                Details.Add("logging rootOpPreviewAttributes", (counter.Attributes == null).ToString());

                // In a merge context every attribute is kept; otherwise only visible ones are.
                bool isMerge = MergeContextExtensions.IsMerge(Presenter.MergeContext);

                IEnumerable<DSDataTableAttribute> orderedVisibleAttributes =
                    (isMerge ? counter.Attributes : counter.Attributes.Where(r => r.IsVisible))
                    .OrderBy(r => r.DisplayOrder)
                    .Select(Presenter.GetDataTableAttribute);
                // ToList materializes the sequence so later enumerations do not rerun the lookups.
                orderedVisibleAttributes = Presenter.BuildTableAttributes(orderedVisibleAttributes, counter.Attributes).ToList();

                Details.Add("logging visibleAttributes", (detailsOpPreviewAttributes == null).ToString());

                IEnumerable<DSDataTableAttribute> orderedHiddenAttributes =
                    (isMerge ? detailsOpPreviewAttributes : detailsOpPreviewAttributes.Where(r => r.IsVisible))
                    .OrderBy(r => r.DisplayOrder)
                    .Select(Presenter.GetDataTableAttribute);
                orderedHiddenAttributes = Presenter.BuildTableAttributes(orderedHiddenAttributes, detailsOpPreviewAttributes).ToList();

                // Starts from the details list's leading count. Example: root leading 2, details
                // leading 1: if the details output is empty the trailing count is 3; otherwise it
                // stays 1 and the first details attribute gets 2 added.
                int trailingHiddenAttributeCount = Presenter.SelectLeadingAttributes(detailsOpPreviewAttributes).Count();
                if (orderedHiddenAttributes.IsEmpty())
                {
                    trailingHiddenAttributeCount += Presenter.SelectLeadingAttributes(counter.Attributes).Count();
                }
                else
                {
                    counter.ShouldAddPrecedingCount = true;
                    // Select is lazy and runs when ToArray enumerates it below. The counter's flag
                    // lets only the first element receive the root list's leading count.
                    orderedHiddenAttributes = orderedHiddenAttributes.Select(counter.AddPrecedingHiddenCount);
                }

                var attributes = orderedVisibleAttributes.ToArray();
                var hiddenAttributes = orderedHiddenAttributes.ToArray();

                // Indexes are assigned separately per array, after both are final.
                Presenter.AssignDataIndexes(attributes);
                Presenter.AssignDataIndexes(hiddenAttributes);

                DSPreviewMessage previewMessage = default;
                if (IsClientSideDataSet)
                {
                    // Client-side data sets get a fixed no-preview message; otherwise the message
                    // stays default.
                    previewMessage = ToPreviewMessage(MessageDefinition.GetMessage(PresenterMessageId.PreviewData_NoPreviewForClientSideDataSet), null);
                }

                IEnumerable<DSDataSource> dataSources = Presenter.GetDataSources(Table);

                // The grouped output goes to groupedAttributes and the details output to
                // attributes. Rows start empty, and the table's generation is stored with the
                // result.
                return new DSDataTable
                {
                    key = Table.Key.ToString(),
                    groupedAttributes = attributes,
                    attributes = hiddenAttributes,
                    rows = [],
                    addedRows = [],
                    dataSources = dataSources.ToArray(),
                    filters = Presenter.GetFilters(Table).ToArray(),
                    joins = Presenter.GetJoins(Table, dataSources).ToArray(),
                    sorts = Presenter.GetSorts(Table).ToArray(),
                    trailingHiddenAttributeCount = trailingHiddenAttributeCount,
                    hasGroupedAttributes = Table.RootOperation.TryGetLocalScopeGroupByOperation() is not null,
                    isViewEntityData = Presenter.dataSet is ViewEntityDataDataSet,
                    previewMessage = previewMessage,
                    hasMoreRowsThanPreview = false,
                    generation = Table.ViewGeneration
                };
            }
        }

        /// <summary>
        /// Set up by BuildDataTable: Attributes is the root list, and ShouldAddPrecedingCount is
        /// switched on only when the details output is non-empty.
        /// </summary>
        private sealed class PrecedingHiddenCounter
        {
            public IEnumerable<AttributeReference> Attributes;
            public bool ShouldAddPrecedingCount;
            public DataTableBuildContext Builder;

            internal DSDataTableAttribute AddPrecedingHiddenCount(DSDataTableAttribute hiddenAttribute)
            {
                if (ShouldAddPrecedingCount)
                {
                    // Clearing the flag after the first element limits the addition to one
                    // attribute per build.
                    hiddenAttribute.precedingHiddenAttributeCount += Builder.Presenter.SelectLeadingAttributes(Attributes).Count();
                    ShouldAddPrecedingCount = false;
                }

                return hiddenAttribute;
            }
        }

        /// <summary>
        /// AssignPrecedingHiddenCount must be called once per attribute in ascending display order,
        /// because it keeps the previous attribute and reference between calls.
        /// </summary>
        private sealed class AttributeBuildContext
        {
            public DataSetEditorPresenter Presenter;
            public DSDataTableAttribute CurrentAttribute;
            public IEnumerable<AttributeReference> Attributes;
            public AttributeReference CurrentReference;

            internal DSDataTableAttribute AssignPrecedingHiddenCount(DSDataTableAttribute attribute)
            {
                var comparer = new DisplayOrderComparer2();
                comparer.Owner = this;
                comparer.Reference = Presenter.GetObject<AttributeReference>(attribute.key);

                int precedingCount;
                // A default CurrentAttribute marks the first call, which counts references ordered
                // before this one. Later calls count references strictly between the previous and
                // the current one. Example: references ordered 1, 2, 3, 4, 6 with attributes 2 and
                // 6 give counts 1 and 2.
                if (CurrentAttribute.Equals(default(DSDataTableAttribute)))
                {
                    precedingCount = Attributes.Count(comparer.IsBefore);
                }
                else
                {
                    precedingCount = Attributes.Count(comparer.IsBetween);
                }

                // Saved only after counting, so the next call measures from this attribute.
                CurrentAttribute = attribute;
                CurrentReference = comparer.Reference;

                attribute.precedingHiddenAttributeCount = precedingCount;
                return attribute;
            }
        }

        /// <summary>
        /// Reference is the attribute now being placed; Owner.CurrentReference is the one placed
        /// before it. Both bounds are strict, so the two attributes themselves are never counted.
        /// </summary>
        private sealed class DisplayOrderComparer2
        {
            public AttributeReference Reference;
            public AttributeBuildContext Owner;

            internal bool IsBefore(AttributeReference reference)
            {
                return reference.DisplayOrder < Reference.DisplayOrder;
            }

            internal bool IsBetween(AttributeReference reference)
            {
                return Owner.CurrentReference.DisplayOrder < reference.DisplayOrder && reference.DisplayOrder < Reference.DisplayOrder;
            }
        }

        private sealed class GroupRowBuilder
        {
            public DataSetEditorPresenter Presenter;
            public string KeyPrefix;

            /// <summary>
            /// The row key is the prefix followed by the index, so prefix "grp_" and index 3 give
            /// "grp_3".
            /// </summary>
            internal DSRow BuildRow(IEnumerable<string> values, int index)
            {
                return Presenter.CreateRow(values, KeyPrefix + index.ToString());
            }
        }

        private sealed class AttributeRowBuilder
        {
            public DataSetEditorPresenter Presenter;
            public DSDataTableAttribute Attribute;

            /// <summary>
            /// Passes the column values with the fixed Attribute, letting the method be used as a
            /// per-row selector.
            /// </summary>
            internal DSRow BuildRowFromColumns(IEnumerable<string> values)
            {
                return Presenter.CreateRowFromAttribute(values, Attribute);
            }
        }

        private sealed class IdentifierValueBuilder
        {
            public DataSetImplicitParameter Parameter;

            /// <summary>
            /// Takes the reference name under the held parameter, for use as a selector over static
            /// records.
            /// </summary>
            internal string GetParameterName(AbstractStaticRecord record)
            {
                return record.GetNameUsedInReference(Parameter);
            }
        }

        private sealed class JoinBuilder
        {
            public DataSetEditorPresenter Presenter;
            public DataTable Table;
            public IEnumerable<DSDataSource> DataSources;

            /// <summary>
            /// Binds the table and data sources so a join condition can be mapped with a single
            /// argument.
            /// </summary>
            internal DSJoin BuildJoin(JoinCondition condition)
            {
                return Presenter.ToJoin(Table, condition, DataSources);
            }
        }

        private sealed partial class DataSourceContext
        {
            /// <summary>
            /// Holds the data sources and presenter shared by this class's members.
            /// </summary>
            public IEnumerable<DSDataSource> DataSources;
            public DataSetEditorPresenter Presenter;
        }
    }
}
