namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersProvider
    {
        ISSSequence<Variables.SerializableInputParameter> InputParameters { get; }
    }
}
