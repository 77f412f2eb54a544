namespace ServiceStudio.Commands
{
    /// <summary>
    /// A command whose display name depends on its target; the recorder records that name with it.
    /// </summary>
    public interface IParameterizedCommand : ICommand
    {
    }
}
