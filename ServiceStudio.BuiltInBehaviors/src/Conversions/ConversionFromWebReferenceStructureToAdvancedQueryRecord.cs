/*
 * Maps the web reference structure kind to the advanced query record kind. Like the simple query
 * record conversion, it derives from FromSimpleRecordToQueryRecordConversion instead of
 * AutoRegistryKindConversion.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// The class passes itself as the generic argument of its base, as every conversion in these
    /// files does.
    /// </summary>
    public sealed class ConversionFromWebReferenceStructureToAdvancedQueryRecord : FromSimpleRecordToQueryRecordConversion<ConversionFromWebReferenceStructureToAdvancedQueryRecord>
    {
        #region Public properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance; }
        }

        public override int Order
        {
            get { return 675; }
        }

        #endregion
    }
}
