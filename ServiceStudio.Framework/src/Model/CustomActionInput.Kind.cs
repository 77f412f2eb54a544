/*
 * Lists, for the kind object of a custom action input parameter, its property descriptors each
 * paired with a metadata member, as a lazily built sequence. The pairs come from static members of
 * the parameter's base classes (name, default value, lambda parameter type, description, type,
 * mandatory flag) and of CustomActionInput itself (implementation key and the creation,
 * modification and merge fields). Nothing is stored: each enumeration runs the yield statements
 * again from the top and reads the static members at that moment, so every enumeration gives the
 * same order.
 */
namespace ServiceStudio.Model {
    
    public static partial class Variables {
    
        /// <summary>
        /// Represents... Custom Action Input Parameter
        /// </summary>
        public partial class CustomActionInput : Variables.AbstractSerializableInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput, ServiceStudio.PluginAPI.Model.ICustomObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithType, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription {
            
            public partial class Kind : Variables.AbstractSerializableInputParameterKind<Variables.CustomActionInput.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable {
                
                /// <summary>
                /// Returns twelve pairs in a fixed order, one for each yield statement below.
                /// Calling the method does no work until the result is enumerated, and an
                /// enumeration stopped early never builds the later pairs. Code that relies on the
                /// position of a pair depends on this order, so inserting or reordering lines
                /// changes what it receives.
                /// </summary>
                public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetEditableProperties() {
                    // The name pair is the only one here whose metadata half is the
                    // NamePropertyMetadataDefault member. Both halves come from AbstractVariable,
                    // not from the input-parameter classes.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    // The lambda parameter type, and further down the mandatory flag, come from
                    // AbstractInputParameter. The output parameter kind in this document lists
                    // neither, so these two pairs are what set the input's list apart.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractInputParameter.LambdaParameterTypePropertyDescriptor, Variables.AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    // Description and type come from AbstractSerializableInputParameter, the
                    // direct base class of CustomActionInput, not from members declared on
                    // CustomActionInput.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractSerializableInputParameter.DescriptionPropertyDescriptor, Variables.AbstractSerializableInputParameter.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractSerializableInputParameter.TypePropertyDescriptor, Variables.AbstractSerializableInputParameter.TypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor, Variables.AbstractInputParameter.IsMandatoryPropertyMetadata);
                    // From here on every pair comes from members declared on CustomActionInput
                    // itself: the implementation key first, then the creation, modification and
                    // merge fields, with each author before its date.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.CustomObjectImplKeyPropertyDescriptor, Variables.CustomActionInput.CustomObjectImplKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.CreatedByPropertyDescriptor, Variables.CustomActionInput.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.LastModifiedByPropertyDescriptor, Variables.CustomActionInput.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.LastModifiedDatePropertyDescriptor, Variables.CustomActionInput.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.LastMergedByPropertyDescriptor, Variables.CustomActionInput.LastMergedByPropertyMetadata);
                    // This is the last pair. The sequence ends when control reaches the closing
                    // brace, so a foreach over the result sees exactly these twelve items.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionInput.LastMergedDatePropertyDescriptor, Variables.CustomActionInput.LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
