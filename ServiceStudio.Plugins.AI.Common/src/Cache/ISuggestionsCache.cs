/*
 * Declares a cache of suggestion-result tasks keyed by an applicable value.
 */
using System;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI.Common;

namespace ServiceStudio.Plugins.AI.Common.Cache;

public interface ISuggestionsCache<TApplicableType, TSuggestionType>
{
    /// <summary>
    /// The nullable return lets a lookup yield null instead of a task.
    /// </summary>
    Task<Results<TSuggestionType>>? TryGet(TApplicableType applicableType);
    Task<Results<TSuggestionType>> AddIfMissing(TApplicableType applicableType, Func<Task<Results<TSuggestionType>>> suggestionGetter);
}
