using BridaNia.CompilerAPI.Model;
using BridaNia.ModelPlugins;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


namespace BridaNia.CompilerAPI.Descriptors {
    /// <summary>
    /// Base for compiler plugins. Every hook is virtual with an empty default, so a subclass
    /// overrides only what it supplies.
    /// </summary>
    public abstract class PluginDescriptor : AbstractPluginDescriptor {

        public PluginDescriptor(string guid, string name)
            : base(guid, name) { }

        /// <summary>
        /// List of runtime resources that will be copied to the compilation folder. The actual copy will only be done if the
        /// plugin is used in generated code.
        /// </summary>
        public virtual IEnumerable<RuntimeResource> GetResources() {
            // The default supplies no runtime files, so nothing is copied for this plugin.
            return Enumerable.Empty<RuntimeResource>();
        }

        /// <summary>
        /// List of runtime resources that will be copied to the compilation folder when the plugin is used in code generated
        /// for the given eSpace. The actual copy will only be done if the plugin is used in code generated for that eSpace.
        /// </summary>
        public virtual IEnumerable<RuntimeResource> GetLibrariesForESpace(IESpace eSpace, string eSpaceGuid) {
            // The default is empty. Overrides return files needed only by the given eSpace, copied
            // only when that eSpace's generated code uses the plugin.
            return Enumerable.Empty<RuntimeResource>();
        }

        /// <summary>
        /// Use this method for transformations in configuration files that WILL happen even if the plugin is not referenced in any way.
        /// This should be an exception to cases where the Platform needs to add stuff to configuration files. Meaning, if there is any
        /// way to not add this, it should not be added by a plugin but by the core Platform, since most likely this would be needed for any app.
        /// </summary>
        public virtual void TransformConfigurationFileEvenWithoutPluginUsage(string configFilePath, string configFileName, XmlDocument file)
        {
        }
    }
}
