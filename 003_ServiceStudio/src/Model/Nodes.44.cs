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
        /// <summary>
        /// Describes the ForEach node kind through its property list alone; unlike the other kinds
        /// shown, it adds no entries to AdditionalCollectionMetadata here.
        /// </summary>
        public sealed partial class Kind : AbstractNodeKind<ForEach.Kind>
        {
            /// <summary>
            /// Yields seven pairs, three shared and then Label, RecordList, StartIndex and Maximum.
            /// The getter is an iterator, so it builds a fresh sequence on each enumeration and
            /// caches nothing.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AdditionalPropertyMetadata
            {
                get
                {
                    // X, Y and IsDisabled come first for every node kind here, ahead of the kind's
                    // own properties; keep that shared prefix when adding a kind so each kind
                    // lists them in the same order.
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Each pair takes its descriptor and metadata from the same owner and member
                    // name; mixing owners would attach metadata to the wrong property.
                    yield return Pair.Create((PropertyDescriptor)ForEach.LabelPropertyDescriptor, ForEach.LabelPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ForEach.RecordListPropertyDescriptor, ForEach.RecordListPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ForEach.StartIndexPropertyDescriptor, ForEach.StartIndexPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ForEach.MaximumPropertyDescriptor, ForEach.MaximumPropertyMetadata);
                }
            }
        }
    }

    public sealed partial class GoToWebDestination : AbstractGoToDestinationNode, BridaNia.Model.UI.Web.IGoToDestination
    {
        /// <summary>
        /// Inherits from the go-to-destination kind base, while the other kinds here derive
        /// directly from AbstractNodeKind.
        /// </summary>
        public sealed partial class Kind : AbstractGoToDestinationNodeKind<GoToWebDestination.Kind>
        {
            public override IEnumerable<CollectionMetadata> AdditionalCollectionMetadata
            {
                get
                {
                    // The links collection is yielded first in every kind that lists collections,
                    // with the node's own metadata collection second.
                    yield return AbstractNode.LinksCollectionMetadata;
                    // The metadata collection comes from AbstractGoToDestinationNode, not from
                    // GoToWebDestination, unlike If and JSONDeserialize, which use their own.
                    yield return
                        AbstractGoToDestinationNode.MetadataCollectionMetadata;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AdditionalPropertyMetadata
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Destination is the only property this kind adds beyond the shared three.
                    yield return Pair.Create((PropertyDescriptor)GoToWebDestination.DestinationPropertyDescriptor, GoToWebDestination.DestinationPropertyMetadata);
                }
            }
        }
    }

    public sealed partial class If : AbstractNode, BridaNia.Model.Logic.Nodes.IIfNode
    {
        /// <summary>
        /// Describes the If node kind: links and its own metadata collection, plus Label and
        /// Condition after the shared properties.
        /// </summary>
        public sealed partial class Kind : AbstractNodeKind<If.Kind>
        {
            public override IEnumerable<CollectionMetadata> AdditionalCollectionMetadata
            {
                get
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return
                        Nodes.If.MetadataCollectionMetadata;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AdditionalPropertyMetadata
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)If.LabelPropertyDescriptor, If.LabelPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)If.ConditionPropertyDescriptor, If.ConditionPropertyMetadata);
                }
            }
        }
    }

    public sealed partial class JSONDeserialize : AbstractNode, BridaNia.Model.Logic.Nodes.IJSONDeserializeNode
    {
        /// <summary>
        /// Describes the JSONDeserialize node kind, which adds the most properties of the kinds
        /// shown: Name, Description, JSON, Type and DateFormat.
        /// </summary>
        public sealed partial class Kind : AbstractNodeKind<JSONDeserialize.Kind>
        {
            public override IEnumerable<CollectionMetadata> AdditionalCollectionMetadata
            {
                get
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return
                        Nodes.JSONDeserialize.MetadataCollectionMetadata;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> AdditionalPropertyMetadata
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)JSONDeserialize.NamePropertyDescriptor, JSONDeserialize.NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)JSONDeserialize.DescriptionPropertyDescriptor, JSONDeserialize.DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)JSONDeserialize.JSONPropertyDescriptor, JSONDeserialize.JSONPropertyMetadata);
                    // Type and DateFormat follow JSON, so the source text is listed before the
                    // settings that shape its parsed result.
                    yield return Pair.Create((PropertyDescriptor)JSONDeserialize.TypePropertyDescriptor, JSONDeserialize.TypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)JSONDeserialize.DateFormatPropertyDescriptor, JSONDeserialize.DateFormatPropertyMetadata);
                }
            }
        }
    }
}
}
