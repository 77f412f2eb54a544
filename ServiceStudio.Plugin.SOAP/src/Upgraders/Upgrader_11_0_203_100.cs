using System;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP.Upgraders
{
    class Upgrader_11_0_203_100 : AbstractUpgrader<Upgrader_11_0_203_100, SOAPClient>
    {
        public override Version Version => new Version(11, 0, 203, 100);

        protected override void ExecuteUpgrade(SOAPClient client)
        {
            if(client == null)
            {
                return;
            }

            // The three passes touch separate objects, so their order does not matter; each one
            // skips items that already have a default, so running it again changes nothing.
            UpgradeStructures(client);
            UpgradeActionInputs(client);
            UpgradeActionOutputs(client);
        }

        /// <summary>
        /// Sets the default value of the built-in XML type on complex-typed attributes
        /// of SOAP structures that have an original type but no default value yet.
        /// </summary>
        /// <param name="client">Plugin instance</param>
        private void UpgradeStructures(ICustomClient client)
        {
            // Only plain SOAP structures are included, not polymorphic ones; an item is kept only
            // with a complex type, a non-null original type and a null or empty default.
            var structureAttributes = client.Structures
                .Where(s => s.GetCustomObjectDescriptor() is SOAPStructureDescriptor)
                .SelectMany(s => s.Attributes)
                .Where(a => a.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Structure)
                .Where(a => SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(a) != null)
                .Where(a => string.IsNullOrEmpty(((BridaNia.Model.Types.IAttribute)a).DefaultValue?.Text));

            foreach (var attr in structureAttributes)
            {
                var type = SOAPUtils.ToQName(SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(attr));
                // Original types that are not built in are skipped, as are built-in types that
                // have no default value, so those items stay unchanged.
                if (SOAPUtils.IsBuiltinType(type))
                {
                    string? defaultValue = SOAPUtils.GetBuiltInTypeDefaultValue(type);
                    if (defaultValue != null)
                    {
                        ((BridaNia.Model.Types.IAttribute)attr).SetDefaultValue(defaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the default value of the built-in XML type on complex-typed action inputs
        /// that have an original type but no default value yet.
        /// </summary>
        /// <param name="client">Plugin instance</param>
        private void UpgradeActionInputs(ICustomClient client)
        {
            // Items are selected the same way as structure attributes: a complex type, a non-null
            // original type and an empty default.
            var actionInputs = client.Actions
                .SelectMany(a => a.InputParameters)
                .Where(i => i.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Structure)
                .Where(i => SOAPActionInputDescriptor.OriginalTypeProperty.GetValue(i) != null)
                .Where(i => string.IsNullOrEmpty(((BridaNia.Model.IInputParameter)i).DefaultValue?.Text));

            foreach (var attr in actionInputs)
            {
                var type = SOAPUtils.ToQName(SOAPActionInputDescriptor.OriginalTypeProperty.GetValue(attr));
                if (SOAPUtils.IsBuiltinType(type))
                {
                    string? defaultValue = SOAPUtils.GetBuiltInTypeDefaultValue(type);
                    if (defaultValue != null)
                    {
                        ((BridaNia.Model.IInputParameter)attr).SetDefaultValue(defaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the default value of the built-in XML type on complex-typed action outputs
        /// that have an original type but no default value yet.
        /// </summary>
        /// <param name="client">Plugin instance</param>
        private void UpgradeActionOutputs(ICustomClient client)
        {
            // Outputs are filtered the same way as inputs, but each check reads the output
            // descriptor's property.
            var actionOutputs = client.Actions.SelectMany(a => a.OutputParameters).Where(
                    i => i.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Structure)
                .Where(i => SOAPActionOutputDescriptor.OriginalTypeProperty.GetValue(i) != null)
                .Where(i => string.IsNullOrEmpty(((BridaNia.Model.IOutputParameter)i).DefaultValue?.Text));

            foreach (var attr in actionOutputs)
            {
                var type = SOAPUtils.ToQName(SOAPActionOutputDescriptor.OriginalTypeProperty.GetValue(attr));
                if (SOAPUtils.IsBuiltinType(type))
                {
                    string? defaultValue = SOAPUtils.GetBuiltInTypeDefaultValue(type);
                    if (defaultValue != null)
                    {
                        attr.SetDefaultValue(defaultValue);
                    }
                }
            }
        }
    }
}
