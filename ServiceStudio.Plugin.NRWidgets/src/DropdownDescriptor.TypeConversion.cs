namespace ServiceStudio.Plugin.NRWidgets {
    partial class DropdownDescriptor {
    }
}
