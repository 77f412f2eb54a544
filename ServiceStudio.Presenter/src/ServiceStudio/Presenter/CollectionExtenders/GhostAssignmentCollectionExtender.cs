/*
 * Supplies two placeholder descriptors for the Assignments collection of an Assign node, one for a
 * variable and one for a value.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class GhostAssignmentCollectionExtender
        : AbstractGhostPropertyCollectionExtender<GhostAssignmentCollectionExtender, Assign, Assignment>
    {
        public GhostAssignmentCollectionExtender()
            : base(CollectionIndex.Assignments)
        { }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(Assign node, int ghostChildIndex, bool forFindText)
        {
            // No existing Assignment is passed, and the child count goes through unchanged, unlike
            // the +1 applied by the extended event and property extenders.
            yield return new AssignmentWrapperPropertyDescriptor(node, null, Assignment.VariablePropertyDescriptor, ghostChildIndex);
            yield return new AssignmentWrapperPropertyDescriptor(node, null, Assignment.ValuePropertyDescriptor, ghostChildIndex);
        }
    }
}
