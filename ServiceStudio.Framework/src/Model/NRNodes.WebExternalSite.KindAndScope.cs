/*
 * Describes the web flow's external-site node type. The nested Kind supplies the node's tag,
 * display name, icon, tree tab, help and documentation values, and link limits. It also gives the
 * parent kind that may hold the node, its ordered property and child-collection metadata, and the
 * factories that create a node when loading, merging or adding it to a parent. A private scope
 * cache adds the node's input parameters on top of the base node's scope entries, and the scope
 * entry type only ties an entry to its owning node. WebBlock's Kind is declared here with an empty
 * body.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static global::ServiceStudio.Model.Links;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class NRNodes {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IBlock, IClientWebBlock {
            #region Kind
            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind> {
            }
            #endregion
        }
        public sealed partial class WebExternalSite : AbstractNode, IExternalSite, IClientSideDestination, IDestination, IUIFlowNode {
            #region Kind
            public sealed partial class Kind : AbstractNodeKind<WebExternalSite.Kind> {
                /// <summary>
                /// Set once by the static constructor and shared by all Kind instances; Icon
                /// returns this same reference.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName {
                    get {
                        return "NRNodes.WebExternalSite";
                    }
                }
                public override string DisplayName {
                    get {
                        return "External Site";
                    }
                }
                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }
                /// <summary>
                /// The loader and merge paths both build the node from an existing key, so both
                /// produce the same concrete type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new NRNodes.WebExternalSite(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new NRNodes.WebExternalSite(key);
                }
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    // The cast to string selects the constructor overload that takes a string, so
                    // the null literal is not ambiguous; the new node gets null for that argument.
                    return new NRNodes.WebExternalSite(parent, (string)null);
                }
                public override string ESpaceTreeTab {
                    get {
                        return "Interface";
                    }
                }
                /// <summary>
                /// The object argument is ignored, so every object of this kind maps to the same
                /// tab.
                /// </summary>
                public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                    return ESpaceTreeTab;
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both checks must pass. The parent kind must be the very singleton instance
                    // of the web flow kind. The object casts force a reference comparison that
                    // skips any overloaded == operator, so any other kind object is rejected.
                    return BaseIsAllowedInKind(parentKind) && (object)parentKind == (object)Flows.AbstractScreenFlowKind<NRFlows.WebFlow.Kind>.Instance;
                }
                public override int AllowedNonCommentInLinks {
                    get {
                        return -2;
                    }
                }
                public override int AllowedOutLinks {
                    get {
                        return 0;
                    }
                }
                public override bool IsShownInESpaceTree {
                    get {
                        return true;
                    }
                }
                public override bool IsCompilationUnit {
                    get {
                        return true;
                    }
                }
                public override int PropertyHelpId {
                    get {
                        return 1003;
                    }
                }
                public override int HelpId {
                    get {
                        return 17068;
                    }
                }
                public override string DocName {
                    get {
                        return "ExternalSite";
                    }
                }
                public override bool DocSummary {
                    get {
                        return true;
                    }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.NRNodes_Download;
                    }
                }
                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order: the inherited X, Y
                /// and disabled flag, then the node's own name, description and fixed URL. Because
                /// the getter uses yield, each read starts a new lazy enumeration.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebExternalSite.NamePropertyDescriptor, WebExternalSite.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebExternalSite.DescriptionPropertyDescriptor, WebExternalSite.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebExternalSite.FixedURLPropertyDescriptor, WebExternalSite.FixedURLPropertyMetadata);
                    }
                }
                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Lists the child collections in order: links, input parameters, then metadata.
                /// The scope cache checks the input-parameter collection metadata before it adds
                /// parameters.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return WebExternalSite.InputParametersCollectionMetadata;
                        yield return WebExternalSite.MetadataCollectionMetadata;
                    }
                }
                public Kind() {
                }
                /// <summary>
                /// Runs once before the first use of Kind, so _icon is loaded before any read of
                /// Icon.
                /// </summary>
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ExternalSite.ico");
                }
            }
            #endregion
            /// <summary>
            /// Collects the names in scope for one external-site node. It takes the base node's
            /// entries and adds each input parameter as its own entry.
            /// </summary>
            private class WebExternalSiteScopeCache : AbstractNode.AbstractNodeScopeCache {
                /// <summary>
                /// The constructor only accepts a WebExternalSite, so this downcast of the base's
                /// owner holds for the owner the constructor receives.
                /// </summary>
                private WebExternalSite Owner {
                    get {
                        return (WebExternalSite)owner;
                    }
                }
                public WebExternalSiteScopeCache(WebExternalSite owner)
                    : base(owner) {
                }
                /// <summary>
                /// The base entries are added first, and the input parameters are appended after
                /// them.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                    // When AvoidEntry returns true for the input-parameter collection, the whole
                    // collection is skipped and no parameter is added.
                    if (!AvoidEntry(WebExternalSite.InputParametersCollectionMetadata)) {
                        // Apply is given the method group, so addInputParameter runs once for each
                        // parameter in the collection.
                        Owner.InputParameters.Apply(addInputParameter);
                    }
                }
                /// <summary>
                /// Receives each input parameter as a ConstantDBInputParameter and adds it to the
                /// cache unchanged.
                /// </summary>
                private void addInputParameter(Variables.ConstantDBInputParameter obj) {
                    Add(obj);
                }
            }
            /// <summary>
            /// Adds no behaviour to the base entry. It only exposes the owning node typed as
            /// WebExternalSite.
            /// </summary>
            private class WebExternalSiteScopeEntry : AbstractNode.AbstractNodeScopeEntry {
                private WebExternalSite Owner {
                    get {
                        // The constructor takes a WebExternalSite owner and passes it to the base,
                        // so this cast of OwnerObject matches that owner.
                        return (WebExternalSite)OwnerObject;
                    }
                }
                public WebExternalSiteScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebExternalSite owner)
                    : base(parent, context, owner) {
                }
            }
        }
    }
}
