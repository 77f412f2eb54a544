/*
 * Gives the cell kind of the show-record widget its collection metadata by overriding Collections,
 * which puts the cell at the bottom of the table, row and cell kinds in this document.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordCell
        {
            public sealed partial class Kind : AbstractReferenceSingleRecordCellKind<WebWidgets.ReferenceShowRecordCell.Kind>
            {
                /// <summary>
                /// A cell exposes two collections: its child widgets and its extended properties,
                /// both declared on AbstractReferenceCell.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        // Child widgets come first here, whereas the table and row kinds yield
                        // extended properties first.
                        yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
