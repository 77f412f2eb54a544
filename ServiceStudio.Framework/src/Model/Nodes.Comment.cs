/*
 * Defines the comment node and its kind descriptor. `Kind` gives the node's tag, display name,
 * icons, link limits, help and doc settings, editable properties and child collections. It also
 * builds new `Comment` instances on load, on merge or inside a parent. The scope cache and scope
 * entry subclasses only pass through to their node base classes. `AddMetadataChild` makes sure the
 * metadata collection is set up before adding to it. `CommentMetadata` maps an interface type
 * argument to the collections that apply through that interface.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Logic.Nodes;
    using NodeSig = BridaNia.Model.Logic.Nodes.ICommentNode;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model.Data;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.Model.Processes.Nodes;

    public static partial class Nodes
    {
        public sealed partial class Comment : AbstractNode, IActionNode, NodeSig, IWebFlowNode, BridaNia.Model.UI.Web.IComment, IMobileFlowNode, BridaNia.Model.UI.Mobile.IComment, IProcessNode, BridaNia.Model.Processes.Nodes.ICommentNode, IObjectWithChangeTracking
        {
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor and returned by every `Icon` read, so the
                /// image is not resolved again per access.
                /// </summary>
                private static readonly Model.Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Comment.ico");
                }

                public override string TagName
                {
                    get
                    {
                        return "Nodes.Comment";
                    }
                }

                public override string? DisplayName
                {
                    get
                    {
                        return "Comment";
                    }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool IsAdvanced
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging both build the node from its object key through the same
                /// constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Nodes.Comment(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Nodes.Comment(key);
                }

                /// <summary>
                /// Unlike the loader paths, this attaches the new node to the given parent by using
                /// the parent-taking constructor.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new Nodes.Comment(parent);
                }

                /// <summary>
                /// Both conditions must hold: the base rules must accept the parent kind, and that
                /// kind must also be a flow kind. A parent kind that is not an `AbstractFlowKind`
                /// is rejected whatever the base rules say.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return this.BaseIsAllowedInKind(parentKind)
                        && parentKind is AbstractFlowKind;
                }

                /// <summary>
                /// Comment nodes are flagged so that scope handling skips them.
                /// </summary>
                public override bool IgnoreInScope
                {
                    get { return true; }
                }

                /// <summary>
                /// A comment node accepts no incoming links from non-comment nodes.
                /// </summary>
                public override int AllowedNonCommentInLinks
                { get { return 0; } }

                public override int AllowedOutLinks
                { get { return -2; } }

                public override int PropertyHelpId
                { get { return 30082; } }

                public override int HelpId
                { get { return 1008; } }

                public override string DocName
                { get { return "Comment"; } }

                public override bool DocSummary
                { get { return true; } }

                public override SoftwareUnitClass SoftwareUnitClass
                { get { return SoftwareUnitClass.Front; } }

                /// <summary>
                /// Lazily yields ten descriptor and metadata pairs in fixed order: position,
                /// disabled flag, text, reminder flag, then five authorship and merge-tracking
                /// fields. Each descriptor is always paired with its own matching metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TextPropertyDescriptor, TextPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsReminderPropertyDescriptor, IsReminderPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// Comments expose no runtime properties, so callers always get an empty sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Links first, then metadata. Each read of the property starts a new iterator.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <inheritdoc/>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) =>
                    sourceObject.IsInsideClientSide ? ModelExtensions.ToIcon("ServiceStudio.Framework/Images/CommentClient.ico") : base.GetIconForObject(sourceObject, false);
            }

            /// <summary>
            /// Adds no entries of its own. The `AddEntries` override only defers to the base node
            /// cache.
            /// </summary>
            private class CommentScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                /// <summary>
                /// Casts the base owner back to `Comment`. The constructor accepts only a
                /// `Comment`, so the cast matches the object that was stored.
                /// </summary>
                private Nodes.Comment Owner => (Nodes.Comment)this.owner;

                public CommentScopeCache(Nodes.Comment owner)
                : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Carries no extra state. It passes the parent entry, the context and the owning
            /// comment straight to the base node entry.
            /// </summary>
            private class CommentScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                private Nodes.Comment Owner => (Nodes.Comment)this.OwnerObject;

                public CommentScopeEntry(ServiceStudio.Scope.ScopeEntry? parent, AbstractObject context, Nodes.Comment owner)
                : base(parent, context, owner) { }
            }

            /// <summary>
            /// The lambda is built and then invoked at once. First, `Metadata` is reassigned to
            /// whatever `Collections.Initialize` returns for the current value, this node and the
            /// metadata collection descriptor. `child` is then added to that returned collection
            /// through its C5 list interface. The boolean result of `Add` is passed to
            /// `DebugExtensions.AndCheckResult`.
            /// </summary>
            private void AddMetadataChild(AbstractMetadata child)
            {
                System.Action addMetadata = () =>
                {
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, Nodes.Comment.MetadataCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
                };
                addMetadata();
            }

            /// <summary>
            /// Works like the metadata selector of the other node kinds, with one extra branch:
            /// `IObjectWithWritableLabel` also yields the links collection. `IIntermediateObject`
            /// yields metadata and links, `IObjectWithMetadata` yields links, and any other type
            /// only runs the selector check, on enumeration, and yields nothing.
            /// </summary>
            private static IEnumerable<CollectionMetadata> CommentMetadata<Type>()
                where Type : class
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.Comment.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
