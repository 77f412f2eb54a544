/*
 * Base model object that exposes each instance through a versioned object-signature interface and
 * tracks its links to the rest of the model. The interface covers parent, keys, validity,
 * validation messages, digest, children and duplication. Referers are resolved lazily from
 * compound keys held by the owner ESpace, with an optional recovery path and optional sort. Merge
 * matches are set up on demand through the parent's match. The owner ESpace and compilation unit
 * are found by walking the parent chain and then cached. Hash invalidation runs through
 * hashAggregator, which InitHashAggregator assigns, and spreads to parents, referers and
 * dependents under a per-object reentrancy guard.
 */
using System;
using System.Linq;
using System.Drawing;
using BridaNia.Model;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Hashes;
using System.Collections;
using ServiceStudio.CrashAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.Model.Implementation.Keys.ModelAPI.V1;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractObject : BridaNia.Model.IObject, IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, System.IComparable, ServiceStudio.Framework.Recorder.IRecordable,
        ServiceStudio.Common.Observability.ILoggable, IObjectWithProxyForTelemetry, ServiceStudio.Framework.Commands.IObjectCommandTarget
    {
        /// <summary>
        /// Backs ITrackableObject.New; setting it to true also stamps createdOnCommandGeneration.
        /// </summary>
        protected bool isNew;
        private AbstractObject ownerCompilationUnit;
        /// <summary>
        /// While true, an invalidation that includes CompilationInterface skips the "already
        /// invalid" shortcut, so the first such invalidation always reaches referers and
        /// dependents.
        /// </summary>
        private bool compilationInterfaceHashNeverInvalidated = true;
        /// <summary>
        /// Bit set of the hash types whose invalidation is running on this object right now;
        /// InvalidateHashes sets it and restores the previous value in its finally block.
        /// </summary>
        private HashType invalidatingHashes;
        /// <summary>
        /// Hash types whose serialization is in progress for this object, so a nested refresh of the same type is caught.
        /// </summary>
        internal HashType hashesBeingSerialized;
        /// <summary>
        /// Regular merge match; the Match getter may replace or set it up.
        /// </summary>
        internal Match match;
        /// <summary>
        /// Forced merge match; ForcedMatchOrMatch falls back to match and caches it here when none
        /// was forced.
        /// </summary>
        internal Match forcedMatch;
        private HashAggregator hashAggregator;
        private ESpace ownerESpace;
        /// <summary>
        /// Only read through ScopeEntryChildrenGeneration here.
        /// </summary>
        private long scopeEntryChildrenGeneration;
        /// <summary>
        /// UndoManager command generation captured when the object is flagged as new; compared by
        /// CreatedDuringCurrentCommand.
        /// </summary>
        private long createdOnCommandGeneration;
        public virtual global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetNamePropertyDescriptor() => null;
        public virtual global::ServiceStudio.Model.PropertyMetadata GetNamePropertyMetadata() => null;
        private TextResources _textResources;
        /// <summary>
        /// The parent is resolved through the model API extension rather than the raw parent field.
        /// </summary>
        IObjectSignature IObjectSignature.Parent
        {
            get { return API.V1.ModelExtensions.GetModelAPIParent(this); }
        }

        IGlobalKey IObjectSignature.GlobalKey
        {
            get { return GetGlobalObjectKey().Convert(); }
        }

        IKey IObjectSignature.ObjectKey
        {
            get { return Key.Convert(); }
        }

        bool IObjectSignature.IsValid
        {
            // The owner ESpace is prepared for save first, so IsValid reflects up-to-date
            // verification.
            get { ModelExtensions.PrepareForSave(OwnerESpace); return IsValid; }
        }

        IEnumerable<IValidationMessage> IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants)
        {
            ModelExtensions.PrepareForSave(OwnerESpace);
            // Verify() covers descendants; otherwise only this object's visible messages are used,
            // with a null argument.
            IEnumerable<VerifyMessage> messages = includeMessagesFromDescendants ? Verify() : GetVisibleSelfVerifyMessages(null);
            // Each verify message is wrapped in a V1 ValidationMessage; the projection is lazy, so
            // nothing is converted until enumeration.
            return messages.Select(msg => new Framework.ModelAPI.V1.ValidationMessage(msg)).Cast<IValidationMessage>();
        }


        #region hashes

        string IObjectSignature.Digest
        {
            // The digest is the string form of the General hash, so it changes whenever General is
            // invalidated and recomputed.
            get { return GetHash(HashType.General).ToString(); }
        }
        #endregion hashes

        #region deletion
        bool IObjectSignature.WasDeleted
        {
            // A deleted object is one marked as a zombie.
            get { return IsZombie; }
        }

        IObjectSignature BridaNia.Model.IObject.Duplicate(IObjectSignature obj)
        {
            // The single object is wrapped as a one-element sequence; Single() throws unless the
            // service returns exactly one duplicate.
            return ServicesProvider.Instance.GetService<ICommandServices>().Duplicate(obj.ToEnumerable(), (BridaNia.Model.IObject)this).Single();
        }

        IEnumerable<IObjectSignature> BridaNia.Model.IObject.Duplicate(IEnumerable<IObjectSignature> objects)
        {
            return ServicesProvider.Instance.GetService<ICommandServices>().Duplicate(objects, (BridaNia.Model.IObject)this);
        }
        #endregion deletion

        #region Undo/Redo and Recorder support

        internal virtual IObjectSignature AsV1Object
        {
            // Objects whose runtime type has no V1 interface map to null, so the V1 child list
            // drops them.
            get { return ((IObjectSignature)this).GetInterface() != null ? this : null; }
        }

        protected virtual bool ExcludeFromV1Children
        {
            get { return false; }
        }

        internal virtual IEnumerable<IObjectSignature> DirectV1Children
        {
            get
            {
                // Children are dropped when they opt out through ExcludeFromV1Children or have no
                // V1 interface.
                return DirectChildren
                    .Where(o => !o.ExcludeFromV1Children)
                    .Select(c => c.AsV1Object)
                    .Where(o => o != null);
            }
        }

        IEnumerable<IObjectSignature> IObjectSignature.Children
        {
            get { return DirectV1Children; }
        }

        IEnumerable<T> IObjectSignature.GetAllDescendantsOfType<T>()
        {
            // Direct matches come first, then each child's descendants in turn. With children A
            // and B both of type T, the order is A, B, then A's descendants, then B's.
            IEnumerable<T> candidates = DirectV1Children.OfType<T>()
                .Concat(DirectV1Children.SelectMany(c => c.GetAllDescendantsOfType<T>()));
            // A per-type predicate, when registered, filters the results at every level, because
            // each nested call runs this same method.
            if (GetAllDescendantsOfTypeAdditionalRestrictions.TryGetValue(typeof(T), out var predicate))
            {
                candidates = candidates.Where(o => predicate((IObjectSignature)o));
            }
            return candidates;
        }

        IESpace IObjectSignature.GetESpace()
        {
            return OwnerESpace;
        }

        #region IObjectSignature.GetInterface

        protected virtual Type V1Interface
        {
            // By default the V1 interface is looked up from the object's runtime type.
            get { return API.ModelFactory.GetModelAPIInterface<IObjectSignature>(GetType()); }
        }

        Type IObjectSignature.GetInterface()
        {
            return V1Interface;
        }
        #endregion IObjectSignature.GetInterface

        #endregion Undo/Redo and Recorder support

        #region V1 conversion key

        public static ObjectKey ToObjectKey(IKey key)
        {
            return key.Convert();
        }

        #endregion

        [DebuggerNonUserCode]
        AbstractObject ServiceStudio.Model.Interfaces.IObject.AsAbstractObject
        {
            [DebuggerNonUserCode]
            get { return this; }
        }

        protected virtual void OnAfterAddedToParent()
        {
        }

        /// <summary>
        /// The child must still be a zombie; it is revived before the hook runs, so
        /// OnAfterAddedToParent sees a live object.
        /// </summary>
        protected void OnAfterChildAdded(AbstractObject obj)
        {
            obj.IsZombie.MustBeTrue();
            obj.IsZombie = false;
            obj.OnAfterAddedToParent();
        }

        #region creation and deletion

        bool ITrackableObject.New
        {
            get
            {
                return isNew;
            }
            set
            {
                isNew = value;
                if (isNew)
                {
                    // Only a true assignment records the generation; setting false keeps the
                    // previous stamp.
                    createdOnCommandGeneration = UndoManager.CurrentCommandGeneration;
                }
            }
        }

        /// <summary>
        /// Indicates if the object was created during the current command (calculated for each call)
        /// </summary>
        protected bool CreatedDuringCurrentCommand
        {
            get
            {
                // Compares generations, so the result changes as soon as UndoManager moves to
                // another command.
                return createdOnCommandGeneration == UndoManager.CurrentCommandGeneration;
            }
        }
        #endregion

        private TextResources textResources
        {
            get { return _textResources; }
            set
            {
                // The write lock covers both the comparison and the assignment.
                EnterWriteLock();
                try
                {
                    // Assigning the same instance records no undo entry and changes nothing.
                    if (_textResources != value)
                    {
                        // The field change is registered with undo, using the static getter and
                        // setter, before the value is overwritten.
                        Undo.Operations.CreateChangeField(this, _textResourcesGetter, _textResourcesSetter);
                        _textResources = value;
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Can this object be dragged into the ESpace toolbar
        /// </summary>
        public virtual bool IsValidForToolbar()
        {
            return false;
        }

        public TextResources TextResources
        {
            get
            {
                return textResources;
            }
        }

        public IEnumerable<CompoundKey> GetRefererCompoundKeys()
        {
            // Referer keys are held by the owner ESpace, not by the object itself.
            return this.OwnerESpace.GetReferers(this);
        }

        protected IEnumerable<CompoundKey> GetRefererCompoundKeys<ObjectType>()
            where ObjectType : ServiceStudio.Model.Interfaces.IObject
        {
            return this.OwnerESpace.GetReferers<ObjectType>(this);
        }

        private AbstractObject GetReferer(CompoundKey refererCompoundKey)
        {
            try
            {
                // A referer key that no longer resolves is turned into a RecoverableException
                // whose recovery action rebuilds the owner ESpace's referer information.
                return CompoundKeyResolver.GetObject(refererCompoundKey, this);
            }
            catch (MissingObjectException e)
            {
                throw new RecoverableException("Inconsistent referers information found", e, () => { OwnerESpace.RebuildReferers(); });
            }

        }

        /// <summary>
        /// Optional ordering applied to Referers (for a stable order); null leaves them unsorted.
        /// </summary>
        internal static Func<IEnumerable<AbstractObject>, IEnumerable<AbstractObject>> SortReferers;

        public IEnumerable<AbstractObject> Referers
        {
            get
            {
                // With the recovery feature on, unresolvable keys raise a recoverable error;
                // otherwise the resolver's exception propagates. Either way, resolution happens
                // only when the sequence is enumerated.
                var referers = FeaturesProvider.Values.AlwaysOn_RecoverInconsistentReferers
                    ? GetRefererCompoundKeys().Select(GetReferer)
                    : GetRefererCompoundKeys().Select(refererCompoundKey => CompoundKeyResolver.GetObject(refererCompoundKey, this));

                // When set, SortReferers receives the lazy sequence and its result is returned
                // instead.
                if (SortReferers != null)
                {
                    referers = SortReferers(referers);
                }

                return referers;
            }
        }

        /// <summary>
        /// Checks both directions of the referer relation. A failure triggers rebuildReferers and
        /// is reported silently as a development error instead of being thrown to the caller.
        /// </summary>
        public void AssertValidReferers()
        {
            void rebuildReferers(Exception _)
            {
                OwnerESpace.RebuildReferers();
            }

            void assertValidReferers()
            {
                foreach (IReferer referer in this.Referers)
                {
                    // Each referer must list this object among its ReferedObjects.
                    if (!referer.ReferedObjects.Contains(this))
                    {
                        throw new InvalidRefererException("Referer object " + referer.Id + " doesn't have object " + this.Id + " registered in ReferedObjects.", OwnerESpace.Key);
                    }
                }

                if (this is IReferer other)
                {
                    foreach (AbstractObject referedObject in other.ReferedObjects)
                    {
                        // For objects this one refers to, system objects and objects from the
                        // system structure are exempt from the reverse check.
                        if (!referedObject.AbstractObjectKind.IsSystemObject && !referedObject.FromSystemStructure && !referedObject.Referers.Contains(this))
                        {
                            throw new InvalidRefererException("Refered object " + referedObject.Id + " doesn't have object " + this.Id + " registered in Referers.", OwnerESpace.Key);
                        }
                    }
                }
            }

            ExecutionExtensions.ExecuteWithSilentErrorHandling((Safe.Action(assertValidReferers)).OnError(rebuildReferers), "AssertValidReferers - Outdated referers", ExceptionType.DevelopmentError, null);
        }


        public void AssertSelfAndAllChildrenValidReferers()
        {
            // Runs the two-way check on this object and every object beneath it.
            this.DoForSelfAndAllChildren(obj => obj.AssertValidReferers());
        }

        public IEnumerable<ObjectType> ReferersOfType<ObjectType>()
            where ObjectType : ServiceStudio.Model.Interfaces.IObject
        {
            // Resolves without the recovery path used by Referers; a key whose object is not an
            // ObjectType fails at the cast.
            return this.GetRefererCompoundKeys<ObjectType>()
            .Select(refererCompoundKey => (ObjectType)(object)CompoundKeyResolver.GetObject(refererCompoundKey, this));
        }

        public IEnumerable<AbstractObject> LoadedReferers
        {
            get
            {
                // Only referers that are already loaded are returned; keys that don't resolve to a
                // loaded object are dropped instead of loaded.
                return GetRefererCompoundKeys().Select(refererCompoundKey => CompoundKeyResolver.TryGetObjectIfLoaded(refererCompoundKey, this))
                    .Where(obj => obj != null);
            }
        }

        public IEnumerable<ObjectType> LoadedReferersOfType<ObjectType>()
            where ObjectType : ServiceStudio.Model.Interfaces.IObject
        {
            return this.GetRefererCompoundKeys<ObjectType>()
            .Select(refererCompoundKey => (ObjectType)(object)CompoundKeyResolver.TryGetObjectIfLoaded(refererCompoundKey, this))
            .Where(obj => obj != null);
        }

        internal bool HasBeenMatched
        {
            get
            {
                // A stale match still counts as a match unless the FixStaleMergeMatches feature is
                // on.
                return match != null && !IsStaleMatchToIgnore(match);
            }
        }

        private static bool IsStaleMatchToIgnore(Match candidate)
        {
            return candidate.IsStale && FeaturesProvider.Values.FixStaleMergeMatches;
        }

        internal bool HasBeenForciblyMatched
        {
            get
            {
                // True only when a forced match exists and is a different instance from the
                // regular match.
                return forcedMatch != null && forcedMatch != match;
            }
        }

        public Match Match
        {
            get
            {
                if (match != null && IsStaleMatchToIgnore(match))
                {
                    // A stale match is kept while a distinct, non-stale forced match exists;
                    // otherwise it is logged and disposed.
                    if (forcedMatch == null || forcedMatch == match || forcedMatch.IsStale)
                    {
                        Logger.Log(LogLevel.Warning, "Stale merge match discarded", () => new TelemetryParameters() 
                        {
                            { "object", this }
                        });
                        match.Dispose();
                    }
                }

                // When match is null, the parent's match sets up matches for this collection; it
                // may stay null, and then null is returned.
                if (match == null)
                {
                    SetupMatch();
                }
                return match;
            }
            internal set
            {
                match = value;
            }
        }

        public AbstractObject MatchedWith
        {
            get
            {
                var match = ForcedMatchOrMatch;
                if (match == null)
                {
                    return null;
                }

                var localObject = match.LocalObject;
                var foreignObject = match.ForeignObject;

                // Returns the opposite side of the match. An object that belongs to neither side
                // is an inconsistent state and throws.
                if (this == localObject)
                {
                    return foreignObject;
                }

                if (this == foreignObject)
                {
                    return localObject;
                }

                throw new InvalidOperationException("The current object is neither the local nor the foreign object of the Match instance.");
            }
        }

        public AbstractObject MatchedBaseObject
        {
            get
            {
                var match = ForcedMatchOrMatch;
                if (match == null)
                {
                    return null;
                }
                // Both sides of a match share the same base object.
                return match.BaseObject;
            }
        }

        public Match ForcedMatchOrMatch
        {
            get
            {
                // When nothing was forced, matching is set up and the regular match is cached
                // here. Since forcedMatch then equals match, HasBeenForciblyMatched stays false.
                // If match is still null, the next call tries again.
                if (forcedMatch == null)
                {
                    SetupMatch();
                    if (forcedMatch == null)
                    {
                        forcedMatch = match;
                    }
                }
                return forcedMatch;
            }
            internal set
            {
                forcedMatch = value;
            }
        }

        private void SetupMatch()
        {
            // A root object has no parent and gets no setup. Reading parent.Match can in turn set
            // up the parent's own match, so setup walks up the chain as needed.
            var parentMatch = this.parent?.Match;
            if (parentMatch != null)
            {
                parentMatch.SetupChildren(CollectionMetadata);
            }
        }

        public ObjectKey Key
        {
            get
            {
                return key;
            }
        }

        public CompoundKey GetAbsoluteKey()
        {
            return CompoundKeyCreator.Create(this, OwnerESpace);
        }

        public string GetReferenceKey(AbstractObject relativeTo, Func<CompoundKey, string> compoundKeyEncoderOverride = null)
        {
            return GetReferenceKey(
                defaultReferenceKeySerializer: () =>
                {
                    // The compound key is relative to the given object; an encoder override, when
                    // passed, replaces the default string serialization.
                    var compoundKey = CompoundKeyCreator.Create(this, relativeTo);
                    return compoundKeyEncoderOverride != null
                        ? compoundKeyEncoderOverride(compoundKey)
                        : compoundKey.SerializeToString();
                } 
            );
        }

        private string GetReferenceKey(Func<string> defaultReferenceKeySerializer)
        {
            // System objects and objects from the system structure always get a SystemCompoundKey
            // of their own key, and the supplied serializer is ignored.
            if (AbstractObjectKind.IsSystemObject || this.FromSystemStructure)
            {
                return new SystemCompoundKey(Key).SerializeToString();
            }

            // Other objects get "TagName:serializedKey"; with tag "T" and serialized key "k" the
            // result is "T:k".
            return $"{AbstractObjectKind.TagName}:{defaultReferenceKeySerializer()}";
        }

        public long ViewGeneration
        {
            get { return viewGeneration; }
        }

        public long ChildCollectionsViewGeneration
        {
            get { return childCollectionsViewGeneration; }
        }

        public long ScopeEntryChildrenGeneration
        {
            get { return scopeEntryChildrenGeneration; }
        }

        public override string ToString()
        {
            return $"{DisplayName} ({Id})";
        }

        public virtual string DisplayName
        {
            get
            {
                // Falls back to the kind's display name when Name is empty.
                return StringUtils.IsEmpty(Name) ? AbstractObjectKind.GetDisplayName(this) : Name;
            }
        }

        public virtual string DisplayNameForESpaceTree
        {
            get
            {
                return DisplayName;
            }
        }

        public virtual IDictionary<string, string> TelemetryRepresentation //this dictionary will not be displayed to the user, so we don't need to check for -LIC words. Used for telemetry
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    {"name", this.DisplayName},
                    {"kind", this.TagName},
                    {"key", this.Key.ToString()}
                };
            }
        }

        public virtual string Name
        {
            get { return null; }
        }

        public string NameForScope
        {
            get
            {
                // Asserts that the object implements IReferedInScope. FixName applies only when
                // the kind has an extended name and the name is not empty.
                this.MustBe<IReferedInScope>();
                return (AbstractObjectKind.HasExtendedName && !StringUtils.IsEmpty(Name)) ?
                        StringUtils.FixName(Name, false) :
                        Name;
            }
        }

        public virtual Icon Icon
        {
            get { return InnerGetIcon(); }
        }

        public virtual Icon IconForTree
        {
            get { return Icon; }
        }

        protected virtual Icon InnerGetIcon()
        {
            return AbstractObjectKind.Icon;
        }

        public virtual Icon DefaultIcon
        {
            get { return InnerGetIcon(); }
        }

        public ServiceStudio.WeakReferences.AbstractObjectIdentifier Id
        {
            get
            {
                // The identifier is computed on first access, not at construction.
                CalculateIdIfNeeded();
                return id;
            }
        }

        public string TagName
        {
            get { return AbstractObjectKind.TagName; }
        }

        public string BaseTagName
        {
            get { return AbstractObjectKind.BaseTagName; }
        }

        public virtual bool IsSoftwareUnit
        {
            // A kind flagged as a software unit still isn't one when the object is a meta object.
            get { return AbstractObjectKind.IsSoftwareUnit && !IsMetaObject; }
        }

        public bool IsLicensedFeature
        {
            get { return AbstractObjectKind.IsLicensedFeature; }
        }

        /// <summary>
        /// NOTE: in some cases, this can be null, but the generic SoftwareUnit will be determined at a later stage
        /// </summary>
        public virtual BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
        {
            get
            {
                return AbstractObjectKind.SoftwareUnitClass;
            }
        }

        internal void SetOwnerESpace(ESpace ownerESpace)
        {
            // Only a parentless object may have its owner ESpace set directly; objects with a
            // parent derive it by walking up.
            parent.MustNotBeSet();

            this.ownerESpace = ownerESpace;
        }
        public ESpace OwnerESpace
        {
            get
            {
                // Walks to the root and casts it to ESpace, so a root that isn't an ESpace throws
                // InvalidCastException. The result is cached and not recomputed afterwards.
                if (ownerESpace == null)
                {
                    AbstractObject curObj = this;
                    while (curObj.parent != null) curObj = curObj.parent;
                    ownerESpace = (ESpace)curObj;
                }

                return ownerESpace;
            }
        }

        internal AbstractObject OwnerCompilationUnit
        {
            get
            {
                if (ownerCompilationUnit == null)
                {
                    // The walk starts at this object, so a compilation unit is its own owner. A
                    // null result isn't cached, so the walk repeats on every call.
                    for (AbstractObject parent = this; parent != null; parent = parent.parent)
                    {
                        if (parent.AbstractObjectKind.IsCompilationUnit)
                        {
                            ownerCompilationUnit = parent;
                            break;
                        }
                    }
                }
                return ownerCompilationUnit;
            }
        }

        /// <summary>
        /// Returns the name of the CompilationUnit in which the object is defined,
        /// or null if the object doesn't have a CompilationUnit parent (e.g. it's a primitive)
        /// </summary>
        public string GetOwnerCompilationUnitName()
        {
            return this.OwnerCompilationUnit?.Name;
        }

        public GlobalObjectKey GetGlobalObjectKey()
        {
            // Cases are checked in order. Basic types, the system structure and its contents are
            // keyed under the anonymous-types root ESpace with their own key.
            if (OwnerESpace.BasicTypes.Contains(this) || (this is SystemStructure) || FromSystemStructure)
                return new GlobalObjectKey(BridaNia.Model.Implementation.FixedKeys.Key_AnonymousTypesRootESpace, Key);

            IAnonymousType at = this as IAnonymousType;
            // Anonymous types get a key built from their UniqueId instead of their object key.
            if (at != null)
                return new GlobalObjectKey(BridaNia.Model.Implementation.FixedKeys.Key_AnonymousTypesRootESpace, ObjectKey.NewKey(at.UniqueId));

            if (key.NeedsParent)
            {
                // Applies only when the parent is a user-visible reference element; any other
                // parent falls through to the checks below.
                IUserVisibleReferenceElement re = this.parent as IUserVisibleReferenceElement;
                if (re != null)
                {
                    // The parent's key must not itself need a parent. The key is duplicated so
                    // this object's own key keeps its parent unchanged, and the copy's parent
                    // becomes the reference element's original key.
                    this.parent.key.NeedsParent.MustBeFalse();
                    // special case of objects that are _exclusively_ contained in an external ESpace
                    ObjectKey childKey = key.Duplicate();
                    childKey.Parent = re.OriginalKey;

                    return new GlobalObjectKey(this.FindParent<Reference>().ReferenceKey, childKey);
                }
            }
            else
            {
                AbstractAttributeValue aav = this as AbstractAttributeValue;
                if (aav != null)
                {
                    // Attribute values take the global key of their attribute.
                    return aav.GetAttribute().GetGlobalObjectKey();
                }
            }

            IUserVisibleReferenceElement userVisibleObject = this as IUserVisibleReferenceElement;
            if (userVisibleObject != null)
                return new GlobalObjectKey(this.FindParent<Reference>().ReferenceKey, userVisibleObject.OriginalKey);

            // Default case: the owner ESpace key paired with this object's key.
            return new GlobalObjectKey(OwnerESpace.key, key);
        }

        public string GetGlobalReferenceKey()
        {
            // Same prefixing and system-object rule as GetReferenceKey, but with a global compound
            // key instead of one relative to another object.
            return GetReferenceKey(() => GlobalCompoundKey.Create(this).SerializeToString());
        }

        public virtual string GetCompatibleReferenceKey()
        {
            // Virtual, so subclasses can supply a different compatible form; the default equals
            // GetGlobalReferenceKey.
            return GetReferenceKey(() => GlobalCompoundKey.Create(this).SerializeToString());
        }

        public bool IsLoaded
        {
            // The object counts as loaded only if it isn't a zombie and its owner ESpace instance
            // is still registered.
            get { return !IsZombie && ESpaceInstances.GetESpaceByInstanceId(OwnerESpace.InstanceId) != null; }
        }

        /// <summary>
        /// Returns the hash given by the hash type
        /// </summary>
        public global::BridaNia.FrameworkExtensions.Hash GetHash(HashType hashType)
        {
            // Computation and caching are handled by hashAggregator.
            return hashAggregator.GetHash(this, hashType);
        }

        public bool HashIsValid(HashType hashType)
        {
            return hashAggregator.HashIsValid(hashType);
        }

        /// <summary>
        /// Specifies which properties this object will permit to be
        /// in AbstractPropertiesWindow
        /// </summary>
        public virtual bool IsValidPredefinedValueForProperty(PropertyDescriptors.PropertyDescriptor descriptor, AbstractObject value)
        {
            return true;
        }

        /// <summary>
        /// Specifies which properties this object will permit to be
        /// in Search window
        /// - By default every visible property is valid
        /// </summary>
        public virtual bool IsValidPropertyForFind(PropertyDescriptors.PropertyDescriptor property)
        {
            return property.IsUserVisible(this);
        }

        public virtual bool IsValidValueForPropertyRebind(PropertyDescriptors.PropertyDescriptor prop, IReferedByName value)
        {
            return true;
        }

        /// <summary>
        /// Invalidates the hash (also invalidates its owners)
        /// </summary>
        public virtual void InvalidateHashes(HashType hashesToInvalidate)
        {
            // The public overload always propagates the invalidation up the parent chain.
            InvalidateHashes(hashesToInvalidate, true);
        }

        protected virtual void OnAfterHashInvalidation(HashType invalidatedHashes)
        {
        }

        internal void InvalidateGeneralHashRecursively()
        {
            // Goes straight to the aggregator on the whole subtree, with no undo record,
            // reentrancy guard, hooks or parent propagation.
            hashAggregator.InnerInvalidateHashes(HashType.General);
            DirectChildren.Apply(obj => obj.InvalidateGeneralHashRecursively());
        }

        internal void InvalidateHashesRecursively(HashType hashesToInvalidate)
        {
            // Runs the full invalidation on each object in the subtree, but none of them
            // propagates to its parent.
            InvalidateHashes(hashesToInvalidate, false);
            DirectChildren.Apply(obj => obj.InvalidateHashesRecursively(hashesToInvalidate));
        }


        internal void InvalidateHashes(HashType hashesToInvalidate, bool recurseIntoParent)
        {
            // The shortcut is skipped only for the very first CompilationInterface invalidation.
            if (
                !compilationInterfaceHashNeverInvalidated 
                || !HashAggregator.Includes(hashesToInvalidate, HashType.CompilationInterface))
            {
                if (hashAggregator.AreAllInvalid(hashesToInvalidate))
                {
                    // Even when everything is already invalid here, the request is still passed to
                    // the parent.
                    if (recurseIntoParent && parent != null) parent.InvalidateHashes(hashesToInvalidate);
                    return;
                }
            }

            // Reentrancy guard against cycles through referers, dependents or parents. While
            // Compilation|Debugger is running, a request for Compilation returns here, but a
            // request for General|Compilation goes on.
            if ((invalidatingHashes & hashesToInvalidate) == hashesToInvalidate)
            {
                // if we match hashToInvalidate, we are already invalidating before
                return;
            }
            var previousValue = invalidatingHashes;
            try
            {
                // The requested bits are added, not replaced, so nested invalidations of other
                // types are still guarded.
                invalidatingHashes = invalidatingHashes | hashesToInvalidate;

                // The undo operation is created before the aggregator state changes.
                Undo.Operations.CreateInvalidateHashes(this, hashesToInvalidate);
                hashAggregator.InnerInvalidateHashes(hashesToInvalidate);
                OnAfterHashInvalidation(hashesToInvalidate);

                if (HashAggregator.Includes(hashesToInvalidate, HashType.CompilationInterface))
                {
                    compilationInterfaceHashNeverInvalidated = false;
                    // A changed compilation interface makes each referer's Compilation and
                    // Debugger hashes invalid.
                    Referers.Apply(referer => referer.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                }

                if (HashAggregator.Includes(hashesToInvalidate, HashType.Compilation))
                {
                    InvalidateDependentsOnCompilationHashInvalidated();
                }

                // Parent propagation happens last, after this object's own dependents were
                // handled.
                if (recurseIntoParent && parent != null) parent.InvalidateHashes(hashesToInvalidate);
            }
            finally
            {
                // Restoring the saved value, rather than clearing it, keeps an outer
                // invalidation's bits in place when this call was nested.
                invalidatingHashes = previousValue;
            }
        }

        internal bool ShouldSaveGeneralHash
        {
            get
            {
                // Only the ESpace, content nodes and direct children of the ESpace save their
                // General hash.
                return this is ESpace
                    || this is Nodes.AbstractContentNode
                    || this.parent is ESpace;
            }
        }

        internal bool ShouldSaveDebuggerHash
        {
            get
            {
                return this.IsStackElement;
            }
        }

        internal virtual bool ShouldSaveCompilationHash
        {
            get
            {
                // Subclasses opt in to saving the compilation hash; the base never does.
                return false;
            }
        }

        /// <summary>
        /// Each constructor overload chains to the four-argument constructor, passing null for
        /// whatever it doesn't take.
        /// </summary>
        protected AbstractObject(AbstractObject parent, Action<AbstractObject> doBeforeAddToParent)
            : this(parent, null, doBeforeAddToParent, null)
        { }

        protected AbstractObject(AbstractObject parent)
            : this(parent, (ObjectKey)null)
        { }

        protected AbstractObject(AbstractObject parent, ObjectKey key)
            : this(parent, key, null, null)
        { }

        protected void InitHashAggregator()
        {
            // GetHash, HashIsValid and the invalidation members dereference hashAggregator without
            // a null check, so this must run before any of them.
            hashAggregator = new HashAggregator(this);
        }
    }
}
