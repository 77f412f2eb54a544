/*
 * Answers which of CustomEntity's collection metadata values go with a given element type, as a
 * lazily produced sequence. The type argument is compared by exact identity against a fixed list
 * of classes and interfaces. The first match yields between one and nine static metadata values in
 * a set order, then stops. A type that no branch matches goes to
 * CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because the method is an
 * iterator, no comparison and no call runs until the caller starts enumerating.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.Telemetry;
using ServiceStudio.ServerCommunications.API;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    public partial class CustomEntity : AbstractReferenceableEntity, ICustomObject,
            ServiceStudio.PluginAPI.Model.Integration.ICustomEntity, ServiceStudio.PluginAPI.Model.ICustomObject
    {
        #region Collection Metadata
        /// <summary>
        /// The generic parameter is named Type, so inside this method typeof(Type) means the type
        /// argument, not System.Type. The new modifier hides a static member of the same name in
        /// the base class. A call written against the base class binds to the base version at
        /// compile time, so this list applies only when CustomEntity is the class named in the
        /// call.
        /// </summary>
        public static new IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>()
        {
            // Each test compares Type objects for equality, not assignability. A class derived
            // from a listed type, but not listed itself, matches no branch and falls through to
            // the final call. Example: GetCollectionMetadata<AbstractActionSignature>() yields
            // EntityActionsCollectionMetadata once and ends.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
                // Ending here stops control from running on through the remaining tests into the
                // final call. That call is therefore made only for types that no branch matches.
                // Every branch below ends the same way.
                yield break;
            }

            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            // Several type arguments yield the same single value. AbstractConstantDBType,
            // AbstractDatabaseType, AbstractSerializableType, AbstractType,
            // AbstractURLSerializableType and EntityIdentifierType all yield
            // IdentifierTypeCollectionMetadata alone.
            if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            // Because the test is exact, AbstractElementActionSignature needs its own branch
            // whatever its relation to AbstractActionSignature. Both map to
            // EntityActionsCollectionMetadata.
            if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            // AbstractEntityIndex and AbstractEntityIndexAttribute are the only single-value
            // branches that yield EntityIndicesCollectionMetadata.
            if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield break;
            }

            // ViewDataCollectionMetadata alone is the most common result in the list.
            // AttributeReference, AttributeSort, Filter, JoinCondition, DataSource and the Nodes
            // types all get it.
            if (typeof(Type) == typeof(AbstractNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            // AbstractVariable maps to EntityActionsCollectionMetadata. IAction, the parameter
            // interfaces and the execute-action target interfaces further down get the same
            // result.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // CustomEntityAttribute yields AttributesCollectionMetadata alone. AbstractAttribute,
            // AbstractEntityAttribute, ICustomObject and IDataSourceAttribute get the same result.
            if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            // This is the first branch with two results, and they come out in the written order. A
            // caller that takes only the first element gets CustomPropertiesCollectionMetadata,
            // not AttributesCollectionMetadata.
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return CustomEntity.CustomPropertiesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(DataSource))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Filter))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // An interface branch matches only when the interface itself is the type argument. A
            // class that implements IAction is compared as that class and does not land here.
            if (typeof(Type) == typeof(IAction))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ICustomObject))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IDestination))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // Yields ViewDataCollectionMetadata, then EntityActionsCollectionMetadata.
            // IInputParametersProvider, ITreeElementWithTypeHierarchyRoot and IWatchable give the
            // same pair in the same order.
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // The using alias makes IInputParameter here
            // ServiceStudio.Model.Interfaces.IInputParameter, and the same holds for IParameter
            // further down. Both yield EntityActionsCollectionMetadata alone.
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // This is the widest branch: IIntermediateObject yields all nine metadata values. It
            // is also the only branch that yields MetadataCollectionMetadata.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return CustomEntity.MetadataCollectionMetadata;
                yield return CustomEntity.CustomPropertiesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield return CustomEntity.SampleRecordCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // Yields four values in this order: view data, indices, static records, actions.
            // Values that several branches share sit at different positions in each branch, for
            // example here, under IObjectWithMetadata and under IReferenceableElement.
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // IObjectWithDefaultValue and IObjectWithTypeProperty both yield Attributes, then
            // EntityActions.
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // Yields eight values, every metadata value except MetadataCollectionMetadata,
            // starting with view data and ending with static records.
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield return CustomEntity.SampleRecordCollectionMetadata;
                yield return CustomEntity.CustomPropertiesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield break;
            }

            // Yields four values. Unlike IObjectWithChangeTracking, this list includes custom
            // properties and attributes but no indices or static records.
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.CustomPropertiesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // Yields five values. Compared with IObjectWithChangeTracking, it adds
            // AttributesCollectionMetadata between indices and static records.
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IParameter))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // Yields five values. Identifier type is included here, but entity indices, sample
            // record and custom properties are not.
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield return CustomEntity.IdentifierTypeCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield break;
            }

            // Yields six values, leaving out view data and identifier type.
            // SampleRecordCollectionMetadata appears only in this branch and the two widest ones.
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return CustomEntity.EntityIndicesCollectionMetadata;
                yield return CustomEntity.SampleRecordCollectionMetadata;
                yield return CustomEntity.CustomPropertiesCollectionMetadata;
                yield return CustomEntity.AttributesCollectionMetadata;
                yield return CustomEntity.StaticRecordsCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ITableOperation))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ITestableObject))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(IWatchable))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(JoinCondition))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // Each Nodes type from here through AbstractWebInteractiveContentNode gets its own
            // branch with the same single ViewDataCollectionMetadata result. The exact test does
            // not let one base entry cover the others.
            if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                yield return CustomEntity.ViewDataCollectionMetadata;
                yield break;
            }

            // The Variables input and output parameter classes yield
            // EntityActionsCollectionMetadata alone, as the IInputParameter and IParameter
            // branches do.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return CustomEntity.EntityActionsCollectionMetadata;
                yield break;
            }

            // Reached only when no branch matched, and only once enumeration has begun. No value
            // from this call is used, so if it returns normally the sequence ends empty. If it
            // throws, the exception surfaces from MoveNext in the caller's loop, not at the
            // GetCollectionMetadata call.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            yield break;
        }
        #endregion
    }
}
