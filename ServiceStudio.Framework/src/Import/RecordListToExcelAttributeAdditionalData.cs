/*
 * Holds the name of an attribute used by a record-list-to-Excel mapping, so the import can find
 * the matching attribute again. The name is "Parent.Attribute" when the attribute has a parent,
 * and just the attribute name otherwise. It is kept as one string in the XML attribute
 * "RecordListToExcelAttributeName". Its configuration rebuilds it from XML under the tag
 * "RecordListToExcelAttribute".
 */
namespace ServiceStudio.Import {
    using System;
    using System.Xml.Linq;
    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;

    internal sealed class RecordListToExcelAttributeAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<RecordListToExcelAttributeAdditionalDataConfiguration> {

        public override string TagName => "RecordListToExcelAttribute";

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new RecordListToExcelAttributeAdditionalData(element);
        }

    }

    internal sealed class RecordListToExcelAttributeAdditionalData : IImportAdditionalData {
        /// <summary>
        /// Holds either "ParentName.AttributeName" or just "AttributeName"; the dot is the only
        /// separator added.
        /// </summary>
        private readonly string originalRecordListToExcelAttributeCompoundName;

        public RecordListToExcelAttributeAdditionalData(RecordListToExcelAttribute recordListToExcelAttribute) {
            if (recordListToExcelAttribute.AttributeParent != null) {
                // For example, a parent named "Order" and an attribute named "Id" give "Order.Id".
                this.originalRecordListToExcelAttributeCompoundName = recordListToExcelAttribute.AttributeParent.Name + '.' +
                                                                  recordListToExcelAttribute.Attribute.Name;
                return;
            }
            // With no parent, only the attribute's own name is stored.
            this.originalRecordListToExcelAttributeCompoundName = recordListToExcelAttribute.Attribute.Name;
        }

        public RecordListToExcelAttributeAdditionalData(XElement element) {
            // This is null when the attribute is missing, and GetCompoundName checks the value
            // with MustNotBeEmpty.
            originalRecordListToExcelAttributeCompoundName = element.GetAttribute("RecordListToExcelAttributeName");
        }

        public void Serialize(XStreamingElement element) {
            element.AddAttribute("RecordListToExcelAttributeName", originalRecordListToExcelAttributeCompoundName);
        }

        public string GetCompoundName() {
            // The value is checked with MustNotBeEmpty before it is handed out; construction does
            // not check it.
            originalRecordListToExcelAttributeCompoundName.MustNotBeEmpty();
            return originalRecordListToExcelAttributeCompoundName;
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<RecordListToExcelAttributeAdditionalDataConfiguration>.Instance; }
        }

        public static RecordListToExcelAttributeAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            // The tag comes from the configuration, so the lookup and the XML tag stay the same.
            return (RecordListToExcelAttributeAdditionalData)additionalDataGetter(AutoRegistryType<RecordListToExcelAttributeAdditionalDataConfiguration>.Instance.TagName);
        }
    }
}
