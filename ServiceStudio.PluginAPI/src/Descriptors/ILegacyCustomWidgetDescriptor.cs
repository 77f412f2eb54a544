namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// IntraMVC actions can't execute JS behaviors.
    /// Due to this, we've always considered all widgets incompatible in this experience.
    /// 
    /// With Native API docking, we want to allow (progressively) more widgets
    /// in the experience. We needed this field to introduce this change in a backward
    /// compatible way.
    /// 
    /// Once we make distributed containers possible, this additional interface
    /// will only be necessary for Custom Widgets and custom containers, making the check
    /// unnecessary for core widgets.
    /// </summary>
    public interface ILegacyCustomWidgetDescriptor
    {
        // Whether this widget is allowed inside links or not
        bool IsAllowedInLinks { get; }
    }
}
