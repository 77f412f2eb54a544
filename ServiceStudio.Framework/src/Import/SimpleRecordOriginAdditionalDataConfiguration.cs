/*
 * Import configuration for the tag SimpleRecordOrigin: CreateAdditionalData wraps the given XML
 * element in a SimpleRecordOriginAdditionalData, and TagName names the elements it handles.
 */
using System;
using System.Xml.Linq;
using ServiceStudio.Serialization;

namespace ServiceStudio.Import
{
    internal sealed class SimpleRecordOriginAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<SimpleRecordOriginAdditionalDataConfiguration>
    {
        public SimpleRecordOriginAdditionalDataConfiguration()
        {
        }
        
        public override IImportAdditionalData CreateAdditionalData(XElement element)
        {
            return new SimpleRecordOriginAdditionalData(element);
        }

        public override String TagName
        {
            get
            {
                return "SimpleRecordOrigin";
            }
        }
    }
}
