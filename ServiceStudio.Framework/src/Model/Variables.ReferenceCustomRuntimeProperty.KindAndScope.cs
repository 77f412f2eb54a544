/*
 * Describes the kind of a runtime property that is referenced through a web block, and adds the
 * scope cache and scope entry types for it. The nested Kind supplies the fixed names, creates
 * instances by key for both loading and merging, limits where the element may appear, and lists
 * its editable properties. It declares no runtime properties, no child collections and no text
 * resources, so the element is a leaf in the model. The scope cache and scope entry add nothing to
 * their bases except an Owner accessor typed to this class.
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
        /// Represents a Runtime Property referenced from usin WC
        /// </summary>
        public sealed partial class ReferenceCustomRuntimeProperty : ServiceStudio.Model.Variables.AbstractCustomRuntimeProperty, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement {
            
            #region Kind
            public sealed partial class Kind : AbstractCustomRuntimePropertyKind<Kind> {
                public override string TagName {
                    get {
                        // This fixed tag string identifies the kind; it is distinct from the
                        // DisplayName and DocName strings below.
                        return "Variables.ReferenceCustomRuntimeProperty";
                    }
                }

                public override string DisplayName {
                    get {
                        // This is the name shown to users, and it is the same as the non-reference
                        // runtime property's.
                        return "Runtime Property";
                    }
                }

                /// <summary>
                /// Loading and merging build the same object from the key, so a merged instance is
                /// indistinguishable from a loaded one until its properties are filled in.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceCustomRuntimeProperty(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceCustomRuntimeProperty(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both tests must pass, and the parent must be exactly the reference web block
                    // kind singleton; for any other parent kind, even one accepted by
                    // BaseIsAllowedInKind, the result is false.
                    return
                        BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance;
                }

                public override bool StoresTextResources {
                    get {
                        // Reference runtime properties store no text resources of their own.
                        return false;
                    }
                }

                public override string DocName {
                    get {
                        // This name is used for documentation and has no space, unlike
                        // DisplayName.
                        return "RuntimeProperty";
                    }
                }

                public override bool CountReferers {
                    get {
                        // Referrers of this element are counted.
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        // The element is classed as a runtime attribute software unit.
                        return BridaNia.Model.Implementation.SoftwareUnitClass.RuntimeAttr;
                    }
                }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Four properties are listed in this order: name, description, type and
                        // original key, and each descriptor is paired with its metadata. Name uses
                        // the default name metadata from AbstractVariable.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor, ServiceStudio.Model.AbstractVariable.NamePropertyMetadataDefault);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractVariableWithoutStorage.DescriptionPropertyDescriptor, Variables.AbstractVariableWithoutStorage.DescriptionPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor, Variables.AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata);
                        // OriginalKey is the only property declared on this class rather than
                        // inherited.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ReferenceCustomRuntimeProperty.OriginalKeyPropertyDescriptor, Variables.ReferenceCustomRuntimeProperty.OriginalKeyPropertyMetadata);
                    }
                }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // The reference declares no runtime properties of its own.
                        return Enumerable.Empty<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // There are no child collections, unlike CustomRuntimeProperty, whose
                        // LocalChildren reports three.
                        return Enumerable.Empty<CollectionMetadata>();
                    }
                }
            }
            #endregion

            #region ReferenceCustomRuntimePropertyScopeCache
            /// <summary>
            /// Scope cache for one reference runtime property; it relies on the base for all
            /// entries.
            /// </summary>
            private class ReferenceCustomRuntimePropertyScopeCache : AbstractCustomRuntimePropertyScopeCache {
                private Variables.ReferenceCustomRuntimeProperty Owner {
                    get {
                        // The base owner field is cast to this type, which holds because the only
                        // constructor accepts a ReferenceCustomRuntimeProperty.
                        return (Variables.ReferenceCustomRuntimeProperty)this.owner;
                    }
                }

                public ReferenceCustomRuntimePropertyScopeCache(Variables.ReferenceCustomRuntimeProperty owner) : base(owner) {
                }

                protected override void AddEntries() {
                    // No entries are added beyond those of the base cache.
                    base.AddEntries();
                }
            }
            #endregion

            #region ReferenceCustomRuntimePropertyScopeEntry
            /// <summary>
            /// Scope entry for a reference runtime property within a parent entry and a context
            /// object.
            /// </summary>
            private class ReferenceCustomRuntimePropertyScopeEntry : AbstractCustomRuntimePropertyScopeEntry {
                private Variables.ReferenceCustomRuntimeProperty Owner {
                    get {
                        // OwnerObject is cast to this type, which the constructor's owner argument
                        // guarantees.
                        return (Variables.ReferenceCustomRuntimeProperty)this.OwnerObject;
                    }
                }

                /// <summary>
                /// The parent entry, the context and the owner are passed unchanged to the base
                /// entry.
                /// </summary>
                public ReferenceCustomRuntimePropertyScopeEntry(
                    ScopeEntry parent, AbstractObject context, Variables.ReferenceCustomRuntimeProperty owner) : base(parent, context, owner) {
                }
            }
            #endregion
        }

    }
}
#pragma warning restore 1591
