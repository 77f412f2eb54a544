/*
 * Swaps the Variable and Value properties of an Assignment for wrapper descriptors built by
 * AssignmentWrapperPropertyDescriptor; any other property is returned unchanged.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class AssignmentPropertyTransformer : AutoRegistryPropertyTransformer<AssignmentPropertyTransformer, Assignment>
    {
        /// <summary>
        /// Both checks compare by reference against the static descriptors, so only those exact
        /// instances are wrapped.
        /// </summary>
        protected override IPropertyDescriptor TransformProperty(Assignment assignment, IPropertyDescriptor prop, MergeContext mergeContext, bool forFindText)
        {
            if (prop == Assignment.VariablePropertyDescriptor)
                return AssignmentWrapperPropertyDescriptor.CreateForVariable(assignment).AsPropertyDescriptor;

            if (prop == Assignment.ValuePropertyDescriptor)
                return AssignmentWrapperPropertyDescriptor.CreateForValue(assignment).AsPropertyDescriptor;

            return prop;
        }
    }
}
