/*
 * Kinds of next-node suggestion, from basic and targeted to dataset, entity or execute action,
 * assignment, If, ForEach and feedback-message cases.
 */
namespace ServiceStudio.Plugin.FlowsSmartAssistant.Engine;

public enum SuggestionType
{
    Basic,
    Targeted,
    Dataset,
    DatasetFilteredById,
    DatasetFilteredByAttribute,
    EntityAction,
    ExecuteAction,
    AssignSingleVariable,
    IfDatasetResultEmpty,
    IfSingleUnusedBoolPreviousNodeOutput,
    IfSingleUnusedBoolVariableInScope,
    ForEachPreviousNodeListOutput,
    ForEachListInput,
    FeedbackMessageWithProperties
}
