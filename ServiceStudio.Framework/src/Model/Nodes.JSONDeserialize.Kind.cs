/*
 * Declares the kind classes nested in four node types of the Nodes partial class. Three of these
 * Kind classes have no members here. Only the JSONDeserialize kind adds behaviour: it overrides a
 * property to report two additional collection metadata entries.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
public static partial class Nodes
{
    public sealed partial class ForEach : AbstractNode, BridaNia.Model.Logic.Nodes.IForEachNode
    {
        public sealed partial class Kind : AbstractNodeKind<ForEach.Kind>
        {
        }
    }

    public sealed partial class GoToWebDestination : AbstractGoToDestinationNode, BridaNia.Model.UI.Web.IGoToDestination
    {
        public sealed partial class Kind : AbstractGoToDestinationNodeKind<GoToWebDestination.Kind>
        {
        }
    }

    public sealed partial class If : AbstractNode, BridaNia.Model.Logic.Nodes.IIfNode
    {
        public sealed partial class Kind : AbstractNodeKind<If.Kind>
        {
        }
    }

    public sealed partial class JSONDeserialize : AbstractNode, BridaNia.Model.Logic.Nodes.IJSONDeserializeNode
    {
        public sealed partial class Kind : AbstractNodeKind<JSONDeserialize.Kind>
        {
            /// <summary>
            /// This is an iterator, so the sequence is produced lazily and rebuilt on every
            /// enumeration rather than stored.
            /// </summary>
            public override IEnumerable<CollectionMetadata> AdditionalCollectionMetadata
            {
                get
                {
                    // Yields the links collection first and then the node's own metadata
                    // collection, so there are exactly two entries in that order.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return
                        Nodes.JSONDeserialize.MetadataCollectionMetadata;
                }
            }
        }
    }
}
}
