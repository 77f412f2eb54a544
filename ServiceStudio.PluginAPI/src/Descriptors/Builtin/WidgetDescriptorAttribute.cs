using System;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Names the built-in widget a descriptor interface stands for (e.g. "LabelWidget").
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public sealed class WidgetDescriptorAttribute : Attribute
    {
        public WidgetDescriptorAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
