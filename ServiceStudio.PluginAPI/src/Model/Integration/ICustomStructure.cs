using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// A structure that an integration client or service defines.
    /// </summary>
    public interface ICustomStructure : IStructureType, ICustomObject, IModelObjectWithDescription
    {
        IEnumerable<ICustomStructureAttribute> Attributes { get; }

        ICustomStructureAttribute CreateStructureAttribute(string name, CustomObjectDescriptor attributeDescriptor);

        ICustomStructureAttribute CreateStructureAttribute(string name, int index, CustomObjectDescriptor attributeDescriptor);

        /// <summary>
        /// True while an element of the owning client uses the structure.
        /// </summary>
        bool StructureIsUsedInsideClient { get; }
    }
}
