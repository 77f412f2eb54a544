namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersProvider : IInputOrReferenceParametersProvider<IInputParameter>
    {
        ISSSequence<Variables.SerializableInputParameter> InputParameters { get; }
    }
}
