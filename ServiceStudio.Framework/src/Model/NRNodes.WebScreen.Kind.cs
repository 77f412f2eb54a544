#pragma warning disable 108

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using C5;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{

		/// <summary>
		/// <h3>Screen</h3><p>A Screen represents the main building block of a web or mobile app's user interface. It is created for each of the main features of an app, such as "Register", "View Statistics", "Monitor Activity", "Buy this Product", etc. It is composed of the Images, Layouts, Widgets and Scripts you choose, which are arranged to create the desired look & feel, as shown in Service Studio's screen trace.</p><p>It can be used within a user flow using Go To Screen elements, and may send and receive referenced parameters.</p>
		/// </summary>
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
				/// Being an override that never calls the base getter, this list fully replaces the
				/// base kind's children, so a collection missing from here is not reported for web
				/// screens even if the base kind lists it.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    // Runs lazily: no line below executes until a caller starts enumerating, and a
                    // caller that stops early never reaches the later entries.
                    get
                    {
                        // Qualified with AbstractObject, unlike the unqualified names further
                        // down, which resolve through the scope of the nested Kind class and its
                        // enclosing WebScreen.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
						yield return PermissionsCollectionMetadata;
						// The four lifecycle event collections come in the order initialize,
						// ready, render, destroy, one yield each.
						yield return OnInitializeCollectionMetadata;
						yield return OnReadyCollectionMetadata;
						yield return OnRenderCollectionMetadata;
						yield return OnDestroyCollectionMetadata;
						// Input parameters come before the screen data sets, data actions and
						// client actions that follow, so a caller reading in order meets
						// parameters first.
						yield return InputParametersCollectionMetadata;
						yield return ScreenDataSetsCollectionMetadata;
						yield return DataActionsCollectionMetadata;
						yield return ClientActionsCollectionMetadata;
						yield return ScriptDependenciesCollectionMetadata;
						yield return StyleSheetCollectionMetadata;
						yield return WidgetsCollectionMetadata;
						yield return LocalVariablesCollectionMetadata;
						yield return MetadataCollectionMetadata;
						// Qualified with AbstractWebInteractiveContentNode, so the links
						// collection is taken from that type by name rather than through the
						// Kind's own scope.
						yield return AbstractWebInteractiveContentNode.LinksCollectionMetadata;
						// Last entry; a caller that walks the sequence to its end sees seventeen
						// collections, one per yield above.
						yield return TitleExpressionCollectionMetadata;
					}
                }
            }
		}
	}
}
