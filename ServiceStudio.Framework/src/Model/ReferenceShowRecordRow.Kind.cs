/*
 * Lists the collection metadata for the row kind of the show-record widget, the middle level
 * between the table kind, whose Collections yields rows, and the cell kind.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordRow
        {
            public sealed partial class Kind : AbstractReferenceSingleRecordRowKind<WebWidgets.ReferenceShowRecordRow.Kind>
            {
                /// <summary>
                /// Extended properties come from AbstractReferenceRow, and the cells collection
                /// comes from ReferenceShowRecordRow itself.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections
                {
                    // As an iterator getter it builds the sequence lazily, again on each
                    // enumeration, and always in this order.
                    get
                    {
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        // Cells come second, matching the table kind, which also yields extended
                        // properties before its own child collection.
                        yield return WebWidgets.ReferenceShowRecordRow.CellsCollectionMetadata;
                    }
                }
            }
        }
    }
}
