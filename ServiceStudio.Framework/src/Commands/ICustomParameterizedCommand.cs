/*
 * A parameterized command that also carries a short and a full recordable name.
 */
namespace ServiceStudio.Commands
{
    public interface ICustomParameterizedCommand : IParameterizedCommand
    {
        string RecordableName { get; }
        string RecordableFullName { get; }
    }
}
