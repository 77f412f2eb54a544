/*
 * Maps a requested element type to the collection metadata entries of a WebReference that the code
 * associates with that type. The entries include the web reference methods and structures
 * collections, and also imports, external schemas, metadata and text resources.
 * GetRelationshipsOfType and GetChildRelationshipsOfType both test the type argument against a
 * fixed chain of exact type comparisons. Both yield the entries of the first branch that matches,
 * or fall back to an element-selector check that yields nothing. The child variant covers a subset
 * of the types and sometimes yields fewer entries for the same type. GetRelationshipsToFind
 * ignores types and always yields the same six collections.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using static ServiceStudio.Runtime;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model;

public sealed partial class WebReference : AbstractObject, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithExtendedActions, IObjectWithChangeTracking, IObjectWithOriginalDescription, IObjectWithDescription, IObjectWithModelFolder, IReferer
{
    /// <summary>
    /// The generic parameter is named Type and so hides System.Type in this method; typeof(Type)
    /// here means the caller's type argument. The match is by exact type identity, not
    /// assignability. A derived class or another interface that is not listed falls through to the
    /// else branch, even if it inherits from a listed type. The method is an iterator, so no branch
    /// runs and nothing is checked until the caller starts enumerating.
    /// </summary>
    internal static IEnumerable<CollectionMetadata> GetRelationshipsOfType<Type>()
    {
        // The branches exclude each other, so at most one branch yields for a given type. Action
        // signatures map only to the methods collection.
        if (typeof(Type) == typeof(AbstractActionSignature))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractAttribute))
        {
            // AbstractAttribute resolves to the structures collection here.
            // GetChildRelationshipsOfType has no AbstractAttribute branch, so there the same type
            // reaches the fallback check and yields nothing.
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractNamedRecord))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractRecord))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractSerializableType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractStructure))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractStructureAttribute))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractURLSerializableType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractVariable))
        {
            // Variables map to the methods collection. Like AbstractAttribute, this type has no
            // branch in the child variant.
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
        {
            // This type is one of the branches that yield two entries; callers see them in the
            // order written, methods before structures.
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
            // IIntermediateObject gives the widest result in this method, five collections. For
            // the same type, GetChildRelationshipsOfType yields only the first three (imports,
            // external schemas, metadata).
            yield return ImportsCollectionMetadata;
            yield return ExternalSchemasCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
        {
            // The order differs between branches. Here structures comes before methods, while
            // IObjectWithChangeTracking just above yields methods first. Code that takes only the
            // first yielded entry gets different collections for these types.
            yield return WebReferenceStructuresCollectionMetadata;
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
            // IObjectWithMetadata yields four collections. MetadataCollectionMetadata is not among
            // them, although the IIntermediateObject branch does yield it.
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
            yield return ImportsCollectionMetadata;
            yield return ExternalSchemasCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
            yield return WebReferenceStructuresCollectionMetadata;
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
        {
            yield return WebReferenceStructuresCollectionMetadata;
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
        {
            // The three Variables parameter types appear only in this method and all map to the
            // methods collection. In the child variant they reach the fallback instead.
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Variables.WebReferenceGenericInputParameter))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(WebReferenceMethod))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(WebReferenceStructure))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(WebReferenceStructureAttribute))
        {
            // WebReferenceStructureAttribute maps to the structures collection only in this
            // method. The child variant stops at WebReferenceStructure.
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else
        {
            // Fallback for any type without a branch: it yields no entries and passes the type to
            // CheckIfTypeIsInTypesForESpaceElementSelector. How an unlisted type is handled is
            // decided by that check. Because of lazy iteration, the check runs on the first
            // enumeration step, not when the method is called.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }

    /// <summary>
    /// Same exact-type dispatch and hidden Type parameter as GetRelationshipsOfType, but over a
    /// smaller set of types. Every type listed here also appears in GetRelationshipsOfType, and the
    /// entries yielded here are either the same or fewer. Types such as IWatchable, IParameter or
    /// AbstractVariable have no branch here and go to the fallback.
    /// </summary>
    internal static IEnumerable<CollectionMetadata> GetChildRelationshipsOfType<Type>()
    {
        // The first matching branch wins and yields its entries in the written order; for example,
        // AbstractActionSignature yields only the methods collection.
        if (typeof(Type) == typeof(AbstractActionSignature))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractNamedRecord))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractRecord))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractSerializableType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractStructure))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractURLSerializableType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
        {
            // Two entries, methods then structures, matching the order of the same type in
            // GetRelationshipsOfType.
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
            // Unlike GetRelationshipsOfType, this branch omits the structures and methods
            // collections for IIntermediateObject. Changing one method's branch for a type does
            // not change the other's.
            yield return ImportsCollectionMetadata;
            yield return ExternalSchemasCollectionMetadata;
            yield return MetadataCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
            // The same four collections in the same order as the IObjectWithMetadata branch of
            // GetRelationshipsOfType.
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
            yield return ImportsCollectionMetadata;
            yield return ExternalSchemasCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
            yield return WebReferenceMethodsCollectionMetadata;
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else if (typeof(Type) == typeof(WebReferenceMethod))
        {
            yield return WebReferenceMethodsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(WebReferenceStructure))
        {
            yield return WebReferenceStructuresCollectionMetadata;
        }
        else
        {
            // Same fallback as in GetRelationshipsOfType. Any type listed only in
            // GetRelationshipsOfType, for example IObjectWithDefaultValue, arrives here and yields
            // an empty sequence after the check.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }

    /// <summary>
    /// Not generic and has no branches: every enumeration yields the same six collection entries in
    /// this fixed order, whatever element is being looked for.
    /// </summary>
    internal static IEnumerable<CollectionMetadata> GetRelationshipsToFind()
    {
        // The text resources collection is yielded only here. No type branch in either method
        // above maps to it, so it is reached only through this list.
        yield return TextResourcesCollectionMetadata;
        yield return WebReferenceMethodsCollectionMetadata;
        yield return WebReferenceStructuresCollectionMetadata;
        yield return ImportsCollectionMetadata;
        yield return ExternalSchemasCollectionMetadata;
        yield return MetadataCollectionMetadata;
    }
}
