/*
 * Defines the kind descriptors for two process flow nodes, Wait and Start, which supply each
 * node's tag, display name, icon, documentation flags and factory methods. Loading, merging and
 * insertion into a parent all call a Kind to build the node, either from an ObjectKey alone or
 * from a parent. During import, Wait resolves references through its base class first and then
 * through a top-level fallback. Start also fixes its link limits, its ordered property list and
 * its child collections, and loads its icon once in a static constructor. Start's scope cache and
 * scope entry classes add only a typed owner accessor to their base classes.
 */
using System;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using System.Drawing;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using System.Collections;
using BridaNia.Model.Implementation;
using System.Linq;

using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {

        public sealed partial class WaitActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IWaitNode {

            public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
                /// <summary>
                /// Static, so every Wait kind instance shares this one icon, and the Icon property
                /// returns it unchanged.
                /// </summary>
                private static readonly Icon _icon;

                #region AbstractObjectKind Overrides

                /// <inheritdoc/>
                public override string TagName
                {
                    // Fixed tag that identifies this kind; it uses the same ProcessNodes prefix as
                    // the Start tag below.
                    get { return "ProcessNodes.WaitActivity"; }
                }

                /// <inheritdoc/>
                public override string DisplayName
                {
                    get { return "Wait"; }
                }

                /// <inheritdoc/>
                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // The loader and merge paths both build a bare node from its key alone,
                    // whereas CreateInstanceInParent supplies a parent.
                    return new WaitActivity(key);
                }

                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new WaitActivity(key);
                }
                #endregion

                #region AbstractNodeKind Overrides
                /// <inheritdoc/>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // The second constructor argument is null here, while the matching Start
                    // factory passes only the parent.
                    return new WaitActivity(parent, null);
                }
                #endregion

                #region IImportableKind Members
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                {
                    // Base resolution is tried first, and the top-level lookup with referer,
                    // original identifier and importer runs only when the base returns null.
                    return base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    // Base data is set before the element's own data. The cast assumes self
                    // implements ITopLevelReferenceableElement and throws InvalidCastException
                    // otherwise.
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }
                #endregion

                #region IConsecutiveFiles Members
                /// <inheritdoc/>
                public override bool IsShownInESpaceTree
                {
                    get { return true; }
                }
                #endregion

                #region IHelpableKind members
                /// <inheritdoc/>
                public override int HelpId
                {
                    get { return 17018; }
                }
                #endregion

                #region DocGenerationMethodsAndProperties
                /// <summary>
                /// Wait flags itself as a documentation software unit, while Start reports a
                /// SoftwareUnitClass value instead.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get { return "Wait"; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }
                #endregion
            } // Kind
        } // WaitActivity

        public sealed partial class Start : AbstractProcessActivity, BridaNia.Model.Processes.Nodes.IStartNode {
            public sealed partial class Kind : AbstractProcessActivityKind<Kind> {
                /// <summary>
                /// Assigned once in the static constructor below, so it is already set whenever
                /// Icon is read.
                /// </summary>
                private static readonly Icon _icon;

                #region AbstractObjectKind Overrides
                /// <inheritdoc/>
                public override string TagName
                {
                    get { return "ProcessNodes.Start"; }
                }

                /// <inheritdoc/>
                public override string DisplayName
                {
                    get { return "Start"; }
                }

                /// <inheritdoc/>
                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Start(key);
                }

                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Start(key);
                }
                #endregion

                #region AbstractNodeKind Overrides
                /// <inheritdoc/>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // Unlike Wait, the Start constructor used for parent insertion takes only the
                    // parent.
                    return new Start(parent);
                }
                #endregion

                #region IFlowNodeKind Overrides
                /// <inheritdoc/>
                public override bool IsUnique
                {
                    // IsUnique is true for Start, and the link limits below restrict which links
                    // may attach to it.
                    get { return true; }
                }
                /// <inheritdoc/>
                public override int AllowedNonCommentInLinks
                {
                    // Zero allowed non-comment incoming links means only comment links may point
                    // at a Start node.
                    get { return 0; }
                }
                /// <inheritdoc/>
                public override int AllowedOutLinks
                {
                    get { return -1; }
                }
                #endregion

                #region IConsecutiveFiles Members
                /// <summary>
                /// Start overrides the diff-tree visibility, whereas Wait overrides
                /// IsShownInESpaceTree.
                /// </summary>
                public override bool IsShownInESpaceDiffTree
                {
                    get { return true; }
                }
                #endregion

                #region DocGenerationMethodsAndProperties
                public override string DocName
                {
                    get { return "Start"; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.ProcessNodes_Start; }
                }
                #endregion

                /// <summary>
                /// The iterator builds fresh pairs on every enumeration, in a fixed order: X and Y
                /// position, the disabled flag, then the creation, modification and merge audit
                /// fields.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Start exposes no runtime properties, so this returns an empty sequence
                    // instead of null, and callers can enumerate it safely.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Two child collections, in this order: the node's links, then the process
                        // activity metadata.
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    }
                }

                public Kind() { }

                static Kind() {
                    // The static constructor runs once before Kind is first used, so every Kind
                    // instance sees the same loaded icon.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Start.ico");
                }
            } // Kind

            /// <summary>
            /// Scope cache for a Start node that keeps the base cache behaviour and only narrows
            /// the owner's type.
            /// </summary>
            private class StartScopeCache : AbstractProcessActivityScopeCache {
                private Start Owner
                {
                    // The cast cannot fail through this class, because the only constructor
                    // accepts a Start as owner.
                    get { return (Start)owner; }
                }

                public StartScopeCache(Start owner) : base(owner) { }

                protected override void AddEntries() {
                    // Only base entries are added, so a Start contributes no scope entries beyond
                    // those of AbstractProcessActivityScopeCache.
                    base.AddEntries();
                }
            } // StartScopeCache

            /// <summary>
            /// Scope entry for a Start node. It passes its parent entry, context and owner straight
            /// to the base class.
            /// </summary>
            private class StartScopeEntry : AbstractProcessActivityScopeEntry {

                private Start Owner
                {
                    // OwnerObject comes from the owner given to the constructor, which must be a
                    // Start, so this cast holds for entries created here.
                    get { return (Start)OwnerObject; }
                }
                
                public StartScopeEntry(ScopeEntry parent, AbstractObject context, Start owner) : base(parent, context, owner) { }
            } // StartScopeEntry
        } // Start
    }
}
