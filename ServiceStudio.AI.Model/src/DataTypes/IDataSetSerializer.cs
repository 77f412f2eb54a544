/*
 * Contract for turning a database aggregate into a comparable DataSetDefinition.
 */
using BridaNia.Model.Logic.Aggregates.Database;
using ServiceStudio.AI.Model.DataTypes;

namespace ServiceStudio.AI.Model.DataTypes
{
    public interface IDataSetSerializer
    {
        DataSetSerializer.DataSetDefinition Serialize(IDatabaseAggregate dataSet);
    }
}
