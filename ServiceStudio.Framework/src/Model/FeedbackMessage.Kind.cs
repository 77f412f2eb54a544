/*
 * Supplies the feedback message node kind with its two child collections and six default
 * property-metadata pairs, exposed as static iterators that hide the same-named members on the
 * base node kind. Position and disabled-flag metadata come from AbstractNode, while label, message
 * and type metadata come from FeedbackMessage.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using Nodes = ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {

        public sealed partial class FeedbackMessage : AbstractNode, BridaNia.Model.Logic.Nodes.IMessageNode, ServiceStudio.Model.Interfaces.IBreakpointable
        {

            public sealed new partial class Kind : AbstractNodeKind<NRNodes.FeedbackMessage.Kind>
            {

                new public static IEnumerable<CollectionMetadata> MetadataCollectionMetadata
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        // Refers to the FeedbackMessage node's member, which is separate from this
                        // Kind's property of the same name, so enumeration does not recurse.
                        yield return NRNodes.FeedbackMessage.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Each enumeration runs this getter again, calling Pair.Create once for each of
                /// the six entries, in order.
                /// </summary>
                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> DefaultMetadata
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NRNodes.FeedbackMessage.LabelPropertyDescriptor, NRNodes.FeedbackMessage.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NRNodes.FeedbackMessage.MessagePropertyDescriptor, NRNodes.FeedbackMessage.MessagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NRNodes.FeedbackMessage.TypePropertyDescriptor, NRNodes.FeedbackMessage.TypePropertyMetadata);
                    }
                }
            }
        }
    }
}
