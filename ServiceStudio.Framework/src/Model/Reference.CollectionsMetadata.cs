/*
 * Maps a generic type argument to a fixed set of Reference collection descriptors, so callers can
 * visit only the collections that can hold elements of that type. The nested
 * CollectionsMetadata<Type> does the mapping lazily. Each time it is enumerated, a chain of exact
 * typeof comparisons picks at most one branch, and that branch yields its descriptors in a set
 * order. The descriptors are static members reached from Reference, and the class has no fields,
 * so every enumeration for the same closed type yields the same sequence. A type argument that
 * matches no branch goes to a check in AbstractObject, and once that check returns, no descriptors
 * are yielded.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, ITopLevelReferenceElementParent
    {
        #region Collections Metadata
        /// <summary>
        /// Inside this class the generic parameter named Type hides System.Type, so every
        /// typeof(Type) below means the closed type argument, not the reflection class. Renaming
        /// the parameter means changing every typeof(Type) with it. The class has no fields or
        /// constructor of its own, so all of its behaviour lives in the enumerator.
        /// </summary>
        private class CollectionsMetadata<Type> : IEnumerable<CollectionMetadata>, IEnumerable
        {
            #region IEnumerable<CollectionMetadata> implementation
            /// <summary>
            /// This is an iterator, so nothing in the body runs until the first MoveNext. The
            /// comparisons, and the fallback check, run when enumeration starts and again for each
            /// fresh enumerator. Matching uses type equality, not assignability. A class that
            /// derives from AbstractEntity, or implements IAction, without being listed itself
            /// matches no branch. Since at most one equality can hold, the order of the else-if
            /// chain never changes which branch runs.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0066:Converter a instrução switch em uma expressão", Justification = "<Pendente>")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Roslynator", "RCS1142:Combinar expressões condicionais com 'or'", Justification = "<Pendente>")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Roslynator", "RCS1074:Redundância: Adicionar chave padrão", Justification = "<Pendente>")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S2757:Os operadores de atribuição \"=\" não devem ser usados em expressões avaliadas", Justification = "<Pendente>")]
            IEnumerator<CollectionMetadata> IEnumerable<CollectionMetadata>.GetEnumerator()
            {
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    // For CollectionsMetadata<AbstractActionSignature>, a foreach sees exactly
                    // three items: ReferenceActionsCollectionMetadata,
                    // ReferenceServiceAPIMethodsCollectionMetadata,
                    // ReferenceClientActionsCollectionMetadata. IAction, IDownloadAndOpenTarget,
                    // IExecuteActionTarget and IGlobalExecuteActionTarget yield these same three
                    // in this order. Adding an action-like collection therefore means touching
                    // each of those branches.
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    // Ends the sequence right after the branch's last descriptor. Each branch
                    // below closes the same way, so no branch ever yields more than its own list.
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractEntity))
                {
                    // AbstractEntity narrows to the entities collection alone, while the record
                    // and type abstractions below also include structures.
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractImage))
                {
                    yield return ReferenceImagesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractNamedRecord))
                {
                    // AbstractNamedRecord, AbstractRecord, AbstractSerializableType, AbstractType,
                    // AbstractURLSerializableType, IDataSource and IRecordType all yield the same
                    // pair. The entities descriptor comes first, then the structures descriptor.
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractRecord))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractReferenceAction))
                {
                    // AbstractReferenceAction yields server and client actions but not service API
                    // methods. INonStubTestableAction and ITestableObject yield the same two, in
                    // the same order.
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractResource))
                {
                    // Resources, roles and scripts each have a single abstraction here that maps
                    // to exactly one descriptor.
                    yield return ReferenceResourcesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractRole))
                {
                    yield return ReferenceRolesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractScript))
                {
                    yield return ReferenceScriptsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractSerializableType))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractStructure))
                {
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractTheme))
                {
                    // This unqualified AbstractTheme resolves through this namespace and its
                    // usings. It is a different type from
                    // ServiceStudio.Model.NewRuntime.AbstractTheme, which is compared further
                    // down. This branch yields only ReferenceThemesCollectionMetadata, while the
                    // NewRuntime one yields only NRReferenceThemesCollectionMetadata.
                    yield return ReferenceThemesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractType))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractURLSerializableType))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IAction))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDataSource))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IExecuteActionTarget))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    // IInputParametersProvider puts the processes descriptor ahead of the three
                    // action descriptors, for four items in all. It is the only action-related
                    // branch that includes processes.
                    yield return ReferenceProcessesCollectionMetadata;
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(INonStubTestableAction))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // This is the widest set, 17 descriptors. IObjectWithWritableName,
                    // IReferenceElement, ISignatureVisibleReferenceElement,
                    // ITopLevelReferenceElement and IUserVisibleReferenceElement yield the same 17
                    // in the same order. ReferenceExtensionContentCollectionMetadata and
                    // ReferenceDatabaseViewsCollectionMetadata appear only in these six branches.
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
                    // In every branch that yields both theme descriptors,
                    // NRReferenceThemesCollectionMetadata comes directly after
                    // ReferenceThemesCollectionMetadata.
                    yield return NRReferenceThemesCollectionMetadata;
                    yield return ReferenceScriptsCollectionMetadata;
                    yield return ReferenceResourcesCollectionMetadata;
                    yield return ReferenceFoldersCollectionMetadata;
                    yield return ReferenceDatabaseViewsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithInheritedIsMultitenant))
                {
                    // IObjectWithInheritedIsMultitenant maps to the entities descriptor alone, not
                    // to structures.
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // IObjectWithPropertiesReferedByName yields both theme descriptors and nothing
                    // else.
                    yield return ReferenceThemesCollectionMetadata;
                    yield return NRReferenceThemesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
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
                    yield break;
                }
                else if (typeof(Type) == typeof(IProcess))
                {
                    yield return ReferenceProcessesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IRecordType))
                {
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    // IReferedByName yields 13 descriptors. Compared with the 17-item set, it
                    // drops web flows, NR web flows, extension content, folders and database
                    // views, and ends with SentinelCollectionMetadata. This is the only branch
                    // that yields SentinelCollectionMetadata.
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
                    // SentinelCollectionMetadata is always the last item of this branch's
                    // sequence, after the resources descriptor.
                    yield return SentinelCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceElement))
                {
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
                    yield break;
                }
                else if (typeof(Type) == typeof(IScreenFlow))
                {
                    // IScreenFlow yields both web flow descriptors and nothing else. Processes,
                    // which the wider sets list just before web flows, are left out.
                    yield return ReferenceWebFlowsCollectionMetadata;
                    yield return ReferenceNRWebFlowsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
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
                    yield break;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITopLevelReferenceElement))
                {
                    // Same 17 descriptors, in the same order, as the change-tracking branch.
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
                    yield break;
                }
                else if (typeof(Type) == typeof(ITopLevelReferenceElementParent))
                {
                    // ITopLevelReferenceElementParent is an interface that Reference itself
                    // implements. It yields four descriptors: processes, web flows, NR web flows
                    // and folders. No action, data or resource collections are included.
                    yield return ReferenceProcessesCollectionMetadata;
                    yield return ReferenceWebFlowsCollectionMetadata;
                    yield return ReferenceNRWebFlowsCollectionMetadata;
                    yield return ReferenceFoldersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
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
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // IWatchable maps only to the roles descriptor.
                    yield return ReferenceRolesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NewRuntime.AbstractTheme))
                {
                    // This is the fully qualified NewRuntime theme type, which is separate from
                    // the AbstractTheme compared above. It yields only the NR themes descriptor.
                    yield return NRReferenceThemesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceAction))
                {
                    // The concrete Reference* classes from here on each map to exactly one
                    // descriptor. Asking for ReferenceAction gives only the server actions
                    // collection, while AbstractReferenceAction gives server and client actions.
                    yield return ReferenceActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceClientAction))
                {
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceEntity))
                {
                    // ReferenceEntity gives the entities descriptor alone, while the record
                    // abstractions above add structures.
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ReferenceImagesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceResource))
                {
                    yield return ReferenceResourcesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceStructure))
                {
                    yield return ReferenceStructuresCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceTheme))
                {
                    // ReferenceTheme yields the older themes descriptor, not
                    // NRReferenceThemesCollectionMetadata.
                    yield return ReferenceThemesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ReferenceWebFlow))
                {
                    // ReferenceWebFlow yields only ReferenceWebFlowsCollectionMetadata. It does
                    // not include the NR web flows descriptor that IScreenFlow also returns.
                    yield return ReferenceWebFlowsCollectionMetadata;
                    yield break;
                }
                else
                {
                    // Reached when the closed type equals none of the types compared above, for
                    // example a subclass of a listed abstract class. The closed type is passed to
                    // the AbstractObject check. Nothing is yielded, so after the check returns,
                    // the first MoveNext returns false and callers see an empty sequence. Because
                    // this is an iterator, the check runs only when enumeration starts, not when a
                    // CollectionsMetadata for that type is created.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// The generic GetEnumerator is an explicit interface implementation and cannot be
            /// called directly on this, so it is reached through the cast. Both paths run the same
            /// iterator and yield the same descriptors in the same order.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<CollectionMetadata>)this).GetEnumerator();
            }
            #endregion
        }
        #endregion
    }
}
