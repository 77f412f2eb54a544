/*
 * Describes one input of a REST method: its name, type, whether it is mandatory, where it goes in
 * the request, and an optional content type. It also adds a helper that folds the six input
 * locations into URL, header or body placement.
 */
using System;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;

namespace ServiceStudio.Plugin.REST.ModelDefinition
{
    public enum InputLocation
    {
        Query, Path, Header, Body, Cookie, FormData
    }

    public static class InputLocationExtensions
    {
        public static InputPlacement ToInputPlacement(this InputLocation location)
        {
            switch (location)
            {
                case InputLocation.Query:
                case InputLocation.Path:
                    return InputPlacement.UrlPlacement;
                case InputLocation.Header:
                    return InputPlacement.HeaderPlacement;
                case InputLocation.Body:
                case InputLocation.FormData:
                    return InputPlacement.BodyPlacement;
                // Cookie is the one declared location without a placement, so it ends up here, as
                // would any value outside the enum.
                default:
                    throw new Exception($"Unsupported input placement: {location}");
            }
        }
    }
    public class InputDefinition
    {
        private string contentType;

        public readonly string Name;
        public readonly string Description;
        public readonly AbstractTypeDefinition Type;
        public readonly bool IsMandatory;
        public readonly InputLocation Location;
        public readonly DefaultValueBehavior SendDefaultValue;
        public readonly string OriginalName;

        public InputDefinition(string name, string description, AbstractTypeDefinition type, bool isMandatory, InputLocation location, bool hasOriginalName = true)
        {
            Name = name;
            Description = description;
            Type = type;
            IsMandatory = isMandatory;
            Location = location;
            // Derived only from isMandatory, so callers cannot choose this behavior on their own.
            SendDefaultValue = isMandatory ? DefaultValueBehavior.Send : DefaultValueBehavior.DontSend;
            // Passing false for hasOriginalName leaves this null; otherwise it copies the name
            // given here.
            OriginalName = hasOriginalName ? name : null;
        }

        /// <summary>
        /// Only code in this assembly can set it, and it stays null until something does.
        /// </summary>
        public string ContentType { get => contentType; internal set => contentType = value; }
    }
}
