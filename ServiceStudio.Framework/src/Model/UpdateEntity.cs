/*
 * Tells callers which collections of an UpdateEntity action's signature can hold elements of a
 * requested type. GetCollectionsMetadata compares its generic argument against a fixed list of
 * interfaces and classes. For the one exact match, it yields the input-parameter, output-parameter
 * or metadata collection descriptors and then stops. When nothing matches, it yields nothing and
 * hands the type to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using static ServiceStudio.Runtime;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
    public static partial class EntityActions {
        [DebuggerDisplay("EntityAction - \"{Name}\" - {Signature}")]
        public sealed partial class UpdateEntity : AbstractEntityAction, IEntityActionUpdate {

            /// <summary>
            /// The type parameter is named Type, so inside this method typeof(Type) means the
            /// generic argument, not System.Type, even though System is imported. Because this is
            /// an iterator, the body, including the final check, runs only when the result is
            /// enumerated, not when the method is called.
            /// </summary>
            [DebuggerNonUserCode]
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>() {
                // Matching uses exact type equality, not assignability, so a subclass of
                // AbstractVariable or a class implementing IParameter matches no branch and
                // reaches the final check. For example, GetCollectionsMetadata<IParameter>()
                // yields the input and then the output collection metadata, and yield break keeps
                // later tests from running.
                if(typeof(Type) == typeof(AbstractVariable)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Only the input collection is offered for IInputParameter, so a caller
                // enumerating for it never sees output parameters.
                if(typeof(Type) == typeof(IInputParameter)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type mapped to the metadata collection rather
                // than to the parameter collections.
                if(typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield break;
                }
                // Every interface tested from here through IWatchable yields both parameter
                // collections, input first.
                if(typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IParameter)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IReferedByName)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IReferenceableElement)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWatchable)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // The concrete input and output parameter base classes each map to their own
                // single collection, like IInputParameter does for inputs.
                if(typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // This is reached only when no branch matched. Whatever this call does, the
                // sequence yields no element on this path, so an unlisted type gives an empty
                // result.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
