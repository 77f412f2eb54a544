/*
 * Base for events that carry only a name, fixed at construction.
 */
namespace BridaNia.Model.Plugins
{
    public abstract class AbstractEvent
    {
        public readonly string Name;

        public AbstractEvent(string name)
        {
            this.Name = name;
        }
    }
}
