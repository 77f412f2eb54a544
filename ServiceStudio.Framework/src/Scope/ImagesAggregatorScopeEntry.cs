/*
 * Lists every image in the context's owning eSpace under the "Images" scope label, filtered to
 * those visible from the context.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public class ImagesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public ImagesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, @"Images", p => context.OwnerESpace.GetAllChildrenOfType<AbstractImage>().VisibleScopeEntries(p, context))
        { }
    }
}
