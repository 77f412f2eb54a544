/*
 * Supplies the placeholder for adding an attribute to an entity index. It yields exactly one
 * descriptor on every call, whatever the ghost index or find-text flag, so an index always offers
 * a new attribute row.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class NewEntityIndexAttributeCollectionExtender : AbstractGhostPropertyCollectionExtender<NewEntityIndexAttributeCollectionExtender, EntityIndex, EntityIndexAttribute>
    {
        public NewEntityIndexAttributeCollectionExtender()
            : base(CollectionIndex.Attributes)
        { }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(EntityIndex index, int ghostChildIndex, bool forFindText)
        {
            // Only the index is passed in, so the descriptor carries no slot number.
            yield return new NewEntityIndexAttributePropertyDescriptor(index);
        }
    }
}
