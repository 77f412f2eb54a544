/*
 * Describes one kind of child collection in the model: its index, its display and tree flags, and
 * the type its element kinds must be instances of. Constructing an instance also records its
 * cacheability and compatibility-signature flag in ModelConstants under the same index, so those
 * tables are filled as metadata objects are created. The accessor methods resolve the collection
 * on a given parent through Index, and ElementKinds computes the matching object kinds once and
 * then reuses them.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public sealed class CollectionMetadata : Metadata
    {
        /// <summary>
        /// Key passed to each parent lookup below and to the ModelConstants tables; ToString, Name
        /// and the exception text in GetSequence all use its text.
        /// </summary>
        public readonly CollectionIndex Index;

        /// <summary>
        /// The same as Index, under the name most generated code reads it by.
        /// </summary>
        public CollectionIndex CollectionIndex => Index;

        /// <summary>
        /// The collection's name: the name of its index, as ToString gives it.
        /// </summary>
        public string Name => Index.ToString();
        public readonly bool IsCacheable;
        public readonly bool IsSequence;
        public readonly bool IsSingleton;
        public readonly bool IsShownInESpaceTree;
        public readonly bool MayContainObjectsShownInESpaceDiffTree;
        public readonly bool IsESpaceTreeGroupOwner;
        public readonly string ESpaceTreeFolder;
        public readonly string ESpaceTreeTab;
        public readonly bool HasCustomViewParent;
        public readonly Type ElementKindType;
        public readonly bool IsIncludedInParentScopeEntryChildren;

        /// <summary>
        /// Cache for ElementKinds; stays null until that property is first read.
        /// </summary>
        private AbstractObjectKind[] elementKinds;

        /// <summary>
        /// Parameters after elementKindType are optional and default to false. Because the
        /// ModelConstants entries are assigned by index, creating a second metadata for the same
        /// CollectionIndex replaces the values the first one wrote.
        /// </summary>
        public CollectionMetadata(CollectionIndex collectionIndex, string docName, bool docSummary,
            bool isCacheable, bool isSequence, bool isSingleton,
            bool isShownInESpaceTree, bool mayContainObjectsShownInESpaceDiffTree, bool isESpaceTreeGroupOwner,
            string eSpaceTreeFolder, string eSpaceTreeTab,
            bool hasCustomViewParent,
            Type elementKindType,
            bool isIncludedInParentScopeEntryChildren = false,
            bool isInfoOnly = false, bool isUserState = false, bool affectsCompilationInterface = false, bool excludeFromSignature = false,
            bool includeInCompatibilitySignature = false, bool ignoreForDiff = false, bool ignoreForFP = false, bool excludeFromAutoDoc = false, bool skipValidation = false)
            : base(docName, docSummary, isInfoOnly, isUserState, affectsCompilationInterface, excludeFromSignature,
                includeInCompatibilitySignature, ignoreForDiff, false, ignoreForFP, excludeFromAutoDoc, skipValidation)
        {
            this.Index = collectionIndex;
            this.IsCacheable = isCacheable;
            this.IsSequence = isSequence;
            this.IsSingleton = isSingleton;
            this.IsShownInESpaceTree = isShownInESpaceTree;
            this.MayContainObjectsShownInESpaceDiffTree = mayContainObjectsShownInESpaceDiffTree;
            this.IsESpaceTreeGroupOwner = isESpaceTreeGroupOwner;
            this.ESpaceTreeFolder = eSpaceTreeFolder;
            this.ESpaceTreeTab = eSpaceTreeTab;
            this.HasCustomViewParent = hasCustomViewParent;
            this.ElementKindType = elementKindType;
            this.IsIncludedInParentScopeEntryChildren = isIncludedInParentScopeEntryChildren;
            // The model's per-index tables that the OML loader and the signature serializer read.
            ModelConstants.IsCacheable[collectionIndex] = isCacheable;
            ModelConstants.IncludeInCompatibilitySignature[collectionIndex] = includeInCompatibilitySignature;
        }

        public ISSCollection GetCollection(AbstractObject parent)
        {
            return parent.GetChildCollection(Index);
        }

        /// <summary>
        /// Same lookup as GetCollection, but through the parent's IfLoaded variant, so what it
        /// returns is decided by AbstractObject.
        /// </summary>
        public ISSCollection GetCollectionIfLoaded(AbstractObject parent)
        {
            return parent.GetChildCollectionIfLoaded(Index);
        }

        public bool CollectionIsEmpty(AbstractObject parent)
        {
            return parent.ChildCollectionIsEmpty(Index);
        }

        public ISSSequence GetSequence(AbstractObject parent)
        {
            // The flag is checked before the cast, so a non-sequence collection fails with this
            // message; with the flag set, the cast still requires the parent's collection to
            // implement ISSSequence, else it throws InvalidCastException.
            if (!IsSequence) throw new InvalidOperationException("Collection '" + Index.ToString() + "' is not a sequence");
            return (ISSSequence)parent.GetChildCollection(Index);
        }

        public override string ToString()
        {
            return Index.ToString();
        }

        public bool IsShownInContext(AbstractObject context)
        {
            if (context != null)
            {
                // A null context, or one with no self-or-ancestor implementing this interface,
                // shows the collection; otherwise the nearest such object decides for this Index.
                IObjectWithCustomizableCollectionMetadataVisibility withCollectionMetadataVisibility = context.FindParentOrSelf<IObjectWithCustomizableCollectionMetadataVisibility>();

                if (withCollectionMetadataVisibility != null)
                    return withCollectionMetadataVisibility.ShowInContext(Index);
            }

            return true;
        }

        /// <summary>
        /// Keeps each kind in AbstractObjectKind.AllObjectKinds that is an instance of
        /// ElementKindType. The result is stored as an array, so even an empty match is non-null
        /// and cached, and the scan runs only once.
        /// </summary>
        public IEnumerable<AbstractObjectKind> ElementKinds =>
            this.elementKinds ?? (this.elementKinds =
                AbstractObjectKind.AllObjectKinds.Where(k => this.ElementKindType.IsInstanceOfType(k)).ToArray());

    }
}
