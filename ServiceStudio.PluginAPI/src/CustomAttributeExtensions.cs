/*
 * Looks up custom attributes on plugin descriptors, commands and browser adapter factories by
 * forwarding to BridaNia.Model.Plugins.CustomAttributeExtensions. Each method passes the object's
 * runtime type from GetType(), so the lookup runs on the concrete subclass rather than the
 * declared parameter type, and a null receiver throws NullReferenceException.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Descriptors;
using System;

namespace ServiceStudio.PluginAPI
{
    public static class CustomAttributeExtensions
    {
        public static AttributeType GetAttribute<AttributeType>(this CustomObjectDescriptor obj) where AttributeType : Attribute
        {
            return BridaNia.Model.Plugins.CustomAttributeExtensions.GetAttribute<AttributeType>(obj.GetType());
        }

        public static CustomCommandAttribute GetAttribute(this CustomCommand command)
        {
            return BridaNia.Model.Plugins.CustomAttributeExtensions.GetAttribute<CustomCommandAttribute>(command.GetType());
        }

        public static BrowserAdapterAttribute GetAttribute(this BrowserAdapterFactory adapterFactory)
        {
            return BridaNia.Model.Plugins.CustomAttributeExtensions.GetAttribute<BrowserAdapterAttribute>(adapterFactory.GetType());
        }
    }
}
