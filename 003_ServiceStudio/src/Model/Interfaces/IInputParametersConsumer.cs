namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersConsumer
    {
        IInputParametersProvider ParametersProvider { get; }
    }
}
