/*
 * Describes the web flow element type to the model: the only parent kind it may sit under, how its
 * references are built and tagged during import, the properties and child collections it exposes,
 * and which icon it shows. Import goes through the Kind methods, which first try the base
 * screen-flow behavior and then fall back to top-level referenceable element handling. Two
 * conversion descriptors pair the web flow kind with reference kinds. Two scope subclasses tie
 * scope lookup to a WebFlow owner and otherwise keep the screen-flow behavior.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.NewRuntime;

using PluginAPI = ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
	public static partial class NRFlows
	{
		public sealed partial class WebFlow : Flows.AbstractScreenFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature>, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebFlow
		{
			public new sealed partial class Kind : Flows.AbstractScreenFlowKind<Kind>
			{
				#region Methods

				/// <summary>
				/// Both checks must pass: the base screen-flow rule, and the parent kind compared
				/// with == to the ESpace kind singleton. A parent of any other kind, for example a
				/// folder kind, gives false even when the base rule allows it.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
				}

				public override AbstractObject? CreateReferenceOnImport(CreateReferenceOnImportArgs args)
				{
					// The base conversion is tried first. Only when it returns null does the
					// referer resolve a top-level reference by the originally referenced
					// identifier, using the same importer. If that lookup also finds nothing, the
					// result is still null.
					return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
				}

				protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
				{
					// The base data is set first, then the element's own data, with the same
					// callback and forReference flag passed to both. The cast assumes self
					// implements ITopLevelReferenceableElement, and an object that doesn't throws
					// InvalidCastException here.
					base.SetAdditionalData(self, additionalDataSetter, forReference);
					((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
				}

				#endregion

				#region Properties

		        public override RuntimeKind RuntimeKind => RuntimeKind.WebFlow;
		        public override bool IsLicensedFeature => true;
		        public override string DocName => "WebFlow";
		        public override bool DocSummary => true;
		        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Surface;
				/// <summary>
				/// This is an iterator, so the ten pairs are produced lazily, in this fixed order,
				/// on each enumeration. The first pair uses a WebFlow-level descriptor and the last
				/// uses the WebFlow theme descriptor. The eight in between come from
				/// AbstractScreenFlow.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.NamePropertyDescriptor, Flows.AbstractScreenFlow.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.DescriptionPropertyDescriptor, Flows.AbstractScreenFlow.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.CreatedByPropertyDescriptor, Flows.AbstractScreenFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastModifiedByPropertyDescriptor, Flows.AbstractScreenFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractScreenFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastMergedByPropertyDescriptor, Flows.AbstractScreenFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.LastMergedDatePropertyDescriptor, Flows.AbstractScreenFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractScreenFlow.FolderPropertyDescriptor, Flows.AbstractScreenFlow.FolderPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ThemePropertyDescriptor, NRFlows.WebFlow.ThemePropertyMetadata);
                    }
                }
				/// <summary>
				/// An empty collection expression, so enumerating it yields no runtime properties
				/// at all.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => [];

                /// <summary>
                /// Yields four child collections: the node collections shown in and hidden from the
                /// eSpace tree, the metadata collection, and the flow exception handlers.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
						yield return FlowExceptionHandlerCollectionMetadata;
                    }
                }
	
		/// <summary>
		/// The icon is loaded once, when the class is initialized, and then shared by all
		/// instances.
		/// </summary>
		public static readonly Icon _icon = "ServiceStudio.Framework/Images/Flow_Mobile.ico".ToIcon();
		
		/// <summary>
		/// The null-conditional chain makes a null source, or a source with no owner eSpace,
		/// compare unequal to true, so those cases fall through to the base icon. Only an owner
		/// eSpace that reports reactive gets WebFlow.ico, and that icon is converted again on every
		/// call.
		/// </summary>
		public override Icon GetIconForObject(AbstractObject? sourceObject, bool isForObjectKind = false)
		{
		    return sourceObject?.OwnerESpace?.IsReactiveEspace == true ?
		        ("ServiceStudio.Framework/Images/WebFlow.ico").ToIcon() :
		        base.GetIconForObject(sourceObject, isForObjectKind);
		}
				#endregion
			}

            // Describes turning a web flow into a ReferenceWebFlow, with the flow kind singleton
            // as source and the ReferenceWebFlow kind as target.
            public sealed class FromWebFlowToReferenceWebFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebFlowToReferenceWebFlowConversion>
			{
				public override AbstractObjectKind SourceKind => Flows.AbstractScreenFlowKind<Kind>.Instance;
				public override AbstractObjectKind TargetKind => AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind>.Instance;
			}

			// Here the actual target is the generic Reference kind, while PerceivedTargetKind
			// reports the ReferenceWebFlow kind that the result is presented as.
			public sealed class FromWebFlowToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromWebFlowToReferenceConversion>
			{
				public override AbstractObjectKind SourceKind => Flows.AbstractScreenFlowKind<Kind>.Instance;
				public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;
				public override AbstractObjectKind PerceivedTargetKind => AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind>.Instance;
			}

			// Owner casts the base owner field back to WebFlow, which holds because the
			// constructor only accepts a WebFlow. AddEntries adds nothing beyond the base, so the
			// cached entries match those of any screen flow.
			private class WebFlowScopeCache : Flows.AbstractScreenFlow.AbstractScreenFlowScopeCache
			{
				private WebFlow Owner => (WebFlow)owner;

				public WebFlowScopeCache(WebFlow owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			// The constructor forwards parent, context and owner unchanged to the base entry.
			// Owner recovers the WebFlow from OwnerObject by a cast.
			private class WebFlowScopeEntry : Flows.AbstractScreenFlow.AbstractScreenFlowScopeEntry
			{
				private WebFlow Owner => (WebFlow)OwnerObject;

				public WebFlowScopeEntry(ScopeEntry parent, AbstractObject context, WebFlow owner) : base(parent, context, owner)
				{
				}
			}

		}
	}
}
