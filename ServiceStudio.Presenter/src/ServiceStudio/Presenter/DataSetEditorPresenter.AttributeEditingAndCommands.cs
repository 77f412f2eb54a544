/*
 * Handles the data set editor's view callbacks in two groups: editing entity rows (set values,
 * upload binary content, discard or apply pending changes, show the commit outcome) and changing
 * the data set's structure (rename, open, delete or navigate filters, sorts, join conditions and
 * sources). Row-editing handlers return at once unless isEditDataAvailable is set, then change
 * PendingChanges and call RefreshPreview on datasetVO.table so the grid shows the change.
 * Structural handlers resolve a view id through GetObject and stop when it is null. Deletions go
 * through Command.Execute with a localized label and then call RemoveObject. Shared state is read
 * under syncLock, and the pending-change store is locked while changes are applied.
 */
using ServiceStudio.Commands;
using ServiceStudio.Commands.DataSets;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.DataSetOperations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using EditDataTelemetry = ServiceStudio.Presenter.EditData.EditDataTelemetry;
using BinaryData = ServiceStudio.Model.BasicTypes.BinaryData;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter
    {
        /// <summary>
        /// Opens the data of the entity that a foreign-key attribute points to. If ViewEntityData
        /// does not apply to that entity, control falls through to telemetry, which records the
        /// failed open instead of showing anything.
        /// </summary>
        private void ViewAttributeEntity(string attributeViewKey)
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            var attribute = GetEntityAttributeByAttributeViewKey(attributeViewKey);

            // getting entity from attribute type due to the attribute might not have an entity defined
            if (!(attribute?.Type is EntityIdentifierType identifierType))
            {
                return;
            }

            // The entity comes from the identifier type's Parent, so this still works when the
            // attribute itself has no entity set.
            var entity = identifierType.Parent;
            if (ServiceStudio.Commands.EntityCommands.ViewEntityData.Instance.AppliesTo(entity, ParentPresenter))
            {
                ServiceStudio.Commands.EntityCommands.ViewEntityData.Instance.Execute(entity, ParentPresenter);
                return;
            }

            EditDataTelemetry.TrackFailedToOpenFKEntity(GetHashCode(), ObjectInEdition, attribute, entity);
        }

        /// <summary>
        /// The attribute may be null when the view key is not in currentAttributes, and it is
        /// passed to RunTableActionSafely as is. The preview is refreshed after the action either
        /// way.
        /// </summary>
        private void ApplyAttributeChange(string attributeViewKey)
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            var attribute = GetEntityAttributeByAttributeViewKey(attributeViewKey);
            RunTableActionSafely(datasetVO.table, attributeViewKey, attribute, false);
            RefreshPreview(datasetVO.table);
        }

        /// <summary>
        /// Only an explicit Yes in the confirmation dialog discards anything. Any other button
        /// leaves the pending changes untouched.
        /// </summary>
        private void ConfirmDiscardChanges()
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            var buttonId = Runtime.Instance.ShowMessage(ParentPresenter.TopLevelPresenter,
                PresenterMessageId.EditDataDiscardConfirmation);

            if (ShowMessageResult.Yes != buttonId)
            {
                return;
            }

            // Telemetry is recorded before DiscardAll, so it still sees the changes that are about
            // to be dropped.
            EditDataTelemetry.TrackPendingChangesRecord(GetHashCode(), ObjectInEdition, PendingChanges);
            PendingChanges.DiscardAll(null);
            HideFeedbackMessage();
            RefreshPreview(datasetVO.table);
        }

        private void ReloadEntityAttributes()
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            ReloadAttributesView(EntityInEdition.EntityAttributes);
        }

        /// <summary>
        /// Marks the record identified by these attributes as the most recent edition, refreshes
        /// the preview, and then puts the first editable cell of that record into edit mode.
        /// </summary>
        internal void ReloadAttributesView(IEnumerable<AbstractEntityAttribute> attributes)
        {
            var recordKey = PendingChanges.CreateRecordKey(attributes);

            // The null-conditional means telemetry receives a null count when GetCreatedRecords
            // returns null.
            EditDataTelemetry.TrackRecordDeletion(GetHashCode(), ObjectInEdition, PendingChanges.GetCreatedRecords()?.Count());

            ApplyPendingChangesFor(recordKey);
            RefreshPreview(datasetVO.table);

            // restore focus to the first editable cell of the record
            var editableAttribute = datasetVO.table.attributes.FirstOrDefault(a => a.isEditable);
            // FirstOrDefault returns the default struct when no attribute is editable. Comparing
            // against default detects that case, and then no cell edit is started.
            if (!editableAttribute.Equals(default(DSDataTableAttribute)))
            {
                ((IDataSetEditorViewModule)view).StartCellEdition(recordKey, editableAttribute.key);
            }
        }

        /// <summary>
        /// Uses two passes over the pending records: the first clears IsMostRecentEdition on every
        /// record whose key differs, and the second sets it on those whose key matches. Afterwards
        /// only records with this key carry the flag.
        /// </summary>
        private void ApplyPendingChangesFor(string recordKey)
        {
            var matcher = new RecordKeyMatcher { key = recordKey };

            PendingChanges.GetRecords(null)
                .Where(matcher.IsKeyDifferent)
                .Apply(r => r.IsMostRecentEdition = false);

            PendingChanges.GetRecords(null)
                .Where(matcher.IsKeyEqual)
                .Apply(r => r.IsMostRecentEdition = true);
        }

        /// <summary>
        /// The snapshot getter is created before the availability check, but it is only used when
        /// editing is available.
        /// </summary>
        private void ApplyChangesInBackground()
        {
            var snapshotGetter = new ObjectSnapshotGetter { presenter = this };

            if (!isEditDataAvailable)
            {
                return;
            }

            // Locking the store for the whole save makes RefreshPreviewIfChanged wait on the same
            // lock until the slow operation and its loader toggling have finished.
            lock (PendingChangesStore.Instance)
            {
                ((IDataSetEditorViewModule)view).RefreshApplyChangesButtonLoader(true);
                // The snapshot is reset so that a run of GetSnapshot that produces nothing can be
                // told apart from an earlier result.
                snapshotGetter.snapshot = null;
                Runtime.Instance.DoVerySlowOperation<AggregationContext>(
                    ((IPresenter)Aggregator).TopLevelPresenter, StringResources.LookupString(8711),
                    snapshotGetter.GetSnapshot,
                    VerySlowOperationId.SavingDataSet);

                ((IDataSetEditorViewModule)view).RefreshApplyChangesButtonLoader(false);

                // CommitResult and the feedback are updated only when a snapshot was produced.
                // Otherwise the previous CommitResult stays.
                if (snapshotGetter.snapshot != null)
                {
                    CommitResult = snapshotGetter.snapshot;
                    ShowCommitFeedback();
                }
            }
        }

        /// <summary>
        /// Precondition: the view key must exist in currentAttributes, because the looked-up
        /// attribute is dereferenced directly to read its database key.
        /// </summary>
        protected virtual string GetEntityAttributeKeyByAttributeViewKey(string attributeGenericKey)
        {
            return GetEntityAttributeByAttributeViewKey(attributeGenericKey).Key.DatabaseValue();
        }

        /// <summary>
        /// TryGetValue leaves the out value at its default when the key is absent, so an unknown
        /// view key yields null.
        /// </summary>
        protected virtual AbstractEntityAttribute GetEntityAttributeByAttributeViewKey(string attributeGenericKey)
        {
            currentAttributes.TryGetValue(attributeGenericKey, out var attribute);
            return attribute;
        }

        private void UpdateAttributeValue(string recordId, string attributeViewKey, string value, string displayValue)
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            // Clearing the last commit result and its feedback keeps an outdated save outcome from
            // showing next to a new edit.
            CommitResult = null;
            HideFeedbackMessage();
            // Text edits are stored with both a value and a display value, and null as the binary
            // content.
            PendingChanges.SetAttributeValue(recordId, GetEntityAttributeKeyByAttributeViewKey(attributeViewKey), value, displayValue, null);
            RefreshPreview(datasetVO.table);
        }

        /// <summary>
        /// Only attributes whose type is BinaryData accept a file. For any other type the method
        /// returns without refreshing.
        /// </summary>
        private void SetBinaryAttributeValue(string recordId, string attributeViewKey, string fileName)
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            var dataType = GetEntityAttributeByAttributeViewKey(attributeViewKey).AttributeType as BinaryData;
            if (dataType == null)
            {
                return;
            }

            var content = ReadSelectedFileContent();
            var name = fileName ?? StringResources.LookupString(8726);
            // Null or zero-length file content records no change, but the preview is still
            // refreshed below.
            if (content != null && content.Length != 0)
            {
                // The display text is the byte count between two resource strings. For example,
                // 2048 bytes of content puts 2048 between the prefix and the suffix, while the
                // stored value is the file name.
                var displayValue = $"{StringResources.LookupString(8761)}{content.Length}{StringResources.LookupString(8756)}";
                PendingChanges.SetAttributeValue(recordId, GetEntityAttributeKeyByAttributeViewKey(attributeViewKey), name, displayValue, content);
            }

            RefreshPreview(datasetVO.table);
        }

        private void ClearFeedbackAndRefresh()
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            HideFeedbackMessage();
            RefreshPreview(datasetVO.table);
        }

        /// <summary>
        /// Resets the message to its default value only while it is shown, so a hidden message is
        /// left as it is.
        /// </summary>
        private void HideFeedbackMessage()
        {
            if (feedbackMessage.show)
            {
                feedbackMessage = default(FeedbackMessage);
            }
        }
        
        private FeedbackMessage GetFeedbackMessage()
        {
            return feedbackMessage;
        }

        /// <summary>
        /// Builds a text report from the current CommitResult, ignoring the out value. It appends a
        /// blank line and a fixed resource line, opens the text in an editor, and sends the same
        /// text to telemetry.
        /// </summary>
        private void OpenDetailsInTextEditor()
        {
            if (!isEditDataAvailable)
            {
                return;
            }

            var content = BuildCommitMessage(CommitResult, out _);

            var builder = new StringBuilder(content);
            builder.AppendLine();
            builder.AppendLine(StringResources.LookupString(8780));
            content = builder.ToString();

            var hashCode = GetHashCode();
            Runtime.Instance.OpenTextinEditor(content);
            EditDataTelemetry.TrackViewErrorReport(hashCode, ObjectInEdition, content);
        }

        private IDraggableObject GetDraggableAttribute(string objectID)
        {
            return GetObject<AttributeReference>(objectID);
        }

        /// <summary>
        /// Only the event's element id is used. The drag info and the allowed drop types are
        /// ignored.
        /// </summary>
        private object GetDroppedObject(DragInfo dragInfo, AllowedDropTypes allowedDropTypes,
            IDragDropEventArgs dragDropEventArgs)
        {
            return GetObject<AbstractObject>(dragDropEventArgs.ElementId);
        }

        /// <summary>
        /// The selected target must implement IDropTarget for the cast to succeed. The drop
        /// location is always the fixed point (0, 0).
        /// </summary>
        private Pair<IDropTarget, DropTargetRelativeLocation> CreateDropTarget(
            IDraggableObject draggableObject, object selectedDropTarget)
        {
            var insertionLocation = new InSpecificPointDropTargetRelativeLocation(0, 0);
            return new Pair<IDropTarget, DropTargetRelativeLocation>((IDropTarget)selectedDropTarget,
                insertionLocation);
        }

        private void OnRefreshRequested()
        {
            RefreshView();
        }

        private void UpdatePendingChangesFlag()
        {
            // The flag is recomputed from CanEditData each time GetDataSetLocked hands out the
            // data set.
            datasetVO.hasPendingChanges = CanEditData();
        }

        private DSDataset GetDataSetLocked()
        {
            // Get DataSet
            lock (syncLock)
            {
                // The flag is updated and the data set returned inside the same lock, so a caller
                // gets a flag that matches the moment of the read.
                UpdatePendingChangesFlag();
                return datasetVO;
            }
        }

        private DSPreviewData GetPreviewDataLocked()
        {
            // Any rebuild happens before syncLock is taken. Only the read of previewData is
            // guarded by it.
            RefreshPreviewIfChanged();
            lock (syncLock)
            {
                return previewData;
            }
        }

        /// <summary>
        /// Reads HasPendingChanges once before taking the store lock and again inside it, and
        /// rebuilds the preview only when the two differ. If a holder of the lock changed the state
        /// from true to false while this call waited, the values differ and the preview is rebuilt.
        /// An unchanged state skips the rebuild.
        /// </summary>
        private void RefreshPreviewIfChanged()
        {
            var hadPendingChanges = PendingChanges.HasPendingChanges();
            lock (PendingChangesStore.Instance)
            {
                if (hadPendingChanges != PendingChanges.HasPendingChanges())
                {
                    RefreshPreviewData();
                }
            }
        }

        private void ExecuteAddDynamicSort()
        {
            DataSetCommands.AddDynamicSort.Instance.Execute(dataSet, this);
        }

        private void ExecuteAddFilter()
        {
            DataSetCommands.AddFilter.Instance.Execute(dataSet, this);
        }

        private void ProcessAttributeReference(string attReferenceId)
        {
            AttributeReference attRef = GetObject<AttributeReference>(attReferenceId);
            OpenAttributeProperty(attRef);
        }
        
        /// <summary>
        /// Runs OpenGroupByFilter through Command.Execute with the presenter context and a
        /// localized label.
        /// </summary>
        private void ExecuteSelectedCommand()
        {
            Command.Execute(GetPresenterContext(), StringResources.LookupString(8841), OpenGroupByFilter);
        }

        /// <summary>
        /// Runs SelectJoinCondition through Command.Execute in the same way as the selected
        /// command.
        /// </summary>
        private void ExecuteAlternateCommand()
        {
            Command.Execute(GetPresenterContext(), StringResources.LookupString(8851), SelectJoinCondition);
        }

        private void ExecuteAddSort()
        {
            DataSetEditorCommands.AddSort.Instance.Execute(dataSet, this);
        }

        private void ResetEditorState()
        {
            TryAddSource();
        }

        /// <summary>
        /// Unlike ProcessAttributeReference, this opens properties only for references whose parent
        /// is a calculated attribute. Other references are ignored.
        /// </summary>
        private void ProcessCalculatedAttribute(string reference)
        {
            AttributeReference attRef = GetObject<AttributeReference>(reference);
            if (attRef?.Parent is CalculatedAttribute)
            {
                OpenAttributeProperty(attRef);
            }
        }

        private void RenameAttributeReference(string reference, string key)
        {
            AttributeReference attRef = GetObject<AttributeReference>(reference);
            // When the reference does not resolve, the null-conditional short-circuits the whole
            // chain and a null target is passed on. When it does resolve, AndCheckNotNull asserts
            // that a name target exists.
            IObjectWithWritableName nameAttributeObject = attRef?.NameEditionTarget.AndCheckNotNull();
            RenameObjectName(nameAttributeObject, key);
        }

        private void RenameObjectName(IObjectWithWritableName nameAttributeObject,
            string newName)
        {
            // Asserts that this editor supports inline text editing before renaming. The inline
            // editor is closed after the rename command runs.
            DebugExtensions.MustBeTrue(SupportsInPlaceTextEditing);
            RenameCommands.RenameObject(this, nameAttributeObject, newName);
            ((IDataSetEditorViewModule)view).StopEditingSelectionName();
        }

        private void StartRenameSelection(string reference)
        {
            // get object to start edit name inline
            IObjectWithWritableName attRef = GetObject<AttributeReference>(reference)?.NameEditionTarget;
            // Inline editing starts only when the id resolves to an attribute reference that has a
            // writable name target.
            if (attRef != null)
            {
                ((IDataSetEditorViewModule)view).StartEditingSelectionName();
            }
        }

        /// <summary>
        /// The inline name editor is closed first. The default property editor then opens only when
        /// the reference's parent is a calculated attribute.
        /// </summary>
        private void OpenCalculatedPropertyEditor(string reference)
        {
            ((IDataSetEditorViewModule)view).StopEditingSelectionName();

            if (!(GetObject<AttributeReference>(reference)?.GetParent() is CalculatedAttribute calcAttr))
                return;
            
            NavigationCommands.OpenDefaultProperty.Instance.Execute(calcAttr, this);
        }

        /// <summary>
        /// Selects the data set in the view by its key string and then starts inline renaming on
        /// it.
        /// </summary>
        private void SelectDataSetAndStartRename()
        {
            ((IWebView)view).SelectedObjects = new[] { dataSet.Key.ToString() };
            ((IDataSetEditorViewModule)view).StartEditingSelectionName();
        }

        private void RenameDataSet(string input)
        {
            RenameObjectName(dataSet, input);
            // When the name after the rename does not equal the input, the view is refreshed so it
            // shows the real name instead of the text that was typed.
            if (dataSet.Name != input)
            {
                ((IDataSetEditorViewModule)view).Refresh();
            }
        }

        private void DeleteFilter(string objectId)
        {
            // The deleter holds the target so that its method can serve as the command delegate.
            // Ids that do not resolve to a Filter are ignored.
            var deleter = new FilterDeleter { filter = GetObject<Filter>(objectId) };

            if (deleter.filter == null)
                return;

            Command.Execute(GetPresenterContext(), StringResources.LookupString(8874), deleter.DeleteFilter);
            RemoveObject(objectId);
        }

        private void DeleteJoinCondition(string objectId)
        {
            var deleter = new JoinConditionDeleter { joinCondition = GetObject<JoinCondition>(objectId) };

            if (deleter.joinCondition == null)
                return;

            // The selection is cleared before the join condition is deleted.
            ClearSelection();
            Command.Execute(GetPresenterContext(), StringResources.LookupString(8890), deleter.DeleteJoinCondition);
            RemoveObject(objectId);
        }

        private void DeleteAttributeSort(string objectId)
        {
            var deleter = new AttributeSortDeleter { attributeSort = GetObject<AttributeSort>(objectId) };

            if (deleter.attributeSort == null)
                return;

            Command.Execute(GetPresenterContext(), StringResources.LookupString(8886), deleter.DeleteAttributeSort);
            RemoveObject(objectId);
        }

        /// <summary>
        /// An AddSource is deleted through a command. Any other resolved object is asserted to be a
        /// DataSource, cast, and passed to DeleteDataSource. The view entry is removed in both
        /// cases.
        /// </summary>
        private void RemoveDataSource(string objectId)
        {
            var abstractObject = GetObject<AbstractObject>(objectId);
            if (abstractObject == null)
                return;

            var deleter = new AddSourceDeleter();
            ClearSelection();
            deleter.addSource = abstractObject as AddSource;

            if (deleter.addSource != null)
            {
                Command.Execute(GetPresenterContext(), StringResources.LookupString(8898), deleter.DeleteAddSource);
            }
            else
            {
                DebugExtensions.MustBe<DataSource>(abstractObject, StringResources.LookupString(8919) + typeof(DataSource));
                DataSetEditorCommands.DeleteDataSource(GetPresenterContext(), (DataSource)abstractObject);
            }

            RemoveObject(objectId);
        }

        private void RefreshAfterLogin()
        {
            var loggedIn = ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.IsLoggedIn;

            // When the user is not logged in, the login dialog is shown, and the view is refreshed
            // only if it returns true.
            if (!loggedIn && !((IBaseTopLevelPresenter)Aggregator).ShowLoginDialog())
            {
                return;
            }

            ForceRefreshView();
        }

        private void EditAttributeSort(string objectId)
        {
            var opener = new AttributeSortOpener { attributeSort = GetObject<AttributeSort>(objectId) };
            if (opener.attributeSort == null)
                return;

            // In a merge context the editor for the original-attribute property is requested from
            // the aggregator and the method returns. Otherwise the sort is opened under mergeLock
            // through a command.
            if (MergeContext.IsMerge())
            {
                Aggregator.CallOpenEditorRequested(opener.attributeSort, AttributeSort.OriginalAttributePropertyDescriptor);
                return;
            }

            lock (mergeLock)
            {
                Command.Execute(GetPresenterContext(), StringResources.LookupString(8952), opener.OpenAttributeSort);
            }
        }

        private void EditFilter(string objectId)
        {
            var opener = new FilterOpener { filter = GetObject<Filter>(objectId) };
            if (opener.filter == null)
                return;

            // Follows the same merge and lock pattern as EditAttributeSort, but targets the
            // filter's condition property.
            if (MergeContext.IsMerge())
            {
                Aggregator.CallOpenEditorRequested(opener.filter, Filter.ConditionPropertyDescriptor);
                return;
            }

            lock (mergeLock)
            {
                Command.Execute(GetPresenterContext(), StringResources.LookupString(8950), opener.OpenFilter);
            }
        }

        /// <summary>
        /// Unlike filters and sorts, outside a merge context the join condition editor is found in
        /// the registry and used directly, without mergeLock or Command.Execute.
        /// </summary>
        private void EditJoinCondition(string objectId)
        {
            JoinCondition joinCondition = GetObject<JoinCondition>(objectId);
            if (joinCondition == null)
                return;

            if (MergeContext.IsMerge())
            {
                Aggregator.CallOpenEditorRequested(joinCondition, JoinCondition.ConditionPropertyDescriptor);
                return;
            }

            // A modal editor is shown and applied at once; any other is opened beside the data set.
            var editor = EditorRegistry.FindElement(joinCondition, JoinCondition.ConditionPropertyDescriptor, MergeContext);
            if (PresenterExtensions.IsModal(editor.EditorType, MergeContext))
            {
                editor.ApplyMerge(this, MergeContext, joinCondition, JoinCondition.ConditionPropertyDescriptor, null);
            }
            else
            {
                (editor.CreateEditorPresenter(this, MergeContext, joinCondition, JoinCondition.ConditionPropertyDescriptor, null, false) as AbstractStandaloneEditorPresenter)?.Display();
            }
        }

        private void NavigateToSource(string objectId)
        {
            var abstractObject = GetObject<AbstractObject>(objectId);
            if (abstractObject == null)
                return;

            // Precondition: the object must be an AddSource or a DataSource whose SourceOperation
            // is an AddSource. Any other object fails the cast, or leaves addSource null before it
            // is dereferenced.
            var addSource = abstractObject as AddSource ?? ((DataSource)abstractObject).SourceOperation as AddSource;

            // Navigation happens only when the add-source step already has a source set.
            if (addSource.Source != null)
            {
                NavigationCommands.NavigateTo(Aggregator, ((IObject)addSource.Source).AsAbstractObject);
            }
        }
    }
}
