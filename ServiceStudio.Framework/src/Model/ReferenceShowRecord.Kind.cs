/*
 * Names the collections the reference show-record kind exposes, through an overridden iterator
 * getter that yields collection metadata rather than property pairs.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecord
        {
            public sealed partial class Kind : AbstractReferenceSingleRecordTableKind<WebWidgets.ReferenceShowRecord.Kind>
            {
                protected override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        // Extended properties come from the shared AbstractReferenceTable
                        // metadata; rows are specific to ReferenceShowRecord.
                        yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceShowRecord.RowsCollectionMetadata;
                    }
                }
            }
        }
    }
}
