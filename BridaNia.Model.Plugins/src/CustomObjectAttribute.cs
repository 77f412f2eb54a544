/*
 * Marks a descriptor class with a Guid parsed from a string, which GetGuid returns.
 */
using System;

namespace BridaNia.Model.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomObjectAttribute : Attribute
    {
        public CustomObjectAttribute(string guid)
        {
            this.Guid = new Guid(guid);
        }

        public Guid Guid { get; set; }
    }
}
