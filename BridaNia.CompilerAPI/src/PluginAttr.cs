using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI
{
    /// <summary>
    /// Assembly-level only, and because AllowMultiple defaults to false, at most once per assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    [STAttribute(Depends = "bridania.compilerapi.PluginAttr")]
    public class PluginAttr : Attribute
    {
        /// <summary>
        /// Defines the plugin's main descriptor type.
        /// If left uninitialized the platform will infer this descriptor type from the assembly.
        /// If more than one value is found the plugin compilation will result in an unrecoverable error.
        /// </summary>
        /// <remarks>
        /// It is very important that the descriptor inherit from the main plugin type: PluginDescriptor
        /// </remarks>
        public Type DescriptorType { get; set; }
    }
}
