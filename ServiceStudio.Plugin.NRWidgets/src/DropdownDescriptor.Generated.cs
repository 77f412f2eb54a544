namespace ServiceStudio.Plugin.NRWidgets {
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Model;
    using System;
    using BridaNia.Model.Plugins;

    // NOTE: This code is managed by Service Studio and should not be edited manually
    partial class DropdownDescriptor {
    
        /// <summary>
        /// List is the property that opens first when the widget is selected.
        /// </summary>
        public override String GetDefaultPropertyName(ICustomObject obj) {
            return "List";
        }

        /// <summary>
        /// Model objects of this widget are created as Dropdown and exposed as IDropdown.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IDropdown);

        public override Type ConcreteClassType => typeof(Dropdown);

        public override String GetESpaceTab() {
            return Dropdown.Kind.Instance.ESpaceTreeTab;
        }
    }
}
