/*
 * Builds and shows a text report of what refers to a tree object, offered only in debug mode or
 * when a user setting allows it. Execution gathers direct and indirect referers through the
 * find-in-object search, which reports into a private holder. It separately gathers the top-level
 * elements that refer to the object's entity identifier children. Both lists are written through
 * GetElementInfo, and when both are empty a single "No referers found" message is shown instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Show referers of an object, including objects that reference its orphaned identifiers.
    /// </summary>
    [Command(InteractionType.ESpaceTreeContextMenu, "Show All Referers")]
    public sealed class ShowAllReferersCommand : AutoRegistryCommand<ShowAllReferersCommand, AbstractObject>
    {
        protected override bool InnerAppliesTo(AbstractObject target)
        {
            return Runtime.Instance.DebugMode || Settings.Instance.AllowShowAllReferersCommand;
        }

        protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
        {
            var directAndIndirectReferers = GetDirectAndIndirectReferers(target, targetPresenter);
            var orphanedIdentifierReferencingObjects = FindOrphanedIdentifierReferencingObjects(target);

            if (directAndIndirectReferers.IsEmpty() && orphanedIdentifierReferencingObjects.IsEmpty())
            {
                Runtime.Instance.ShowMessage(targetPresenter.Aggregator, PresenterMessageId.ShowReferers, new[] { "No referers found" });
            }
            else
            {
                var stringBuilder = new StringBuilder();

                if (!directAndIndirectReferers.IsEmpty())
                {
                    // The legend is written only when the search found referers, so a report
                    // holding only orphaned identifiers has no legend.
                    stringBuilder.AppendLine("Convention:\r\n(direct referers): indirect referers on comments\r\n(direct referers):fullpath:key(if object is deleted)\r\n");
                }

                foreach (var referer in directAndIndirectReferers)
                {
                    GetElementInfo(referer, stringBuilder);
                }

                if (!orphanedIdentifierReferencingObjects.IsEmpty())
                {
                    stringBuilder.AppendLine("----------------Orphaned identifiers:");
                }

                foreach (var orphanedIdentifierReferencer in orphanedIdentifierReferencingObjects)
                {
                    GetElementInfo(orphanedIdentifierReferencer.AsAbstractObject, stringBuilder);
                }

                Runtime.Instance.ShowMessage(targetPresenter.Aggregator, PresenterMessageId.ShowReferers, new[] { stringBuilder.ToString() });
            }

            return null;
        }

        private IEnumerable<AbstractObject> GetDirectAndIndirectReferers(AbstractObject target, IPresenter targetPresenter)
        {
            var result = new FindResultsCollector();
            // Results are read as soon as FindInObject returns, so only items the search has added
            // to the collector by then appear, each reduced to its Object.
            FindCommands.FindInObject(PresenterExtensions.Aggregator(targetPresenter), target, result, false, true, default);
            return result.Results.Select(f => f.Object);
        }

        private IEnumerable<ITopLevelReferenceElement> FindOrphanedIdentifierReferencingObjects(AbstractObject target)
        {
            // For each EntityIdentifierType direct child, takes its referers and expands each to
            // its indirect referers, with a fresh visited set for each call. Each one is then
            // mapped to its nearest ITopLevelReferenceElement ancestor or itself, and nulls and
            // the target itself are dropped. Duplicates are then removed, so two referers under
            // the same top-level element give one entry.
            return target.GetDirectChildrenOfType<EntityIdentifierType>().SelectMany(s => s.Referers).SelectMany(s => s.IndirectReferers(new HashSet<AbstractObject>())).Select(s => s.FindParentOrSelf<ITopLevelReferenceElement>()).Where(s => s != null && !ReferenceEquals(target, s)).Distinct();
        }

        private void GetElementInfo(AbstractObject computedObject, StringBuilder stringBuilder)
        {
            // A null object writes nothing, so entries whose AsAbstractObject is null are silently
            // left out.
            if (computedObject is null)
                return;

            var path = computedObject.FullPath(true, false);

            // A null full path is written as "(deleted)", matching the wording in the legend.
            if (path == null)
            {
                path = "(deleted)";
            }

            var pathAndKey = path;
            // Each object takes three lines: its string form, its key indented further, then its
            // path.
            stringBuilder.AppendLine($"  {computedObject}");
            stringBuilder.AppendLine($"      {computedObject.Key}");
            stringBuilder.AppendLine($"  {pathAndKey}");
        }

        /// <summary>
        /// Gathers find results into a list for GetDirectAndIndirectReferers. It reports no cancel
        /// support and throws if the search is stopped, and MustBeFalse flags a second completion
        /// notice.
        /// </summary>
        private class FindResultsCollector : IFindResultsHolder
        {
            public bool IsCompleted;

            public readonly List<FindResult> Results = new List<FindResult>();

            void IFindResultsHolder.NotifyFindCompleted()
            {
                DebugExtensions.MustBeFalse(IsCompleted);
                IsCompleted = true;
            }

            void IFindResultsHolder.NotifyFindStopped()
            {
                throw new InvalidOperationException();
            }

            void IFindResultsHolder.AddItem(FindResult result)
            {
                Results.Add(result);
            }

            bool IFindResultsHolder.SupportsCancel => false;

            public bool HasResults => Results.Any();
        }
    }
}
