/*
 * Replaces the value and label descriptors of a SpecialListEntry with wrappers bound to its
 * parent, itself and its one-based position; any other descriptor is returned as given.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class SpecialListPropertyTransformer
        : AutoRegistryPropertyTransformer<SpecialListPropertyTransformer, SpecialListEntry>
    {
        protected override IPropertyDescriptor TransformProperty(SpecialListEntry entry, IPropertyDescriptor prop, MergeContext mergeContext, bool forFindText)
        {
            // The entry at the start of its parent's sequence gets 1, the third gets 3; both
            // wrappers share this number.
            int index = entry.GetIndexInParentSequence() + 1;

            if (prop == SpecialListEntry.ValuePropertyDescriptor)
                return new SpecialListEntryWrapperPropertyDescriptor(entry.Parent, entry, SpecialListEntry.ValuePropertyDescriptor, index);
            else if (prop == SpecialListEntry.LabelPropertyDescriptor)
                return new SpecialListEntryWrapperPropertyDescriptor(entry.Parent, entry, SpecialListEntry.LabelPropertyDescriptor, index);

            return prop;
        }
    }
}
