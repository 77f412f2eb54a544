/*
 * Object with an inheritable IsMultitenant setting and a read-only boolean EffectiveIsMultitenant.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithInheritedIsMultitenant : IObject
    {
        public BooleanWithInheritance IsMultitenant { get; set; }
        public bool EffectiveIsMultitenant { get; }
    }
}
