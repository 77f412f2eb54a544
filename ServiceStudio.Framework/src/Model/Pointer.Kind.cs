/*
 * Reports the collections of the Pointer node kind: the links collection from AbstractNode, then
 * the metadata collection declared on AbstractPointer rather than on Pointer.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class ScriptNodes {

        public sealed partial class Pointer : ScriptNodes.AbstractPointer {

            #region Kind

            public sealed partial class Kind : ScriptNodes.AbstractPointerKind<Kind> {
                /// <summary>
                /// Deferred iterator: the two entries are produced anew on each enumeration, in
                /// this fixed order.
                /// </summary>
                internal override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
                    }
                }
            }

            #endregion
        }
    }
}
