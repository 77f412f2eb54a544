/*
 * Shows one property of a special list entry as an editor row under a parent that holds such
 * entries. The row can exist with no entry behind it, in which case it is a ghost. Before a value
 * is set, a fresh entry is created under the target if needed. After the set, an entry left empty
 * is deleted and the row returns to the ghost state. Writes therefore depend on the base class
 * calling OnBeforeSetValue, then the set, then OnAfterSetValue.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public class SpecialListEntryWrapperPropertyDescriptor : WrapperPropertyDescriptor<IParent<SpecialListEntry>, AbstractSpecialListEntry, string>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Kept so that new entries can be created under it and so it can be reported as the ghost
        /// row's common owner.
        /// </summary>
        private readonly IParent<SpecialListEntry> target;
        /// <summary>
        /// The row index suffixes both name and label; for example, index 2 on a wrapped property
        /// named Value gives the name SpecialListEntryWrapperPropertyDescriptor2_Value and the
        /// label "&lt;wrapped label&gt;_2", keeping sibling rows distinct.
        /// </summary>
        public SpecialListEntryWrapperPropertyDescriptor(IParent<SpecialListEntry> target, SpecialListEntry entry, PropertyDescriptor<AbstractSpecialListEntry, string> entryPropertyDescriptor, int index) :
            base(new PropertyDescriptorInfo(entryPropertyDescriptor.PropertyType,
                "SpecialListEntryWrapperPropertyDescriptor" + index.ToString() + "_" + entryPropertyDescriptor.Name,
                entryPropertyDescriptor.GetDisplayName(target.AsAbstractObject) + "_" + index.ToString(),
                icon: null,
                PresenterConstants.PropertyGroupKeys.EDITOR,
                isReadOnly: false,
                isUserState: false,
                isSynthesized: false,
                isUserVisible: true,
                isVisibleInProperties: true,
                isOptional: false,
                hasCascadeDelete: false,
                defaultValue: null),
            entryPropertyDescriptor, entry)
        {
            this.target = target;
        }

        protected override void OnBeforeSetValue(ref object value)
        {
            // A new entry also replaces one that exists but is not loaded, so the set never writes
            // into an unloaded entry.
            if (WrappedObject == null || !WrappedObject.IsLoaded)
            {
                // create and assign new SpecialListEntry to the replacing
                // property descriptor wrapped object.
                // before altering the existing wrapped object value.
                MakeConcrete();
            }
        }

        public override void MakeConcrete()
        {
            // Asserts that no loaded entry is present, since assigning here would discard it.
            DebugExtensions.MustBeTrue(WrappedObject == null || !WrappedObject.IsLoaded);
            WrappedObject = new SpecialListEntry(target);
        }

        protected override CommandResult OnAfterSetValue(object value, CommandResult result)
        {
            // The cast holds because both the constructor and MakeConcrete supply a
            // SpecialListEntry.
            var defaultEntry = (SpecialListEntry)WrappedObject;

            // An entry that became empty after the set is removed, so an empty entry never stays
            // attached to the target.
            if (defaultEntry.IsEmpty)
            {
                // erase property descriptor default value
                WrappedObject.Delete();
                WrappedObject = null;
            }

            return result;
        }

        public CollectionIndex CollectionIndex => CollectionIndex.GroupOption;

        /// <summary>
        /// The row is a ghost exactly when no entry is wrapped, for example after an emptied entry
        /// has been deleted.
        /// </summary>
        public override bool IsGhostPropertyDescriptor => (WrappedObject == null);

        public override AbstractObject GhostCommonOwner => target.AsAbstractObject;
    }
}
