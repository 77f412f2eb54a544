/*
 * Builds the placeholder row for a new entry in a ComboBox special list. It yields two wrapper
 * descriptors, value first and then label, and both point at the same child slot. They appear
 * whether or not the caller is collecting properties for find-text.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ComboBox = ServiceStudio.Model.WebWidgets.ComboBox;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class GhostSpecialListCollectionExtender : AbstractGhostPropertyCollectionExtender<GhostSpecialListCollectionExtender, ComboBox, SpecialListEntry>
    {
        public GhostSpecialListCollectionExtender()
            : base(CollectionIndex.SpecialList)
        {
        }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(ComboBox obj, int ghostChildIndex, bool forFindText)
        {
            // Computed once so both descriptors share one slot; a ghost index of 0 gives slot 1
            // for value and label alike.
            int childIndex = ghostChildIndex + 1;
            // Value comes before label, and callers receive them in this order.
            yield return new SpecialListEntryWrapperPropertyDescriptor(obj, null, AbstractSpecialListEntry.ValuePropertyDescriptor, childIndex);
            yield return new SpecialListEntryWrapperPropertyDescriptor(obj, null, AbstractSpecialListEntry.LabelPropertyDescriptor, childIndex);
        }
    }
}
