/*
 * Runs find-and-replace over find results: it swaps text or element usages, previews compatibility
 * warnings first, and replaces style usages. Replace and ReplaceStyleUsages each wrap their work
 * in one named command through Command.Execute. That work runs inside
 * Runtime.Instance.DoSlowOperation and skips results whose SupportsReplace is false.
 * GetReplaceWarnings runs its checks inside a command that it then rolls back. It returns the
 * collected warnings and a count of results that cannot be fully replaced. The ReplaceAll command
 * only forwards to the active find results pane, which does the replacing itself.
 */
using System.Collections.Generic;
using C5;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Presenter.Commands
{
    public static class ReplaceCommands
    {
        /// <summary>
        /// Puts a "Replace All..." button on the find results pane with a shortcut. It is enabled
        /// only while the active find results pane reports it can replace.
        /// </summary>
        [CommandAttribute(InteractionType.FindResultsPaneButton, "Replace _All...",
             ShortcutDescription = "Replace all text occurrences or element usages",
             ShortcutGroup = ShortcutGroup.Common,
             ShortcutPosition = 5)]
        public sealed class ReplaceAll : AutoRegistryCommand<ReplaceAll, IAggregatorPresenter>
        {
            /// <summary>
            /// Offered only when the aggregator is not fixed; otherwise the command does not apply
            /// at all.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                return !target.IsFixed;
            }

            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                var findResultsPane = target.BottomPanePresenter.GetActiveFindResultsPane();
                // The property pattern is false both when there is no active pane (null) and when
                // the pane has CanReplace false.
                return findResultsPane is { CanReplace: true };
            }

            protected override CommandResult? InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // The null-conditional means that if no pane is active at execution time, nothing
                // happens. A null CommandResult is returned either way.
                target.BottomPanePresenter.GetActiveFindResultsPane()?.ReplaceWith();
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.ReplaceAllOccurrencesShortcutKey;
            }
        }

        /// <summary>
        /// Builds the command label from whichever of text or object is given. For example,
        /// searchedText "foo", replacementObject null and replacementText "bar" give "Replace 'foo'
        /// string 'bar'". With a null searchedText the label falls back to
        /// sourceOfFind.DisplayName.
        /// </summary>
        public static int Replace(IAggregatorPresenter aggregator, AbstractObject sourceOfFind,
            AbstractObject replacementObject, string searchedText, string replacementText, IEnumerable<FindResult> list)
        {
            var replaceCount = 0;
            // replaceCount is captured by the lambda so the count computed inside the command can
            // be returned after Command.Execute finishes.
            Command.Execute(aggregator.GetPresenterContext(), $"Replace '{searchedText ?? sourceOfFind.DisplayName}' {(replacementObject == null ? "string" : "element usages with")} '{replacementText ?? replacementObject.DisplayName}'", () => { replaceCount = ReplaceFindResults(aggregator, sourceOfFind, replacementObject, replacementText, list); });
            
            return replaceCount;
        }

        /// <summary>
        /// Returns how many results were actually changed, not how many were attempted. For
        /// example, with 5 results where 1 does not support replace and 1 returns false from
        /// Replace, the result is 3.
        /// </summary>
        internal static int ReplaceFindResults(IAggregatorPresenter aggregator ,AbstractObject sourceOfFind ,AbstractObject replacementObject ,string textToReplace ,IEnumerable<FindResult> list)
        {
            var replacedCount = 0;

            Runtime.Instance.DoSlowOperation(aggregator, delegate
            {
                // OrderBy(x => x) sorts with the default comparer for FindResult. ToArray takes a
                // snapshot, so replacing does not iterate a sequence that the replacements
                // themselves may alter.
                var resultsArray = list.OrderBy(x => x).ToArray();

                foreach (var findResult in resultsArray)
                {
                    if (!findResult.SupportsReplace) continue;

                    if (findResult.Replace(sourceOfFind, replacementObject, textToReplace))
                        replacedCount++;
                }
            });

            return replacedCount;
        }

        /// <summary>
        /// An out parameter cannot be used inside a lambda in C#, so the count is gathered into
        /// localReadOnlyCount and copied out after the command ends.
        /// </summary>
        public static System.Collections.Generic.IList<MessageDefinition> GetReplaceWarnings(IAggregatorPresenter aggregator, AbstractObject fromObject, AbstractObject toObject, string replacementText, IEnumerable<FindResult> list, out int readOnlyCount)
        {
            System.Collections.Generic.IList<MessageDefinition> warnings = null;
            var localReadOnlyCount = 0;

            Command.Execute(aggregator.GetPresenterContext(), "Check For Warnings", () =>
            {
                warnings = CheckForWarnings(aggregator, fromObject, toObject, replacementText, list, out localReadOnlyCount);
                // Rolling back discards anything changed while checking, so the preview leaves no
                // recorded edit behind.
                Command.RollbackCurrentCommand(aggregator);
            });

            readOnlyCount = localReadOnlyCount;
            return warnings;
        }

        /// <summary>
        /// Each signature check runs only when both objects implement the same kind. An object of
        /// several kinds can get warnings from each section. Per-result checks follow.
        /// </summary>
        private static System.Collections.Generic.IList<MessageDefinition> CheckForWarnings(IAggregatorPresenter aggregator, AbstractObject fromObject,
            AbstractObject toObject, string replacementText, IEnumerable<FindResult> list, out int readOnlyCount)
        {
            readOnlyCount = 0;
            var warnings = new List<MessageDefinition>();

            // With no results there is nothing to replace, so even the signature checks are
            // skipped and an empty list is returned.
            if (list.IsEmpty())
            {
                return warnings;
            }

            // For records, a count difference gives a single warning and skips per-attribute
            // matching. Otherwise attributes are paired by DisplayName. For example, from (Id,
            // Name) and to (Id, Title) gives a NotFound warning for Name.
            if (fromObject is AbstractNamedRecord namedFromRecord && toObject is AbstractNamedRecord namedToRecord)
            {
                var fromAttributes = namedFromRecord.GetAttributes();
                var toAttributes = namedToRecord.GetAttributes();

                if (fromAttributes.Count() - toAttributes.Count() != 0)
                {
                    warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_AttributesMismatch_Count, [fromObject.DisplayName, toObject.DisplayName]));
                }
                else
                {
                    foreach (var fromAttribute in fromAttributes)
                    {
                        // SingleOrDefault throws InvalidOperationException if two target
                        // attributes share a display name. It yields null when none does.
                        var toAttribute = toAttributes.Where(tma => tma.DisplayName == fromAttribute.DisplayName).SingleOrDefault();
                        if (toAttribute == null)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_AttributesMismatch_NotFound, [fromObject.DisplayName, fromAttribute.DisplayName, toObject.DisplayName]));
                        } 
                        else if (AbstractType.ImplicitCasting(fromAttribute.AttributeType, toAttribute.AttributeType) == TypeCastResult.Incompatible)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_InputParametersMismatch_Type, [fromObject.DisplayName, fromAttribute.DisplayName, toObject.DisplayName, toAttribute.DisplayName]));
                        }
                    }
                }
            }

            // Input parameters follow the same rule as attributes: the count is compared first,
            // then each parameter is matched by its display name and checked for implicit type
            // compatibility.
            if (fromObject is IInputParametersProvider fromParametersProvider && toObject is IInputParametersProvider toParametersProvider)
            {
                var fromParameters = fromParametersProvider.Parameters;
                var toParameters = toParametersProvider.Parameters;

                if (fromParameters.Count() - toParameters.Count() != 0)
                {
                    warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_InputParametersMismatch_Count, [fromObject.DisplayName, toObject.DisplayName]));
                }
                else
                {
                    foreach (var fromParameter in fromParameters)
                    {
                        var toParameter = toParameters.Where(tmp => tmp.AsAbstractObject.DisplayName == fromParameter.AsAbstractObject.DisplayName).SingleOrDefault();
                        if (toParameter == null)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_InputParametersMismatch_NotFound, [fromObject.DisplayName, fromParameter.AsAbstractObject.DisplayName, toObject.DisplayName]));
                        }
                        else if (AbstractType.ImplicitCasting(fromParameter.Type, toParameter.Type) == TypeCastResult.Incompatible)
                        {
                             warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_InputParametersMismatch_Type, [fromObject.DisplayName, fromParameter.AsAbstractObject.DisplayName, toObject.DisplayName, toParameter.AsAbstractObject.DisplayName]));
                        }
                    }
                }
            }

            // Output parameters of action targets are compared by count, then by display name, and
            // their VariableType must implicitly cast.
            if (fromObject is IExecuteActionTarget fromOutputIActionTarget && toObject is IExecuteActionTarget toOutputIActionTarget)
            {
                var fromOutputParameters = fromOutputIActionTarget.OutputParameters;
                var toOutputParameters = toOutputIActionTarget.OutputParameters;

                if (fromOutputParameters.Count() - toOutputParameters.Count() != 0)
                {
                    warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_Count, [fromObject.DisplayName, toObject.DisplayName]));
                }
                else
                {
                    foreach (var fromOutputParameter in fromOutputParameters)
                    {
                        var toOutputParameter = toOutputParameters.Where(tmp => tmp.DisplayName == fromOutputParameter.DisplayName).SingleOrDefault();
                        if (toOutputParameter == null)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_NotFound, [fromObject.DisplayName, fromOutputParameter.DisplayName, toObject.DisplayName]));
                        }
                        else if (AbstractType.ImplicitCasting(fromOutputParameter.VariableType, toOutputParameter.VariableType) == TypeCastResult.Incompatible)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_Type, [fromObject.DisplayName, fromOutputParameter.DisplayName, toObject.DisplayName, toOutputParameter.DisplayName]));
                        }
                    }
                }
            }

            // Script action targets get the same output-parameter check. An object that is also an
            // IExecuteActionTarget can produce the same warning twice.
            if (fromObject is IExecuteScriptActionTarget fromScriptActionTarget && toObject is IExecuteScriptActionTarget toScriptActionTarget)
            {
                var fromOutputParameters = fromScriptActionTarget.OutputParameters;
                var toOutputParameters = toScriptActionTarget.OutputParameters;

                if (fromOutputParameters.Count() - toOutputParameters.Count() != 0)
                {
                    warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_Count, [fromObject.DisplayName, toObject.DisplayName]));
                }
                else
                {
                    foreach (var fromOutputParameter in fromOutputParameters)
                    {
                        var toOutputParameter = toOutputParameters.Where(tmp => tmp.DisplayName == fromOutputParameter.DisplayName).SingleOrDefault();
                        if (toOutputParameter == null)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_NotFound, [fromObject.DisplayName, fromOutputParameter.DisplayName, toObject.DisplayName]));
                        }
                        else if (AbstractType.ImplicitCasting(fromOutputParameter.VariableType, toOutputParameter.VariableType) == TypeCastResult.Incompatible)
                        {
                            warnings.Add(MessageDefinition.GetMessage(PresenterMessageId.Replace_OutputParametersMismatch_Type, [fromObject.DisplayName, fromOutputParameter.DisplayName, toObject.DisplayName, toOutputParameter.DisplayName]));
                        }
                    }
                }

            }

            // readOnlyCount counts results that cannot be fully replaced, not individual warnings.
            // For example, three results with two partially blocked give 2.
            foreach (var item in list)
            {
                // The C5 HashedArrayList drops repeated warnings within one result while keeping
                // their order. Repeats across different results are still all appended.
                var warningsToShow = new HashedArrayList<MessageDefinition>();
                item.CheckIfCanFullyReplace(aggregator, fromObject, toObject, replacementText, d=>warningsToShow.Add(d), out var canReplaceFullyInThisItem);
                if (!canReplaceFullyInThisItem)
                {
                    readOnlyCount++;
                }

                warnings.AddRange(warningsToShow);
            }

            return warnings;
        }

        /// <summary>
        /// Only the regex decides what is matched. fromStyle and toStyle appear in the command
        /// label, and toStyle is also what gets written in.
        /// </summary>
        public static void ReplaceStyleUsages(IPresenter presenter, string fromStyle, Regex fromStyleRegex, string toStyle, IEnumerable<FindResult> list)
        {
            Command.Execute(presenter.GetPresenterContext(), $"Replace style '{fromStyle}' with '{toStyle}'", () => DoReplaceStyle(presenter.Aggregator(), fromStyleRegex, toStyle, list));
        }

        /// <summary>
        /// Unlike ReplaceFindResults, results are not sorted and no count is kept. Each supporting
        /// result rewrites its own style matches.
        /// </summary>
        private static void DoReplaceStyle(IAggregatorPresenter aggregator, Regex fromStyleRegex, string toStyle, IEnumerable<FindResult> list)
        {
            Runtime.Instance.DoSlowOperation(aggregator, delegate
            {
                foreach (var item in list)
                {
                    if (!item.SupportsReplace) continue;

                    item.ReplaceStyle(fromStyleRegex, toStyle);
                }
            });
        }
    }

}
