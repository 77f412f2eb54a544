namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceWebScreen
    {
        /// <summary>
        /// The screen's input parameters as the producer module exposes them.
        /// </summary>
        ISSSequence<Variables.ReferenceSerializableInputParameter> InputParameters { get; }
    }
}
