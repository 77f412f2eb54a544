/*
 * Describes the persisted shape of a constant database input parameter to the model framework.
 * Kind lists the editable properties, each paired with its metadata, declares no runtime
 * properties and exposes a single child collection. The scope cache and scope entry classes add no
 * behaviour of their own: they pass construction through to their abstract bases and only add an
 * Owner accessor typed as ConstantDBInputParameter.
 */
using System.Collections.Generic;
using System.Linq;


using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.WeakReferences;

using BridaNia.Model.Concurrency;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {

        public sealed partial class ConstantDBInputParameter
        {
            public sealed partial class Kind : AbstractConstantDBInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// Built lazily by an iterator: each enumeration yields the same eleven descriptor
                /// and metadata pairs in this order, so consumers walking the sequence see Name
                /// first and LastMergedDate last.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Name is the one property here paired with its Default metadata variant
                        // instead of a same-named metadata field.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are declared, so callers get an empty sequence and never
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                // Metadata is the only child
                public override IEnumerable<CollectionMetadata> Children 
                { 
                    get 
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Scope cache for one parameter; it only ties the typed owner to the base cache's
            /// entry logic.
            /// </summary>
            private class ConstantDBInputParameterScopeCache : AbstractConstantDBInputParameterScopeCache
            {
                /// <summary>
                /// Hides the base Owner with a cast of the stored owner; the cast throws
                /// InvalidCastException if that owner is not a ConstantDBInputParameter.
                /// </summary>
                new private ConstantDBInputParameter Owner => (ConstantDBInputParameter)owner;

                public ConstantDBInputParameterScopeCache(ConstantDBInputParameter owner) : base(owner) { }

                protected override void AddEntries()
                {
                    // Nothing is added after the base call, so the cache holds exactly the entries
                    // the abstract base registers.
                    base.AddEntries();
                }
            }

            private class ConstantDBInputParameterScopeEntry : AbstractConstantDBInputParameterScopeEntry
            {
                /// <summary>
                /// Hides the base Owner with a cast of OwnerObject, giving callers the concrete
                /// parameter type.
                /// </summary>
                new private ConstantDBInputParameter Owner => (ConstantDBInputParameter)OwnerObject;

                public ConstantDBInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ConstantDBInputParameter owner) : base(parent, context, owner) { }
            }
        }
    }
}
