namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersProvider : IInputOrReferenceParametersProvider<IInputParameter>
    {
        // Only the interactive content nodes hold their inputs with this element type (they implement it);
        // the other providers hold them under their own element types and are read through Parameters.
        ISSSequence<Variables.SerializableInputParameter> InputParameters => throw new System.NotSupportedException();
    }
}
