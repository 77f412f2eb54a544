/*
 * Declares the kind conversion from a named link to a sequence link, with both kinds wrapped in
 * the same link kind generic, and an order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Links = ServiceStudio.Model.Links;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromLinks_NamedToLinks_Sequence : AutoRegistryKindConversion<ConversionFromLinks_NamedToLinks_Sequence>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractLinkKind<Links.Named.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractLinkKind<Links.Sequence.Kind>.Instance; }
        }

        public override int Order
        {
            // The reverse conversion, from a sequence link to a named link, uses the next value,
            // 510.
            get { return 509; }
        }

        #endregion
    }
}
