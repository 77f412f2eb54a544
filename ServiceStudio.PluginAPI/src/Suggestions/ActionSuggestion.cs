using System;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Suggestions {
    /// <summary>
    /// Represents a suggestion that performs an action when applied, instead of returning a value.
    /// </summary>
    /// <typeparam name="TSuggestionReturnType">The type of the return value produced by applying the suggestion.
    /// Should be <see cref="Void"/> if the suggestion does not return a value (it only performs an action).</typeparam>
    public class ActionSuggestion<TSuggestionReturnType> : ISuggestion {

        /// <summary>
        /// Joins the GUID and any extra key parts. A part that itself contains "|" makes the parts
        /// ambiguous to split apart again.
        /// </summary>
        private const string KeyPartsSeparator = "|";
        private readonly Func<TSuggestionReturnType> applyFunc;

        /// <summary>
        /// Constructs a new instance of <see cref="ActionSuggestion{TSuggestionReturnType}"/>.
        /// </summary>
        /// <param name="displayText">The text to display when the suggestion is presented to the user.</param>
        /// <param name="description">The description to display when the suggestion is presented to the user.</param>
        /// <param name="confidenceLevel">The confidence level for the suggested value. This is a relative value, so
        /// there is no restriction about its range (for instance, it could be a percentage, a number between 0 and 20,
        /// or any other scale). Providers can rely on the backend to order results by relevance, if the backend will be
        /// aware of their confidence level. If this information is to be delegated to another service such as the
        /// backend, the provider should not set this property.</param>
        /// <param name="icon">The <see cref="IIcon"/> to display when the suggestion is presented to the user.</param>
        /// <param name="applyFunc">A function that encapsulates the required logic to perform when the suggestion is
        /// applied.</param>
        /// <param name="highlighted">Indicates whether this suggestion should be highlighted (for instance, if it is
        /// part of a group that is to be highlighted by explicit user configuration, for which there's support on the
        /// protocol exchanged with Service-Studio's backend).</param>
        /// <param name="followingInteraction">Indicates a follow-up interaction with the IDE should happen after the
        /// suggestion is applied. This can be useful to indicate that the suggestion was part of a wizard or guided
        /// book that should proceed after the suggestion is applied.</param>
        /// <param name="kind">Probable goal of the suggestion.</param>
        /// <param name="showStars">Indicates that this suggestion should be shown as a editor's recommendation.</param>
        /// <param name="additionalKeyParts">Additional sub-keys to include when generating the suggestion's unique
        /// <see cref="Key"/>. If <c>null</c> or empty, then the only key part will the GUID generated automatically.
        /// </param>
        public ActionSuggestion(string displayText, string description = null, double confidenceLevel = 0, IIcon icon = null,
            Func<TSuggestionReturnType> applyFunc = null, bool highlighted = false, SuggestionFollowUp followingInteraction = SuggestionFollowUp.Default, string kind = null,
            bool showStars = false, string[] additionalKeyParts = null) {

            // The key always starts with a fresh GUID, so two suggestions never share a key even
            // when their other arguments are equal.
            Key = GetKey(additionalKeyParts);
            DisplayText = displayText;
            Description = description;
            ConfidenceLevel = confidenceLevel;
            Icon = icon;
            this.applyFunc = applyFunc;
            Highlighted = highlighted;
            FollowingInteraction = followingInteraction;
            Kind = kind;
            ShouldShowStars = showStars;
        }

        private static string GetKey(IEnumerable<string> additionalKeyParts) {
            var key = Guid.NewGuid().ToString();
            if (!additionalKeyParts.IsNullOrEmpty()) {
                // For example, with the parts ["a","b"] the key becomes "<guid>|a|b".
                key = $"{key}{KeyPartsSeparator}{String.Join(KeyPartsSeparator, additionalKeyParts)}";
            }
            return key;
        }

        /// <summary>
        /// Applies the suggestion (executes the suggestion's logic).
        /// </summary>
        public TSuggestionReturnType Apply() {
            // applyFunc defaults to null, and calling Apply without one throws.
            return applyFunc.Invoke();
        }

        /// <inheritdoc />
        public string Key { get; private set; }

        /// <inheritdoc />
        public string Kind { get; private set; }

        /// <inheritdoc />
        public string DisplayText { get; private set; }

        /// <inheritdoc />
        public string Description { get; private set; }

        /// <inheritdoc />
        public double ConfidenceLevel { get; set; }

        /// <inheritdoc />
        public IIcon Icon { get; private set; }

        /// <inheritdoc />
        public bool Highlighted { get; private set; }

        /// <inheritdoc />
        public SuggestionFollowUp FollowingInteraction { get; private set; }
        
        /// <inheritdoc />
        public bool ShouldShowStars { get; private set; }
    }
}
