/*
 * Base of every extension point; both properties read the calling thread's current
 * ExtensibilityContext on each access, so they throw outside one.
 */
namespace BridaNia.Extensibility
{
    public abstract class BridaNiaExtensionPoint
    {
        public Configurations Configurations { get { return ExtensibilityContext.Current.Configurations; } }
        public SymbolicLinksHandler SymbolicLinksHandler { get { return ExtensibilityContext.Current.SymbolicLinksHandler; } }
    }
}
