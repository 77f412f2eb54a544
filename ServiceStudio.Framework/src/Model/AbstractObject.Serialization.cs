/*
 * Creates, attaches, loads, saves and merges model objects. The normal constructor and LoadParent
 * both attach an object to its parent, set up its verify cache and register it with the owning
 * ESpace. The undo constructor and Serialize must read and write the same fields in the same
 * order. The load hooks run in two passes: critical attributes first, while objects are created,
 * then the full property attributes. Flags shared through the ESpace lock mark load, import and
 * merge phases for the rest of the code. Per-command generation counters limit view invalidation
 * to once per undo command.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractObject : BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, IObject, ITrackableObject, ISSSerializable,
        IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject,
        PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IComparable,
        ServiceStudio.Framework.Recorder.IRecordable, IObjectWithProxyForTelemetry, ServiceStudio.Common.Observability.ILoggable, ServiceStudio.Framework.Commands.IObjectCommandTarget
    {
        /// <summary>
        /// Cache for this object, linked to its parent's cache and registered with the owner ESpace
        /// by InitVerifyCache. It is null when the object needs no cache or after
        /// DeleteVerifyCache.
        /// </summary>
        private VerifyCache verifyCache;
        /// <summary>
        /// The UndoManager command generation at which the view was last invalidated.
        /// IncreaseViewGeneration compares against it so that invalidation happens at most once per
        /// command.
        /// </summary>
        private long viewGeneration;
        private readonly ObjectKey key;
        private AbstractObjectIdentifier id;
        /// <summary>
        /// Saved and restored around ExecuteDuringLoadOrImport, so nested calls bring back the
        /// outer value. It is read only under the ESpace lock.
        /// </summary>
        private bool isLoadingOrImporting;
        private bool isImporting;
        /// <summary>
        /// Filled with the raw OML attributes only while the owner ESpace is upgrading. Repeated
        /// loads add to the same dictionary.
        /// </summary>
        private Dictionary<string, string> rawProperties;
        /// <summary>
        /// While true, IncreaseViewGeneration does nothing. It is set and restored by
        /// DoWithoutIncreasingViewGeneration.
        /// </summary>
        private bool disableViewGenerationIncrease;
        /// <summary>
        /// Same per-command guard as viewGeneration, but used for
        /// IncreaseChildCollectionsViewGeneration.
        /// </summary>
        private long childCollectionsViewGeneration;
        /// <summary>
        /// Attaches a new object to its parent in a fixed order: validate the parent, create the
        /// key, register with undo, set up the hash and verify cache, add to the parent, then
        /// refresh names, registrations, ancestor views and change tracking.
        /// </summary>
        protected AbstractObject(AbstractObject? parent, ObjectKey? key, Action<AbstractObject>? doBeforeAddToParent,
            Action<AbstractObject>? doAfterCreateKey)
        {
            // The object starts as a zombie. The system-object branch below clears the flag once
            // the ESpace has registered the object.
            _isZombie = true;
            // Only an ESpace may have no parent. The kind check below throws before any key or
            // undo registration happens.
            if (parent == null)
            {
                this.MustBe<ESpace>();
            }
            else
            {
                DebugExtensions.MustBeFalse(parent.IsZombie);
                if (!AbstractObjectKind.IsAllowedIn(parent))
                {
                    throw new InvalidOperationException(
                        $"{AbstractObjectKind.DisplayName} objects can't be children of {parent.AbstractObjectKind.GetDisplayName(parent)} objects");
                }
            }

            // Runs before the parent field is set, so the callback sees the object without a
            // parent or key.
            doBeforeAddToParent?.Invoke(this);

            if (parent != null)
            {
                this.parent = parent;
            }

            // With no supplied key, the kind makes one from the parent and the collection index. A
            // root object uses CollectionIndex.None.
            this.key = key ?? AbstractObjectKind.NewKey(parent, parent == null ? CollectionIndex.None : CollectionMetadata.Index);
            if (this.key.NeedsParent)
            {
                this.key.Parent = parent.Key;
            }

            doAfterCreateKey?.Invoke(this);

            // Undo registration happens before the verify cache and the parent link, so later
            // steps are recorded against a known object.
            UndoManager.OnNew(this, OwnerESpace);

            InitHashAggregator();
            // Verify caches are skipped while the ESpace builds system structures. When the parent
            // is loading or importing, forLoad lets InitVerifyCache reuse a cache the ESpace
            // already holds.
            if (NeedsVerifyCache && !OwnerESpace.IsCreatingSystemStructures)
            {
                InitVerifyCache(parent is { IsLoadingOrImporting: true });
            }

            RemoveFromScopeUntilNextRefreshState();

            HandleNewObjectDuringMerge();

            if (parent != null)
            {
                // System objects go into the ESpace's system object list instead of a parent
                // collection, so their collection metadata comes from the ESpace.
                if (AbstractObjectKind.IsSystemObject)
                {
                    // Our only system objectKind is ESpace, so parent is an indirect ESpace
                    parent.MustBe<ESpace>();
                    _collectionMetadata = OwnerESpace.AddSystemObject(this);
                    IsZombie = false;
                }
                else
                {
                    // The false argument is the lazy-loading flag, which InnerLoadParent passes
                    // through from its caller.
                    Execute(AddToParentAction.GetInstance(false));
                }
            }

            AcknowledgeNewTopLevelReferenceableElementIfNeeded();

            // Names that depend on the parent can only be computed once the object is attached.
            if (AbstractObjectKind.NameDependsOnParent || this is IReferedInScope)
            {
                OnAfterNameChange();
            }

            OwnerESpace.RegisterCompilationUnit(this);
            OwnerESpace.RegisterLicensedFeature(this);

            // The nearest ancestor with a custom view is refreshed and its child-collection
            // generation is raised, so it shows the new child.
            var firstAncestorWithView = CustomViewParent;
            if (firstAncestorWithView != null)
            {
                firstAncestorWithView.ForceViewRefresh();
                firstAncestorWithView.IncreaseChildCollectionsViewGeneration();
            }

            // Passing true allows CreatedBy to be stamped as well as the modification fields.
            SetChangeTracking(true);
        }

        // Returns if the tracking properties where set
        internal bool SetChangeTracking(bool creating)
        {
            // Stamps only when the object implements change tracking, the ESpace tracks changes,
            // and no merge is running or the merge is at the MergeMergeableProperties step.
            // Otherwise it returns false with no change.
            if (this is IObjectWithChangeTracking objWithChangeTracking)
            {
                if (OwnerESpace.TrackChanges || (Runtime.Instance.IsStandalone && OwnerESpace.TrackChanges))
                {
                    if (MergeStep == MergeStep.NotMerging || MergeStep == MergeStep.MergeMergeableProperties)
                    {
                        ExecuteDuringLoadOrImport(
                            () =>
                            {
                                var developerId = Runtime.Instance.GetDeveloperId(OwnerESpace);
                                // CreatedBy is set only on creation and only for user-visible
                                // objects. Every other stamp updates only the LastModified fields.
                                if (creating && IsUserVisible)
                                {
                                    objWithChangeTracking.CreatedBy = developerId;
                                }

                                objWithChangeTracking.LastModifiedBy = developerId;
                                objWithChangeTracking.LastModifiedDate = DateTime.UtcNow;

                                // Also must clear the merge data
                                if (objWithChangeTracking.LastMergedDate != default(DateTime))
                                {
                                    // A local change clears any earlier merge stamp, so
                                    // LastMergedDate never survives a later edit.
                                    objWithChangeTracking.LastMergedBy = null;
                                    objWithChangeTracking.LastMergedDate = default(DateTime);
                                }
                            });
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both merge options fall back to false when no match tree is found on this object or its
        /// ancestors.
        /// </summary>
        private bool OverrideCreatedBy => MatchTree?.OverrideCreatedBy ?? false;

        private bool TreatMergeAsModification => MatchTree?.TreatMergeAsModification ?? false;

        /// <summary>
        /// During load it first reuses the cache the ESpace already holds for this key. Otherwise
        /// it builds a new cache chained to the parent's cache and registers it.
        /// </summary>
        internal void InitVerifyCache(bool forLoad)
        {
            if (forLoad)
            {
                this.verifyCache = OwnerESpace.TryGetVerifyCache(key);
                if (this.verifyCache != null)
                {
                    return;
                }
            }

            VerifyCache? parentCache = parent == null ? null : OwnerESpace.GetVerifyCache(parent.key);
            // && binds tighter than |, so this reads as SkipValidation | (forLoad &&
            // !NeedsFullVerify). For example, SkipValidation false, forLoad true and
            // NeedsFullVerify false give doNotVerify true.
            var doNotVerify = SkipValidation | forLoad && !OwnerESpace.Oml.NeedsFullVerify;
            // Only the ESpace itself, whose key equals the ESpace key, may lack a parent cache.
            DebugExtensions.MustBeTrue(parentCache != null || key == OwnerESpace.key);
            this.verifyCache = new VerifyCache(OwnerESpace, key, this is IPropertyObject, parentCache, doNotVerify,
                OwnerESpace.VerifyCachesReaderWriterLock);
            if (!doNotVerify)
            {
                // Hidden warnings the ESpace kept for this key are popped and applied only to
                // caches that verify.
                var pendingHiddenWarnings = OwnerESpace.TryPopPendingHiddenWarnings(Key);
                if (!pendingHiddenWarnings.IsEmpty())
                {
                    this.verifyCache.SetHiddenMessages(OwnerESpace, pendingHiddenWarnings);
                }
            }

            OwnerESpace.AddVerifyCache(this.verifyCache);
            // Recorded in Operations, paired with CreateDeleteVerifyCache in DeleteVerifyCache.
            Operations.CreateCreateVerifyCache(this);
        }

        /// <summary>
        /// Does nothing when there is no cache. Otherwise it unregisters the cache from the ESpace,
        /// clears the field and records the deletion.
        /// </summary>
        internal void DeleteVerifyCache()
        {
            if (verifyCache == null)
            {
                return;
            }

            OwnerESpace.RemoveVerifyCache(verifyCache);
            verifyCache = null;
            Operations.CreateDeleteVerifyCache(this);
        }

        public bool FromSystemStructure => FixedKeys.SystemStructureObjectKeys.Contains(this.Key);

        /// <summary>
        /// System objects and objects whose keys are fixed system-structure keys never get a verify
        /// cache.
        /// </summary>
        internal virtual bool NeedsVerifyCache => !this.AbstractObjectKind.IsSystemObject && !FromSystemStructure;

        // If the current object doesn't need verifycache, setting hidden messages won't do anything
        // however we could check that because the hidden messages are not added to the ownerESpace's pendingHiddenMessages
        // and we end up leaking a bit of memory.
        public void CloneHiddenMessagesFrom(AbstractObject other)
        {
            DebugExtensions.MustBe(AbstractObjectKind, other.AbstractObjectKind);
            if (NeedsVerifyCache)
            {
                // Each hidden message is rebuilt against this object, keeping its property names,
                // message id and parameters. The other object must have a verify cache.
                var hiddenMessages = other.VerifyCache!.OwnHiddenMessages
                    .Select(msg => new VerifyMessage(this, msg.PropertyNames, msg.MessageId, msg.MessageParameters)).ToArray();

                verifyCache!.SetHiddenMessages(OwnerESpace, hiddenMessages);
            }
        }

        // For tests
        protected AbstractObject(ObjectKey key)
        {
            // Sets only the key. Parent, hash and verify cache are left unset.
            _isZombie = true;
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
            this.key = key;
        }

        /// <summary>
        /// Rebuilds an object from undo data. It reads id, key, parent and then text resources, in
        /// the same order that Serialize writes them when ForUndo is set.
        /// </summary>
        protected AbstractObject(IUndoDeserializer reader)
        {
            _isZombie = true;

            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);

            reader.Read(out id);
            // The reader registers this instance between reading the id and the key.
            reader.Register(this);
            reader.Read(out key);
            reader.Read(out parent);
            if (AbstractObjectKind.StoresTextResources)
            {
                reader.Read(out _textResources);
            }

            InitHashAggregator();
            // The ESpace comes from the deserialized identifier. No verify cache is created on
            // this path.
            id.OwnerESpace.RegisterCompilationUnit(this);
            id.OwnerESpace.RegisterLicensedFeature((AbstractObject)this);
        }

        /// <summary>
        /// Undo writes put Id, key and parent first, matching the undo constructor. Text resources
        /// are written in both undo and non-undo modes when the kind stores them and the writer
        /// accepts that collection.
        /// </summary>
        public virtual void Serialize(IBinarySerializer writer)
        {
            if (writer.ForUndo)
            {
                DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
                writer.Write(Id);
                writer.Write(key);
                writer.Write(parent);
            }

            if (AbstractObjectKind.StoresTextResources && writer.ShouldSerialize(TextResourcesCollectionMetadata))
            {
                writer.Write(textResources!);
            }
        }

        /// <summary>
        /// The import flag is set only for the duration of InnerLoadParent. The finally block
        /// restores the earlier value even if loading throws or calls are nested.
        /// </summary>
        public void LoadParent(AbstractObject? parent, bool isImporting = false, bool isLazyLoading = false)
        {
            var wasImporting = this.isImporting;
            this.isImporting = isImporting;
            try
            {
                InnerLoadParent(parent, isLazyLoading);
            }
            finally
            {
                this.isImporting = wasImporting;
            }
        }

        /// <summary>
        /// Attaches an object created during OML loading. The parent must not be set yet. The kind
        /// check and the add run with the parent flagged as loading, and the add runs inside the
        /// ESpace scope-cache change so lazy loads are handled.
        /// </summary>
        protected virtual void InnerLoadParent(AbstractObject? parent, bool isLazyLoading)
        {
            DebugExtensions.MustNotBeSet(this.parent);
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
            if (parent == null)
            {
                this.MustBe<ESpace>();
            }
            else
            {
                parent.ExecuteDuringLoadOrImport(() =>
                {
                    var message = StringUtils.F(
                        "Kind '{0}' is not allowed in parent of kind '{1}'",
                        AbstractObjectKind.TagName,
                        parent.AbstractObjectKind.TagName);
                    DebugExtensions.MustBeTrue(AbstractObjectKind.IsAllowedIn(parent), message);
                });

                this.parent = parent;

                UndoManager.OnNew(this, OwnerESpace);

                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    parent.ExecuteDuringLoadOrImport(() =>
                    {
                        Execute(AddToParentAction.GetInstance(isLazyLoading));
                    });
                });
            }

            InitHashAggregator();
            DebugExtensions.MustBeTrue(NeedsVerifyCache);
            // forLoad true, so a cache the ESpace already holds for this key is reused before a
            // new one is built.
            InitVerifyCache(true);
            OwnerESpace.RegisterCompilationUnit(this);
        }

        /// <remarks>
        ///     Critical property loaders should not use <see cref="IObjectSimpleAttributeReader.GetReference"/>, as that
        ///     method relies on the model being completely loaded
        /// </remarks>
        public virtual void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);

            // Stored hashes are loaded only when the file's hash algorithm version equals the
            // current one. Otherwise they are ignored and the hashes are computed again.
            if (OwnerESpace.Oml.Header.HashAlgorithmVersion == ModelConstants.HashAlgorithmVersion)
            {
                hashAggregator.Load(this, loader);
            }

            // Raw attributes are kept only during an upgrade. The first call creates the
            // dictionary and later calls add to it.
            if (ownerESpace.IsUpgrading)
            {
                if (rawProperties != null)
                {
                    rawProperties.AddRange(loader.GetAttributes()!);
                }
                else
                {
                    rawProperties = loader.GetAttributes()!.ToDictionary();
                }
            }

            if (IsMergeUnit)
            {
                // Only merge units carry this attribute. SavePropertyAttributes writes it back
                // under the same condition.
                this.lastModifiedByCommand = loader.GetGuid(FrameworkConstants.Properties.LastModifiedByCommand);
            }
        }

        internal void SetCompilationHashes(BridaNia.FrameworkExtensions.Hash compilationHash,
            BridaNia.FrameworkExtensions.Hash compilationInterfaceHash)
        {
            // Uses the same version guard as LoadPropertyAttributes, so hashes are not mixed
            // across algorithm versions.
            if (OwnerESpace.Oml.Header.HashAlgorithmVersion == ModelConstants.HashAlgorithmVersion)
            {
                hashAggregator.SetCompilationHashes(compilationHash, compilationInterfaceHash);
            }
        }

        /// <summary>
        ///     This is used to load elements from the OML that are critical to having a well-formed model.
        ///     It is different from <see cref="LoadPropertyAttributes"/> because this method is
        ///     executed while the OML is deserialized (all objects in the OML are created, in a DFS order).
        ///     <see cref="LoadPropertyAttributes"/> is executed after that.
        /// </summary>
        /// <remarks>
        ///     Critical property loaders cannot use <see cref="IObjectSimpleAttributeReader.GetReference"/>, as that
        ///     method relies on the model being completely loaded.
        /// </remarks>
        public virtual void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            DebugExtensions.MustBeFalse(this.AbstractObjectKind.IsSystemObject);
        }

        public virtual void LoadPropertyElements(IObjectAttributeReader loader)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
        }

        /// <summary>
        /// Writes the object's own key, then refreshes cached properties before the hash aggregator
        /// saves, so the saved hashes match the current state.
        /// </summary>
        public virtual void SavePropertyAttributes(IXmlSerializer saver)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);

            saver.AddOwnKey(this);
            RefreshCacheProperties();
            hashAggregator.Save(this, saver);

            if (IsMergeUnit)
            {
                saver.AddAttribute(FrameworkConstants.Properties.LastModifiedByCommand, this.lastModifiedByCommand);
            }
        }

        public virtual void SavePropertyElements(IXmlSerializer saver)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);
        }

        [DebuggerNonUserCode]
        internal void LoadWrapper(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // When operations create new objects of kinds that have an eager creation strategy for their children,
                // the ESpace could end up with objects whose children map hasn't been created,
                // which wreaks havock on later operations (such as removing the object or its children)
                // If the loading is already in progress this is irrelevant -- we must only do it here
                // because the Execute is deferring the operations to the end of the current load
                // (and we must also not do it if the exception is a children-specific loader error already)
                if (parent != null && !IsZombie && ex is not LoadChildrenException)
                {
                    parent.ExecuteDuringLoadOrImport(() => { Execute(RemoveFromParentAction.Instance); });
                }

                // A bare throw keeps the original stack trace, so callers still see the failure
                // after the removal is queued.
                throw;
            }
        }

        public virtual void LoadChildren(IXmlDeserializer loader)
        {
            InnerLoadChildren(loader);
        }

        protected virtual void InnerLoadChildren(IXmlDeserializer loader)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);

            // Text resources are the only child collection loaded here. Subclasses add their own
            // collections.
            if (AbstractObjectKind.StoresTextResources)
            {
                loader.LoadChildren(this, CollectionIndex.TextResources);
            }
        }

        public virtual void SaveChildren(IXmlSerializer saver)
        {
            DebugExtensions.MustBeFalse(AbstractObjectKind.IsSystemObject);

            // Mirrors InnerLoadChildren, saving the same text resources collection.
            if (AbstractObjectKind.StoresTextResources)
            {
                saver.SaveChild(this, TextResourcesCollectionMetadata, textResources!);
            }
        }

        /// <summary>
        /// Calls the visitor on entry and exit of each object. When the visitor needs ordered
        /// children, OrderBy(o =&gt; o) sorts them through the class's IComparable; otherwise
        /// DirectChildren order is kept.
        /// </summary>
        [DebuggerNonUserCode]
        public VisitorResult Accept(RecursiveVisitor visitor) => this.RecursivelyAccept(obj => obj.CallOnEnterOfVisitor(visitor), obj => obj.CallOnExitOfVisitor(visitor),
                obj => (visitor.NeedsChildrenInOrder
                        ? obj.DirectChildren.OrderBy(o => o)
                        : obj.DirectChildren));

        /// <summary>
        /// The base class exposes no property descriptors; subclasses override this.
        /// </summary>
        public virtual IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties => Enumerable.Empty<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor>();

        public bool HasAnyTranslation(string resourceName)
        {
            if (this.textResources == null)
            {
                return false;
            }

            // SingleOrDefault throws InvalidOperationException when two resources share the name.
            // Unlike GetTranslation, this method does not catch that.
            var tRes = textResources.Resources.SingleOrDefault(res => res.Name == resourceName);
            if (tRes == null)
            {
                return false;
            }

            return tRes.Translations.Any();
        }

        /// <summary>
        /// Returns null when there are no text resources, no resource with the name, or no
        /// translation for the culture.
        /// </summary>
        public string? GetTranslation(string resourceName, CultureInfo culture)
        {
            if (this.textResources == null)
            {
                return null;
            }

            Translation translation;

            // The catch also covers duplicate resource names, because the resource lookup is
            // inside the try block.
            try
            {
                var tRes = textResources.Resources.SingleOrDefault(res => res.Name == resourceName);
                translation = tRes?.Translations.SingleOrDefault(trans => trans.Culture.Equals(culture));
                if (translation == null)
                {
                    return null;
                }
            }
            catch (InvalidOperationException)
            {
                // This means that there are multiple translations for the same culture
                // Expected behaviour is that the value will not be returned
                TelemetryParameters parameters = new()
                {
                    { "resource_name", resourceName },
                    { "culture_name", culture.DisplayName }
                };

                // Reports a telemetry event with the resource name and the culture's display name,
                // then returns null.
                SSTelemetry.Statistics.Generic("LocalesMergeCrash", parameters);
                return null;
            }

            return translation.Value;
        }

        /// <summary>
        /// Only updates a translation that already exists. A missing resource or culture leaves the
        /// object unchanged, and no translation is created.
        /// </summary>
        public void SetTranslation(string resourceName, CultureInfo culture, string value)
        {
            if (this.textResources == null)
            {
                return;
            }

            var tRes = textResources.Resources.SingleOrDefault(res => res.Name == resourceName);

            if (tRes == null)
            {
                return;
            }

            var translation = tRes.Translations.SingleOrDefault(trans => trans.Culture.Equals(culture));

            if (translation == null)
            {
                return;
            }

            translation.Value = value;
        }

        internal virtual void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
        }

        internal void MergeChangeTrackingProperties()
        {
            if (!OwnerESpace.TrackChanges)
            {
                return;
            }

            if (this is IObjectWithChangeTracking objWithTracking)
            {
                // The cast is direct, so the matched foreign object must also implement change
                // tracking.
                var foreignWithTracking = (IObjectWithChangeTracking)Match.ForeignObject;
                var developerId = Runtime.Instance.GetAggregator(OwnerESpace).DeveloperId;

                if (TreatMergeAsModification)
                {
                    // This path is merge action CreateMove or Update, we're sure this is a modification
                    if (objWithTracking.CreatedBy == null || OverrideCreatedBy)
                    {
                        // CreatedBy is filled only when it is empty or the match tree asks to
                        // override it.
                        objWithTracking.CreatedBy = developerId;
                    }
                    objWithTracking.LastModifiedBy = developerId;
                    objWithTracking.LastModifiedDate = DateTime.UtcNow;
                }
                else
                {
                    // This path is merge action Create, we don't know if it is a creation or a modification
                    // We set the Merge date if the LastModifiedDate changed
                    if (foreignWithTracking.LastModifiedDate != default(DateTime) &&
                        foreignWithTracking.LastModifiedDate < objWithTracking.LastModifiedDate)
                    {
                        // First Merge
                        if (foreignWithTracking.LastMergedDate == default(DateTime))
                        {
                            // Runs only when the foreign modification date is set and earlier than
                            // the local one. A foreign object that was never merged is stamped
                            // with the current developer and time.
                            objWithTracking.LastMergedBy = developerId;
                            objWithTracking.LastMergedDate = DateTime.UtcNow;
                        }
                        else
                        {
                            // Otherwise the foreign object's earlier merge stamp is carried over.
                            objWithTracking.LastMergedBy = foreignWithTracking.LastMergedBy;
                            objWithTracking.LastMergedDate = foreignWithTracking.LastMergedDate;
                        }
                    }

                    // In this branch the local modification fields always take the foreign values.
                    // For example, with foreign date T1 earlier than local T2, the object ends
                    // with LastModifiedDate T1 and a merge stamp.
                    objWithTracking.LastModifiedBy = foreignWithTracking.LastModifiedBy;
                    objWithTracking.LastModifiedDate = foreignWithTracking.LastModifiedDate;
                }
            }
        }

        /// <summary>
        /// Returns early when the kind stores no text resources or the foreign object has none.
        /// Automatic merge applies only Update and Create property pairs. The full merge replaces
        /// the translations with the foreign set.
        /// </summary>
        internal virtual void MergeTextResources()
        {
            if (!this.AbstractObjectKind.StoresTextResources)
            {
                return;
            }

            AbstractObject existing = this;
            AbstractObject foreign = Match.ForeignObject;
            if (foreign.TextResources == null)
            {
                return;
            }

            var match = foreign.Match!;
            if (match.Tree.TryAutomaticMergeNonMergeUnitObjects)
            {
                // automatic merge via undo
                if (existing.TextResources == null)
                {
                    // The created instance is not stored; later lines reach it through
                    // this.TextResources.
                    new TextResources(this);
                }

                var textResProperties = match.Properties.Where(p =>
                    p.MergeAction.IsOneOf(MergeAction.Update, MergeAction.Create));
                foreach (var prop in textResProperties)
                {
                    if (prop is TextResourceTranslationBehaviorPropertyPair trPropBehavior)
                    {
                        this.TextResources!.CreateOrUpdateTranslationBehavior(trPropBehavior.ResourceName,
                            (TranslationBehavior)trPropBehavior.ForeignValue);
                    }
                    else if (prop is TextResourceTranslationPropertyPair trProp)
                    {
                        this.TextResources!.CreateOrUpdateTranslation(trProp.Culture, trProp.ResourceName,
                            (string)trProp.ForeignValue);
                    }
                }
            }
            else
            {
                // full json merge
                if (existing.TextResources == null)
                {
                    new TextResources(this);
                }
                else
                {
                    // Deletes the translations for every locale of the foreign ESpace before
                    // copying, so translations removed on the foreign side do not remain.
                    foreign.OwnerESpace.Locales.Apply(locale => DeleteTranslations(locale.Culture));
                }

                foreach (var tr in foreign.TextResources.Resources)
                {
                    this.TextResources!.CreateOrUpdateTranslationBehavior(tr.Name, tr.TranslationBehavior);
                    foreach (var tl in tr.Translations)
                    {
                        this.TextResources!.CreateOrUpdateTranslation(tl.Culture, tr.Name, tl.Value);
                    }
                }
            }
        }

        internal virtual void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
        }

        internal virtual void MergeSequencesOrder()
        {
        }

        protected virtual ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor? InnerGetPropertyByName(string name)
        {
            return null;
        }

        public virtual ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name)
        {
            // A null result means the name is unknown to this kind.
            return InnerGetPropertyByName(name);
        }

        public virtual object? GetPropertyValue(string propertyName)
        {
            // Returns null both for an unknown property and for a null value, so callers cannot
            // tell the two apart.
            var pd = GetPropertyByName(propertyName);

            if (pd != null)
            {
                var value = pd.GetValue(this);

                if (value != null)
                {
                    return value;
                }

                return null; // Generic return for null
            }

            return null;
        }

        public virtual void SetPropertyValue(string propertyName, object? value)
        {
            // Unknown property names are ignored with no error.
            var pd = GetPropertyByName(propertyName);

            if (pd != null)
            {
                pd.SetValue(this, value);
            }
        }

        public virtual CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // The TextResources kind maps to its collection only on kinds that store text
            // resources; every other kind returns null.
            if (this.AbstractObjectKind.StoresTextResources && kind == AbstractObjectKind<TextResources.Kind>.Instance)
            {
                return TextResourcesCollectionMetadata;
            }

            return null;
        }

        public void DoWithoutIncreasingViewGeneration(Action operation)
        {
            // The earlier value is restored in finally, so nested calls keep the outer setting.
            var wasDisabled = disableViewGenerationIncrease;
            disableViewGenerationIncrease = true;
            try
            {
                operation();
            }
            finally
            {
                disableViewGenerationIncrease = wasDisabled;
            }
        }

        [DebuggerNonUserCode]
        internal void ExecuteDuringLoadOrImport(Action operation)
        {
            // The flag is set and restored while the ESpace lock is held. The inner finally
            // restores it before the lock is released.
            EnterLockESpace();
            try
            {
                var wasLoadingOrImporting = isLoadingOrImporting;
                isLoadingOrImporting = true;
                try
                {
                    operation();
                }
                finally
                {
                    isLoadingOrImporting = wasLoadingOrImporting;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        [DebuggerNonUserCode]
        internal void ExecuteDuringImport(Action operation)
        {
            // Same lock and restore pattern as ExecuteDuringLoadOrImport, but for the import flag
            // alone.
            EnterLockESpace();
            try
            {
                var wasImporting = isImporting;
                isImporting = true;
                try
                {
                    operation();
                }
                finally
                {
                    isImporting = wasImporting;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        public bool IsLoadingOrImporting
        {
            get
            {
                // Reads under the same ESpace lock that the Execute methods hold while they change
                // the flag.
                EnterLockESpace();
                try
                {
                    return isLoadingOrImporting;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        public bool IsImporting
        {
            get
            {
                EnterLockESpace();
                try
                {
                    return isImporting;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        /// <summary>
        /// Subclasses override this when critical property descriptors load later.
        /// </summary>
        internal virtual bool HasCriticalPropertyDescriptorsLoaded => true;

        public bool IsMerging => MergeStep != MergeStep.NotMerging;

        protected void RegisterActionForBeforeRefreshState(Action action)
        {
            // Valid only while merging, because MatchTree is null outside a merge.
            DebugExtensions.MustBeTrue(IsMerging, "This method can only be used during a merge operation");

            MatchTree!.RegisterActionForBeforeRefreshState(action);
        }

        public MatchTree? MatchTree
        {
            get
            {
                // Uses this object's own match unless it is a stale one to ignore. Otherwise it
                // walks up the parents, and returns null at the root when no ancestor has a match.
                if (match != null && !IsStaleMatchToIgnore(match))
                {
                    return match.Tree;
                }

                if (parent != null)
                {
                    return parent.MatchTree;
                }

                return null;
            }
        }

        internal MergeStep MergeStep => MatchTree?.MergeStep ?? MergeStep.NotMerging;

        /// <summary>
        /// Raises at most once per undo command. For example, with viewGeneration 6 and
        /// CurrentCommandGeneration 7 it records an invalidation, stores 7 and returns true; a
        /// second call in the same command returns false.
        /// </summary>
        internal bool IncreaseViewGeneration()
        {
            if (disableViewGenerationIncrease)
            {
                return false;
            }

            if (viewGeneration != UndoManager.CurrentCommandGeneration)
            {
                // The recorded callback calls IncreaseViewGeneration again on the object.
                Operations.CreateInvalidateCache(this, Operations.CacheType.ViewGeneration, obj => obj.IncreaseViewGeneration());
                viewGeneration = UndoManager.CurrentCommandGeneration;
                return true;
            }

            return false;
        }

        internal bool IncreaseChildCollectionsViewGeneration()
        {
            // Uses the same per-command guard as IncreaseViewGeneration, but ignores
            // disableViewGenerationIncrease.
            if (childCollectionsViewGeneration != UndoManager.CurrentCommandGeneration)
            {
                Operations.CreateInvalidateCache(this, Operations.CacheType.ChildCollectionsViewGeneration, obj => obj.IncreaseChildCollectionsViewGeneration());
                childCollectionsViewGeneration = UndoManager.CurrentCommandGeneration;
                return true;
            }

            return false;
        }

        public void IncreaseScopeEntryChildrenGeneration()
        {
            // Unlike the view counters, this one has no per-command guard, so every call records
            // an invalidation.
            Operations.CreateInvalidateCache(this, Operations.CacheType.ScopeEntryChildrenGeneration, obj => obj.IncreaseScopeEntryChildrenGeneration());
            InnerIncreaseScopeEntryChildrenGeneration();
        }
    }
}
