/*
 * Custom structure type that lists its attributes and gives its fully qualified class name.
 */
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model.Integration
{
    public interface ICustomStructure : ICustomObjectWithProperties, IStructureType
    {
        IEnumerable<ICustomStructureAttribute> GetStructureAttributes();

        string GetFullyQualifiedClassName();
    }
}
