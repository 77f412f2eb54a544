/*
 * Runtime property with a description that is never null, plus a settable dependency kept apart
 * from the one given to the base class.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public class RuntimeProperty : AbstractRuntimeProperty
    {
        public readonly string Description;

        private AbstractProperty dependsOnProperty;	

        /// <summary>
        /// Chains to the full constructor with no dependency property.
        /// </summary>
        public RuntimeProperty(string name, string description, bool isReadOnly, TypeKind type) : this(name, description, isReadOnly, type, null)
        { }

        public RuntimeProperty(string name, string description, bool isReadOnly, TypeKind type, Property dependsOnProperty) :
            base(name, isReadOnly, type, dependsOnProperty)
        {
            // A null description becomes an empty string.
            Description = description ?? string.Empty;
        }

        /// <summary>
        /// Backed by its own field, which the constructor never sets, so it starts as null even
        /// when the constructor received a dependency property.
        /// </summary>
        public AbstractProperty DependsOnPropertyOverride { 
            get
            {
                return dependsOnProperty;
            }
            set
            {
                dependsOnProperty = value;
            }
        }
    }
}
