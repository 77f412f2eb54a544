using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.ToolEntries;

namespace ServiceStudio.PluginAPI.Suggestions {
    /// <summary>
    /// Represents a suggestion that returns a value when applied.
    /// </summary>
    /// <typeparam name="TSuggestionReturnType">The type of the value produced by applying the suggestion.</typeparam>
    public class ValueSuggestion<TSuggestionReturnType> : IValueSuggestion<TSuggestionReturnType> {

        /// <summary>
        /// Creates a new <see cref="ValueSuggestion{TSuggestionReturnType}"/> instance.
        /// </summary>
        /// <param name="displayText">The text to display when the suggestion is presented to the user.</param>
        /// <param name="value">The suggestion's value.</param>
        /// <param name="description">The description to display when the suggestion is presented to the user.</param>
        /// <param name="confidenceLevel">The confidence level for the suggested value. This is a relative value, so
        /// there is no restriction about its range (for instance, it could be a percentage, a number between 0 and 20,
        /// or any other scale). Providers can rely on the backend to order results by relevance, if the backend will be
        /// aware of their confidence level. If this information is to be delegated to another service such as the
        /// backend, the provider should not set this property.</param>
        /// <param name="icon">The <see cref="IIcon"/> to display when the suggestion is presented to the user.</param>
        /// <param name="highlighted">Indicates whether this suggestion should be highlighted (for instance, if it is
        /// part of a group that is to be highlighted by explicit user configuration, for which there's support on the
        /// protocol exchanged with Service-Studio's backend).</param> 
        /// <param name="showStars">Indicates that this suggestion should be shown as a editor's recommendation.</param>
        public ValueSuggestion(string displayText, TSuggestionReturnType value = default(TSuggestionReturnType), string description = null,
            double confidenceLevel = 0, IIcon icon = null, bool highlighted = false, bool showStars = false) {

            // Value defaults to the type's default when none is given. Unlike ActionSuggestion,
            // this class builds no key.
            DisplayText = displayText;
            Value = value;
            Description = description;
            ConfidenceLevel = confidenceLevel;
            Icon = icon;
            Highlighted = highlighted;
            ShouldShowStars = showStars;
        }

        /// <inheritdoc />
        public TSuggestionReturnType Value { get; private set; }

        /// <inheritdoc />
        public string DisplayText { get; private set; }

        /// <inheritdoc />
        public string Description { get; private set; }

        /// <inheritdoc />
        public double ConfidenceLevel { get; private set; }

        /// <inheritdoc />
        public IIcon Icon { get; private set; }

        /// <inheritdoc />
        public bool Highlighted { get; private set; }
        
        /// <inheritdoc />
        public bool ShouldShowStars { get; private set; }
    }
}
