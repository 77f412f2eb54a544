/*
 * Defines the element kinds for four variable types nested in Variables: a query parameter of a
 * simple query, a valid runtime property of a web block, and the reference counterparts of a
 * runtime property and a parameter on a reference web block. Each Kind supplies a tag and display
 * name, builds a fresh instance from an ObjectKey on both load and merge, limits the parent kind
 * to one exact kind instance, and lists the editable properties in a fixed order. All four kinds
 * report no runtime properties, are excluded from auto documentation and count referers. The
 * nested scope entry and scope cache classes only retype Owner to the concrete class and otherwise
 * defer to their abstract bases.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using SSCommon = ServiceStudio.Common;

namespace ServiceStudio.Model {
    public static partial class Variables {

        public sealed partial class SimpleQueryParameter : AbstractQueryParameter {

            public sealed new partial class Kind : AbstractQueryParameterKind<Kind> {

                /// <summary>
                /// The tag follows the same pattern as every kind in this file: the enclosing
                /// static class name, a dot, then the element class name.
                /// </summary>
                public override string TagName {
                    get {
                        return "Variables.SimpleQueryParameter";
                    }
                }

                /// <summary>
                /// Unlike the tag, this is a user-facing label with a space, so it does not match
                /// the class name.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "Query Parameter";
                    }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loading and merging build the same object from the key alone; the properties and
                /// children are not set here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new SimpleQueryParameter(key);
                }

                /// <summary>
                /// Identical to the loader path, so a merged parameter starts in the same state as
                /// a loaded one.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new SimpleQueryParameter(key);
                }

                /// <summary>
                /// Both tests must pass: the base rule and an exact match against the SimpleQuery
                /// kind singleton. Under a SimpleQuery the result is true only if the base also
                /// agrees; under any other parent kind it is false even when the base allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.SimpleQuery.Kind.Instance;
                }

                /// <summary>
                /// Reports the generic input-parameter unit class instead of a class specific to
                /// query parameters.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.InputParameter; }
                }

                /// <summary>
                /// Of the four kinds here, only this one gives a help id and a documentation name.
                /// </summary>
                public override int HelpId => 9006;

                public override string DocName => "InputParameter";

                public override bool CountReferers => true;

                /// <summary>
                /// Yields ten descriptor and metadata pairs, lazily and in this order on each
                /// enumeration. The name uses AbstractVariable's default metadata, while the other
                /// nine use this type's own metadata. Beyond name, description and type, the list
                /// adds the test value, the created, modified and merged audit fields, and the
                /// search-parameter flag.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TestValuePropertyDescriptor, TestValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsSearchParamPropertyDescriptor, IsSearchParamPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// The query parameter exposes no runtime properties, so callers get an empty
                /// sequence, never null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string,bool,string>>();
                    }
                }

                /// <summary>
                /// Only the metadata collection is declared as a child, whereas the two reference
                /// kinds below declare none.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            
            /// <summary>
            /// Scope entry visible to the owner's children
            /// </summary>
            class SimpleQueryParameterScopeEntry : AbstractQueryParameterScopeEntry {
                /// <summary>
                /// Hides the base Owner so members see the concrete type. The cast throws
                /// InvalidCastException if OwnerObject is some other type; the constructor only
                /// accepts a SimpleQueryParameter.
                /// </summary>
                protected new SimpleQueryParameter Owner { get { return (SimpleQueryParameter)OwnerObject; } }

                /// <summary>
                /// All arguments pass straight to the base entry; this class adds no state of its
                /// own.
                /// </summary>
                public SimpleQueryParameterScopeEntry(ScopeEntry parent, AbstractObject context, SimpleQueryParameter owner)
                    : base(parent, context, owner) {
                }
            }


            /// <summary>
            /// Per-owner scope cache whose entries come entirely from the abstract query-parameter
            /// cache.
            /// </summary>
            class SimpleQueryParameterScopeCache : AbstractQueryParameterScopeCache {

                /// <summary>
                /// Reads the base field owner rather than a property, casting it to the concrete
                /// type given to the constructor.
                /// </summary>
                protected new SimpleQueryParameter Owner {
                    get {
                        return (SimpleQueryParameter)owner;
                    }
                }

                public SimpleQueryParameterScopeCache(SimpleQueryParameter owner) : base(owner) {
                }

                /// <summary>
                /// Adds no entries beyond what the base collects; overriding only to call base
                /// leaves behaviour unchanged.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }

            }

        }

        public sealed partial class ValidRuntimeProperty : AbstractValidRuntimeProperty, IReferenceableElement {
                                                          
            public new sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind> {

                /// <summary>
                /// Same naming pattern as the other tags in this file.
                /// </summary>
                public override string TagName {
                    get {
                        return "Variables.ValidRuntimeProperty";
                    }
                }

                /// <summary>
                /// The display name here is the bare class name, with no spacing, unlike the
                /// parameter kinds.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "ValidRuntimeProperty";
                    }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// As with the other kinds, load and merge both create a bare instance from the
                /// key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ValidRuntimeProperty(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ValidRuntimeProperty(key);
                }

                /// <summary>
                /// The parent must be the instance exposed by the generic web interactive content
                /// node kind closed over WebBlock.Kind, compared with ==, in addition to the base
                /// rule.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.Nodes.WebBlock.Kind>.Instance;
                }

                /// <summary>
                /// Uses a unit class of its own, distinct from the reference variant below.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.ValidRuntimeProperty; }
                }

                public override bool CountReferers => true;

                /// <summary>
                /// Only three pairs: name with the shared default metadata, then description and
                /// type. There are no audit or test-value fields.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    }
                }

                /// <summary>
                /// Empty like the other kinds, so this kind contributes no runtime property
                /// triplets.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
            }

        }

        public sealed partial class ReferenceValidRuntimeProperty : AbstractValidRuntimeProperty, IReferenceElement  {
                                                          
            public new sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind> {

                /// <summary>
                /// The tag differs from the non-reference kind by its "Reference" prefix only.
                /// </summary>
                public override string TagName {
                    get {
                        return "Variables.ReferenceValidRuntimeProperty";
                    }
                }

                public override string DisplayName {
                    get {
                        return "ReferenceValidRuntimeProperty";
                    }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Creates the reference variant from the key for both load and merge.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceValidRuntimeProperty(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceValidRuntimeProperty(key);
                }

                /// <summary>
                /// Accepted only under the generic reference web block kind instance closed over
                /// ReferenceWebBlock.Kind, so it cannot sit under a plain web block, and the
                /// non-reference property cannot sit under a reference block.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance;
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceValidRuntimeProperty; }
                }

                /// <summary>
                /// Referers are counted for the reference variant too.
                /// </summary>
                public override bool CountReferers => true;

                /// <summary>
                /// The same three properties as ValidRuntimeProperty, in the same order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Overrides Children to return an empty sequence, so this kind declares no child
                /// collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        return System.Linq.Enumerable.Empty<CollectionMetadata>();
                    }
                }
            }

            /// <summary>
            /// Scope cache for the reference property; it keeps the base entry set as is.
            /// </summary>
            class ReferenceValidRuntimePropertyScopeCache : AbstractValidRuntimePropertyScopeCache {

                /// <summary>
                /// Casts the base owner field; a cache built through the constructor below always
                /// holds a ReferenceValidRuntimeProperty, so the cast holds.
                /// </summary>
                protected new ReferenceValidRuntimeProperty Owner {
                    get {
                        return (ReferenceValidRuntimeProperty)owner;
                    }
                }

                public ReferenceValidRuntimePropertyScopeCache(ReferenceValidRuntimeProperty owner) : base(owner) {
                }

                /// <summary>
                /// Only delegates, so the cache holds exactly the base entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }

            }

            /// <summary>
            /// Scope entry visible to the owner's children
            /// </summary>
            class ReferenceValidRuntimePropertyScopeEntry : AbstractValidRuntimePropertyScopeEntry {
                /// <summary>
                /// Retyped owner via a cast of OwnerObject, matching the other scope entries here.
                /// </summary>
                protected new ReferenceValidRuntimeProperty Owner { get { return (ReferenceValidRuntimeProperty)OwnerObject; } }

                public ReferenceValidRuntimePropertyScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceValidRuntimeProperty owner)
                    : base(parent, context, owner) {
                }
            }

        }

        public sealed partial class ReferenceReferenceParameter : AbstractReferenceParameter, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement {

            public sealed new partial class Kind : AbstractReferenceParameterKind<Kind> {

                /// <summary>
                /// Tag for the reference form of a parameter, following the same pattern.
                /// </summary>
                public override string TagName {
                    get {
                        return "Variables.ReferenceReferenceParameter";
                    }
                }

                /// <summary>
                /// Display label shown to users; it matches neither the tag nor the class name.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "Reference Parameter";
                    }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Load and merge both yield a new instance keyed by the given key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceReferenceParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceReferenceParameter(key);
                }

                /// <summary>
                /// Like the reference runtime property, the parent must be exactly the reference
                /// web block kind instance.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance;
                }

                /// <summary>
                /// This kind reports that it stores no text resources; the other kinds here keep
                /// the base setting.
                /// </summary>
                public override bool StoresTextResources => false;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceReferenceParameter; }
                }

                public override bool CountReferers => true;

                /// <summary>
                /// Four pairs: name, description and type as in the other reference kind, plus the
                /// original key.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// No runtime properties, returned as an empty sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<Triplet<string,bool,string>>();
                    }
                }

                /// <summary>
                /// No child collections are declared for the reference parameter.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        return System.Linq.Enumerable.Empty<CollectionMetadata>();
                    }
                }

            }
            
            /// <summary>
            /// Scope entry visible to the owner's children
            /// </summary>
            class ReferenceReferenceParameterScopeEntry : AbstractReferenceParameterScopeEntry {
                /// <summary>
                /// Narrows Owner by casting OwnerObject; construction only accepts a
                /// ReferenceReferenceParameter.
                /// </summary>
                protected new ReferenceReferenceParameter Owner { get { return (ReferenceReferenceParameter)OwnerObject; } }

                public ReferenceReferenceParameterScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceReferenceParameter owner)
                    : base(parent, context, owner) {
                }
            }


            /// <summary>
            /// Scope cache that adds nothing to the abstract reference-parameter cache.
            /// </summary>
            class ReferenceReferenceParameterScopeCache : AbstractReferenceParameterScopeCache {

                protected new ReferenceReferenceParameter Owner {
                    get {
                        return (ReferenceReferenceParameter)owner;
                    }
                }

                public ReferenceReferenceParameterScopeCache(ReferenceReferenceParameter owner) : base(owner) {
                }

                /// <summary>
                /// Calling only the base keeps the entries identical to
                /// AbstractReferenceParameterScopeCache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }

            }

        }

    }

}
