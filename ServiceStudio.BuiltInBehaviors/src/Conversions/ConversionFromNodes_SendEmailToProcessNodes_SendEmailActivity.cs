/*
 * Declares the kind conversion from a send email node to a send email activity in ProcessNodes,
 * with both kinds and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_SendEmailToProcessNodes_SendEmailActivity : AutoRegistryKindConversion<ConversionFromNodes_SendEmailToProcessNodes_SendEmailActivity>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            // The source uses the general AbstractNodeKind wrapper. The target uses the named
            // process activity kind, not the plain process activity kind used for the end and
            // start targets.
            get { return AbstractNodeKind<Nodes.SendEmail.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.SendEmailActivity.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 505; }
        }

        #endregion
    }
}
