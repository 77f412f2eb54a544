using System;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// How a custom object descriptor shows in the IDE: names, icon, add command and ordering.
    /// Read by <see cref="Descriptors.CustomObjectDescriptor"/>; a descriptor without it uses the
    /// defaults described there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class CustomServiceStudioObjectAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string DefaultName { get; set; }
        public string Icon { get; set; }
        public bool IconSupportsHighContrast { get; set; } = true;
        public string AddCommandDisplayName { get; set; }
        public bool HasAddCommand { get; set; } = true;
        public bool IsShownInTools { get; set; }
        public bool NameIsOptional { get; set; }
        public bool HasDependentProperties { get; set; }
        public bool HasDependentChilds { get; set; }
        public float CommandsGroupOrder { get; set; }
        public float CommandsInGroupOrder { get; set; }
        public string CustomExtendedPropertiesGroup { get; set; }
        public string CustomExtendedPropertiesItemName { get; set; }
        public string CustomExtendedPropertiesItemValue { get; set; }
        public string CustomExtendedEventsGroup { get; set; }
        public string CustomExtendedEventsItemName { get; set; }
        public string CustomExtendedEventsItemValue { get; set; }
    }
}
