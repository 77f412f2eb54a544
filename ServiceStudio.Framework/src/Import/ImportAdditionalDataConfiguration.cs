/*
 * Keeps a process-wide table from XML tag name to additional-data configuration and uses it to
 * turn an XML element back into import additional data.
 */
namespace ServiceStudio.Import
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using C5;
    using BridaNia.RuntimeCommon;

    internal static class ImportAdditionalDataConfiguration
    {
        internal static void Register(IImportAdditionalDataConfiguration configuration)
        {
            // Applies the MustBe check for AutoRegistryType before the configuration is added.
            configuration.MustBe<AutoRegistryType>();
            // The shared dictionary is only read or written while holding this lock.
            lock (typeof(ImportAdditionalDataConfiguration))
            {
                // Dictionary.Add throws if a configuration with the same tag name is already
                // registered.
                configurations.Add(configuration.TagName, configuration);
            }
        }

        internal static IImportAdditionalData CreateAdditionalDataFromXElement(XElement element)
        {
            IImportAdditionalDataConfiguration configuration;
            lock (typeof(ImportAdditionalDataConfiguration))
            {
                // A null element, or a tag with no registered configuration, yields null and not
                // an exception.
                configuration = element == null
                                    ? null
                                    : configurations.GetValueOrDefault(element.Name.LocalName);
            }

            return configuration == null ? null : configuration.CreateAdditionalData(element);
        }

        private static IDictionary<string, IImportAdditionalDataConfiguration> configurations
            = new Dictionary<string, IImportAdditionalDataConfiguration>();
    }
}
