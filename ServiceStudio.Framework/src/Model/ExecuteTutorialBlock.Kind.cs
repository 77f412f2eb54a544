/*
 * Reports the collections of the ExecuteTutorialBlock node kind: the links collection shared by
 * AbstractNode, then the block's own metadata collection.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {

    public static partial class ScriptNodes {

        public sealed partial class ExecuteTutorialBlock : AbstractNode, ITaskNode {

            #region Kind

            public sealed partial class Kind : AbstractNodeKind<Kind> {
                /// <summary>
                /// Deferred iterator: both static metadata fields are read each time a caller
                /// enumerates, always in this order.
                /// </summary>
                internal override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ExecuteTutorialBlock.MetadataCollectionMetadata;
                    }
                }
            }

            #endregion
        }
    }
}
