/*
 * Guesses which words of a plain sentence name variables by splitting the sentence on single
 * spaces and looking each word up in the scope of the request's target object. Each word keeps its
 * start offset in the sentence. A word is kept only when a scope entry's full name matches it
 * exactly, and matches are returned in sentence order.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.Scope;
using static ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.RemoteEngine.Request;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.Sentence;

internal class HeuristicSentenceInfoProcessor : SentenceInfoProcessorBase
{
    public override IEnumerable<SentenceObjectInfoBase> GetSentenceObjectsInfo(
        INaturalLanguageRequest context)
        => GetUsedScopeEntries(
            (AbstractObject)context.TargetObject,
            context.Sentence);
    
    public List<SentenceScopeObjectInfo> GetUsedScopeEntries(
        AbstractObject contextNode,
        string nlSentence)
    {
        List<SentenceScopeObjectInfo> sentenceObjectsInfo = new List<SentenceScopeObjectInfo>();
        string word = "";
        int currentPosition = 0;
        for(int i=0; i<nlSentence.Length; i++)
        {
            if (nlSentence[i] == ' ')
            {
                SentenceScopeObjectInfo? scopeInfo = this.GetScopeInfoForWord(
                    contextNode,
                    word,
                    currentPosition);
                if (scopeInfo != null)
                {
                    sentenceObjectsInfo.Add(scopeInfo);
                }
                // The next word starts just after the space, so two adjacent spaces cause an empty
                // word to be looked up at that offset.
                currentPosition = i + 1;
                word = "";
            }
            else
            {
                word += nlSentence[i];
            }
        }
        // The final word has no trailing space to trigger the lookup in the loop, so it is handled
        // here. For "show Orders." that word is "Orders." at offset 5.
        SentenceScopeObjectInfo? lastScopeInfo = this.GetScopeInfoForWord(
            contextNode,
            word,
            currentPosition);
        if (lastScopeInfo != null)
        {
            sentenceObjectsInfo.Add(lastScopeInfo);
        }
        return sentenceObjectsInfo;
    }

    private SentenceScopeObjectInfo? GetScopeInfoForWord(
        AbstractObject contextNode,
        string word,
        int position)
    {
        // Only the ends are trimmed, so Start still points at the untrimmed word: "(Total)" at
        // offset 3 becomes "Total", with Start 3 and Length 5.
        word = word.Trim('.', '?', ',', '(', ')', ':', ';');
        ScopeEntry? namedEntry = contextNode.Scope.Lookup(
            word,
            ScopeLookupKind.NotFunction);

        // string.Equals is an ordinal, case-sensitive match, so an entry is dropped if its full
        // name differs from the trimmed word in any way.
        if(namedEntry != null && namedEntry.FullName.Equals(word))
        {
            AbstractType? type = namedEntry.Type;
            return new SentenceScopeObjectInfo
            {
                Origin = SentenceInfoOrigin.VariablesHeuristic,
                Category = SentenceObjectCategory.Variable,
                Start = position,
                Length = word.Length,
                Type = GetTypeNameForObjectInfo(namedEntry.Type),
                ReferencedEntityKey = GetReferencedEntityKeyForObjectInfo(type),
            };
        }
        return null;
    }
}
