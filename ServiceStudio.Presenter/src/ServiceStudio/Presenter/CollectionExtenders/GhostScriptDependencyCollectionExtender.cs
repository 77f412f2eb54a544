/*
 * Adds a placeholder row at the end of a parent's script dependency list, registered under the
 * script dependency collection index. The base class calls CreateGhostProperties with the parent
 * and a ghost index. The method yields one wrapper descriptor when the parent still accepts
 * dependencies, and nothing otherwise.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class GhostScriptDependencyCollectionExtender : AbstractGhostPropertyCollectionExtender<GhostScriptDependencyCollectionExtender, IParent<ScriptDependency>, ScriptDependency>
    {
        public GhostScriptDependencyCollectionExtender()
            : base(CollectionIndex.ScriptDependencies)
        {
        }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(IParent<ScriptDependency> obj, int ghostChildIndex, bool forFindText)
        {
            // The cast assumes every parent reaching this extender implements
            // IObjectWithScriptDependencies. Because this is an iterator, a failing cast throws
            // only when enumeration starts, not when the method is called.
            var objWithDependencies = (IObjectWithScriptDependencies)obj;
            // The wrapper receives ghostChildIndex + 1, so a ghost index of 2 is passed on as 3.
            if (objWithDependencies.CanHaveNewDependencies)
                yield return new ScriptDependencyWrapperPropertyDescriptor(objWithDependencies, null, AbstractScriptDependency.DependencyPropertyDescriptor, ghostChildIndex + 1);
        }
    }
}
