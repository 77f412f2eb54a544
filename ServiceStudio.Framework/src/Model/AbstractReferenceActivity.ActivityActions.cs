/*
 * Keeps the ActivityActions child collection of a reference activity and implements the typed
 * parent contract that child actions use to attach to it, detach from it and report updates. The
 * field starts as an empty collection, and each add first passes it through Collections.Initialize
 * with this owner and the collection metadata, assigning the result back through the private
 * setter. Add and remove run inside the owning space's wrapper for changes that affect scope
 * caches. After that, each add, remove or child update raises a collection update and calls the
 * matching after-child hook.
 */
using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    #pragma warning disable 661
    public abstract partial class AbstractReferenceActivity
    {
        #region Properties
        #region ActivityActions

        /// <summary>
        /// Read-only from outside; the private setter records an undoable field change whenever a
        /// different collection instance is assigned.
        /// </summary>
        public ISSCollection<AbstractActivityElementAction> ActivityActions
        {
            get
            {
                return _activityActions;
            }

            private set
            {
                // Assigning the same instance again records nothing, so reassigning the result of
                // Collections.Initialize adds a change record only when that call returned a
                // different collection.
                if (!object.ReferenceEquals(_activityActions, value))
                {
                    // The change record is created while the field still holds the old collection,
                    // and it receives the getter and setter delegates so it can read and write the
                    // field later.
                    Operations.CreateChangeField<AbstractReferenceActivity, ISSCollection<AbstractActivityElementAction>>(this, _activityActionsGetter, _activityActionsSetter);
                    _activityActions = value;
                }
            }
        }

        /// <summary>
        /// ActivityActions collection metadata
        /// </summary>
        public static readonly CollectionMetadata ActivityActionsCollectionMetadata = new CollectionMetadata(
            CollectionIndex.ActivityActions,
            "ActivityActions",
            false,
            false,
            false,
            false,
            true,
            true,
            false,
            null,
            "All",
            false,
            typeof(AbstractActivityElementActionKind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false);

        /// <summary>
        /// Static delegates, created once for the type, that read and write the backing field
        /// directly; the setter hands them to the change record.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, ISSCollection<AbstractActivityElementAction>> _activityActionsGetter = obj => obj._activityActions;

        private static readonly Action<AbstractReferenceActivity, ISSCollection<AbstractActivityElementAction>> _activityActionsSetter = (obj, val) => obj._activityActions = val;

        #endregion
        #endregion
        #region Other
        #region ActivityActions

        /// <summary>
        /// Check whether <see cref="ActivityActions"/> collection is empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // ActivityActions is the only collection this class owns; any other index is answered
            // by the base class.
            if (collectionIndex == CollectionIndex.ActivityActions)
                return ActivityActions.IsEmpty();

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<AbstractActivityElementAction>.AddChild(AbstractActivityElementAction child, bool isLazyLoading)
        {
            // isLazyLoading is passed through unchanged to the scope-cache change wrapper.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate ()
            {
                // Before the first add, the field holds the empty collection set at construction;
                // whatever Initialize returns is assigned through the setter, so a replacement is
                // recorded as a change.
                ActivityActions = Collections.Initialize(ActivityActions, this, ActivityActionsCollectionMetadata);

                ActivityActions.Add(child).AndCheckResult();
            });

            // The hook and the update notification run after the wrapper returns, so both see the
            // collection already holding the child.
            OnAfterChildAdded(child);

            OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractActivityElementAction>.RemoveChild(AbstractActivityElementAction child)
        {
            int oldIndex = -1;

            // Unlike AddChild, removal always passes false for lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate ()
            {
                ActivityActions.Remove(child).AndCheckResult();
            });

            // The order is the reverse of AddChild: here the collection update is raised before
            // the after-child hook, while AddChild calls the hook first.
            OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, oldIndex);
        }

        void IParent<AbstractActivityElementAction>.OnChildUpdate(AbstractActivityElementAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside one child is reported as an update of the whole collection; the
            // original metadata, its owner and the ignore flag are forwarded unchanged.
            OnCollectionUpdate(ActivityActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractActivityElementAction>.GetChildCollectionMetadata(AbstractActivityElementAction child)
        {
            // Every child action lives in this one collection, so the child argument is not
            // consulted.
            return ActivityActionsCollectionMetadata;
        }

        ISSCollection<AbstractActivityElementAction> IParent<AbstractActivityElementAction>.GetChildCollection(AbstractActivityElementAction child)
        {
            return ActivityActions;
        }

        #endregion
        #endregion
    }
    #pragma warning restore 661
}
