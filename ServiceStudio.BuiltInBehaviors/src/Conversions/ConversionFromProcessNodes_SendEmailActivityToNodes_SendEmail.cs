/*
 * Maps the named process-activity kind for sending email to the regular SendEmail node kind,
 * giving the conversion base both kinds and an order.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions {
    public sealed class ConversionFromProcessNodes_SendEmailActivityToNodes_SendEmail : Import.AutoRegistryKindConversion<ConversionFromProcessNodes_SendEmailActivityToNodes_SendEmail> {

        public override AbstractObjectKind SourceKind { get { return AbstractNamedProcessActivityKind<SendEmailActivity.Kind>.Instance; } }
        public override AbstractObjectKind TargetKind { get { return AbstractNodeKind<SendEmail.Kind>.Instance; } }

        /// <summary>
        /// 506 lies above the 492 to 501 range used by the other process-node conversions here.
        /// </summary>
        public override int Order { get { return 506; } }
    }
}
