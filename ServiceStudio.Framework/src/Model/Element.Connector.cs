/*
 * Describes the metadata for four kinds of logic links (Sequence, True, Comment and Condition)
 * inside the static Links class. Each nested Kind singleton reports a tag and display name, builds
 * new link objects from an ObjectKey when loading or merging, decides which parent node kinds may
 * hold the link, and lists its property and child collection metadata. The Sequence and True links
 * also carry private scope cache and scope entry classes. Those classes only cast their owner to
 * the concrete link type and hand all other work to the AbstractLink base classes.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using BridaNia.Model.Logic;
using BridaNia.Model.Data;

using ServiceStudio.Properties;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes;
using BridaNia.Model.Implementation.Keys;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Namespace with logic links
    /// </summary>
    public static partial class Links
    {
        /// <summary>
        /// Sequence link.
        /// </summary>
        public sealed partial class Sequence : AbstractLink
        {
            public sealed partial class Kind : AbstractLinkKind<Kind>
            {
                #region Metadata

                /// <summary>
                /// Sequence and True both show "Connector" as their display name, so this tag is
                /// the value that tells the two kinds apart.
                /// </summary>
                public override string TagName
                {
                    get { return "Links.Sequence"; }
                }

                public override string DisplayName
                {
                    get { return "Connector"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// The loader factory and the merge factory both build the same Sequence from the
                /// key, so loaded links and merged links end up with the same concrete type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Sequence(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Sequence(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The base check runs first and the && chain stops at the first failure. The
                    // != tests compare against exact singleton kind instances, while the 'is'
                    // tests reject every subclass of the web-content and non-queue SMS content
                    // node kinds.
                    return base.IsAllowedInKind(parentKind)
                        && parentKind != Nodes.Comment.Kind.Instance
                        && parentKind != Nodes.If.Kind.Instance
                        && parentKind != Nodes.Switch.Kind.Instance
                        && !(parentKind is Nodes.AbstractWebContentNodeKind)
                        && !(parentKind is Nodes.AbstractNonQueueSMSContentNodeKind)
                        && parentKind != Nodes.WaitForMessage.Kind.Instance
                        && parentKind != Nodes.DiagramEntity.Kind.Instance;
                }

                /// <summary>
                /// This is the software unit class that identifies Sequence links. True links
                /// report LinksTrue instead.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.LinksSequence; }
                }

                #endregion

                #region Properties

                /// <summary>
                /// This is a lazy iterator, so each enumeration yields just the single target-node
                /// descriptor/metadata pair.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                #endregion

                #region Children

                /// <summary>
                /// The metadata collection is the only child collection that this kind reports.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {

                        yield return MetadataCollectionMetadata;
                        yield break;
                    }
                }
                #endregion
            }

            #region ScopeCache

            /// <summary>
            /// AddEntries only calls the base method, so a Sequence adds no scope entries beyond
            /// the ones AbstractLinkScopeCache supplies.
            /// </summary>
            private class SequenceScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// 'new' hides the base Owner with a typed view of the same object. The cast can
                /// succeed because the constructor accepts only a Sequence.
                /// </summary>
                private new Sequence Owner
                {
                    get { return (Sequence)owner; }
                }

                public SequenceScopeCache(Sequence owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region ScopeEntry
            
            /// <summary>
            /// Adds nothing to AbstractLinkScopeEntry except a typed Owner. The constructor passes
            /// the parent, the context and the owner straight to the base class.
            /// </summary>
            private class SequenceScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject, which is set by the base constructor from the Sequence
                /// argument.
                /// </summary>
                private new Sequence Owner
                {
                    get { return (Sequence)OwnerObject; }
                }

                public SequenceScopeEntry(ScopeEntry parent, AbstractObject context, Sequence owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        /// <summary>
        /// True link.
        /// </summary>
        public sealed partial class True : AbstractLink
        {
            public sealed partial class Kind : AbstractLinkKind<Kind>
            {
                #region Metadata

                public override string TagName
                {
                    get { return "Links.True"; }
                }

                public override string DisplayName
                {
                    get { return "Connector"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// As with Sequence, the loader path and the merge path produce identical True
                /// instances.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new True(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new True(key);
                }

                /// <summary>
                /// Unlike Sequence, this calls BaseIsAllowedInKind and then requires the parent to
                /// be exactly the If kind instance. A Switch or WaitForMessage parent is therefore
                /// rejected even if the base check accepts it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.If.Kind.Instance;
                }

                /// <summary>
                /// True overrides this to return true, while the Sequence kind keeps the inherited
                /// value.
                /// </summary>
                public override bool IsUnique
                {
                    get { return true; }
                }

                /// <summary>
                /// This is the "True" label for the link, which differs from its display name,
                /// "Connector".
                /// </summary>
                public override string LinkLabel
                {
                    get { return "True"; }
                }

                /// <summary>
                /// The documentation name is "ConnectorTrue", even though ExcludeFromAutoDoc also
                /// returns true for this kind.
                /// </summary>
                public override string DocName
                {
                    get { return "ConnectorTrue"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.LinksTrue; }
                }

                #endregion

                #region Properties

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                #endregion

                #region Children

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {

                        yield return MetadataCollectionMetadata;
                        yield break;
                    }
                }
                #endregion
            }

            #region ScopeCache

            /// <summary>
            /// As with SequenceScopeCache, this contributes no entries of its own and only narrows
            /// Owner to True.
            /// </summary>
            private class TrueScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                private new True Owner
                {
                    get { return (True)owner; }
                }

                public TrueScopeCache(True owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region ScopeEntry

            /// <summary>
            /// This is a typed wrapper over AbstractLinkScopeEntry for True links, with no extra
            /// behaviour.
            /// </summary>
            private class TrueScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                private new True Owner
                {
                    get { return (True)OwnerObject; }
                }

                public TrueScopeEntry(ScopeEntry parent, AbstractObject context, True owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        /// <summary>
        /// Comment link.
        /// </summary>
        public sealed partial class Comment : AbstractLink
        {
            public sealed partial class Kind : AbstractLinkKind<Kind>
            {
                #region Children

                /// <summary>
                /// Like the other link kinds, a Comment link reports only the metadata collection
                /// as its child collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield break;
                    }
                }
                #endregion

                #region Properties

                /// <summary>
                /// Unlike Sequence and True, a Comment link also exposes a label property. The
                /// pairs are yielded in order: the target node first, then the label.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    }
                }
                #endregion

            }
        }



        /// <summary>
        /// True or false condition link.
        /// </summary>
        public sealed partial class Condition : AbstractSwitchLink
        {

            public sealed partial class Kind : AbstractSwitchLinkKind<Kind>
            {
                #region Children

                /// <summary>
                /// Condition derives from the switch-link kind. Even so, the only child collection
                /// it lists here is the metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield break;
                    }
                }
                #endregion
            }
        }
    }
}
