/*
 * Adds a filter to a data set that limits its master entity to the record identified by the
 * screen's entity-identifier input parameter. The filter is added only when the master entity has
 * exactly one attribute, besides its own identifier, typed as that input's entity identifier. The
 * alias in the filter is the combine-sources source for the master entity if one exists, otherwise
 * the entity's display name.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;

namespace ServiceStudio.DragDrop.NewRuntime;

public static class ScaffoldUtils
{
    /// <summary>
    /// Example: master entity Order with attribute CustomerId of type Customer Identifier, plus a
    /// screen input CustomerId of that type, gives "Order.CustomerId = CustomerId". A null data
    /// set, a parent that is not a content node, no identifier input, or zero or several matching
    /// attributes all leave the data set unchanged.
    /// </summary>
    public static void TryScaffoldEntityFilterById(AbstractDataSet? dataSet) {
        var masterEntity = dataSet?.GetMasterEntity();
        var contentNode = dataSet?.Parent as AbstractWebInteractiveContentNode;
        var contentNodeInputEntityAttribute = contentNode?.InputParameters.FirstOrDefault(attr => (attr as SerializableInputParameter)?.Type is EntityIdentifierType);
        var inputParamEntity = TryGetEntityOfScreenInputParameter(contentNode);
        AbstractEntityAttribute? masterEntityAttributeReferenceInputParamEntity = null;
        
        if (masterEntity is not null && inputParamEntity is not null) {
            // Attributes are compared to the input entity's identifier type, and the master
            // entity's own identifier is excluded so a self-match is ignored.
            masterEntityAttributeReferenceInputParamEntity = masterEntity.EntityAttributes
                .Where(attr => attr.Type == inputParamEntity.IdentifierType && attr != masterEntity.GetIdentifier())
                .FirstIfSingleOrDefault();
        }

        if (masterEntity is not null && masterEntityAttributeReferenceInputParamEntity is not null && contentNodeInputEntityAttribute is not null && dataSet is not null) {
            var aliasName = TryGetAliasName(dataSet, masterEntity);

            var condition = $"{aliasName}.{masterEntityAttributeReferenceInputParamEntity.Name} = {contentNodeInputEntityAttribute.Name}";
            dataSet.Table.AddFilter(condition);
        }
    }

    private static string TryGetAliasName(AbstractDataSet dataSet, AbstractEntity masterEntity) {
        var combineSources = dataSet.Table.TableOperations.OfType<CombineSources>();
        var masterEntityAliasName = dataSet.GetMasterEntity()!.DisplayName;
        
        if (combineSources is not null) {
            // Takes the first source, across all combine operations, whose element is an Entity
            // with the master entity's key.
            var source = combineSources.SelectMany(s => s.Sources)
                .Where(s => s.ElementType is Entity && ((Entity)s.ElementType).Key == masterEntity.Key).FirstOrDefault();
            
            if (source is not null) {
                masterEntityAliasName = source.DisplayName;
            }
        }

        return masterEntityAliasName;
    }
    
    
    /// <summary>
    /// Like the caller, it considers only the first input parameter whose type is an entity
    /// identifier, and returns the entity that owns that identifier type.
    /// </summary>
    private static AbstractEntity? TryGetEntityOfScreenInputParameter(AbstractWebInteractiveContentNode? contentNode)
    {
        var contentNodeInputEntityAttribute = contentNode?.InputParameters.FirstOrDefault(attr => (attr as SerializableInputParameter)?.Type is EntityIdentifierType);
        EntityIdentifierType? entityIdType = contentNodeInputEntityAttribute?.Type as EntityIdentifierType;
        return entityIdType?.GetParent() as AbstractEntity;
    }
}
