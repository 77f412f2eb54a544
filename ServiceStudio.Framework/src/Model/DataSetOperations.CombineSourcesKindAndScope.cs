/*
 * Describes how a combine-sources table operation shows up in scope and in the model metadata. The
 * scope cache takes the base operation's entries and adds the operation's own data sources and
 * calculated attributes. It also brings in the top-level scope children of each anonymous source's
 * imported object. The nested Kind gives the fixed type identity, the two descriptor properties
 * and the six child collections that the model framework reads, and it builds bare instances from
 * an object key when loading or merging.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Concurrency;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Expressions;

    public static partial class DataSetOperations {

        public sealed partial class CombineSources : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation {
            private partial class CombineSourcesScopeCache : AbstractTableOperation.AbstractTableOperationScopeCache {
                /// <summary>
                /// Anonymous sources have no name of their own to refer to, so the entries their
                /// source operation's object exposes at top level are placed directly in this
                /// operation's scope.
                /// </summary>
                protected override void AddExtraEntries() {
                    foreach (DataSource source in Owner.Sources.Where(ds => ds.IsAnonymous && ds.SourceOperation != null)) {
                        // The cast throws InvalidCastException if a source operation does not
                        // implement IImportTarget. Null is passed for the extra arguments to both
                        // the cache lookup and GetChildren.
                        foreach (ScopeEntry subEntry in ((IImportTarget)source.SourceOperation).Object.GetTopLevelScopeEntriesCache(Owner, null).GetChildren(null, Owner, null)) {
                            // Each child entry contributes its owner object, not the entry itself,
                            // and that object must be IReferedInScope or the cast throws.
                            Add((Interfaces.IReferedInScope)subEntry.OwnerObject);
                        }
                    }
                }

                /// <summary>
                /// Narrows the base class's untyped owner field to this operation type.
                /// </summary>
                private CombineSources Owner {
                    get {
                        return (CombineSources)owner;
                    }
                }

                public CombineSourcesScopeCache(CombineSources owner) :
                    base(owner) {
                }

                /// <summary>
                /// This override adds only sources and calculated attributes. Joins, filters and
                /// sorts get no entries here beyond whatever the base call adds.
                /// </summary>
                protected override void AddEntries() {
                    // Base entries go in first, so the operation's own members are added after
                    // them.
                    base.AddEntries();
                    // AvoidEntry lets a caller drop a whole collection from scope by its metadata.
                    // It is checked separately for each of the two collections.
                    if (!AvoidEntry(SourcesCollectionMetadata))
                        Owner.Sources.Apply(delegate (DataSource obj) { Add(obj); });
                    if (!AvoidEntry(CalculatedAttributesCollectionMetadata))
                        Owner.CalculatedAttributes.Apply(delegate (CalculatedAttribute obj) { Add(obj); });
                }
            }

            #region Properties
            #region Name
            #endregion // Name
            #endregion // Properties

            #region LocalTypeResolutionValidationRule
            #endregion // LocalTypeResolutionValidationRule

            #region Kind
            public sealed partial class Kind : AbstractTableOperationKind<DataSetOperations.CombineSources.Kind> {
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.DataSetOperation;
                    }
                }

                    /// <summary>
                    /// Tag string that identifies this kind; renaming it changes the kind's
                    /// identity.
                    /// </summary>
                    public override string TagName {
                        get {
                            return "DataSetOperations.CombineSources";
                        }
                    }

                    public override string DisplayName {
                        get {
                            return "Combine Sources";
                        }
                    }

                    /// <summary>
                    /// Keeps this kind out of the generated documentation even though DocName is
                    /// set.
                    /// </summary>
                    public override bool ExcludeFromAutoDoc {
                        get {
                            return true;
                        }
                    }

                    /// <summary>
                    /// Loading and merging both create the same bare instance from the key. The
                    /// member values are filled in afterwards by the caller.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                        return new DataSetOperations.CombineSources(key);
                    }

                    protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                        return new DataSetOperations.CombineSources(key);
                    }

                    public override string DocName {
                        get {
                            return "CombineSources";
                        }
                    }

                    /// <summary>
                    /// Yields two descriptors in a fixed order: the inherited resulting-type
                    /// property first, then Name.
                    /// </summary>
                    public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                        get {
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTableOperation.ResultingTypePropertyDescriptor, AbstractTableOperation.ResultingTypePropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DataSetOperations.CombineSources.NamePropertyDescriptor, DataSetOperations.CombineSources.NamePropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// This kind exposes no runtime properties, so an empty sequence is returned
                    /// rather than null.
                    /// </summary>
                    public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                        get {
                            return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                        }
                    }

                    /// <summary>
                    /// Six child collections in a fixed order: metadata, sources, joins, calculated
                    /// attributes, filters and sorts. Code that lists children in order sees this
                    /// sequence.
                    /// </summary>
                    public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                        get {
                            yield return MetadataCollectionMetadata;
                            yield return SourcesCollectionMetadata;
                            yield return JoinsCollectionMetadata;
                            yield return CalculatedAttributesCollectionMetadata;
                            yield return FiltersCollectionMetadata;
                            yield return SortsCollectionMetadata;
                        }
                    }
                #endregion // Kind
            }

            /// <summary>
            /// Scope entry for this operation. It adds only a typed view of the owner object and
            /// passes its constructor arguments straight to the base entry.
            /// </summary>
            private class CombineSourcesScopeEntry : AbstractTableOperation.AbstractTableOperationScopeEntry {
                private CombineSources Owner {
                    get {
                        return (CombineSources)OwnerObject;
                    }
                }

                public CombineSourcesScopeEntry(ScopeEntry parent, AbstractObject context, CombineSources owner) :
                    base(parent, context, owner) {
                }
            }
        }
    }
}
