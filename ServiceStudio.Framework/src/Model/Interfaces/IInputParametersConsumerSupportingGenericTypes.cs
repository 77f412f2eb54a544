/*
 * An input-parameter consumer that also yields AbstractGenericOutputParameter items through
 * GetOutputParameters as an enumerable sequence.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersConsumerSupportingGenericTypes : IInputParametersConsumer
    {
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractGenericOutputParameter> GetOutputParameters();
    }
}
