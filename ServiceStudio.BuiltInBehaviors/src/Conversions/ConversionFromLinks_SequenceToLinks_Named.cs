/*
 * Declares the kind conversion from a sequence link to a named link, which is the reverse of the
 * conversion with order 509.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using Links = ServiceStudio.Model.Links;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromLinks_SequenceToLinks_Named : AutoRegistryKindConversion<ConversionFromLinks_SequenceToLinks_Named>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractLinkKind<Links.Sequence.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // The source and target use the same AbstractLinkKind generic and differ only in the
            // kind type argument.
            get { return AbstractLinkKind<Links.Named.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 510; }
        }

        #endregion
    }
}
