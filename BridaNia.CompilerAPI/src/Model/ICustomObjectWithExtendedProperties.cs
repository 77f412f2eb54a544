/*
 * Implemented by objects that expose a sequence of extended properties.
 */
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model
{
    public interface ICustomObjectWithExtendedProperties
    {
        IEnumerable<ICustomExtendedProperty> GetCustomExtendedProperties();
    }
}
