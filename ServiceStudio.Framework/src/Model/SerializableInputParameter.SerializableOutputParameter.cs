/*
 * Describes how two parameter model types plug into the model framework: which child collections
 * each carries, and, for the output parameter, the kind object that drives its creation, placement
 * and editable properties. Both classes expose a static CollectionMetadatas sequence that hides
 * the inherited one with the same three collections. The output parameter's Kind builds new
 * instances from an object key when loading or merging, or next to an existing element when
 * creating a sibling. The remaining nested classes supply a conversion to the reference kind and
 * scope cache and entry types whose Owner is cast to this type.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using C5;




namespace ServiceStudio.Model {
    public static partial class Variables {
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter {
            /// <summary>
            /// Uses new to hide the inherited static member, so only callers that name this class
            /// get this sequence. It yields three collections in a fixed order: text resources,
            /// metadata, then default value.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> CollectionMetadatas {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
        }
    }
}
namespace ServiceStudio.Model {
    public static partial class Variables {
        public sealed partial class SerializableOutputParameter : AbstractSerializableOutputParameter {
            /// <summary>
            /// Yields the same three collections in the same order as the input parameter's
            /// sequence.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> CollectionMetadatas {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
            public sealed partial class Kind : AbstractSerializableOutputParameterKind<Kind>, IHasSiblingCreationCommandKind {
                public override string TagName {
                    get { return "Variables.SerializableOutputParameter"; }
                }

                public override string DisplayName {
                    get {
                        return "Output Parameter";
                    }
                }

                /// <summary>
                /// MustBe(this) checks that obj has this kind before anything is built. The sibling
                /// is created under obj's parent, which must implement IParent of this type or the
                /// cast throws InvalidCastException. The (string)null cast selects the constructor
                /// overload that takes a name, so the sibling starts with a null name.
                /// OnAfterCreateSibling runs on the new object before it is returned.
                /// </summary>
                public AbstractObject CreateSibling(AbstractObject obj) {
                    obj.AbstractObjectKind.MustBe(this);
                    Variables.SerializableOutputParameter sibling = new Variables.SerializableOutputParameter((IParent<Variables.SerializableOutputParameter>)obj.GetParent(), (string)null);
                    OnAfterCreateSibling(sibling);
                    return sibling;
                }

                /// <summary>
                /// Loading and merging build the instance the same way, from the supplied key
                /// alone, with no parent or name.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new Variables.SerializableOutputParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new Variables.SerializableOutputParameter(key);
                }

                /// <summary>
                /// Both conditions must hold: the base check, and a parent kind that is either the
                /// exact WebServiceMethod flow kind instance, compared by reference, or any
                /// AbstractServiceAPIMethodKind. For example, a different instance of the same flow
                /// kind type fails the reference test and is rejected unless it also is a service
                /// API method kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind)
                        && (object.ReferenceEquals(parentKind, Flows.AbstractStandaloneActionFlowKind<Flows.WebServiceMethod.Kind>.Instance)
                            || (parentKind is Flows.AbstractServiceAPIMethodKind) );
                }

                public override bool DocSummary { get { return true; } }

                public override bool HasSiblingCreationCommand {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebServiceMethodOutputParameter; }
                }

                /// <summary>
                /// Yields nine descriptor and metadata pairs in this order: name, default value,
                /// description, type, then the created, modified and merged audit fields. Name,
                /// default value, description and type reuse descriptors declared on base variable
                /// classes.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractSerializableOutputParameter.TypePropertyDescriptor, Variables.AbstractSerializableOutputParameter.TypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.SerializableOutputParameter.CreatedByPropertyDescriptor, Variables.SerializableOutputParameter.CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.SerializableOutputParameter.LastModifiedByPropertyDescriptor, Variables.SerializableOutputParameter.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.SerializableOutputParameter.LastModifiedDatePropertyDescriptor, Variables.SerializableOutputParameter.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.SerializableOutputParameter.LastMergedByPropertyDescriptor, Variables.SerializableOutputParameter.LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.SerializableOutputParameter.LastMergedDatePropertyDescriptor, Variables.SerializableOutputParameter.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// The empty sequence gives this kind no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lists only the metadata collection as a child, though CollectionMetadatas above
                /// yields three collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return Variables.SerializableOutputParameter.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Both kind properties return the singleton Instance of the generic kind type. The
            /// source is built over this Kind and the target over the reference parameter's Kind,
            /// which pairs each plain output parameter with its reference counterpart.
            /// </summary>
            public sealed class FromSerializableOutputParameterToReferenceSerializableOutputParameterConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromSerializableOutputParameterToReferenceSerializableOutputParameterConversion> {
                public override AbstractObjectKind SourceKind {
                    get { return AbstractSerializableOutputParameterKind<Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind {
                    get { return AbstractSerializableOutputParameterKind<ReferenceSerializableOutputParameter.Kind>.Instance; }
                }
            }

            private class SerializableOutputParameterScopeCache : AbstractSerializableOutputParameter.AbstractSerializableOutputParameterScopeCache {
                /// <summary>
                /// Narrows the inherited owner field to this type with a cast. The cast throws
                /// InvalidCastException if the cache was built for another type, which the
                /// constructor rules out by accepting only this type.
                /// </summary>
                private new Variables.SerializableOutputParameter Owner {
                    get { return (Variables.SerializableOutputParameter)base.owner; }
                }

                public SerializableOutputParameterScopeCache(Variables.SerializableOutputParameter owner)
                    : base(owner) {
                }

                /// <summary>
                /// Only calls the base method, so this cache holds the same entries as the base
                /// cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class SerializableOutputParameterScopeEntry : AbstractSerializableOutputParameter.AbstractSerializableOutputParameterScopeEntry {
                /// <summary>
                /// Casts the base OwnerObject to this type. The constructor only takes a
                /// SerializableOutputParameter, so the cast matches what was passed in.
                /// </summary>
                private new Variables.SerializableOutputParameter Owner {
                    get { return (Variables.SerializableOutputParameter)base.OwnerObject; }
                }

                public SerializableOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, Variables.SerializableOutputParameter owner)
                    : base(parent, context, owner) {
                }
            }
        }
    }
}
