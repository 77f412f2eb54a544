/*
 * Abstract base for widget plugin descriptors, adding an overridable runtime assembly name to
 * PluginDescriptor.
 */
namespace BridaNia.CompilerAPI.Descriptors {

    public abstract class WidgetsPluginDescriptor : PluginDescriptor {

        public WidgetsPluginDescriptor(string guid, string name)
            : base(guid, name) { }

        public virtual string RuntimeAssemblyName
        {
            get
            {
                // Null by default; subclasses override to name one.
                return null;
            }
        }
    }
}
