/*
 * Abstract plugin descriptor for widget plugins; each bundle, module and component name defaults
 * to an empty string until a subclass overrides it.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public abstract class WidgetsPluginDescriptor : AbstractPluginDescriptor
    {
        /// <summary>
        /// Virtual, so each plugin supplies its own value; the base value is an empty string, not
        /// null.
        /// </summary>
        public virtual string JavascriptBundleName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string JavascriptDesignTime
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string StylesheetBundleName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string ModuleNamePrefix
        {
            get 
            {
                return string.Empty;
            }
        }

        public virtual string ComponentName
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
