/*
 * Builds the view objects the dataset editor displays and applies the edits a user makes on its
 * attribute columns. Filter, sort, static-record selection and grouped-attribute edits change the
 * model through the closest ancestor table operation of an attribute reference. BuildDatasetView
 * creates the top-level dataset view only when the view generation changed or a refresh or stale
 * state demands it, and delegates the table to a guarded build context. The remaining helpers map
 * model enumerations to view enumerations; most of them throw on values they do not map.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServiceStudio.Presenter
{
    using DataSetInteractionKind = DSInteractionKind;
    using DataSetInteractionResult = ServiceStudio.Commands.CommandResult;
    using FeedbackMessageType = ServiceStudio.View.FeedbackMessageType;

    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IPendingStateProvider
    {
        /// <summary>
        /// Opens the existing filter of the attribute or adds a local filter in the current or the closest Ancestor Table Operation.
        /// </summary>
        private DataSetInteractionResult EditFilterCondition(AttributeReference attributeReference, DataSetInteractionKind interactionKind)
        {
            // A filter whose condition already references this attribute is reused; a new one is
            // created only when none exists.
            var existingFilter = GetFilterOwner(attributeReference);

            Filter filter = existingFilter;
            if (filter == null)
            {
                // The new filter is added locally to the nearest ancestor table operation, and its
                // condition is seeded with the attribute's full name in scope followed by a
                // looked-up resource string.
                filter = attributeReference
                    .FindParent<ITableOperation>()
                    .AddLocal(to => new Filter(to));
                filter.SetCondition(attributeReference.FullNameInScope + StringResources.LookupString(7270));
            }

            // The selection is built from the condition's full text length and 0, placing it at
            // the end of the current text when the condition property opens for editing.
            var textSelection = new TextSelection(filter.Condition.GetText().Length, 0);
            return DataSetInteractionResult.Open(filter, Filter.ConditionPropertyDescriptor, textSelection);
        }

        /// <summary>
        /// Adds a local filter based on the parent table operation send by the parameter in the current or the closest Ancestor Table Operation.
        /// </summary>
        private DataSetInteractionResult ToggleStaticRecordSelection(AttributeReference attributeReference, string staticRecordId)
        {
            // Static records belong to the entity that owns the referenced attribute. The id is
            // parsed to a key and matched with LINQ First, which throws if no record of the entity
            // has that key.
            var entity = attributeReference.Attribute.AsAbstractObject.GetParent() as AbstractEntity;
            var staticRecordKey = ObjectKey.Parse(staticRecordId);
            var staticRecord = entity.GetStaticRecords().First(item => item.Key == staticRecordKey);

            // The per-attribute state keyed by the reference key carries the filter created by
            // earlier toggles and the set of records checked so far, so successive calls build on
            // each other.
            this.attributeStates.TryGetValue(attributeReference.Key.ToString(), out var modificationInformation);

            if (modificationInformation.Filter == null)
            {
                // The first toggle creates an empty local filter on the nearest ancestor table
                // operation and starts an empty selection set.
                var filter = attributeReference.FindParent<ITableOperation>().AddLocal(to => new Filter(to));

                modificationInformation.Filter = filter;
                modificationInformation.SelectedRecords = Enumerable.Empty<AbstractStaticRecord>().LegacyToHashSet();
            }

            if (modificationInformation.SelectedRecords.Contains(staticRecord))
            {
                // un-check case
                modificationInformation.SelectedRecords.Remove(staticRecord);

            }
            else
            {
                modificationInformation.SelectedRecords.Add(staticRecord);
            }

            // Example with static records A, B and C: checking A leaves one of three selected, so
            // the condition becomes "X <> B and X <> C", where X is the attribute's full name.
            // Checking B as well gives "X <> C". Checking C gives three of three, so the filter is
            // deleted and the state reset.
            var markedRecordsCount = modificationInformation.SelectedRecords.Count();

            // Remove the filter if it has all or none values
            if (markedRecordsCount == 0 || markedRecordsCount == entity.GetStaticRecords().Count())
            {
                // With none or all records selected, a filter would exclude everything or nothing.
                // It is deleted and the state cleared, so the next toggle starts over with a new
                // filter.
                modificationInformation.Filter.Delete();

                modificationInformation.Filter = null;
                modificationInformation.SelectedRecords.Clear();
            }
            else
            {
                //Change condition according to number of items in Hashset
                modificationInformation.Filter.SetCondition(
                        entity.GetStaticRecords().Except(modificationInformation.SelectedRecords).Select(record =>
                            $"{attributeReference.FullNameInScope} <> {new AttributeMatcher { Entity = entity, ReferenceNameContext = modificationInformation }.BuildReferenceName(record)}").StrCat(" and "));
            }

            // Returns null in every path, so no editor is opened or selected as a result.
            return null;
        }

        private DataSetInteractionResult SetAttributeSort(AttributeReference attributeReference, BridaNia.Model.Implementation.Enumerations.Sort sortValue)
        {
            // Clicking the direction already set removes the sort. Clicking the other direction
            // switches it in place. When the attribute has no sort, one is added. Each case
            // returns null.
            var currentSort = attributeReference.GetExistingSortInformation();
            while (currentSort != null)
            {
                if (currentSort.Sort == sortValue)
                {
                    currentSort.Delete();
                }
                else
                {
                    currentSort.Sort = sortValue;
                }
                return null;
            }

            //If code got here is because there was no AttributeSort found
            var parentTableOperation = attributeReference.FindParent<ITableOperation>();
            // Only reached when no sort exists for the attribute; the new sort goes into the
            // nearest ancestor table operation.
            AddLocalAttributeSortOperation(attributeReference, parentTableOperation, sortValue);
            return null;
        }

        private DataSetInteractionResult DeleteGroupedAttribute(AbstractDataSet dataset, AttributeReference attributeReference, DataSetInteractionKind interactionKind)
        {
            // delete from reference origin
            var referenceOrigin = attributeReference.Parent;
            while (true) {
                // Only a parent that is a calculated, group-by or aggregate attribute is deleted;
                // for any other parent nothing is removed, yet the dataset is still selected.
                if ((referenceOrigin is CalculatedAttribute)
                    || (referenceOrigin is GroupByAttribute) || (referenceOrigin is AggregateAttribute))
                {
                    referenceOrigin.AsAbstractObject.Delete();
                    break;
                }

                break;
            }

            // select new/current dataset
            return DataSetInteractionResult.Select(dataset);
        }

        /// <summary>
        /// Gets the closest Ancestor Table Operation Filter.
        /// </summary>
        private Filter GetFilterOwner(AttributeReference attributeReference)
        {
            // Maps the attribute's filter information to the Filter enclosing its left-side owner
            // expression; returns null when the attribute has no filter.
            var existingFilterInformation = attributeReference.GetExistingFilterInformation();
            while (existingFilterInformation != null)
            {
                return existingFilterInformation.LeftSide.OwnerExpression.FindParent<Filter>();
            }

            return null;
        }

        private byte[] ReadSelectedFileContent()
        {
            // Starts as an empty array, so a cancelled dialog, a read failure or an oversized file
            // all return zero bytes.
            var fileInByteArray = new byte[0];
            while (true)
            {
                // open file dialog
                var filePath = Runtime.Instance.ShowOpenFileDialog(TopLevelPresenter, "Attach File", Runtime.LastUsedFolder.None, null, null);

                // selection cancelled
                while (!filePath.IsNullOrEmpty())
                {
                    // A read error shows a message and leaves the array empty, so the caller
                    // receives zero bytes.
                    try
                    {
                        fileInByteArray = File.ReadAllBytes(filePath);
                    }
                    catch (Exception e)
                    {
                        Runtime.Instance.ShowMessage(ParentPresenter.Aggregator, PresenterMessageId.CustomObject_Error, "Attach File", "Cannot open file: " + filePath, e.Message);
                    }

                    // The limit is 10 * 1024 * 1024 = 10,485,760 bytes; a 10,485,761-byte file is
                    // rejected.
                    while (fileInByteArray.Length > 10 * 1024 * 1024)
                    {
                        var fileValidationMessage = $"Cannot attach a file larger than {10} MB.";

                        fileInByteArray = new byte[0];

                        // Instead of a dialog, the size error is stored in the feedbackMessage
                        // field with show set, for the view to present.
                        feedbackMessage = new FeedbackMessage
                        {
                            message = fileValidationMessage,
                            type = FeedbackMessageType.BinaryExceedsMaximumSize,
                            show = true
                        };
                        break;
                    }
                    break;
                }
                break;
            }
            return fileInByteArray;
        }

        /// <summary>
        /// Returns the default value when there is no dataset, and the stored view object when
        /// nothing relevant changed.
        /// </summary>
        private DSDataset BuildDatasetView(AbstractDataSet dataset)
        {
            // no data
            if (dataset == null)
            {
                return default(DSDataset);
            }

            // same view generation and no refresh requested
            if (dataset.ViewGeneration == this.lastRowVersion && !this.ForceRefresh && !isDatasetStale)
            {
                return datasetVO;
            }

            // Registers the dataset under its key string so later view interactions can find the
            // model object from that key.
            SetObject(dataset.Key.ToString(), dataset);
            bool isViewEntityData = dataset is ViewEntityDataDataSet;
            bool isClientSide = dataset.IsClientSide;

            return new DSDataset()
            {
                key = dataset.Key.ToString(),
                name = dataset.Name,
                icon = PresenterExtensions.ConvertToViewIcon(dataset.Icon),
                isClientSide = isClientSide,
                isViewEntityData = isViewEntityData,
                showTestValues = !IsViewEntityData && !isClientSide,
                needsLoginForPreview = !Aggregator.ServerCommunicationsProvider.IsLoggedIn,
                isValid = ServiceStudio.Presenter.Commands.TestQuery.IsValidForTestQuery(dataset),
                joinsErrorState = GetViewErrorState(dataset, combineSourceTypes),
                filtersErrorState = GetViewErrorState(dataset, filterTypes),
                sortsErrorState = GetViewErrorState(dataset, sortTypes),
                isAutomaticRefreshPreviewDataEnabled = Settings.Instance.IsAutomaticRefreshPreviewDataEnabled,
                table = BuildDataTableView(dataset.Table, isClientSide),
                implicitParameters = ToViewParameters(dataSet.ImplicitParameters),
                hasEmptyImplicitParametersUsedInJoinsOrFilters = dataset.HasEmptyImplicitParametersUsedInJoinsOrFilters,
                allowedInteractionGroups = this.GetAllowedInteractionGroups().ToArray(),
                isGettingData = this.isGettingData,
                isPreviewPausedByPublish = false,
                tenantWithNoRecordsToShow = this.currentSearchText,
                joinsDecorations = GetViewDecorations(dataset, combineSourceTypes),
                filtersDecorations = GetViewDecorations(dataset, filterTypes),
                sortsDecorations = GetViewDecorations(dataset, sortTypes)
            };
        }

        /// <summary>
        /// The table is built inside error handling so that a failure returns the default table
        /// instead of an exception. The failure is reported with a looked-up resource message under
        /// the DataSetEditor exception type.
        /// </summary>
        private DSDataTable BuildDataTableView(DataTable attributes, bool isClientSide)
        {
            // The same dictionary is passed as the build context's Details and to the telemetry
            // wrapper, so entries added during the build can travel with the telemetry record.
            var telemetryProperties = new Dictionary<string, string>();
            return ExecutionExtensions.ExecuteWithFullyVisibleErrorHandling(ExecutionExtensions.LogToTelemetry(ExecutionExtensions.OnError<DSDataTable>(Safe.Function<DSDataTable>(delegate
            {
                return new DataTableBuildContext
                {
                    Table = attributes,
                    Presenter = this,
                    Details = telemetryProperties,
                    IsClientSideDataSet = isClientSide
                }.BuildDataTable();
            }), delegate (Exception ex)
            {
                // On any exception the handler returns the default table, so callers must accept a
                // default table.
                return default(DSDataTable);
            }), "Dataset Editor Presenter.GetTable", telemetryProperties), StringResources.LookupString(7412), ExceptionType.DataSetEditor, null);
        }

        private DSParameter[] ToViewParameters(ISSSequence<DataSetImplicitParameter> implicitParameters)
        {
            return (from iParam in implicitParameters
                    select CreateParameter(iParam)).ToArray();
        }

        private DSParameter ToViewParameter(DataSetImplicitParameter dataSetParameter)
        {
            // Resolves the view parameter through GetOrLoadObject, with CreateImplicitParameter
            // supplying the factory.
            return GetOrLoadObject<DataSetImplicitParameter, DSParameter>(dataSetParameter, CreateImplicitParameter);
        }

        private void AssignDataIndexes(DSDataTableAttribute[] tableAttributes)
        {
            // Each attribute's dataIndex becomes its position in the array, starting at 0, and the
            // attribute is registered by its key. A null array is skipped.
            var attributeIndex = 0;
            while (tableAttributes != null && attributeIndex < tableAttributes.Length)
            {
                tableAttributes[attributeIndex].dataIndex = attributeIndex;

                SetViewData(tableAttributes[attributeIndex].key, tableAttributes[attributeIndex]);
                attributeIndex++;
            }
        }

        private ViewErrorState ToViewErrorState(ErrorState errorState)
        {
            // Only Ok and Information have their own mapping; every other error state becomes
            // Halted.
            switch (errorState)
            {
                case ErrorState.Ok:
                    return ViewErrorState.None;
                case ErrorState.Information:
                    return ViewErrorState.Information;
            }

            return ViewErrorState.Halted;
        }

        private DataSetInteractionKind ToInteractionKind(InteractionKind kind)
        {
            // One-to-one mapping by name; any kind not listed throws instead of falling back to a
            // default.
            switch (kind)
            {
                case InteractionKind.PickSortFromSideBar:
                    return DSInteractionKind.PickSortFromSideBar;
                case InteractionKind.OnSortValueChanged:
                    return DSInteractionKind.OnSortValueChanged;
                case InteractionKind.RemoveSortConditions:
                    return DSInteractionKind.RemoveSortConditions;
                case InteractionKind.OnEditDataTableAttribute:
                    return DSInteractionKind.OnEditDataTableAttribute;
                case InteractionKind.OnEditDataTableCalculatedAttribute:
                    return DSInteractionKind.OnEditDataTableCalculatedAttribute;
                case InteractionKind.OnRemoveAttribute:
                    return DSInteractionKind.OnRemoveAttribute;
                case InteractionKind.RefreshPreviewQuery:
                    return DSInteractionKind.RefreshPreviewQuery;
                case InteractionKind.TogglePreviewQueryState:
                    return DSInteractionKind.TogglePreviewQueryState;
                case InteractionKind.PickFilterFromSideBar:
                    return DSInteractionKind.PickFilterFromSideBar;
                case InteractionKind.OnFilterValueChanged:
                    return DSInteractionKind.OnFilterValueChanged;
                case InteractionKind.RemoveFilters:
                    return DSInteractionKind.RemoveFilters;
                case InteractionKind.PickJoinFromSideBar:
                    return DSInteractionKind.PickJoinFromSideBar;
                case InteractionKind.OnJoinValueChanged:
                    return DSInteractionKind.OnJoinValueChanged;
                case InteractionKind.OpenJoinErrorMessage:
                    return DSInteractionKind.OpenJoinErrorMessage;
                case InteractionKind.OpenFilterErrorMessage:
                    return DSInteractionKind.OpenFilterErrorMessage;
                case InteractionKind.OpenSortErrorMessage:
                    return DSInteractionKind.OpenSortErrorMessage;
                case InteractionKind.OnImageAttachPopUp:
                    return DSInteractionKind.OnImageAttachPopUp;
                case InteractionKind.OnFileAttachPopUp:
                    return DSInteractionKind.OnFileAttachPopUp;
                case InteractionKind.OnRemoveFileAttached:
                    return DSInteractionKind.OnRemoveFileAttached;
                case InteractionKind.OnDownloadFileAttached:
                    return DSInteractionKind.OnDownloadFileAttached;
                case InteractionKind.OpenPublishedVersionPreview:
                    return DSInteractionKind.OpenPublishedVersionPreview;
                case InteractionKind.CopyToClipboard:
                    return DSInteractionKind.CopyToClipboard;
                case InteractionKind.ExportToExcel:
                    return DSInteractionKind.ExportToExcel;
                case InteractionKind.OnSearchValueChanged:
                    return DSInteractionKind.OnSearchValueChanged;
            }

            throw new InvalidOperationException($"DataSetEditorPresenter.GetWidgetUiInteractionKind has unknown dsWidget.MappingInteractionKind: {kind}");
        }

        private DSJoinKind ToJoinKind(JoinType joinType)
        {
            switch (joinType)
            {
                // A join with type None is shown as an inner join.
                case JoinType.Inner:
                case JoinType.None:
                    return DSJoinKind.Inner;
                case JoinType.Left:
                    return DSJoinKind.LeftOuterJoin;
                case JoinType.Right:
                    return DSJoinKind.RightOuterJoin;
                case JoinType.Full:
                    return DSJoinKind.FullOuterJoin;
            }

            throw new InvalidOperationException("Received a join type without corresponding model kind");
        }

        private DSSortDirection ToSortDirection(BridaNia.Model.Implementation.Enumerations.Sort direction)
        {
            // Only Ascending and Descending are mapped; any other value throws.
            switch (direction)
            {
                case BridaNia.Model.Implementation.Enumerations.Sort.Ascending:
                    return DSSortDirection.Asc;
                case BridaNia.Model.Implementation.Enumerations.Sort.Descending:
                    return DSSortDirection.Descending;
            }
            throw new InvalidOperationException($"Received a ordering with illegal value ({direction})");
        }

        private static DSPreviewMessageType ToPreviewMessageType(MessageType type)
        {
            // Unlisted message types map to None instead of throwing.
            switch (type)
            {
                case MessageType.Warning:
                    return DSPreviewMessageType.Warning;
                case MessageType.Error:
                    return DSPreviewMessageType.Error;
                case MessageType.Info:
                    return DSPreviewMessageType.Info;
            }

            return DSPreviewMessageType.None;
        }

        private IEnumerable<DSDataTableAttribute> BuildTableAttributes(IEnumerable<DSDataTableAttribute> tableAttributes, IEnumerable<AttributeReference> attributesList)
        {
            // One build context is shared across every projected element, so
            // AssignPrecedingHiddenCount can carry CurrentAttribute and CurrentReference from one
            // column to the next. Both start empty.
            var buildContext = new AttributeBuildContext
            {
                Presenter = this,
                Attributes = attributesList,
                CurrentAttribute = default(DSDataTableAttribute),
                CurrentReference = null
            };

            // Select is lazy: the projection runs only when the result is enumerated.
            return tableAttributes.Select(buildContext.AssignPrecedingHiddenCount);
        }

        private DSAttributeKind GetAttributeKind(AttributeReference attribute)
        {
            AbstractObject leftSide;
            // A reference without its own entity attribute, such as a calculated or aggregate
            // column, is classified by its parent.
            if (attribute.Attribute != null)
            {
                leftSide = attribute.Attribute.AsAbstractObject;
            }
            else
            {
                leftSide = attribute.Parent.AsAbstractObject;
            }
            return ToAttributeKind(leftSide);
        }

        private DSAttributeKind ToAttributeKind(AbstractObject leftSide)
        {
            // Aggregate is tested before calculated, and both before entity attribute, so an
            // object matching more than one of these types gets the first kind listed.
            if (leftSide is AggregateAttribute)
            {
                return DSAttributeKind.Aggregated;
            }
            else if (leftSide is CalculatedAttribute)
            {
                return DSAttributeKind.Calculated;
            }
            else if (leftSide is AbstractEntityAttribute)
            {
                return DSAttributeKind.SimpleAttribute;
            }
            // This should never happen
            else
            {
                throw new InvalidOperationException($"AttributeKind was not calculated correctly for the attribute: {leftSide}");
            }
        }

        private DSSortDirection GetSortDirection(AttributeReference attributeReference)
        {
            // Get the sort operation from the table operation
            var currentSortInfo = attributeReference.GetExistingSortInformation();
            // Returns the direction of the attribute's existing sort, or None when it has no sort.
            while (currentSortInfo != null)
            {
                return ToSortDirection(currentSortInfo.Sort);
            }

            return DSSortDirection.None;
        }
    }
}
