/*
 * Reports which collections of the delete-entity action's signature can hold elements of a
 * requested model type. The one iterator method compares its generic argument by exact type
 * against a fixed list of interfaces and parameter base classes. On a match it yields the input,
 * output or metadata collection descriptors held as static members of
 * AbstractElementActionSignature. An unmatched type yields nothing and is passed to a check on
 * AbstractObject instead.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class DeleteEntity : AbstractEntityAction
        {
            /// <summary>
            /// Because this is an iterator, none of its body runs until the caller enumerates the
            /// result, so the closing check also runs only then. The generic parameter named Type
            /// hides System.Type inside this method, so every typeof(Type) here is the requested
            /// type argument. Example:
            /// SupportedFeaturesFromActionSignature&lt;IInputParameter&gt;() yields exactly one
            /// item, InputParametersCollectionMetadata.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> SupportedFeaturesFromActionSignature<Type>()
            {
                // Each test compares Type objects with ==, so only the exact listed type matches.
                // A type that derives from or implements a listed type, but is not listed itself,
                // matches no branch.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    // Every branch ends with yield break, so enumeration stops after that branch's
                    // collections and never reaches later branches or the fallback check.
                    yield break;
                }
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IInputParameter here and Variables.AbstractInputParameter below are the
                // input-only cases: they yield the input collection and never the output one.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type mapped to the metadata collection, and it
                // gets neither parameter collection.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield break;
                }
                // This is the output-only counterpart of the AbstractInputParameter branch.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield break;
                }
                // This is reached only when no branch matched, and the iterator then ends with no
                // items. What becomes of the unmatched type is up to this check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
