/*
 * Wraps expression and scope lookups so a failure is logged silently under a message naming the
 * method. The caller then receives a fallback (an empty sequence or null) instead of an exception.
 * SafeGetSingleVariableScopeEntry builds on SafeGetUsedVariablesScopeEntries, so a failed lookup
 * there also yields null.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using static ServiceStudio.CrashAPI.Safe;
using ServiceStudio.Plugins.AI.Common.Rules;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Rules;

internal static class RulesExtensions
{
    /// <summary>
    /// Formatted with the calling method's name, for example "Error in RulesEngine SafeLookup
    /// extension".
    /// </summary>
    private const string SafeErrorTemplate = "Error in RulesEngine {0} extension";

    /// <summary>
    /// Returns displayText unchanged; the confidence and rule arguments do not affect the label.
    /// </summary>
    public static string ToLabel(this string displayText, double confidence, double? valueTypeConfidence = null, bool isRule = false) => displayText;


    public static IEnumerable<ScopeEntry> SafeGetUsedVariablesScopeEntries(this AbstractExpression expression)
        => Function(() => expression.GetUsedVariablesScopeEntries())
            .OnError(_ => [])
            .ExecuteWithSilentErrorHandling(SafeErrorTemplate.F(nameof(SafeGetUsedVariablesScopeEntries)), ExceptionType.ServiceStudio);

    public static ScopeEntry? SafeGetSingleVariableScopeEntry(this AbstractExpression expression)
        => expression.SafeGetUsedVariablesScopeEntries().FirstIfSingleOrDefault();

    /// <summary>
    /// Both overloads return null on failure. This one searches the given scope entry, while the
    /// next one searches the object's own Scope.
    /// </summary>
    public static ScopeEntry? SafeLookup(this ScopeEntry scopeEntry, string fullName, bool isFunction = false)
        => Function(() => scopeEntry.Lookup(fullName, isFunction))
            .OnError(_ => null)
            .ExecuteWithSilentErrorHandling(SafeErrorTemplate.F(nameof(SafeLookup)), ExceptionType.ServiceStudio);

    public static ScopeEntry? SafeLookup(this AbstractObject obj, string fullName, bool isFunction = false)
        => Function(() => obj.Scope.Lookup(fullName, isFunction))
            .OnError(_ => null)
            .ExecuteWithSilentErrorHandling(SafeErrorTemplate.F(nameof(SafeLookup)), ExceptionType.ServiceStudio);

}
