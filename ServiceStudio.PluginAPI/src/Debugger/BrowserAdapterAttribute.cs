/*
 * Tags a class with a Guid, which the constructor parses from its string argument.
 */
using System;

namespace ServiceStudio.PluginAPI.Debugger
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BrowserAdapterAttribute : Attribute
    {
        public BrowserAdapterAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; set; }
    }
}
