/*
 * Supplies the model parts a web screen node needs: a scope cache and scope entry, a shared set of
 * accessor and predicate methods, its kind, and three conversions into reference kinds. The Kind
 * class tells the model how to create a screen on load, on merge, in a parent or from a referer.
 * It also says where a screen may be placed and which properties and child collections it has, in
 * a fixed order. Each conversion class pairs the screen's kind, as source, with the reference kind
 * it produces. CachedDelegates exposes one static Instance whose methods read or write screen
 * properties or test a system-structure flag.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;

namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using ServiceStudio.Expressions;
    using ServiceStudio.Scope;
    using BridaNia.Model.Concurrency;

    public static partial class Nodes {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, BridaNia.Model.UI.Web.IWebScreen, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning {
            /// <summary>
            /// Scope cache for a screen, adding nothing beyond the base interactive content node
            /// cache.
            /// </summary>
            private class WebScreenScopeCache : AbstractWebInteractiveContentNode.AbstractWebInteractiveContentNodeScopeCache {
                /// <summary>
                /// Typed view of the base owner field; the only constructor takes a WebScreen and
                /// hands it to the base.
                /// </summary>
                private WebScreen Owner {
                    get {
                        return ((WebScreen)(this.owner));
                    }
                }

                public WebScreenScopeCache(WebScreen owner) : 
                        base(owner) {
                }

                /// <summary>
                /// Calling the base keeps every entry it adds, and no screen-specific entry follows
                /// it.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry owned by a screen: it passes parent entry, context object and owner to
            /// the base and adds only a typed Owner view of OwnerObject.
            /// </summary>
            private class WebScreenScopeEntry : AbstractWebInteractiveContentNode.AbstractWebInteractiveContentNodeScopeEntry {
                private WebScreen Owner {
                    get {
                        return ((WebScreen)(this.OwnerObject));
                    }
                }

                public WebScreenScopeEntry(ScopeEntry parent, AbstractObject context, WebScreen owner) : 
                        base(parent, context, owner) {
                }
            }

            /// <summary>
            /// These delegates are shared through the single static Instance, so they are not
            /// allocated again on each use. The As methods only upcast to the BridaNia model
            /// interfaces.
            /// </summary>
            [System.Serializable]
            internal sealed class CachedDelegates {
                public CachedDelegates() {
                }

                /// <summary>
                /// Each As method is an implicit conversion to an interface, so it compiles only
                /// where the argument type implements that interface.
                /// </summary>
                internal BridaNia.Model.IMetadata AsMetadata(AbstractMetadata c) {
                    return c;
                }

                internal BridaNia.Model.IInputParameter AsInputParameter(Variables.SerializableInputParameter c) {
                    return c;
                }

                internal BridaNia.Model.ILocalVariable AsLocalVariable(Variables.LocalVariable c) {
                    return c;
                }

                /// <summary>
                /// AsWidget and AsWebWidget take the same top-level widget type and differ only in
                /// the interface returned, general widget or web widget.
                /// </summary>
                internal BridaNia.Model.UI.IWidget AsWidget(WebWidgets.AbstractTopLevelWidget c) {
                    return c;
                }

                internal BridaNia.Model.IExtendedProperty AsExtendedProperty(ExtendedProperty c) {
                    return c;
                }

                internal BridaNia.Model.UI.Web.Widgets.IWebWidget AsWebWidget(WebWidgets.AbstractTopLevelWidget c) {
                    return c;
                }

                /// <summary>
                /// Both predicates return the item's FromSystemStructure flag, so each has the
                /// shape of a filter over permissions or extended properties.
                /// </summary>
                internal bool IsSystemPermission(Permission x) {
                    return x.FromSystemStructure;
                }

                internal bool IsSystemExtendedProperty(ExtendedProperty x) {
                    return x.FromSystemStructure;
                }

                /// <summary>
                /// Accessors read or write screen properties on the object passed in; Title and
                /// IntegratedAuthentication have getters only here.
                /// </summary>
                internal string GetDescription(WebScreen obj) {
                    return obj.Description;
                }

                internal void SetDescription(WebScreen obj, string val) {
                    obj.Description = val;
                }

                internal AbstractExpression GetTitle(WebScreen obj) {
                    return obj.Title;
                }

                internal byte[] GetImage(WebScreen obj) {
                    return obj.Image;
                }

                /// <summary>
                /// The byte array is handed to the Image property unchanged.
                /// </summary>
                internal void SetImage(WebScreen obj, byte[] val) {
                    obj.Image = val;
                }

                internal HTTPSecurityWithCertificatesAndInheritance GetHTTPSecurity(WebScreen obj) {
                    return obj.HTTPSecurity;
                }

                internal void SetHTTPSecurity(WebScreen obj, HTTPSecurityWithCertificatesAndInheritance val) {
                    obj.HTTPSecurity = val;
                }

                internal BooleanWithInheritance GetIntegratedAuthentication(WebScreen obj) {
                    return obj.IntegratedAuthentication;
                }

                /// <summary>
                /// Created once during the type's static initialization; the class holds no other
                /// fields, so all callers can share this one object.
                /// </summary>
                internal static readonly CachedDelegates Instance = new CachedDelegates();
            }

            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<WebScreen.Kind> {
                /// <summary>
                /// Loaded once in the static constructor and returned by Icon for every use, so the
                /// icon resource is not converted again on each request.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/WebScreen.ico".ToIcon();
                }

                public override string TagName {
                    get {
                        return "Nodes.WebScreen";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Web Screen";
                    }
                }

                public override Icon Icon {
                    get {
                        return WebScreen.Kind._icon;
                    }
                }


                /// <summary>
                /// The loader and merge paths create the same object: a WebScreen built from the
                /// key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new WebScreen(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new WebScreen(key);
                }

                /// <summary>
                /// The string cast picks the constructor overload that takes a parent and a name,
                /// and passes null as the name.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    return new WebScreen(parent, (string)null);
                }

                /// <summary>
                /// Both tests must pass: the base rule, and the parent kind being exactly the web
                /// flow kind singleton. Example: a parent of any other kind returns false even when
                /// the base check allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance;
                }

                /// <summary>
                /// Uses the base result when it is not null. Otherwise it asks the referer for a
                /// top-level reference or reference element matching the originally referred
                /// identifier, through the importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                    return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                /// <summary>
                /// Runs the base setup first, then lets the screen set its own additional data. The
                /// cast throws InvalidCastException if self is not an
                /// ITopLevelReferenceableElement.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
                    get {
                        return BridaNia.MetaModel.Enumerations.RuntimeKind.Web;
                    }
                }

                public override int PropertyHelpId {
                    get {
                        return 4011;
                    }
                }

                public override int HelpId {
                    get {
                        return 17069;
                    }
                }

                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }

                public override bool IsLicensedFeature {
                    get {
                        return true;
                    }
                }

                public override string DocName {
                    get {
                        return "WebScreen";
                    }
                }

                public override bool DocSummary {
                    get {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen;
                    }
                }

                /// <summary>
                /// Yields the 17 property descriptor and metadata pairs lazily, in this order, each
                /// time the sequence is enumerated.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.XPropertyDescriptor, WebScreen.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.YPropertyDescriptor, WebScreen.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.IsDisabledPropertyDescriptor, WebScreen.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.NamePropertyDescriptor, WebScreen.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.CreatedByPropertyDescriptor, WebScreen.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.LastModifiedByPropertyDescriptor, WebScreen.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.LastModifiedDatePropertyDescriptor, WebScreen.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.LastMergedByPropertyDescriptor, WebScreen.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.LastMergedDatePropertyDescriptor, WebScreen.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.DescriptionPropertyDescriptor, WebScreen.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.PublicPropertyDescriptor, WebScreen.PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.TitlePropertyDescriptor, WebScreen.TitlePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.ImagePropertyDescriptor, WebScreen.ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.HTTPSecurityPropertyDescriptor, WebScreen.HTTPSecurityPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.IntegratedAuthenticationPropertyDescriptor, WebScreen.IntegratedAuthenticationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.CachePropertyDescriptor, WebScreen.CachePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.IsFrequentDestinationPropertyDescriptor, WebScreen.IsFrequentDestinationPropertyMetadata);
                    }
                }

                /// <summary>
                /// The screen kind declares no runtime properties; it returns an empty sequence,
                /// not null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields eleven child collections in a fixed order. The unqualified names resolve
                /// through the enclosing types, while the last two are named on WebScreen itself.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return StyleSheetCollectionMetadata;
                        yield return WidgetsCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return JavaScriptCollectionMetadata;
                        yield return PreparationCollectionMetadata;
                        yield return ScreenActionsCollectionMetadata;
                        yield return WebScreen.PermissionsCollectionMetadata;
                        yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Finds the web flow that contains the referer, then asks the one registered
                /// ICreateScreenService to create the screen there for the given presenter. Single
                /// throws InvalidOperationException if no service is registered or more than one
                /// is.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, ServiceStudio.Presenter.IPresenter targetPresenter) {
                    ServiceStudio.Model.Flows.WebFlow parentFlow = referer.FindParent<ServiceStudio.Model.Flows.WebFlow>();
                    return AutoRegistryDependency.Get<ICreateScreenService>().Single().CreateWebScreen(parentFlow, targetPresenter);
                }

                /// <summary>
                /// Screens owned by a template bundle get the template icon, which is loaded on
                /// each call rather than kept like _icon; every other object gets the base icon.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                    if (sourceObject.OwnerESpace.IsTemplateBundle) {
                        return "ServiceStudio.Framework/Images/WebScreen_Template.ico".ToIcon();
                    }
                    
                    return base.GetIconForObject(sourceObject);
                }
            }

            /// <summary>
            /// Converts a screen into a reference screen; both kinds are reached through their
            /// singleton Instance properties.
            /// </summary>
            public sealed class FromWebScreenToReferenceWebScreenConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<WebScreen.FromWebScreenToReferenceWebScreenConversion> {
                public override AbstractObjectKind SourceKind {
                    get {
                        return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Converts a screen into a reference to a web flow, while PerceivedTargetKind returns
            /// the reference screen kind, so TargetKind and PerceivedTargetKind differ.
            /// </summary>
            public sealed class FromWebScreenToReferenceWebFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<WebScreen.FromWebScreenToReferenceWebFlowConversion> {
                public override AbstractObjectKind SourceKind {
                    get {
                        return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind PerceivedTargetKind {
                    get {
                        return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Targets the general Reference kind, and again returns the reference screen kind as
            /// PerceivedTargetKind.
            /// </summary>
            public sealed class FromWebScreenToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<WebScreen.FromWebScreenToReferenceConversion> {
                public override AbstractObjectKind SourceKind {
                    get {
                        return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        return AbstractObjectKind<ServiceStudio.Model.Reference.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind PerceivedTargetKind {
                    get {
                        return AbstractObjectKind<ReferenceWebScreen.Kind>.Instance;
                    }
                }
            }
        }
    }
}
