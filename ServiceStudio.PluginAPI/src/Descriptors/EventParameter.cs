/*
 * Stores an event parameter's name, type kind and description, all set once in the constructor.
 */
using System;
using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public class EventParameter
    {
        public string Name { get; }

        public string Description { get; }
        public TypeKind Type { get; }

        /// <summary>
        /// Description defaults to an empty string when the caller leaves it out.
        /// </summary>
        public EventParameter(string name, TypeKind type, string description = "")
        {
            Name = name;
            Description = description;
            Type = type;
        }
    }
}
