/*
 * Extension point for per-eSpace configuration files; both hooks are virtual with empty bodies, so
 * an implementation overrides only what it needs and the rest do nothing.
 */
using BridaNia.Extensibility.Model;
using BridaNia.RuntimeCommon;

namespace BridaNia.Extensibility
{
    public abstract class ESpaceConfiguration : BridaNiaExtensionPoint
    {
        [ST(Throws = "java.io.IOException")]
        public virtual void DumpConfigurationFiles(IESpace eSpace)
        {
        }

        public virtual void TransformConfigurationFile(IESpace eSpace, XmlConfigurationFile file, bool isDownloadSourceCode)
        {
        }
}
}
