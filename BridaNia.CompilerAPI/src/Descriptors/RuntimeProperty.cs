using BridaNia.ModelPlugins;
using BridaNia.CompilerAPI.Model;
using BridaNia.CompilerAPI.Descriptors.Properties;

namespace BridaNia.CompilerAPI.Descriptors
{
    public class RuntimeProperty : AbstractRuntimeProperty
    {
        //
        // Summary:
        //     Initializes a runtime property
        //
        // Parameters:
        //   name:
        //     The name of the property
        //
        //   dependsOnProperty:
        //     (Optional) The model property used to generate the runtime property final value.
        public RuntimeProperty(string name, bool isReadOnly, TypeKind type)
            : base(name, isReadOnly, type, null) { }

        /// <summary>
        /// A null dependsOnProperty, as the three-argument constructor passes, makes a read-only
        /// property count as custom-implemented in HasCustomImplementation.
        /// </summary>
        public RuntimeProperty(string name, bool isReadOnly, BridaNia.ModelPlugins.TypeKind type, AbstractProperty dependsOnProperty)
            : base(name, isReadOnly, type, dependsOnProperty) { }
    }
}
