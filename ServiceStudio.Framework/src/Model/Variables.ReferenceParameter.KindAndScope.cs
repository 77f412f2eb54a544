/*
 * Defines the kind of a reference parameter on a web block, a conversion that maps this kind onto
 * the reference-to-reference parameter kind, and the matching scope cache and scope entry types.
 * The nested Kind gives fixed names, creates instances by key for loading and merging, accepts
 * only a web block kind as parent, and lists eight properties, including authorship and merge
 * tracking. It keeps the element out of automatic documentation and declares no runtime properties
 * or child collections. The conversion only names its source and target kinds and relies on its
 * generic base for the work. The scope types add nothing but a typed Owner accessor.
 */
#pragma warning disable 1591
namespace ServiceStudio.Model {
    using ServiceStudio.Properties;
    using BridaNia.Internal.Db;
    using System;
    using ServiceStudio.Model.Interfaces;
    using System.Collections.Generic;
    using ServiceStudio.Undo;
    using use = ServiceStudio.Properties.Resources;
    using ServiceStudio.Import;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Scope;
    using straight = BridaNia.Model.Implementation;
    using ObjectKeys = BridaNia.ObjectKeys;
    using RuntimeCommon = BridaNia.RuntimeCommon;
    using System.Collections.Concurrent;
    using System.Collections;
    using System.Linq.Expressions;
    using System.Linq;
    using GoldParser;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Serialization;
    using System.IO;
    using BridaNia.ObjectKeys;
    using Range = System.Range;
    using ServiceStudio.Properties;
    using Action = System.Action;
    using Timer = System.Timers.Timer;
    using Type = System.Type;

    public static partial class Variables {

        /// <summary>
        /// Reference Parameter
        /// </summary>
        public sealed partial class ReferenceParameter : AbstractReferenceParameter, IUserVisibleReferenceableElement, IObjectWithChangeTracking {
            
            #region Kind
            public sealed partial class Kind : AbstractReferenceParameterKind<Kind> {
                public override string TagName {
                    get {
                        // This fixed tag string identifies the kind and follows the
                        // Variables.ClassName pattern.
                        return "Variables.ReferenceParameter";
                    }
                }

                public override string DisplayName {
                    get {
                        // This is the name shown to users for the kind.
                        return "Reference Parameter";
                    }
                }

                public override bool ExcludeFromAutoDoc {
                    get {
                        // Elements of this kind are left out of automatically generated
                        // documentation.
                        return true;
                    }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    // Loading and merging both construct a plain ReferenceParameter from the key
                    // and set no further state here.
                    return new ReferenceParameter(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceParameter(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // BaseIsAllowedInKind must pass and the parent must be exactly the web block
                    // node kind singleton, reached through the interactive content node kind; a
                    // parent of any other node kind is rejected.
                    return
                        BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>.Instance;
                }

                public override bool CountReferers {
                    get {
                        // Referrers of reference parameters are counted.
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        // The element is classed as a presentation parameter software unit.
                        return BridaNia.Model.Implementation.SoftwareUnitClass.PresParam;
                    }
                }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Eight properties are listed in this order: name, description, type,
                        // created by, last modified by, last modified date, last merged by and
                        // last merged date, each paired with its metadata.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, ServiceStudio.Model.AbstractVariable.NamePropertyMetadataDefault);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractVariableWithoutStorage.DescriptionPropertyDescriptor, Variables.AbstractVariableWithoutStorage.DescriptionPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractReferenceParameter.TypePropertyDescriptor, Variables.AbstractReferenceParameter.TypePropertyMetadata);
                        // The four tracking properties from here on belong to ReferenceParameter
                        // itself; the first three come from base classes.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceParameter.CreatedByPropertyDescriptor, Variables.ReferenceParameter.CreatedByPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceParameter.LastModifiedByPropertyDescriptor, Variables.ReferenceParameter.LastModifiedByPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceParameter.LastModifiedDatePropertyDescriptor, Variables.ReferenceParameter.LastModifiedDatePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceParameter.LastMergedByPropertyDescriptor, Variables.ReferenceParameter.LastMergedByPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceParameter.LastMergedDatePropertyDescriptor, Variables.ReferenceParameter.LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // No runtime properties are declared for this kind.
                        return Enumerable.Empty<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // The kind has no child collections, so nothing is nested under a
                        // reference parameter in the model tree.
                        return Enumerable.Empty<CollectionMetadata>();
                    }
                }
            }
            #endregion

            #region FromReferenceParameterToReferenceReferenceParameterConversion
            /// <summary>
            /// Conversion Tool between Reference Parameter and Reference Reference Parameter kinds
            /// </summary>
            public sealed class FromReferenceParameterToReferenceReferenceParameterConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromReferenceParameterToReferenceReferenceParameterConversion> {
                /// <summary>
                /// The conversion starts from the ReferenceParameter kind singleton.
                /// </summary>
                public override AbstractObjectKind SourceKind {
                    get {
                        return Variables.AbstractReferenceParameterKind<Variables.ReferenceParameter.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        // The target is the ReferenceReferenceParameter kind, so this maps a
                        // referenceable parameter onto its reference counterpart; the conversion
                        // steps themselves come from the generic base.
                        return Variables.AbstractReferenceParameterKind<Variables.ReferenceReferenceParameter.Kind>.Instance;
                    }
                }


            }
            #endregion

            #region ReferenceParameterScopeCache
            /// <summary>
            /// Scope cache for one reference parameter; all of its entries come from the base.
            /// </summary>
            private class ReferenceParameterScopeCache : AbstractReferenceParameterScopeCache {
                private Variables.ReferenceParameter Owner {
                    get {
                        // The owner is cast to AbstractObject before the concrete type, and it can
                        // only be a ReferenceParameter because the constructor accepts nothing
                        // else.
                        return (Variables.ReferenceParameter)(AbstractObject)this.owner;
                    }
                }

                /// <summary>
                /// The owner is passed straight to the base cache, which keeps it in the owner
                /// field read above.
                /// </summary>
                public ReferenceParameterScopeCache(Variables.ReferenceParameter owner) : base(owner) {
                }

                protected override void AddEntries() {
                    // No entries are added beyond those of the base cache.
                    base.AddEntries();
                }
            }
            #endregion

            #region ReferenceParameterScopeEntry
            /// <summary>
            /// Scope entry for a reference parameter within a parent entry and a context object.
            /// </summary>
            private class ReferenceParameterScopeEntry : AbstractReferenceParameterScopeEntry {
                private Variables.ReferenceParameter Owner {
                    get {
                        // OwnerObject is cast to this type, which the constructor's owner argument
                        // guarantees.
                        return (Variables.ReferenceParameter)this.OwnerObject;
                    }
                }

                /// <summary>
                /// The parent entry, the context and the owner are passed unchanged to the base
                /// entry.
                /// </summary>
                public ReferenceParameterScopeEntry(
                    ScopeEntry parent, AbstractObject context, Variables.ReferenceParameter owner) : base(parent, context, owner) {
                }
            }
            #endregion

        }

    }
}
#pragma warning restore 1591
