/*
 * Describes the Nodes form of the web screen in two partial declarations that the compiler merges
 * into one sealed class. The first declaration exposes TopLevelElements and SharedElements.
 * TopLevelElements gives thirteen collection metadata entries gathered from the screen and its
 * base classes, and SharedElements names only the title collection. The second declaration holds
 * the node type's version constants and the private backing fields for the screen's own settings,
 * each with its starting value; it repeats only some of the interfaces, which is enough because C#
 * unites the base lists of all parts. Both properties are iterators, so their entries are produced
 * only as a caller enumerates them, and again from the start on each new enumeration.
 */
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode,
            global::BridaNia.Model.IFlowNode,
            global::BridaNia.Model.IFlowNodeSignature,
            global::BridaNia.Model.IObjectSignature,
            global::BridaNia.Model.IObject,
            global::BridaNia.Model.UI.IUIFlowNode,
            global::BridaNia.Model.UI.IUIFlowNodeSignature,
            global::BridaNia.Model.UI.IScreen,
            global::BridaNia.Model.UI.IScreenSignature,
            global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.IScreen, global::BridaNia.Model.UI.IScreenSignature>,
            global::BridaNia.Model.IShareable,
            global::BridaNia.Model.UI.Web.IWebFlowNode,
            global::BridaNia.Model.UI.Web.IWebFlowNodeSignature,
            global::BridaNia.Model.UI.Web.IWebScreen,
            global::BridaNia.Model.UI.Web.IWebScreenSignature,
            global::BridaNia.Model.IShareable<global::BridaNia.Model.UI.Web.IWebScreen, global::BridaNia.Model.UI.Web.IWebScreenSignature>,
            global::ServiceStudio.Model.Interfaces.IWebScreen,
            global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
            global::ServiceStudio.Model.Interfaces.IDestinationWithUrl,
            global::ServiceStudio.Model.Interfaces.IDestination,
            global::ServiceStudio.Model.Interfaces.IInputParametersProvider,
            global::ServiceStudio.Model.Interfaces.IReferedByName,
            global::ServiceStudio.Model.Interfaces.IObject,
            global::ServiceStudio.Undo.ITrackableObject,
            global::ServiceStudio.Serialization.ISSSerializable,
            global::ServiceStudio.WeakReferences.IObjectWithIdentifier,
            global::ServiceStudio.Serialization.IXmlSerializable,
            global::ServiceStudio.Commands.ICommandTarget,
            global::ServiceStudio.Import.IImportTarget,
            global::ServiceStudio.CopyPaste.IPasteTarget,
            global::ServiceStudio.DragDrop.IDropTarget,
            global::ServiceStudio.DragDrop.IDraggableObject,
            global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            global::ServiceStudio.Model.Interfaces.IScreenFlowNode,
            global::ServiceStudio.Model.Interfaces.IWebDestination,
            global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
            global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            global::ServiceStudio.Model.Interfaces.INode,
            global::ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
            global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
            global::ServiceStudio.Model.Interfaces.IReferenceableElement,
            global::ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            global::ServiceStudio.Model.Interfaces.IObjectWithDescription,
            global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
            global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
            global::ServiceStudio.PluginAPI.Model.UI.IWebScreen,
            global::ServiceStudio.PluginAPI.Model.UI.IContentNode,
            global::ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
            global::ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
            global::ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.UI.IContentNode>,
            global::ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget,
            global::ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning {

            // Lists every child collection a web screen owns directly. A collection missing here
            // is not reached by whatever walks the screen's top-level elements, so a new
            // collection on the screen or its base classes must be added here as well.
            public IEnumerable<CollectionMetadata> TopLevelElements {
                // As an iterator, this getter produces entries one at a time as the caller moves
                // through them. A caller that stops early never reads the later metadata, and
                // every new enumeration starts again at the text resources entry.
                get {
                    // Collections come from several levels of the hierarchy: the object itself,
                    // the interactive content node, the web content node and the content node.
                    // Each is named through the class that declares it.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    // Permissions and screen extended properties carry no class qualifier, so they
                    // are looked up from this class outward. Their names match the _permissions
                    // and _screenExtendedProperties fields in the second declaration.
                    yield return PermissionsCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    // The four entries qualified by AbstractWebInteractiveContentNode follow as a
                    // block: input parameters, JavaScript, preparation and screen actions. Callers
                    // that enumerate the sequence meet the collections in exactly the order
                    // written here.
                    yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                    yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                    // Style sheets and widgets are named through AbstractWebContentNode, and the
                    // local variables and metadata entries just after them are named through
                    // AbstractContentNode.
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    // Links and title are named without a qualifier, so they resolve through the
                    // screen's own inheritance chain.
                    yield return LinksCollectionMetadata;
                    // Title is the thirteenth and last entry. It is also the single entry of
                    // SharedElements, so a caller that walks both sequences meets the title
                    // collection twice and must not expect the two sets to be disjoint.
                    yield return TitleCollectionMetadata;
                }
            }

            // Only the title collection is shared. It is the sole entry here, even though it also
            // appears among the top-level elements above.
            public IEnumerable<CollectionMetadata> SharedElements {
                get {
                    // A one-entry iterator: enumerating it yields the title collection metadata
                    // and then ends, and no other shared collection is named for this screen.
                    yield return TitleCollectionMetadata;
                }
            }
        }

        // Version constants and backing fields from WebScreen.ChangeHandlers.cs (left out of the build).
		public sealed partial class WebScreen : AbstractWebInteractiveContentNode, global::ServiceStudio.Model.Interfaces.IWebScreen, global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, global::ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, global::ServiceStudio.Model.Interfaces.IScreenFlowNode, global::ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
		{
			/// <summary>
			/// Version numbers of this node type, kept as constants so they can be compiled into
			/// other code; the values carry no behaviour in this file.
			/// </summary>
			public const int MAJORVERSION = 36;
			/// <summary>
			/// Because these are public constants, any assembly compiled against this class copies
			/// their values into its own code. After a change here, such assemblies keep the old
			/// numbers until they are rebuilt.
			/// </summary>
			public const int MINORVERSION = 55;
			public const int BUILD = 95;
			public const int REVISION = 65352;

			/// <summary>
			/// Backing text for the screen description. It has no initializer, so it starts null,
			/// not empty.
			/// </summary>
			private string _description;

			/// <summary>
			/// Image bytes for the screen, null until assigned.
			/// </summary>
			private byte[] _image;

			/// <summary>
			/// A new screen starts with HTTP security set to None of
			/// HTTPSecurityWithCertificatesAndInheritance through this initializer.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance _httpSecurity = BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificatesAndInheritance.None;

			/// <summary>
			/// Integrated authentication starts as Inherited rather than as a plain yes or no. The
			/// HTTP security field above starts at None instead.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance _integratedAuthentication = BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited;

			/// <summary>
			/// Nullable cache setting that starts null. Null is a separate state from every number,
			/// so 0 and null are not interchangeable when reading or writing it.
			/// </summary>
			private int? _cache;

			/// <summary>
			/// Both flags start false, the same value a bool field would take without an
			/// initializer.
			/// </summary>
			private bool _isFrequentDestination = false;

			private bool _public = false;

			/// <summary>
			/// The conformance level is kept as a string and starts null.
			/// </summary>
			private string _conformanceLevel;

			/// <summary>
			/// Permissions start as the collection returned by
			/// Collections.EmptyCollection&lt;Permission&gt;() instead of an unassigned field, so
			/// the first read does not depend on any setter having run.
			/// </summary>
			private ISSCollection<Permission> _permissions = Collections.EmptyCollection<Permission>();

			/// <summary>
			/// Screen extended properties are held as an ISSSequence, unlike permissions, which use
			/// ISSCollection. They start from Collections.EmptySequence&lt;ExtendedProperty&gt;().
			/// </summary>
			private ISSSequence<ExtendedProperty> _screenExtendedProperties = Collections.EmptySequence<ExtendedProperty>();

			/// <summary>
			/// The title is stored as an AbstractExpression rather than a literal string, and it
			/// starts null until an expression is assigned.
			/// </summary>
			private AbstractExpression _title;
		}
    }
}
