/*
 * Gives the kind object of the generic input parameter a list of properties to copy from a
 * sibling-creation source, and that list is always empty.
 */
namespace ServiceStudio.Model {
    
    public static partial class Variables {
    
        /// <summary>
        /// Represents... Generic Input Parameter
        /// </summary>
        public sealed partial class GenericInputParameter : Variables.AbstractGenericInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IInputParameterWithTestValue, ServiceStudio.Model.Interfaces.IObjectWithTestValue, ServiceStudio.Model.Interfaces.IInputParameter, ServiceStudio.Model.Interfaces.IInputOrReferenceParameter, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IInputOrOutputParameter, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking {
            
            public sealed partial class Kind : Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind {

                /// <summary>
                /// The body is an iterator that contains only yield break, so maybeSource is never
                /// read. A null source, any source type and repeated calls all give an empty
                /// sequence, and a null argument raises no exception.
                /// </summary>
                public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetCopyablePropertiesOf(ServiceStudio.Model.Interfaces.ISiblingCreationSource maybeSource) {
                    // Ending with yield break rather than returning null gives callers an empty
                    // enumerable that foreach and LINQ operators handle without special cases.
                    yield break;
                }
            }
        }
    }
}
