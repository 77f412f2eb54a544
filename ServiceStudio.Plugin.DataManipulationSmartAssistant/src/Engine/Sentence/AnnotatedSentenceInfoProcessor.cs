/*
 * Turns the objects a user picked from dropdown suggestions into sentence object records, each
 * already placed in the text by its start and length. Variables become scope records, with a type
 * name and a referenced entity key worked out by the base-class helpers. Every other category
 * becomes a model record identified by its object key.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using static ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.RemoteEngine.Request;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.Sentence;

internal class AnnotatedSentenceInfoProcessor: SentenceInfoProcessorBase
{
    public const SentenceInfoOrigin InfoOrigin = SentenceInfoOrigin.DropdownSuggestions;

    public override IEnumerable<SentenceObjectInfoBase> GetSentenceObjectsInfo(
        INaturalLanguageRequest context)
        => context.MentionedObjects.Select(obj => ConvertToSentenceObjectInfo(obj));

    
    public SentenceObjectInfoBase ConvertToSentenceObjectInfo(ISentenceObject sentenceObj)
    {
        // Only the Variable category takes the scope path, and any other category falls through to
        // the model-object record.
        if(sentenceObj.Category == SentenceObjectCategory.Variable)
        {
            // If the object type is not an AbstractType, this is null, and both helpers then
            // return null, so Type and ReferencedEntityKey stay empty instead of throwing.
            AbstractType? type = sentenceObj.ObjectType as AbstractType;
            return new SentenceScopeObjectInfo
            {
                Origin = SentenceInfoOrigin.DropdownSuggestions,
                Category = sentenceObj.Category,
                Start = sentenceObj.TextStart,
                Length = sentenceObj.TextLength,
                Type = GetTypeNameForObjectInfo(type),
                ReferencedEntityKey = GetReferencedEntityKeyForObjectInfo(type),
            };
        }
        else
        {
            return new SentenceModelObjectInfo
            {
                Origin = SentenceInfoOrigin.DropdownSuggestions,
                Category = sentenceObj.Category,
                Start = sentenceObj.TextStart,
                Length = sentenceObj.TextLength,
                Key = sentenceObj.ObjectKey.ToString()!,
            };
        }
    }
}
