/*
 * Describes the screen node kind: its tag, display name, help ids, runtime flags and the ordered
 * list of properties it exposes. It also creates screen instances when the model is loaded,
 * merged, added to a parent or started from another object. When started from another object,
 * creation goes through the registered screen-creation service, optionally with a widget that
 * holds a data source. Icons are chosen per object from the owning eSpace's state (reactive or
 * not, template bundle, splash or default screen). A nested conversion type links this kind to the
 * reference-screen kind, so a screen can be turned into a reference to it.
 */
#region ServiceStudio.Framework.WebScreen

namespace ServiceStudio.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Common.FeatureManagement;
using NRNodesKind = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNodeKind<ServiceStudio.Model.NRNodes.WebScreen.Kind>;
using ReferenceWebScreenKind = ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebScreen.Kind>;

public static partial class NRNodes
{
    public sealed partial class WebScreen : AbstractWebInteractiveContentNode,
        BridaNia.Model.IFlowNode,
        BridaNia.Model.IFlowNodeSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.IObject,
        BridaNia.Model.UI.IUIFlowNode,
        BridaNia.Model.UI.IUIFlowNodeSignature,
        BridaNia.Model.UI.IScreen,
        BridaNia.Model.UI.IScreenSignature,
        BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>,
        BridaNia.Model.IShareable,
        BridaNia.Model.UI.Mobile.IMobileFlowNode,
        BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature,
        BridaNia.Model.UI.Mobile.IMobileScreen,
        BridaNia.Model.UI.Mobile.IMobileScreenSignature,
        BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileScreen, BridaNia.Model.UI.Mobile.IMobileScreenSignature>,
        ServiceStudio.Model.Interfaces.IClientSideDestination,
        ServiceStudio.Model.Interfaces.IDestination,
        ServiceStudio.Model.Interfaces.IInputParametersProvider,
        ServiceStudio.Model.Interfaces.IReferedByName,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget,
        ServiceStudio.PluginAPI.Model.IModelObjectWithName,
        ServiceStudio.Model.Interfaces.IWebScreenWithCustomURL,
        ServiceStudio.Model.Interfaces.IWebScreen,
        ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
        ServiceStudio.Model.Interfaces.IDestinationWithUrl,
        ServiceStudio.Model.Interfaces.IScreenFlowNode,
        ServiceStudio.Model.Interfaces.IWebDestination,
        ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
        ServiceStudio.Model.Interfaces.INode,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
        ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
        ServiceStudio.Model.Interfaces.IReferenceableElement,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
        ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.PluginAPI.Model.UI.IWebScreen,
        ServiceStudio.PluginAPI.Model.UI.IContentNode,
        ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
        ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
        ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>,
        ServiceStudio.Model.Interfaces.IObjectWithCustomCreateForProperty,
        ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
    {
        public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<WebScreen.Kind>
        {
            /// <summary>
            /// Loaded once and shared by every object of this kind; GetIconForObject falls back to
            /// it for ordinary mobile screens through the Icon property.
            /// </summary>
            private static readonly Icon _icon = ("ServiceStudio.Framework/Images/Screen_Mobile.ico").ToIcon();

            public override string TagName
            {
                get { return "NRNodes.WebScreen"; }
            }

            public override string DisplayName
            {
                get { return "Screen"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            /// <summary>
            /// Loading and merging both build the screen from an existing key, so the new object
            /// keeps the identity stored in the model rather than getting a fresh one.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new WebScreen(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new WebScreen(key);
            }

            /// <summary>
            /// Passes a null string instead of a chosen name; the cast picks the constructor
            /// overload that takes a string.
            /// </summary>
            public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
            {
                return new WebScreen(parent, (string)null);
            }

            /// <summary>
            /// The base implementation is tried first, and the ImportExtensions lookup only runs
            /// when it returns null. That lookup resolves a top-level reference or reference
            /// element from the referer, the original identifier and the importer.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args) ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// Base data is set first and the top-level-referenceable data afterwards, so the
            /// second call can add to or override what the base supplied. The cast holds because
            /// WebScreen implements ITopLevelReferenceableElement.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <summary>
            /// Both flags are combined with a bitwise OR, so a check for either Mobile or Reactive
            /// matches this kind.
            /// </summary>
            public override RuntimeKind RuntimeKind
            {
                get { return RuntimeKind.Mobile | RuntimeKind.Reactive; }
            }
            
            public override int PropertyHelpId
            {
                get { return 4011; }
            }

            public override int HelpId
            {
                get { return 17069; }
            }

            public override bool IsSoftwareUnit
            {
                get { return true; }
            }

            public override bool IsLicensedFeature
            {
                get { return true; }
            }

            public override string DocName
            {
                get { return "WebScreen"; }
            }

            public override bool DocSummary
            {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.MobileScreen; }
            }

            /// <summary>
            /// The yield order is the order in which properties are listed. Inherited position and
            /// disabled state come first, then the content node name and the
            /// created/modified/merged tracking fields, then the screen's own description, title,
            /// image, visibility and URL properties. Because this is an iterator, each enumeration
            /// rebuilds the sequence.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> Properties 
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.CreatedByPropertyDescriptor, AbstractWebContentNode.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedByPropertyDescriptor, AbstractWebContentNode.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedDatePropertyDescriptor, AbstractWebContentNode.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedByPropertyDescriptor, AbstractWebContentNode.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedDatePropertyDescriptor, AbstractWebContentNode.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.DescriptionPropertyDescriptor, WebScreen.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.TitlePropertyDescriptor, WebScreen.TitlePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.TitleExpressionPropertyDescriptor, WebScreen.TitleExpressionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.ImagePropertyDescriptor, WebScreen.ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.PublicPropertyDescriptor, WebScreen.PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.CustomURLPropertyDescriptor, WebScreen.CustomURLPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.PageNamePropertyDescriptor, WebScreen.PageNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreen.URLStructurePropertyDescriptor, WebScreen.URLStructurePropertyMetadata);
                }
            }

            /// <summary>
            /// Returns an empty sequence rather than null, so callers can enumerate it without a
            /// null check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Makes Title and the TitleExpression properties mutually exclusive for translation,
            /// depending on whether DynamicTitles can be loaded. For example, when CanBeLoaded
            /// returns true, "Title" gives false and "TitleExpression" gives true. When it returns
            /// false, the results are reversed. All other property names go to the base rule.
            /// </summary>
            public override bool IsTranslationUserVisible(string propertyName, TextResourceType resType, object propertyValue)
            {
                if (propertyName == "Title")
                {
                    return !ModelFeatures.CanBeLoaded(ModelFeatures.DynamicTitles);
                }
                // StartsWith matches every property whose name begins with TitleExpression, not
                // only the exact name. The exact "Title" check above runs first, but it cannot
                // collide with this one, because "Title" does not start with "TitleExpression".
                if (propertyName.StartsWith("TitleExpression"))
                {
                    return ModelFeatures.CanBeLoaded(ModelFeatures.DynamicTitles);
                }
                return base.IsTranslationUserVisible(propertyName, resType, propertyValue);
            }

            /// <summary>
            /// Builds the new screen in the WebFlow that encloses the referer, and delegates the
            /// actual creation to the screen-creation service.
            /// </summary>
            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, ServiceStudio.Presenter.IPresenter targetPresenter)
            {
                var flow = referer.FindParent<NRFlows.WebFlow>();
                IWidgetWithReplaceableDataDescriptor replaceableWidget = null;
                // Without this feature flag, the replaceable widget stays null and the service
                // gets no existing data source to reuse.
                if (FeaturesProvider.Values.PGE_CreateDetailsScreenFromExistingDataSource)
                {
                    replaceableWidget = GetReplaceableWidgetDescriptor(referer);
                }
                // Single() throws unless exactly one ICreateScreenService is registered.
                return AutoRegistryDependency.Get<ICreateScreenService>().Single().CreateWebScreen(flow, targetPresenter, replaceableWidget);
            }

            /// <summary>
            /// Walks up from the referer and returns the first object that both implements
            /// IWidgetWithReplaceableDataDescriptor and has a non-null DataSource. For example, if
            /// the referer has no DataSource but its parent widget has one, the parent is returned.
            /// The walk stops with null as soon as a parent is not an AbstractWidget.
            /// </summary>
            private static IWidgetWithReplaceableDataDescriptor GetReplaceableWidgetDescriptor(AbstractObject referer)
            {
                if (referer is IWidgetWithReplaceableDataDescriptor widget && widget.DataSource != null)
                {
                    return widget;
                }
                if (referer.GetParent() is AbstractWidget refererWidget)
                {
                    return GetReplaceableWidgetDescriptor(refererWidget);
                }
                return null;
            }

            /// <summary>
            /// The eSpace's reactive flag picks the icon family first, and within each family the
            /// checks run in a fixed order. In reactive eSpaces, template bundle comes before
            /// default screen. Otherwise the order is template bundle, then splash screen, then
            /// default screen, then the shared kind icon. The icons in these branches are built on
            /// each call rather than cached.
            /// </summary>
            public override ServiceStudio.Model.Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
            {
                var espace = sourceObject.OwnerESpace;
                if (espace.IsReactiveEspace)
                {
                    if (espace.IsTemplateBundle)
                    {
                        return ("ServiceStudio.Framework/Images/WebScreen_Template.ico").ToIcon();
                    }
                    else if (sourceObject == sourceObject.OwnerESpace.DefaultScreen)
                    {
                        return ("ServiceStudio.Framework/Images/WebScreen_Home.ico").ToIcon();
                    }
                    return ("ServiceStudio.Framework/Images/WebScreen.ico").ToIcon();
                }

                if (espace.IsTemplateBundle)
                {
                    return ("ServiceStudio.Framework/Images/WebScreen_Mobile_Template.ico").ToIcon();
                }
                else if (sourceObject == sourceObject.OwnerESpace.SplashScreen)
                {
                    // This is the same image path as the cached _icon field, but it is converted
                    // again here.
                    return ("ServiceStudio.Framework/Images/Screen_Mobile.ico").ToIcon();
                }
                else if (sourceObject == sourceObject.OwnerESpace.DefaultScreen)
                {
                    return ("ServiceStudio.Framework/Images/Screen_Mobile_Default.ico").ToIcon();
                }
                
                return Icon;
            }
        }

        public sealed partial class FromWebScreenToReferenceWebScreenConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebScreenToReferenceWebScreenConversion>
        {
            /// <summary>
            /// Pairs the screen kind as the source with the reference-screen kind as the target.
            /// The base conversion class is parameterised on this type.
            /// </summary>
            public override AbstractObjectKind SourceKind
            {
                get { return NRNodesKind.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return ReferenceWebScreenKind.Instance; }
            }
        }
    }
}
#endregion
