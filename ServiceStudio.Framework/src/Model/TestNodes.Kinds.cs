/*
 * Static metadata tables for three test-flow node kinds, each written as a lazy iterator that
 * yields shared descriptor and metadata fields, so the same objects come back on every
 * enumeration. For ExecuteQuery the kind lists three collection metadatas, and the node has a
 * private iterator over its single query descriptor. Assert and DataAssert each pair property
 * descriptors with their metadata. Their lists start with the entries inherited from AbstractNode
 * and AbstractAssert, then add their own.
 */
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;

using PropertyDescriptors = ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using ServiceStudio.Model;
using System.Collections;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Internal.Db;
using System.Text.Json;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class TestNodes
    {

        public sealed partial class ExecuteQuery : AbstractNode, IReferedInScope, IReferedByName
        {

            public sealed partial class Kind : AbstractNodeKind<ExecuteQuery.Kind>
            {
                /// <summary>
                /// Nothing is built or cached here: each read of this property starts a new
                /// enumeration over the same three static fields.
                /// </summary>
                public static IEnumerable<CollectionMetadata> MetadataCollections
                {
                    get
                    {
                        // The links collection from AbstractNode comes first, as in both assert
                        // kinds below, followed by the node's own collections.
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ExecuteQuery.ArgumentsCollectionMetadata;
                        yield return ExecuteQuery.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// This iterator is private and yields one item: the query property descriptor.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> GetQueryPropertyDescriptors()
            {
                yield return ExecuteQuery.QueryPropertyDescriptor;
            }
        }
        public sealed partial class Assert : TestNodes.AbstractAssert
        {
            public sealed partial class Kind : TestNodes.AbstractAssertKind<TestNodes.Assert.Kind>
            {
                /// <summary>
                /// Five pairs in total: three node-level ones (X, Y, IsDisabled), the Label
                /// inherited from AbstractAssert, and Condition, which belongs only to Assert.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyMetadatas
                {
                    get
                    {
                        // The cast sets the first type argument of Pair.Create to the base
                        // PropertyDescriptor type, so the pair matches the element type declared
                        // by the property; all five yields use this pattern.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.AbstractAssert.LabelPropertyDescriptor, TestNodes.AbstractAssert.LabelPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.Assert.ConditionPropertyDescriptor, TestNodes.Assert.ConditionPropertyMetadata);
                    }
                }
                /// <summary>
                /// Assert adds no collection of its own; it exposes only the links collection and
                /// the metadata collection from AbstractAssert.
                /// </summary>
                public static IEnumerable<CollectionMetadata> MetadataCollections
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return TestNodes.AbstractAssert.MetadataCollectionMetadata;
                    }
                }
            }
        }
        public sealed partial class DataAssert : TestNodes.AbstractAssert, IReferer, global::ServiceStudio.Model.Interfaces.IObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, BridaNia.Model.IObjectSignature
        {
            public sealed partial class Kind : TestNodes.AbstractAssertKind<TestNodes.DataAssert.Kind>
            {
                /// <summary>
                /// The first four pairs are the same as in Assert.Kind; the last three (Obtained,
                /// RecordDefinition, IgnoreExtraRecords) are DataAssert's own, for seven pairs in
                /// total.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyMetadatas
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.AbstractAssert.LabelPropertyDescriptor, TestNodes.AbstractAssert.LabelPropertyMetadata);
                        // From this line on, descriptors come from DataAssert itself rather than
                        // from a base class.
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.DataAssert.ObtainedPropertyDescriptor, TestNodes.DataAssert.ObtainedPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.DataAssert.RecordDefinitionPropertyDescriptor, TestNodes.DataAssert.RecordDefinitionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)TestNodes.DataAssert.IgnoreExtraRecordsPropertyDescriptor, TestNodes.DataAssert.IgnoreExtraRecordsPropertyMetadata);
                    }
                }
                /// <summary>
                /// This is Assert's two-item collection list plus one more entry for DataAssert.
                /// </summary>
                public static IEnumerable<CollectionMetadata> MetadataCollections
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return TestNodes.AbstractAssert.MetadataCollectionMetadata;
                        // ExpectedRecords is the only collection that DataAssert adds beyond the
                        // ones it shares with Assert.
                        yield return TestNodes.DataAssert.ExpectedRecordsCollectionMetadata;
                    }
                }
            }
        }
    }
}
