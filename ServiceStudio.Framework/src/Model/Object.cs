/*
 * Defines the Object system type, which, unlike the numeric basic types, derives from AbstractType
 * and keeps its own metadata collection. It creates no scope entries itself and throws on parent
 * dependent actions, but it dispatches visitors and reports metadata as its only child collection.
 * The _metadata field starts as an empty sequence. During load, InitializeCollectionDuringLoad
 * swaps it for a sized collection, and AddChild swaps it through Collections.Initialize before
 * adding. Each add, remove and child update raises collection-update notifications, with add and
 * remove wrapped in the module's scope-cache change block. During merges, MergeSequencesOrder
 * aligns the metadata order with the matched foreign Object.
 */
#pragma warning disable 108 // Escondendo ReferenceEquals, IsInsideScope, etc...  Obviamente, queremos esconder esses métodos.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Communication;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Types;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {

        /// <summary>
        /// Type Object. Name in Code: Object
        /// </summary>
        public sealed partial class Object : AbstractType, BridaNia.Model.Types.IType
        {
            /// <summary>
            /// Starts as an empty sequence rather than a live collection; AddChild and
            /// InitializeCollectionDuringLoad replace it when children arrive.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            #region Merge

            internal override void MergeSequencesOrder()
            {
                // The base sequences are ordered first; then the metadata order is aligned with
                // the foreign object's.
                base.MergeSequencesOrder();

                // The cast assumes the match pairs this type with another Object; a different type
                // would throw InvalidCastException here.
                Object foreignObject = (Object)this.Match.ForeignObject;
                // Skipped when the match says to skip the Metadata property or when the collection
                // is null. ChildMoved is raised only if MergeOrderWith returns true.
                if (!this.Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(foreignObject.Metadata))
                {
                    this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #endregion

            #region Overrides

            /// <summary>
            /// The name of the Type. Do not use this name for logic.
            /// </summary>
            public sealed override String Name { get { return "Object"; } }

            #endregion

            #region Implementation of ISSSerializable

            #region Overrides

            /// <summary>
            /// Uses AbstractTypeKind, not AbstractConstantDBTypeKind, because this class derives
            /// from AbstractType; the static Instance for Kind is shared by every Object.
            /// </summary>
            public sealed override AbstractTypeKind AbstractTypeKind { get { return AbstractTypeKind<Kind>.Instance; } }

            #endregion

            #endregion

            #region Implementation of ITypeSignature

            #region Properties

            #region Properties of IType

            #region Properties of IObject

            #region Properties of IObjectSignature

            #region Properties of ITypeSignature


            /// <summary>
            /// TypeKind.Object for every instance.
            /// </summary>
            public override TypeKind UnderlyingType { get { return TypeKind.Object; } }

            #endregion

            #endregion

            #endregion

            #endregion

            /// <summary>
            /// The module that owns this type. Never is <c>null</c>.
            /// </summary>
            public ESpace Parent { get { return (ESpace)GetParent(); } }
            #endregion

            #endregion

            #region Execution of commands

            /// <summary>
            /// Execs a Parent dependent action.
            /// </summary>
            /// <param name="action">A parent dependent deferred action (see <see cref="ParentDependentAction"/>).</param>
            /// <exception cref="System.InvalidOperationException">Always, since system objects do not support parent dependent actions.</exception>
            public sealed override void Execute (ParentDependentAction action)
            {
                throw new System.InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            #endregion

            #region Implementation of IVisitable

            /// <summary>
            /// Accepts a visitor (used in the Visitor Pattern, see Wikipedia)
            /// </summary>
            /// <param name="visitor"></param>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Implementation of IParent

            /// <summary>
            /// Returns the collections for the specified type
            /// </summary>
            /// <typeparam name="Type"></typeparam>
            /// <returns></returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Returns the collections for the specified type
            /// </summary>
            /// <typeparam name="Type"></typeparam>
            /// <returns></returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #region Implementation of IParent<Metadata>

            /// <summary>
            /// The Metadata collection
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return this._metadata; }
                private set
                {
                    // Assigning the same reference does nothing and records no change operation.
                    if (!ReferenceEquals(this._metadata, value))
                    {
                        // Called before the assignment, while the getter still returns the old
                        // sequence, so the change operation can see the value being replaced.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        this._metadata = value;
                    }
                }
            }


            #endregion

            /// <summary>
            /// All (or none) partial child collections that belong to the current ModelObject
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>\
            /// Returns whether this type only accepts a child of a given kind on a collection.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // For the metadata index, a kind is accepted only if it is a metadata kind and
                // also reports itself allowed in this object; every other index goes to the base.
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    return ((childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this));
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the child collection with the given index.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the field directly, even while it is still the empty sequence;
                // skipUnloadedObjects is not used for this index.
                if (collectionIndex == CollectionIndex.Metadata)
                    return this._metadata;

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares the collection for fast insertion during load. DANGEROUS! Misuse will damage objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // All collections should be read-only
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // With the feature flag off, the collection must still be read-only at
                        // this point; with it on, the check also passes when the index may contain
                        // system objects.
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        // We can still get read-only collections for some cases where we already have objects.
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // Replacing if there is no object there.  Otherwise, we need to alter this object.
                    if (Collections.IsEmpty(this._metadata))
                    {
                        // An empty collection is simply replaced by a new sequence sized to the
                        // requested capacity.
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing items must all come from the system structure. The new sequence
                        // gets room for both sets: for example, a capacity of 5 with 2 existing
                        // items gives 7, and those 2 items are copied in first.
                        DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));
                        var oldCollection = this._metadata;

                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        this._metadata.AddAll(oldCollection);
                    }

                }
                else
                {
                    // Every other collection index is handled by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>
            /// Returns true if the collection is empty.
            /// Fast way to check and doesn't initialize anything
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // Checks through the Metadata property, which on its own never creates a
                    // collection.
                    return Collections.IsEmpty(this.Metadata);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Both the possible replacement of the empty sequence and the Add happen inside
                // the module's scope-cache change block. AndCheckResult verifies the result of
                // Add.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
               {
                   Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                   DebugExtensions.AndCheckResult(Metadata.Add(child));
               });
                // Notifications are raised after the change block finishes: the child-added hook
                // first, then the collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because OnAfterChildRemoved receives it after
                // the child is gone. AndCheckResult checks the result of IndexOf.
                var indexInParent = DebugExtensions.AndCheckResult(this.Metadata.IndexOf(child));
                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // its flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { Metadata.RemoveAt(indexInParent); });
                // Here the collection update comes before the after-removed hook, the reverse of
                // the order in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Passes the original change metadata, its owner and ignoreChangeTracking on to
                // the collection update before calling the child-updated hook.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Any metadata child belongs to the single metadata collection, so the child
                // argument is not examined.
                return MetadataCollectionMetadata;
            }

            #endregion

            #region Implementation of ITypeSignature

            #region Properties

            #region Properties of IType

            #region Properties of IObject

            #region Properties of IObjectSignature

            #region Properties of ITypeSignature
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                // A new wrapper is made on each get. The lambda leaves the reading of
                // this.Metadata to the wrapper, so the wrapper reaches whichever collection the
                // field holds at that point, including one swapped in by AddChild or during load.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }


            /// <summary>
            /// see ITypeSignature.CreateMetadata
            /// Not available in API
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                // Passes this, null, name and managedBy to ModelFactory.Create, and is reachable
                // only through the IType interface.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            #endregion

            #endregion

            #endregion

            #endregion

            #endregion
        }
    }
}
