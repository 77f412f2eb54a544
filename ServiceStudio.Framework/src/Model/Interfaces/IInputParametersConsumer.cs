/*
 * Closes the generic consumer over IInputParameter and redeclares ParametersProvider with new,
 * typed as IInputParametersProvider.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParametersConsumer : IArgumentParametersConsumer<IInputParameter>
    {
        new IInputParametersProvider ParametersProvider { get; }
    }
}
