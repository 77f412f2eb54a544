namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersConsumerSupportingGenericTypes
    {
    }
}
