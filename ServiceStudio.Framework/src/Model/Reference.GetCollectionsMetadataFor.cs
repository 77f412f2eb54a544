/*
 * Returns a fixed, per-type list of this class's collection metadata values for a model type given
 * as a generic argument. The method is a lazy iterator, so nothing runs until the result is
 * enumerated. Each enumeration walks the if-else chain from the top and stops at the first branch
 * whose type equals the argument exactly. It then yields that branch's metadata values in the
 * order written. A type with no branch goes to CheckIfTypeIsInTypesForESpaceElementSelector, and
 * if that call returns, the sequence ends with nothing yielded.
 */
using System;
using System.CodeDom;

using BridaNia.Internal.Db;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;

using BridaNia.ObjectKeys;

using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;

using Newtonsoft.Json;

using ServiceStudio.CrashAPI;
using System.Text.Json;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.UserSettings;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using System.Collections;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model {
	public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {
		
		// Inside this method the generic parameter named Type hides System.Type, so typeof(Type)
		// is the closed type argument. For example, GetCollectionsMetadataFor<AbstractEntity>()
		// compares against typeof(AbstractEntity). Matching uses ==, not assignability. A
		// subclass, or a class implementing a listed interface, gets no result of its own and
		// reaches the final else unless that exact type is listed. Because the chain stops at the
		// first equal branch, if two written names resolve to the same type, only the earlier
		// branch is ever reached. A new type therefore needs its own branch.
		private static System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>() {
			if (typeof(Type) == typeof(AbstractActionSignature)) {
				// AbstractActionSignature yields eight values: Actions, ServiceAPIMethods,
				// ClientActions, Entities, Processes, NRWebFlows, Roles, then WebFlows. The
				// IAction branch further down lists the same eight in the same order. The two
				// lists are separate code, so editing one leaves the other unchanged.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractActivityElementAction)) {
				// A single Processes value is yielded here. The AbstractProcessAction, IProcess
				// and SyntheticInputParameter branches return the same one-element sequence.
				yield return ReferenceProcessesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractAttribute)) {
				// AbstractAttribute yields Entities then Structures. AbstractEntityAttribute
				// yields only Entities and AbstractStructureAttribute yields only Structures, so
				// which of the three exact types is passed decides whether one or both collections
				// come back.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractConstantDBType)) {
				// AbstractConstantDBType and the AbstractDatabaseType branch that follows each
				// yield only Entities. This is the most common one-element result in the chain.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractDatabaseType)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractElementActionSignature)) {
				// AbstractElementActionSignature yields Entities, Processes and Roles. These are
				// three of the eight values of AbstractActionSignature, in the same relative
				// order. IReferenceableElement returns exactly this three-element sequence too.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractEntity)) {
				// AbstractEntity, AbstractEntityAttribute, AbstractEntityIndex and
				// AbstractEntityIndexAttribute each get a separate branch that yields only
				// Entities. An unlisted subclass of any of them still reaches the final else.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractEntityAttribute)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractEntityIndex)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractEntityIndexAttribute)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractImage)) {
				// AbstractImage yields Images, as does ReferenceImage below.
				// WebWidgets.ReferenceImage is a separately written branch that yields WebFlows
				// instead, so the namespace of the type argument changes the result.
				yield return ReferenceImagesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractNamedRecord)) {
				// AbstractNamedRecord, AbstractRecord, AbstractSerializableType, AbstractType,
				// AbstractURLSerializableType, IDataSource and IRecordType all yield the same two
				// values, Entities then Structures.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractNode)) {
				// AbstractNode yields only Entities. INodeWithFlowInNameUsedInReference yields
				// Entities, WebFlows and NRWebFlows, so the two types are not interchangeable as
				// arguments.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractProcessAction)) {
				yield return ReferenceProcessesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractRecord)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractReferenceAction)) {
				// AbstractReferenceAction yields Actions then ClientActions but not
				// ServiceAPIMethods. INonStubTestableAction and
				// Variables.ReferenceGenericOutputParameter yield this same pair in the same
				// order.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractReferenceWebBlock)) {
				// This branch yields WebFlows before NRWebFlows. Others, such as AbstractWidget,
				// ICustomObject and IWidget, yield the same pair the other way round. Callers see
				// whichever order the matched branch lists.
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractResource)) {
				// AbstractResource yields only Resources, matching the ReferenceResource branch
				// further down.
				yield return ReferenceResourcesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractRole)) {
				// AbstractRole yields only Roles. No other branch returns Roles alone.
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractScript)) {
				// AbstractScript yields only Scripts. Elsewhere Scripts appears only inside the
				// longer lists, such as IIntermediateObject and IReferedByName.
				yield return ReferenceScriptsCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractSerializableType)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractStructure)) {
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractStructureAttribute)) {
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractStyleSheet)) {
				// AbstractStyleSheet is the only short branch that mixes flows with themes. It
				// yields NRWebFlows, Themes, NRReferenceThemes and WebFlows, in that order.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractTheme)) {
				// The unqualified AbstractTheme yields Themes.
				// ServiceStudio.Model.NewRuntime.AbstractTheme, tested later, yields
				// NRReferenceThemes.
				yield return ReferenceThemesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractType)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractVariable)) {
				// AbstractVariable yields Processes, NRWebFlows, Actions, ServiceAPIMethods,
				// ClientActions, Entities, WebFlows and Roles. IInputOrOutputParameter,
				// IInputParameter, IParameter and Variables.AbstractInputParameter repeat this
				// exact list in the same order.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(AbstractWidget)) {
				// AbstractWidget yields NRWebFlows then WebFlows. IHtmlElementWidget, IIfWidget,
				// IPlaceholderWidget, IObjectThatMayContainJavaScript and IWidget use this same
				// order.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(AttributeReference)) {
				// AttributeReference, AttributeSort, DataSetOperations.AddSource, DataSource,
				// EntityIdentifierType and Filter each yield only Entities.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(AttributeSort)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(DataSource)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(EntityIdentifierType)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Filter)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
				// IAction repeats the eight-value list of AbstractActionSignature. The comparison
				// is against the interface type itself, so a class implementing IAction does not
				// land here.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)) {
				// IClientPlaceholderWidget, IClientSideDestination and IClientWebBlock yield only
				// NRWebFlows. Their server-side counterparts, IServerPlaceholderWidget and
				// IServerWebBlock, yield only WebFlows.
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent)) {
				// ICustomEvent yields NRWebFlows then WebFlows. ICustomEventsProvider, tested
				// next, yields the same two values in the opposite order.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
				// IDataSource yields Entities and Structures. IDataSourceAttribute, right after
				// it, yields Entities alone.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
				// IDestination yields Entities, WebFlows and NRWebFlows. IWebDestination and
				// IWebDestinationWithUrl drop Entities and yield only WebFlows then NRWebFlows.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
				// IDownloadAndOpenTarget yields Actions, ServiceAPIMethods, ClientActions,
				// Entities, Processes and Roles. This is the AbstractActionSignature list without
				// NRWebFlows and WebFlows. IExecuteActionTarget and IGlobalExecuteActionTarget
				// repeat it exactly.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler)) {
				// IExceptionHandler yields WebFlows then NRWebFlows, the same sequence as
				// IScreenFlow, IWebBlock and IWebScreen.
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget)) {
				// IExecuteActionTarget returns the same six values as IDownloadAndOpenTarget.
				// IExecuteScriptActionTarget, tested next, yields only Entities.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget)) {
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
				// IInlineExpressionWidget yields only WebFlows, unlike the other widget
				// interfaces, which also yield NRWebFlows.
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
				// IInputParametersProvider yields the same eight values as AbstractVariable, but
				// in a different order: NRWebFlows comes after WebFlows rather than second.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				// IIntermediateObject yields ten values. These include Themes, NRReferenceThemes
				// and Scripts, but not ServiceAPIMethods or Structures.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction)) {
				// INonStubTestableAction yields Actions and ClientActions. ITestableObject adds
				// Entities as a third value.
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
				// IObjectWithChangeTracking yields the largest list, seventeen values, ending with
				// Images, ExtensionContent, Themes, NRReferenceThemes, Scripts, Resources, Folders
				// and DatabaseViews. The same list in the same order appears for
				// IObjectWithWritableName, IReferenceElement, ISignatureVisibleReferenceElement,
				// ITopLevelReferenceElement and IUserVisibleReferenceElement. ExtensionContent and
				// DatabaseViews are yielded by these six branches only.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
				// IObjectWithDefaultValue yields nine values, starting with Entities and
				// Structures. IObjectWithTypeProperty repeats this list exactly.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
				// IObjectWithDestinationProperty, IObjectWithInheritedIsMultitenant and
				// IObjectWithLicensedCache each yield only Entities.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithInheritedIsMultitenant)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
				// IObjectWithMetadata yields seven values. Compared with AbstractActionSignature,
				// it leaves out ServiceAPIMethods, and it also yields no Structures.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
				// IObjectWithPropertiesReferedByName yields twelve values, starting with the two
				// theme values. Unlike IReferedByName, it yields no Images, Resources or
				// SentinelCollectionMetadata.
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
				// IObjectWithWritableName, which this class itself implements, returns the same
				// seventeen-value list as IObjectWithChangeTracking.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IProcess)) {
				yield return ReferenceProcessesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
				// IReferedByName yields fifteen values. It is the only branch that yields
				// SentinelCollectionMetadata, placed after Resources and before WebFlows and
				// NRWebFlows. It yields no ExtensionContent, Folders or DatabaseViews.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return SentinelCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				// IReferenceElement returns the seventeen-value list shared with
				// IObjectWithChangeTracking.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParameter)) {
				// IReferenceParameter and IReferenceParametersProvider each yield only WebFlows.
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersProvider)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IScreenFlow)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlock)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
				// ISignatureVisibleReferenceElement returns the same seventeen-value list as
				// IReferenceElement.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement)) {
				// ITopLevelReferenceElement returns the seventeen-value list again. The parent
				// interface tested next yields a much shorter list.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent)) {
				// ITopLevelReferenceElementParent, which this class implements, yields Processes,
				// WebFlows, NRWebFlows and Folders. It is the only short list that includes
				// Folders.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
				// ITreeElementWithTypeHierarchyRoot yields the same eight values as
				// AbstractVariable, but begins with Entities and Processes.
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
				// IUserVisibleReferenceElement is the last branch with the seventeen-value list.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceStructuresCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceImagesCollectionMetadata;
				yield return ReferenceExtensionContentCollectionMetadata;
				yield return ReferenceThemesCollectionMetadata;
				yield return NRReferenceThemesCollectionMetadata;
				yield return ReferenceScriptsCollectionMetadata;
				yield return ReferenceResourcesCollectionMetadata;
				yield return ReferenceFoldersCollectionMetadata;
				yield return ReferenceDatabaseViewsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
				// IWatchable yields eight values with Roles first. Otherwise it covers the same
				// set as AbstractActionSignature.
				yield return ReferenceRolesCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen)) {
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(JoinCondition)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme)) {
				// This NewRuntime AbstractTheme yields NRReferenceThemes alone, in contrast to
				// Themes for the unqualified AbstractTheme.
				yield return NRReferenceThemesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.ReferenceWebBlock)) {
				// NewRuntime.ReferenceWebBlock and NewRuntime.ReferenceWebScreen yield NRWebFlows.
				// The unqualified ReferenceWebBlock further down yields WebFlows.
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.ReferenceWebScreen)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
				// The seven Nodes types tested from here through AbstractWebInteractiveContentNode
				// each yield only Entities.
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
				yield return ReferenceNRWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceAction)) {
				// From ReferenceAction through ReferenceWebFlow, each concrete type yields the
				// single value for its own kind. ReferenceFlowExceptionHandlingFlow maps to
				// WebFlows.
				yield return ReferenceActionsCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceClientAction)) {
				yield return ReferenceClientActionsCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceEntity)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceEntityAttribute)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceEntityIndex)) {
				yield return ReferenceEntitiesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceImage)) {
				yield return ReferenceImagesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceResource)) {
				yield return ReferenceResourcesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceStructure)) {
				yield return ReferenceStructuresCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceTheme)) {
				yield return ReferenceThemesCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceWebBlock)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(ReferenceWebFlow)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
				// Variables.AbstractOutputParameter yields the AbstractVariable list without
				// NRWebFlows and WebFlows, leaving six values. The input-parameter branch above
				// keeps all eight.
				yield return ReferenceProcessesCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceEntitiesCollectionMetadata;
				yield return ReferenceRolesCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.ReferenceGenericInputParameter)) {
				// ReferenceGenericInputParameter yields NRWebFlows, Actions, ClientActions and
				// WebFlows, with no Processes, Entities or Roles.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.ReferenceGenericOutputParameter)) {
				yield return ReferenceActionsCollectionMetadata;
				yield return ReferenceClientActionsCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter)) {
				// ReferenceSerializableInputParameter is the only branch that yields
				// ServiceAPIMethods without Actions.
				yield return ReferenceNRWebFlowsCollectionMetadata;
				yield return ReferenceServiceAPIMethodsCollectionMetadata;
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(Variables.SyntheticInputParameter)) {
				yield return ReferenceProcessesCollectionMetadata;
			} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
				// IAbstractTable and the three WebWidgets types below each yield only WebFlows.
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
				yield return ReferenceWebFlowsCollectionMetadata;
			} else {
				// Any type not matched above ends up here, including subclasses of listed types.
				// The value is passed as a System.Type. If the call returns, the iterator ends
				// with nothing yielded, and because the iterator is lazy, the call happens only
				// when enumeration begins.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
