/*
 * Decides which of a custom client's child collections can hold objects of a given type, updates
 * cached verification state when those collections change, and picks the client's icon.
 * OnAfterCollectionUpdate runs after a collection changes; it clears the cached self-verification
 * results of dependent children and of this client's custom properties, but only when the custom
 * object descriptor reports such dependencies. InnerGetIcon takes the icon from the same
 * descriptor and otherwise defers to the base class. GetCollectionsThatMayHaveChildrenOfType is a
 * fixed map from a type argument to collection metadata, so a search for children of one type can
 * skip collections that cannot contain them.
 */
using System;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio;
using ServiceStudio.DragDrop;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using System.Diagnostics;
using ServiceStudio.Telemetry;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public partial class CustomClient : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Integrations.IClient, ServiceStudio.PluginAPI.Model.Integration.ICustomClient, ServiceStudio.PluginAPI.Model.ICustomObjectWithExtendedProperties, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Runs after one of this client's collections is updated. The base handler is called
        /// first, and the cache invalidation below comes after it.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.OnAfterCollectionUpdate(collection, reason);
            // All invalidation is skipped for a client created during the current command, so only
            // clients that already existed before that command get their cached results cleared
            // here.
            if (!CreatedDuringCurrentCommand) {
                // The null-conditional call combined with "== true" treats a missing descriptor
                // the same as a false answer. For example, a null descriptor gives null, null ==
                // true is false, and the children are left alone.
                if (GetCustomObjectDescriptor()?.GetHasDependentChilds() == true) {
                    // Only direct children that implement Interfaces.ICustomObject are visited;
                    // other children keep their cached results. Each child is cast to
                    // Interfaces.IObject to reach AsAbstractObject, where the invalidation method
                    // lives.
                    DirectChildren.OfType<Interfaces.ICustomObject>().Apply(child => {
                        ((Interfaces.IObject)child).AsAbstractObject.InvalidateSelfVerifyCache();
                        // A child's verification may depend on its own custom properties, so each
                        // of those is invalidated as well, through the same cast.
                        child.GetCustomProperties().Apply(property => ((Interfaces.IObject)property).AsAbstractObject.InvalidateSelfVerifyCache());
                    });
                }
                // This check is independent of the children check above, so a descriptor that
                // reports both dependencies gets both invalidations in one update.
                if (GetCustomObjectDescriptor()?.GetHasDependentProperties() == true) {
                    // These are this client's own custom properties, not those of its children,
                    // which the loop above already handles.
                    CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                }
            }
        }
        /// <summary>
        /// Overrides how the icon is obtained: a descriptor icon wins, and the base icon is the
        /// fallback.
        /// </summary>
        protected override Icon InnerGetIcon() {
            // The "is string" pattern fails both when the descriptor is null and when its icon is
            // null, so either case falls through to the base icon instead of calling ToIcon on
            // null.
            if (GetCustomObjectDescriptor()?.GetIcon() is string icon) return icon.ToIcon();
            return base.InnerGetIcon();
        }
        /// <summary>
        /// Marks the method as non-user code, so by default the debugger steps over this long type
        /// switch instead of into it.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Example: enumerating
            // GetCollectionsThatMayHaveChildrenOfType<AbstractActionSignature>() produces the
            // actions collection and then the entities collection, and stops there.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractAttribute)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractConstantDBType)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractDatabaseType)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractElementActionSignature)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractEntity)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractEntityAttribute)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractEntityIndex)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractEntityIndexAttribute)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractNamedRecord)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractNode)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractRecord)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractReferenceableEntity)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractStructure)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractStructureAttribute)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractType)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractVariable)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractWidget) ||
                typeof(Type) == typeof(Argument)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Assignment)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeReference)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeSort)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(CustomEntityAttribute)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(CustomProperty)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSource)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(EntityIdentifierType)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ExtendedProperty)) {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Filter)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow) ||
                typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IAction)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDataSource)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDataSourceAttribute)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDestination)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IExecuteScriptActionTarget)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget) ||
                typeof(Type) == typeof(Interfaces.IIfWidget) ||
                typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking) ||
                typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithInheritedIsMultitenant)) {
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget) ||
                typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRecordType)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITableOperation) ||
                typeof(Type) == typeof(Interfaces.ITestableObject) ||
                typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceableElement)) {
                yield return CustomStructuresCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IWidget)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(JoinCondition)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Links.Condition)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractContentNode) ||
                typeof(Type) == typeof(Nodes.AbstractDataSet) ||
                typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode) ||
                typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode) ||
                typeof(Type) == typeof(Nodes.AbstractWebContentNode) ||
                typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return CustomEntitiesCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AdvancedQuery) ||
                typeof(Type) == typeof(Nodes.Assign) ||
                typeof(Type) == typeof(Nodes.Comment) ||
                typeof(Type) == typeof(Nodes.DataSet) ||
                typeof(Type) == typeof(Nodes.End) ||
                typeof(Type) == typeof(Nodes.ErrorHandler) ||
                typeof(Type) == typeof(Nodes.ExcelToRecordList) ||
                typeof(Type) == typeof(Nodes.ForEach) ||
                typeof(Type) == typeof(Nodes.If) ||
                typeof(Type) == typeof(Nodes.JSONDeserialize) ||
                typeof(Type) == typeof(Nodes.JSONSerialize) ||
                typeof(Type) == typeof(Nodes.QueueBulkSMS) ||
                typeof(Type) == typeof(Nodes.QueueInteractiveSMS) ||
                typeof(Type) == typeof(Nodes.RaiseError) ||
                typeof(Type) == typeof(Nodes.RecordListToExcel) ||
                typeof(Type) == typeof(Nodes.SimpleQuery) ||
                typeof(Type) == typeof(Nodes.Start) ||
                typeof(Type) == typeof(Nodes.Switch) ||
                typeof(Type) == typeof(SimpleQueryRecord)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractInputParameter) ||
                typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomEntitiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                yield return CustomCallbackFlowsCollectionMetadata;
            } else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
