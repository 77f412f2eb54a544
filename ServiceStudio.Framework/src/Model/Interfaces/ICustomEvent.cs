/*
 * Describes a named custom event with a description, a settable mandatory flag and input
 * parameters for its arguments.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ICustomEvent : IEvent, IArgumentParametersProvider<IInputParameter>
    {
        public bool IsMandatory { get; set; }

        public string Name { get; }

        public string Description { get; }
    }
}
