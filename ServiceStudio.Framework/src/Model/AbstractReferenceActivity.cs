/*
 * Adds behaviour to the reference activity: keeping its child activity element actions in step
 * with it, merge and refresh handling, name and description contracts, and reference-availability
 * state. RefreshActivityElementActions hands this object, as the parent of the actions, to
 * AbstractActivityElementAction.SynchronizeActivityElementActions. That refresh runs after init,
 * after signature deserialization, after a child move, and after a refresh for a merged or
 * imported object. A merge copies each of twelve properties from the matched foreign object
 * through its setter with SetReason.Merge, unless the match skips it, in which case the property
 * is recorded as skipped. CallEventsForMergedProperties later raises an update for each property
 * that was set.
 */
using System;
using System.Collections.Generic;
using C5;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
#pragma warning disable 661
    /// <summary>
    /// Class that represents an abstract Reference Activity.
    /// </summary>
    public abstract partial class AbstractReferenceActivity: AbstractObject, ITopLevelReferenceElement, ITrackableObject, ISSSerializable, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, IObjectSignature, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithOriginalName,  IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithDescription, IObjectWithChangeTracking, IParent<AbstractActivityElementAction>
    {
        public override void OnAfterInit()
        {
            // The base init finishes before the child actions are synchronized.
            base.OnAfterInit();
            RefreshActivityElementActions();
        }

        public override void OnAfterSignatureDeserialization()
        {
            base.OnAfterSignatureDeserialization();
            RefreshActivityElementActions();
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // Only a child move triggers a resync here; other reasons, such as a created or
            // deleted child, do not.
            if (reason == UpdateReason.ChildMoved)
                RefreshActivityElementActions();
        }

        public void RefreshActivityElementActions()
        {
            IParent<AbstractActivityElementAction> parent = this;
            if (parent != null)
                AbstractActivityElementAction.SynchronizeActivityElementActions(parent);
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // Merged and imported objects resync their actions after the base refresh; other
            // refresh reasons leave them unchanged.
            if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
                RefreshActivityElementActions();
        }

        public bool Hidden
        {
            get { return false; }
            // Reads always give false, and any write throws InvalidOperationException.
            set { throw new InvalidOperationException(); }
        }

        public override string GetNameUsedInReference(AbstractObject referer)
        {
            // Returns the referring object's own name, not this object's name.
            return referer.Name;
        }

        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // Likewise returns the referring object's display name.
            return referer.DisplayName;
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // Runs after the base reorder, and moves OriginalName relative to Name in the list
            // PropertyCollection builds once.
            properties.MoveAfter<IPropertyDescriptor>(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        #region Common Methods

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        public bool Unavailable
        {
            get
            {
                // A null list and an empty list both count as available; Unavailable is true only
                // for a non-null list holding at least one key.
                return UnavailableReferences != null && !UnavailableReferences.IsEmpty();
            }
        }

        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
        {
            get { return false; }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // Raises a property update for each property the merge reported as set, in the same
            // order MergeRegularProperties handles them.
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(LabelPropertyMetadata))
                OnPropertyUpdate(LabelPropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata))
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata))
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }
        
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
          
            // The match's foreign object must be a reference activity, or this cast throws.
            AbstractReferenceActivity foreign = (AbstractReferenceActivity)Match.ForeignObject;
            // For each property, a skip adds its metadata to skippedProperties; otherwise the
            // foreign value is set with SetReason.Merge. For example, if only Label is skipped,
            // skippedProperties gains LabelPropertyMetadata and the other eleven values are
            // copied.
            if ((Match.SkipProperty(NamePropertyMetadata)))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(foreign.Name, SetReason.Merge);
            if ((Match.SkipProperty(DescriptionPropertyMetadata)))
                skippedProperties.Add(DescriptionPropertyMetadata);
            else
                this.SetDescription(foreign.Description, SetReason.Merge);
            if ((Match.SkipProperty(LabelPropertyMetadata)))
                skippedProperties.Add(LabelPropertyMetadata);
            else
                this.SetLabel(foreign.Label, SetReason.Merge);
            if ((Match.SkipProperty(CreatedByPropertyMetadata)))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                this.SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            if ((Match.SkipProperty(LastModifiedByPropertyMetadata)))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                this.SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            if ((Match.SkipProperty(LastModifiedDatePropertyMetadata)))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                this.SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            if ((Match.SkipProperty(LastMergedByPropertyMetadata)))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                this.SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            if ((Match.SkipProperty(LastMergedDatePropertyMetadata)))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                this.SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            if ((Match.SkipProperty(OriginalKeyPropertyMetadata)))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                this.SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
            if ((Match.SkipProperty(OriginalNamePropertyMetadata)))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                this.SetOriginalName(foreign.OriginalName, SetReason.Merge);
            if ((Match.SkipProperty(FullSignatureHashPropertyMetadata)))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                this.SetFullSignatureHash(foreign.FullSignatureHash, SetReason.Merge);
            if ((Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                this.SetCompatibilitySignatureHash(foreign.CompatibilitySignatureHash, SetReason.Merge);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // The import-specific refresh runs before the base refresh, while RefreshState calls
            // the base first and only then resyncs the actions.
            if (reason == RefreshReason.ImportedObject)
                this.RefreshStateAfterImport(additionalDataGetter);
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                // The name is mandatory for this object.
                return false;
            }
        }
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {

                return NamePropertyDescriptor;

            }
        }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }

        string IObjectWithDescription.CompleteDescription
        {
            // The complete description is Description alone, with nothing appended.
            get { return this.Description; }
        }

        protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
        {

            // Each child action gets the callback before the base walks its own name-dependent
            // children; an empty collection skips the loop.
            if (!this.ActivityActions.IsEmpty())
                foreach (AbstractActivityElementAction o in this.ActivityActions)
                {
                    AbstractObject obj = o;
                    action(obj);
                }
            base.ForEachNameDependentChildren(action);
        }
        #endregion
    }
#pragma warning restore 661
}
