/*
 * A partial CustomService that reports which child collections the service holds and, for a
 * requested element type, which of those collections can hold such elements.
 * EntityComponentCollectionMetadata yields all eight collection descriptors, Children adds the
 * model folder to the base children, and GetCollectionsMetadataForType picks a subset of the same
 * descriptors by matching the type argument exactly. Types with no branch are passed to
 * CheckIfTypeIsInTypesForESpaceElementSelector, and nothing is yielded for them.
 */
#region Imports

using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

#endregion

namespace ServiceStudio.Model {

    public partial class CustomService : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Integrations.IService, ServiceStudio.PluginAPI.Model.Integration.ICustomService, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {

        #region Kind

        public new partial class Kind : AbstractObjectKind<Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable {

            /// <summary>
            /// The yield break makes this an empty sequence, so this kind offers no conversion to
            /// any other kind.
            /// </summary>
            public override IEnumerable<IKindConversion> KindConversions {
                get {
                    yield break;
                }
            }
        }

        #endregion

        #region Chidren

        /// <summary>
        /// Yields one descriptor per child collection in a fixed order, eight in all.
        /// TextResourcesCollectionMetadata is yielded here but by no branch of
        /// GetCollectionsMetadataForType.
        /// </summary>
        public IEnumerable<CollectionMetadata> EntityComponentCollectionMetadata {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }    

        /// <summary>
        /// The base class's children come first and the folder last, so the folder is always the
        /// final element when present.
        /// </summary>
        public override IEnumerable<AbstractObject> Children {
            get {
                foreach (AbstractObject child in base.Children) {
                    yield return child;
                }
                // An unset folder is skipped, so callers walking Children never receive a null
                // entry.
                if (_folder != null) {
                    yield return _folder;
                }
            }
        }

        #endregion

        #region CollectionMetadata

        /// <summary>
        /// Each branch compares typeof(Type) for exact equality, so a subclass or implementing type
        /// does not match its base type's branch and falls through to the else. For example,
        /// GetCollectionsMetadataForType&lt;CustomProperty&gt;() yields only
        /// CustomPropertiesCollectionMetadata. Because this is an iterator, no branch runs,
        /// including the else call, until the caller starts enumerating.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>() {
            // Every branch tests a different type, so at most one branch matches and their order
            // does not change the result.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractNamedRecord)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractRecord)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractStructure)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(CustomProperty)) {
                yield return CustomPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ExtendedProperty)) {
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(IAction)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IDataSource)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IExecuteActionTarget)) {
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(IGlobalExecuteActionTarget)) {
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return CustomPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IRecordType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferedByName)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ITopLevelReferenceableElement)) {
                yield return CustomStructuresCollectionMetadata;
            } else {
                // Any type with no branch above reaches this call, and afterwards the enumeration
                // ends without yielding anything.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion
    }
}
