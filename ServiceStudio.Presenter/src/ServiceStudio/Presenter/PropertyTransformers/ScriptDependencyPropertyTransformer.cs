/*
 * Replaces the Dependency descriptor of a ScriptDependency with a wrapper bound to its parent,
 * itself and its one-based position; other descriptors pass through.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class ScriptDependencyPropertyTransformer
        : AutoRegistryPropertyTransformer<ScriptDependencyPropertyTransformer, ScriptDependency>
    {
        protected override IPropertyDescriptor TransformProperty(ScriptDependency dependency, IPropertyDescriptor prop, MergeContext mergeContext, bool forFindText)
        {
            int index = dependency.GetIndexInParentSequence() + 1;

            if (prop == ScriptDependency.DependencyPropertyDescriptor)
                return new ScriptDependencyWrapperPropertyDescriptor((IObjectWithScriptDependencies)dependency.Parent, dependency, ScriptDependency.DependencyPropertyDescriptor, index);

            return prop;
        }
    }
}
