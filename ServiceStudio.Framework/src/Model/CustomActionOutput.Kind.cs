/*
 * Describes, for the kind object of a custom action output parameter, which collections and which
 * property descriptor and metadata pairs it exposes, plus a list of conversions for import. All
 * three methods are iterators, so nothing is built until a caller enumerates them, and each
 * enumeration starts again from the first yield. The collection list holds two metadata members
 * declared on CustomActionOutput, and the conversion list is always empty. The property list
 * matches the input parameter kind's list, minus its lambda parameter type and mandatory entries.
 */
namespace ServiceStudio.Model {
    
    public static partial class Variables {
    
        /// <summary>
        /// Represents... Custom Action Output Parameter
        /// </summary>
        public partial class CustomActionOutput : Variables.AbstractSerializableOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput, ServiceStudio.PluginAPI.Model.ICustomObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription {
            
            public partial class Kind : Variables.AbstractSerializableOutputParameterKind<Variables.CustomActionOutput.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable {
                
                /// <summary>
                /// Yields the two collection metadata members in order: custom properties, then
                /// metadata. The static members are read when the sequence is enumerated, not when
                /// the method is called.
                /// </summary>
                public System.Collections.Generic.IEnumerable<CollectionMetadata> GetEditableCollections() {
                    yield return Variables.CustomActionOutput.CustomPropertiesCollectionMetadata;
                    yield return Variables.CustomActionOutput.MetadataCollectionMetadata;
                }

                /// <summary>
                /// Always produces an empty sequence rather than null, so a caller can run foreach
                /// over it without a null check and finds no conversions.
                /// </summary>
                public System.Collections.Generic.IEnumerable<ServiceStudio.Import.IKindConversion> GetImportableCollectionsConversion() {
                    yield break;
                }

                /// <summary>
                /// Returns ten pairs in the order of the yield statements. As in the input kind,
                /// name comes first and the last-merged date comes last.
                /// </summary>
                public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetEditableProperties() {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    // Unlike the input kind, which takes its description from the serializable
                    // base, this description pair comes from AbstractOutputParameter. The type
                    // pair on the next line comes from AbstractSerializableOutputParameter.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractSerializableOutputParameter.TypePropertyDescriptor, Variables.AbstractSerializableOutputParameter.TypePropertyMetadata);
                    // The implementation key and the five pairs after it are declared on
                    // CustomActionOutput. They appear in the same order as in the input kind's
                    // list.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.CustomObjectImplKeyPropertyDescriptor, Variables.CustomActionOutput.CustomObjectImplKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.CreatedByPropertyDescriptor, Variables.CustomActionOutput.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastModifiedByPropertyDescriptor, Variables.CustomActionOutput.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastModifiedDatePropertyDescriptor, Variables.CustomActionOutput.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastMergedByPropertyDescriptor, Variables.CustomActionOutput.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastMergedDatePropertyDescriptor, Variables.CustomActionOutput.LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
