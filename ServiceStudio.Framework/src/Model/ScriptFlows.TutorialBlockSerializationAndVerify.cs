/*
 * Defines how a TutorialBlock is persisted, relinked, merged and checked, using its name and its
 * model folder reference. The binary path pairs the undo-reader constructor with Serialize, and
 * the XML path pairs LoadPropertyAttributes with SavePropertyAttributes. In both paths the base
 * part comes first, then name, then folder. The folder reference is kept current through
 * ReplaceReferences, CleanupReferences and MergeRegularProperties. A name change invalidates
 * hashes on direct child nodes, and verification looks for loops. The property descriptor lists
 * are static, built lazily on first access and shared by every TutorialBlock.
 */
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Text;
using BridaNia.RuntimeCommon;
using ScriptFlows = ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Model.PropertyDescriptors;
// Generated code
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class TutorialBlock : ScriptFlows.AbstractTaskFlow, Interfaces.IReferedByName, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithModelFolder, Interfaces.IReferer
        {
            /// <summary>
            /// Static, so one list serves every TutorialBlock instance; it holds the name and
            /// folder descriptors once built.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Only ever set to an empty list, so the combined collection ends up holding just the
            /// specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined and reordered descriptor list, built once under the type lock in
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Constructor
            /// <summary>
            /// The base part is consumed first, then name, then folder, which is the order
            /// Serialize writes them after its own base call.
            /// </summary>
            public TutorialBlock(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _folder);
            }
            #endregion // Constructor
            #region Serialization
            /// <inheritdoc />
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Each field is written only if the writer asks for that property's metadata.
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write(_folder);
                }
            }
            /// <inheritdoc />
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                // The folder is resolved through the loader with this object passed in, rather
                // than read as a plain value.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }
            /// <inheritdoc />
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                {
                    // A null folder is passed through unchanged to SaveReference.
                    saver.SaveReference(this, FolderPropertyMetadata, null, (_folder == null ? null : _folder));
                }
            }
            #endregion // Serialization
            #region References
            /// <inheritdoc />
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // Reacts only when the object being replaced is the current folder; any other
                // replacement is left to the base class.
                if (_folder != null && previousObject == _folder)
                {
                    // The `as` cast yields null when the new object is not an AbstractModelFolder,
                    // so the folder is then cleared rather than set to a wrong type.
                    var newValue = ( newObject as AbstractModelFolder);
                    // Goes through SetFolder with ReferenceReplaced instead of assigning the
                    // field, so the setter's bookkeeping still runs.
                    SetFolder(newValue, SetReason.ReferenceReplaced);
                }
            }
            /// <inheritdoc />
            public override void CleanupReferences(AbstractObject previousObject)
            {
                // The assertion requires change tracking to be off, because the field below is
                // cleared directly with no undo record or property update.
                base.CleanupReferences(previousObject);
                (this.OwnerESpace.TrackChanges == false).MustBeTrue();
                if (_folder != null && previousObject == _folder)
                {
                    _folder = null;
                }
            }
            /// <summary>
            /// Returns an enumeration of all the objects related to this one
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // Base references are yielded first, and the folder last, only when one is
                    // set.
                    foreach (var referedObject in base.ReferedObjects)
                    {
                        yield return referedObject;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
            #endregion // References
            #region Scope
            /// <inheritdoc />
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TutorialBlockScopeEntry(parent, context, this);
            }
            #endregion // Scope
            #region Merge
            /// <inheritdoc />
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(FolderPropertyMetadata))
                {
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
            }
            /// <inheritdoc />
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // Assumes the matched foreign object is also a TutorialBlock; any other type makes
                // this cast throw.
                var foreignFlow = (ScriptFlows.TutorialBlock)Match.ForeignObject;
                // A skipped property is recorded in skippedProperties instead of being copied, so
                // callers can see what the merge left untouched.
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(foreignFlow.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(FolderPropertyMetadata))
                {
                    skippedProperties.Add(FolderPropertyMetadata);
                }
                else
                {
                    // The foreign folder is mapped to its local counterpart through MatchTree; a
                    // foreign block with no folder gives null.
                    var replicatedProperty = (foreignFlow.Folder ?? null) == null ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(foreignFlow.Folder);
                    // A local folder that is a zombie is dropped, so the merge sets no folder
                    // instead of pointing at it.
                    if (replicatedProperty != null && replicatedProperty.IsZombie)
                    {
                        replicatedProperty = null;
                    }
                    SetFolder(replicatedProperty, SetReason.Merge);
                }
            }
            /// <inheritdoc />
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TutorialBlockScopeCache(this);
            }
            #endregion
            #region Refresh
            /// <inheritdoc />
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Folder coercion runs only after import or merge, where the folder came from
                // outside rather than from an edit here.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            #endregion // Refresh
            #region IReferedByName
            /// <inheritdoc />
            bool Interfaces.IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    // A TutorialBlock must always have a name.
                    return false;
                }
            }
            /// <inheritdoc />
            PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    return NamePropertyDescriptor;
                }
            }
            #endregion // IReferedByName
            #region IObjectWithModelFolder
            /// <inheritdoc />
            BridaNia.MetaModel.IPropertyMetadata Interfaces.IObjectWithModelFolder.FolderPropertyMetadata
            {
                get
                {
                    return FolderPropertyMetadata;
                }
            }
            #endregion
            #region IReferer
            /// <inheritdoc />
            public override AbstractObject CustomViewParent
            {
                get
                {
                    // Views nest the block under its folder, or under nothing when no folder is
                    // set.
                    return Folder;
                }
            }
            /// <inheritdoc />
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (this.Folder != null)
                {
                    // With folder display name "Intro" and base name "Step1", the result is
                    // "Intro\Step1".
                    return this.Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
                }
                return base.GetDisplayNameUsedInReference(referer);
            }
            #endregion // IReferer
            /// <inheritdoc />
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access with no lock; after that, every instance gets the same
                    // list.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> {
                            NamePropertyDescriptor, FolderPropertyDescriptor
                         };
                    }
                    return specificProperties;
                }
            }
            /// <inheritdoc />
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the lazy build across threads, so the
                    // list is assembled and reordered only once.
                    lock (typeof(ScriptFlows.TutorialBlock))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is customized once here; later calls return the cached,
                            // already reordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <inheritdoc />
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                // Only name changes reach this block, and only direct children are invalidated,
                // not deeper descendants.
                if (metadata == NamePropertyMetadata)
                {
                    // Content nodes of each kind get two separate invalidations: compilation plus
                    // debugger hashes, then the compilation interface hash.
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    // Web screens and web blocks lose only compilation and debugger hashes, and
                    // process activities only the interface hash.
                    this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                }
            }
            #region Helper methods for caches and verifies
            /// <inheritdoc />
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                base.InvalidateDependentsOnRefererAddedOrRemoved();
                // Adding or removing a referer clears this block's own cached verify result, so
                // the next verify recomputes it.
                InvalidateSelfVerifyCache();
            }
            #endregion
            #region Verify
            /// <inheritdoc />
            internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // Fresh visited sets are passed on each call, so loop detection starts clean every
                // time verify runs.
                VerifyUtils.CheckLoop(this, new HashSet<BridaNia.ObjectKeys.ObjectKey>(), new HashSet<ScriptFlows.TutorialBlock>(), addMessage);
            }
            #endregion // Verify
        }
    }
}
