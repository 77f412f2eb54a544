/*
 * Process contract with input and output parameters, a name, an entity-exposure flag, a collection
 * of synthetic process entities, and two maintenance calls on those entities' attributes.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IProcess: IInputParametersProvider, IReferedInScope
    {
        /// <summary>
        /// The new modifier narrows the inherited input parameters to process inputs.
        /// </summary>
        new System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractProcessInput> InputParameters { get; }
        string Name { get; }
        bool ExposeEntity { get; }
        ISSCollection<SyntheticEntity> ProcessEntities { get; }
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractProcessOutput> OutputParameters { get; }
        void RemoveUnusedEntityAttributes();
        void ReorderEntityAttributes();
    }
}
