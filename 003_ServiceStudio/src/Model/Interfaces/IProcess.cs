using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A process that provides input parameters, can be referenced in scope, and may expose an
    /// entity.
    /// </summary>
    public interface IProcess: IInputParametersProvider, IReferedInScope
    {
        string Name { get; }
        bool ExposeEntity { get; }
        /// <summary>
        /// These two methods maintain the attribute list of the exposed entity.
        /// </summary>
        void RemoveUnusedEntityAttributes();
        void ReorderEntityAttributes();
    }
}
