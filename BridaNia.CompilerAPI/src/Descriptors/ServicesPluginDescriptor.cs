using System.IO;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using BridaNia.CompilerAPI.Model;
using System.Xml;
using BridaNia.CompilerAPI.Model.Integration;

namespace BridaNia.CompilerAPI.Descriptors {

    /// <summary>
    /// Adds Java-side hooks: imports, classes for external structures, configuration changes and a
    /// startup listener.
    /// </summary>
    public abstract class ServicesPluginDescriptor : PluginDescriptor {

        public ServicesPluginDescriptor(string guid, string name)
            : base(guid, name) { }


        /// <summary>
        /// List of classes that should be imports in Java generated code
        /// </summary>
        public virtual IEnumerable<string> GetImports() {
            // The default adds no imports to generated Java code.
            return Enumerable.Empty<string>();
        }


        /// <summary>
        /// The default empty string names no custom class for the structure.
        /// </summary>
        public virtual string GetCustomClassNameForExtenalStructure(IStructureType externalStructure)
        {
            return "";
        }
        
        
        
        /// <summary>
        /// The attribute declares java.lang.Exception as thrown on the template side. The default
        /// writes nothing to the writer.
        /// </summary>
        [STAttribute(Throws="java.lang.Exception")]
        public virtual void DumpCustomClassForExtenalStructure(TextWriter writer, IStructureType externalStructure)
        {
        }

        /// <summary>
        /// Use this method for transformations in configuration files that WILL happen if ANY of the plugins are referenced in any way.
        /// Having a plugin referenced does NOT mean it is used, since it may be configured for other eSpaces.
        /// </summary>
        public virtual void TransformConfigurationFile(string filePath, string fileName, XmlDocument file, IEnumerable<ICustomService> services) {
        }

        /// <summary>
        /// Returns the full Java class name of a class that implements the
        /// BridaNia.Internal.Core.ILifeCycleListener interface.
        /// 
        /// @NOTE: The STAttribute below adds `String getLifeCycleListener()` to the abstract INTERNAL template,
        ///        so that it is automatically available to all STGroups that use this base template.
        ///        So on ServiceTemplate you can just do $Plugins.<uid>.getLifeCycleListener()$ instead of
        ///        having to call it incrementally from the entrypoint code.
        /// </summary>
        [STAttribute(MapUsageTo = "{0}.getLifeCycleListener()", TransformWith = STTransformWith.MapSignature, Args = new string[] { "public String getLifeCycleListener()" })]
        public virtual string GetLifeCycleListener(out string assemblyName)
        {
            // An out parameter must be assigned on every path. Null for both means no listener and
            // no assembly.
            assemblyName = null;
            return null;
        }
    }
}
