/*
 * Describes the BinaryMetadata element type to the model framework. It gives the tag and display
 * names used for the type and marks it as a software unit of class Other that is left out of
 * generated documentation. It creates BinaryMetadata instances from an object key during loading
 * and merging. It lists the properties the type carries and declares no runtime properties and no
 * child collections.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class BinaryMetadata
    {
        public sealed class Kind : AbstractMetadataKind<Kind>
        {
            #region Metadata Kind Interface

            public override string TagName { get { return "BinaryMetadata"; } }
            public override string DisplayName { get { return "BinaryMetadata"; } }
            public override bool ExcludeFromAutoDoc => true;
            /// <summary>
            /// Both factories only build an instance from its key, with no parent; the parent is
            /// attached later by whoever calls the factory.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new BinaryMetadata(key); }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new BinaryMetadata(key); }

            public override bool IsSoftwareUnit {
                get { return true; }
            }

            public override string DocName {
                get { return "Metadata"; }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.Other; }
            }

            /// <summary>
            /// Each pair links a property descriptor to its property metadata. The order is the six
            /// properties shared from AbstractMetadata, then the binary value last. Code that walks
            /// this list positionally depends on that order.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MetadataNamePropertyDescriptor, AbstractMetadata.MetadataNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.HiddenPropertyDescriptor, AbstractMetadata.HiddenPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.MandatoryPropertyDescriptor, AbstractMetadata.MandatoryPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ManagedByPropertyDescriptor, AbstractMetadata.ManagedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.CategoryPropertyDescriptor, AbstractMetadata.CategoryPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractMetadata.ReadOnlyPropertyDescriptor, AbstractMetadata.ReadOnlyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(BinaryMetadata.MetadataValuePropertyDescriptor, BinaryMetadata.MetadataValuePropertyMetadata);
                }
            }
            /// <summary>
            /// A yield break with no yield return gives an empty sequence, not null, so callers can
            /// enumerate it directly.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get {
                    yield break;
                }
            }

            /// <summary>
            /// The type declares no child collections, so callers that walk children find nothing
            /// beneath a BinaryMetadata.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield break;
                }
            }
            #endregion
        }
    }
}
