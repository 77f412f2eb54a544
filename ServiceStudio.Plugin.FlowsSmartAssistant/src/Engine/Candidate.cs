/*
 * Describes one suggested node with its target, keys, confidence scores and debug text. When
 * serialized through Newtonsoft.Json, only the rule and highlight flags, the node kind's tag name
 * and the suggestion type's text are written.
 */
using Newtonsoft.Json;
using ServiceStudio.Model;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Engine
{
    public class Candidate
    {
        [JsonIgnore] public AbstractNodeKind Kind;
        [JsonIgnore] public string Target;
        [JsonIgnore] public string ReferenceModuleKey;
        [JsonIgnore] public string EntityKey;
        [JsonIgnore] public string VariableKey;
        [JsonIgnore] public double NodeKindConfidence;
        [JsonIgnore] public double Confidence;
        [JsonIgnore] public SuggestionType Type;
        [JsonIgnore] public string DebugInfo;
        [JsonProperty("isRule")] public bool IsRule;
        [JsonProperty("isHighlighted")] public bool IsHighlighted;

        [JsonProperty("nodeKind")]
        public string KindName => Kind.TagName;

        [JsonProperty("suggestionType")]
        public string SuggestionType => Type.ToString();

    }
}
