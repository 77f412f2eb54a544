/*
 * Object that reports through IsUnused whether it is unused.
 */
using Model = BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectThatCanBeUnused : IObject
    {
        public bool IsUnused { get; }
    }
}
