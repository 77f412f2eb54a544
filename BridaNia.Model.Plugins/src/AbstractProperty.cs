/*
 * Base for a named descriptor property with an optional group, null when unset, and a default
 * value. Subclasses report its PropertyType, and descriptors key their properties by Name.
 */
namespace BridaNia.Model.Plugins
{
    public abstract class AbstractProperty
    {
        public abstract PropertyType UnderlyingType { get; }

        protected AbstractProperty(string name) : this(name, null) { }
        
        protected AbstractProperty(string name, string group)
        {
            this.Name = name;
            this.Group = group;
        }

        public string Name { get; private set; }

        public string Group { get; private set; }

        public virtual object DefaultValue { get; protected set; }
    }
}
