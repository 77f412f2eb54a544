/*
 * Extends Placeholder with the RecordListProperty given as its iterated list, and implements
 * IIteratorPlaceholder on top of the base placeholder behavior.
 */
using BridaNia.Model.Plugins.UI;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public class IteratorPlaceholder : Placeholder, IIteratorPlaceholder
    {
        public readonly RecordListProperty IteratedListProperty;

        public IteratorPlaceholder(string name, string displayName,
            string icon, bool autoCreate, RecordListProperty iteratedListProperty) 
            : base(name, displayName, icon, autoCreate)
        {
            // Stored as given; the constructor does not check it for null.
            IteratedListProperty = iteratedListProperty;
        }
    }
}
