/*
 * Computes content hashes for model objects by serializing them through a filtering binary
 * serializer and turning the bytes into a Guid. RefreshHash marks the hash type as in progress on
 * the owner, builds a HashSerializer and lets the owner serialize into it, then clears the mark in
 * a finally block. The serializer picks which metadata to write using the per-type filter from
 * GetMetadataFilter. It writes references to direct children of the root as those children's own
 * hashes, taken from hashSelector, and other references as merge ids, so a parent's hash folds in
 * its children without reserializing them. The static FullRefresh flag makes every hash count as
 * stale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Serialization;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

namespace ServiceStudio.Hashes
{
    public static class HashExtensions {
        public static readonly TraceSwitch HashTraceSwitch = new OSTraceSwitch("Hash", string.Empty);

        public static bool FullRefresh { get; set; }
        public static Action<string> Log { get; set; }
        
        /// <summary>
        /// True when FullRefresh is set or the hash is no longer valid; RefreshHash asserts this on
        /// entry.
        /// </summary>
        public static bool NeedsRefresh(this Hash hash)
        {
            return FullRefresh || !hash.IsValid;
        }
        
        public static Hash RefreshHash(
            this AbstractObject owner,
            Hash hash,
            HashType hashType,
            Func<AbstractObject, MergeId> mergeidSelector,
            Func<AbstractObject, Hash> hashSelector
        )
        {
            // The owner's hashesBeingSerialized flags must not already hold this type; the bit set
            // here and cleared in finally lets that assertion catch a reentrant calculation of the
            // same hash type for the same object.
            DebugExtensions.MustBeTrue(hash.NeedsRefresh());
            DebugExtensions.MustBeEqualTo(owner.hashesBeingSerialized & hashType, HashType.None);
            owner.hashesBeingSerialized |= hashType;
            Log?.Invoke($"Start calculating {hashType} hash for {owner}");
            HashTraceSwitch.IfOn(() => HashTraceSwitch.StartOperation($"Calculating {hashType} hash  for {owner}"));
            try {
                // Recursive structures get the fixed RecursiveStructHash instead of being
                // serialized; the finally block still clears the flag.
                if (owner.IsRecursiveStructure)
                {
                    return Hash.RecursiveStructHash;
                }
                              
                HashSerializer hashSerializer = new HashSerializer(owner, mergeidSelector, hashSelector, hashType);
                owner.Serialize(hashSerializer);
                // The serialized bytes become a Guid that is the new hash value; assigning to hash
                // lets the finally block log the result.
                hash = new Hash(hashSerializer.GetData().ToGuid());

                return hash;
            }
            finally {
                owner.hashesBeingSerialized &= ~hashType;
                Log?.Invoke($"End calculating {hashType} hash for {owner}. Result = {hash}");
                HashTraceSwitch.IfOn(() => HashTraceSwitch.EndOperation(
                    $"Calculating {hashType} hash for {owner}. Result = {hash}"));
            }
        }

        /// <summary>
        /// Comment text counts only when the comment has asserts; a description property counts
        /// when its owner has asserts or the property is not info-only; any other metadata counts
        /// unless it is info-only.
        /// </summary>
        private static bool AffectsCompilationHash(Metadata metadata, AbstractObject metadataOwner)
        {
            if (metadata == Comment.TextPropertyMetadata)
            {
                return ((Comment)metadataOwner).HasAsserts;
            }

            if (metadataOwner is IObjectWithDescription descriptionOwner &&
                metadata == descriptionOwner.DescriptionPropertyMetadata)
            {
                return descriptionOwner.HasAsserts() || !metadata.IsInfoOnly;
            }
            
            return !metadata.IsInfoOnly;
        }
        
        /// <summary>
        /// Filter arguments are the metadata, its owner, and an optional second metadata/owner
        /// pair; when that third argument is null only the first pair is tested, and HashSerializer
        /// always passes null for it. The general filter keeps any metadata not flagged
        /// IgnoreForDiff.
        /// </summary>
        private static readonly Func<Metadata, AbstractObject, Metadata, AbstractObject, bool>
            generalHashMetadataFilter = (metadata, _, _, _) => !metadata.IgnoreForDiff;

        /// <summary>
        /// For the compilation hash, the metadata and the second metadata, when present, must both
        /// pass AffectsCompilationHash.
        /// </summary>
        private static readonly Func<Metadata, AbstractObject, Metadata, AbstractObject, bool>
            compilationHashMetadataFilter = (metadata, metadataOwner, originalChangeMetadataForChildUpdatedReason,
                originalChangeMetadataOwnerForChildUpdatedReason) =>
                AffectsCompilationHash(metadata, metadataOwner) && (originalChangeMetadataForChildUpdatedReason == null
                                                                    || AffectsCompilationHash(
                                                                        originalChangeMetadataForChildUpdatedReason,
                                                                        originalChangeMetadataOwnerForChildUpdatedReason));

        /// <summary>
        /// Both metadata values, when present, must affect the compilation interface.
        /// </summary>
        private static readonly Func<Metadata, AbstractObject, Metadata, AbstractObject, bool>
            compilationInterfaceHashMetadataFilter = (metadata, _, originalChangeMetadataForChildUpdatedReason,
                _) => metadata.AffectsCompilationInterface &&
                      (originalChangeMetadataForChildUpdatedReason == null ||
                       originalChangeMetadataForChildUpdatedReason.AffectsCompilationInterface);

        /// <summary>
        /// The debugger hash drops info-only metadata in either position.
        /// </summary>
        private static readonly Func<Metadata, AbstractObject, Metadata, AbstractObject, bool>
            debuggerHashMetadataFilter = (metadata, _, originalChangeMetadataForChildUpdatedReason,
                _) => !metadata.IsInfoOnly && (originalChangeMetadataForChildUpdatedReason == null ||
                                               !originalChangeMetadataForChildUpdatedReason.IsInfoOnly);

        /// <summary>
        /// Each of the four hash types maps to its filter; any other value throws, so a new
        /// HashType needs a case here.
        /// </summary>
        public static Func<Metadata, AbstractObject, Metadata, AbstractObject, bool>
            GetMetadataFilter(this HashType type) {
            
            switch (type)
            {
                case HashType.General:
                    return generalHashMetadataFilter;

                case HashType.Compilation:
                    return compilationHashMetadataFilter;

                case HashType.CompilationInterface:
                    return compilationInterfaceHashMetadataFilter;
                
                case HashType.Debugger:
                    return debuggerHashMetadataFilter;

                default:
                    throw new InvalidOperationException("There's a case missing in this switch: " + type);
            }
        }
    }
    
    /// <summary>
    /// Serializes one root object for hashing: its tag name is written first, and the filter for
    /// the hash type decides which metadata follow.
    /// </summary>
    internal class HashSerializer : BinarySerializer {
        private readonly Func<Metadata, AbstractObject, Metadata, AbstractObject, bool> metadataFilter;
        private readonly Func<AbstractObject, Hash> hashSelector;
        internal AbstractObject rootObject;
        internal Func<AbstractObject, MergeId> mergeIdSelector;
        private HashType hashType;

        public HashSerializer(AbstractObject rootObject, Func<AbstractObject, MergeId> mergeIdSelector,
            Func<AbstractObject, Hash> hashSelector, HashType hashType) {
            this.rootObject = rootObject;
            this.mergeIdSelector = mergeIdSelector;
            this.hashSelector = hashSelector;
            this.hashType = hashType;
            metadataFilter = HashExtensions.GetMetadataFilter(hashType);

            Write(rootObject.TagName);
        }

        /// <summary>
        /// Every type gets id 0, so type ids never make two otherwise equal serializations differ.
        /// </summary>
        protected override int GetTypeId(Type type)
        {
            return 0;
        }

        public override void Write(string s)
        {
            // Empty strings are written as null, so "" and null produce identical bytes.
            base.Write(s == "" ? null : s);
        }

        /// <summary>
        /// An object whose merge id has no value is written as the marker "-unmapped-". For the
        /// compilation hash, the id is followed by the referenced object's compilation-interface
        /// hash, so an interface change in a referenced object changes the referrer's compilation
        /// hash.
        /// </summary>
        void WriteObjectId(AbstractObject obj) {
            var mergeId = mergeIdSelector(obj);
            if (mergeId.Value == null) {
                Write("-unmapped-");
                return;
            }
            mergeId.SerializeForHash(this);

            if (hashType == HashType.Compilation)
            {
                Write(((AbstractObject)obj).GetHash(HashType.CompilationInterface).Value);
            }
        }

        /// <summary>
        /// Stack elements in the debugger hash and ViewEntityDataDataSet objects in the compilation
        /// hash are written by id instead of having their hash folded into the parent.
        /// </summary>
        bool AffectsParentHash(AbstractObject obj) {
            if (hashType == HashType.Debugger && obj.IsStackElement) {
                return false;
            }
            else if (obj is ViewEntityDataDataSet && hashType == HashType.Compilation) {
                return false;
            }
            else {
                return true;
            }
        }

        /// <summary>
        /// Temporarily swaps the root so that children of another object count as direct children
        /// during the action; the finally block restores the previous root even if the action
        /// throws.
        /// </summary>
        public void DoWithDifferentRootObject(AbstractObject rootObject, Action action) {
            var oldRootObj = this.rootObject;
            try {
                this.rootObject = rootObject;
                action();
            }
            finally {
                this.rootObject = oldRootObj;
            }
        }

        /// <summary>
        /// Direct children of the root that affect the parent hash are written as their own hash,
        /// and other model objects as ids. A null collection writes nothing. Any other collection
        /// serializes itself, then writes the id of each model-object element, keeping sequences in
        /// order and sorting other collections by merge id. Everything else goes to the base
        /// serializer.
        /// </summary>
        protected override void WriteObjectReference(ISSSerializable obj, bool isCollection) {
            if (obj is AbstractObject o) {
                if (o.GetParent() == rootObject && AffectsParentHash(o)) {
                    Write(hashSelector(o).Value);
                }
                else {
                    WriteObjectId(o);
                }
            }
            else if (isCollection) {
                if (obj == null) {
                    return;
                }

                obj.Serialize(this);

                System.Collections.IEnumerable children;
                if (obj is ISSSequence sequence) {
                    children = sequence;
                }
                else {
                    // Sorting by merge id, which compares local values through CompareTo, keeps
                    // the written order independent of the collection's enumeration order.
                    children = ((ISSCollection)obj).AsAbstractObjectEnumerable.OrderBy(mergeIdSelector);
                }

                foreach (var child in children) {
                    if (child is AbstractObject childObj) {
                        WriteObjectId(childObj);
                    }
                }

            } else {
                base.WriteObjectReference(obj, isCollection);
            }
        }

        /// <summary>
        /// When the base serializer orders values, model objects are ordered by their merge id.
        /// </summary>
        public override object OrderKeySelector(object obj) {
            if (obj is AbstractObject obsObj) {
                return mergeIdSelector(obsObj);
            }
            return base.OrderKeySelector(obj);
        }

        protected override bool ShouldEmbed(ISSSerializable obj) {
            // For expressions, we want to embed their nodes instead of their object refs
            if (obj is Expressions.ExpressionElements.ExpressionElement) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// These flags tell Serialize implementations writing into this instance which hash is
        /// being built.
        /// </summary>
        public override bool ForUndo {
            get { return false; }
        }

        public override bool ForGeneralHash {
            get { return hashType == HashType.General; }
        }

        public override bool ForCompilationHash {
            get { return hashType == HashType.Compilation; }
        }

        public override bool ForCompilationInterfaceHash {
            get { return hashType == HashType.CompilationInterface; }
        }

        public override bool ForDebuggerHash {
            get { return hashType == HashType.Debugger; }
        }

        /// <summary>
        /// The filter sees rootObject as the owner and no second metadata. Debugger and general
        /// hashes also skip the node links collection. The compilation hash writes query
        /// max-records and query arguments only when the root's parent is an AbstractContentNode.
        /// </summary>
        public override bool ShouldSerialize(Metadata metadata) {
            if (!metadataFilter(metadata, rootObject, null, null)) {
                return false;
            }

            if (ForDebuggerHash || ForGeneralHash) {
                if (metadata == AbstractNode.LinksCollectionMetadata) {
                    return false;
                }
            }

            if (ForCompilationHash &&
                metadata.IsOneOfReferentially(AbstractQuery.MaxRecordsPropertyMetadata,
                    SimpleQuery.ArgumentsCollectionMetadata, AdvancedQuery.ArgumentsCollectionMetadata)) {
                if (rootObject.GetParent() is Nodes.AbstractContentNode) {
                    return true;
                }
                else {
                    return false;
                }
            }

            return true;
        }
    }
}
