/*
 * Describes one output of a REST method: its name, description, type and placement in the
 * response, with an optional default value. The longer constructor chains to the shorter one, so
 * DefaultValue stays null unless that overload is used.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;

namespace ServiceStudio.Plugin.REST.ModelDefinition
{
    public class OutputDefinition
    {
        public readonly string Name;
        public readonly string Description;
        public readonly string DefaultValue;
        public readonly AbstractTypeDefinition Type;
        public readonly OutputPlacement OutputPlacement;

        public OutputDefinition(string name, string description, AbstractTypeDefinition type, OutputPlacement outputPlacement)
        {
            Name = name;
            Description = description;
            Type = type;
            OutputPlacement = outputPlacement;
        }

        public OutputDefinition(string name, string description, AbstractTypeDefinition type, OutputPlacement outputPlacement, string defaultValue) : this(name, description, type, outputPlacement)
        {
            DefaultValue = defaultValue;
        }
    }
}
