/*
 * Reports, for a requested element type, which of this process's child collections can hold
 * elements of that type, as a lazy sequence of collection metadata. The caller names the type as
 * the generic argument. The method compares it against a fixed list of exact types and yields the
 * matching subset of the four collections: input parameters, output parameters, process actions
 * and reference activities. A type not on the list is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector and contributes no collections. The metadata
 * objects yielded here are the same ones the Add methods use when they create each collection.
 */
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using System;

using System.Collections.Generic;


namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess : AbstractObject, Interfaces.IReferedByName, Interfaces.ITopLevelReferenceElement, Interfaces.IProcess
    {
        /// <summary>
        /// This is an iterator, so no type test and no fallback check runs when the method is
        /// called. They run on the first MoveNext of the returned sequence, and again on every
        /// fresh enumeration. A caller that never enumerates the result never reaches the fallback
        /// check.
        /// </summary>
        public override IEnumerable<CollectionMetadata> CollectionsMetadataThatContains<Type>()
        {
            // Matches use == on Type objects, so only the exact type named counts. A subclass or
            // implementer that is not listed falls through to the else branch, even when its base
            // type appears here. Example: Type = Interfaces.IInputParameter yields
            // InputParameters, ProcessActions and ReferenceActivities, three entries, leaving out
            // OutputParameters. Variables.SyntheticInputParameter yields only ProcessActions and
            // ReferenceActivities. Yield order is not the same in every branch:
            // IObjectWithChangeTracking and IObjectWithWritableName put ReferenceActivities before
            // ProcessActions.
            if (typeof(Type) == typeof(AbstractActionSignature)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractActivityElementAction)) { yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractElementActionSignature)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractProcessAction)) { yield return ProcessActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(AbstractVariable)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IAction)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IInputParameter)) { yield return InputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) { yield return ReferenceActivitiesCollectionMetadata; yield return ProcessActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; yield return ProcessActionsCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IParameter)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IReferedByName)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IReferenceElement)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceElement)) { yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Interfaces.IWatchable)) { yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return InputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return OutputParametersCollectionMetadata; yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else if (typeof(Type) == typeof(Variables.SyntheticInputParameter)) { yield return ProcessActionsCollectionMetadata; yield return ReferenceActivitiesCollectionMetadata; }
            else
            {
                // Every type not matched above reaches this call. If the call returns normally,
                // the sequence ends with no entries, so an unlisted type gives an empty result.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Ends the sequence for all branches. Each matched branch has yielded between one and
            // four entries before reaching here.
            yield break;
        }
    }
}
