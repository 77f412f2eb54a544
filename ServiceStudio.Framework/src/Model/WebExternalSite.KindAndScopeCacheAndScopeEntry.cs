#region Auto generated code, do not edit. Created on 05/06/2025 15:22:47

using ServiceStudio.ModelFeatures;
using BridaNia.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {
    public static partial class Nodes {

        /// <summary>
        ///     The UI external site node in flow.
        /// </summary>
        public sealed partial class WebExternalSite : AbstractNode, BridaNia.Model.UI.Web.IExternalSite, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl {
            /// <summary>
            ///     The kind of external site node.
            /// </summary>
            public sealed new partial class Kind : AbstractNodeKind<WebExternalSite.Kind> {
                private static readonly Icon _icon;

                static Kind() {
                    _icon = ModelExtensions.ToIcon(@"ServiceStudio.Framework/Images/ExternalSite.ico");
                }

                public override string TagName { get { return @"Nodes.WebExternalSite";} }
                public override string DisplayName { get { return @"External Site";} }

                public override Icon Icon { get { return _icon; } }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new WebExternalSite(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new WebExternalSite(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new WebExternalSite(parent, null);
                }

                public override string ESpaceTreeTab { get { return @"Interface"; } }

                public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                    return this.ESpaceTreeTab;
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return this.BaseIsAllowedInKind(parentKind) && (parentKind == Flows.WebFlow.Kind.Instance);
                }
                public override int AllowedNonCommentInLinks { get { return -2; } }

                public override int AllowedOutLinks { get { return 0; } }

                public override bool IsShownInESpaceTree { get { return true; } }

                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
                    get {
                        return BridaNia.MetaModel.Enumerations.RuntimeKind.MobileUIFlow | BridaNia.MetaModel.Enumerations.RuntimeKind.ScreenFlow;
                    }
                }

                public override bool IsCompilationUnit { get { return true; } }

                public override int PropertyHelpId { get { return 1003; } }

                public override int HelpId { get { return 17068; } }

                public override string DocName { get { return @"ExternalSite"; } }

                public override bool DocSummary { get { return true; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return  SoftwareUnitClass.Module; } }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)FixedURLPropertyDescriptor, FixedURLPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsFrequentDestinationPropertyDescriptor, IsFrequentDestinationPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children { get {
                    yield return LinksCollectionMetadata;
                    yield return Nodes.WebExternalSite.InputParametersCollectionMetadata;
                    yield return Nodes.WebExternalSite.MetadataCollectionMetadata;
                } }
            }

            private sealed class WebExternalSiteScopeCache : AbstractNode.AbstractNodeScopeCache {

                private WebExternalSite Owner { get { return (WebExternalSite)owner; } }

                public WebExternalSiteScopeCache(WebExternalSite owner) : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                    if (!AvoidEntry(Nodes.WebExternalSite.InputParametersCollectionMetadata)) 
                        Owner.InputParameters.Apply(obj => Add(obj));
                }
            }

            private sealed class WebExternalSiteScopeEntry : AbstractNode.AbstractNodeScopeEntry {

                private WebExternalSite Owner { get { return (WebExternalSite)OwnerObject; } }

                public WebExternalSiteScopeEntry(ScopeEntry parent, AbstractObject context, WebExternalSite owner) : base(parent, context, owner) {
                }
            }
        }
    }
}

#endregion
