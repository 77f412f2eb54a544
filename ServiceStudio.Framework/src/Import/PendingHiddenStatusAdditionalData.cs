/*
 * Carries one yes/no flag, whether an imported object's hidden status is pending, through the
 * import XML. Only a true value is written, as the attribute "Yes". On reading, a missing
 * attribute or any other text gives false. The static Get looks the data up by the configuration's
 * own TagName, so the tag is spelled in one place.
 */
namespace ServiceStudio.Import {
    using System;
    using System.Xml.Linq;

    using BridaNia.FrameworkExtensions;

    internal sealed class PendingHiddenStatusAdditionalData : IImportAdditionalData {

        private bool status;
        public bool Status { get { return status; } }

        public PendingHiddenStatusAdditionalData(bool status) {
            this.status = status;
        }

        public PendingHiddenStatusAdditionalData(XElement element) {
            // Only the exact text "Yes" counts as true, and a missing attribute reads as false.
            status = element.GetAttribute("PendingHiddenStatus") == "Yes";
        }

        public void Serialize(XStreamingElement element) {
            // False is shown by leaving the attribute out, which reads back as false.
            if (status) {
                element.AddAttribute("PendingHiddenStatus", "Yes");
            }
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<PendingHiddenStatusAdditionalDataConfiguration>.Instance; }
        }

        public static PendingHiddenStatusAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            // The cast throws if the getter returns some other data type under this tag.
            return (PendingHiddenStatusAdditionalData)additionalDataGetter(AutoRegistryType<PendingHiddenStatusAdditionalDataConfiguration>.Instance.TagName);
        }

    }

    internal sealed class PendingHiddenStatusAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<PendingHiddenStatusAdditionalDataConfiguration> {
        public override string TagName {
            get { return "PendingHiddenStatus"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new PendingHiddenStatusAdditionalData(element);
        }

    }

}
