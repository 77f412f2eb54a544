/*
 * Same shape as the advanced query record conversion, but with SimpleQueryRecord.Kind as target
 * and Order 667 instead of 675. Both share the web reference structure source kind and the
 * FromSimpleRecordToQueryRecordConversion base.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebReferenceStructureToSimpleQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromWebReferenceStructureToSimpleQueryRecord>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            // Both query record targets use the AbstractQueryRecordKind wrapper.
            get { return AbstractQueryRecordKind<SimpleQueryRecord.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 667; }
        }

        #endregion
    }
}
