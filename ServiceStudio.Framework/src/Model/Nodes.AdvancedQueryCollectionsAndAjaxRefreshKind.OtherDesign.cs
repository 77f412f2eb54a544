// Left out of the build (see ServiceStudio.Framework.csproj): AddChild/RemoveChild(bool, ILogicChildNode) and
// VerifyProperties(IAggregator) of Nodes.AdvancedQuery, written for another generator design: ILogicChildNode and
// IAggregator are declared nowhere and no base declares these overrides. Moved here unchanged from Nodes.AdvancedQueryCollectionsAndAjaxRefreshKind.cs; the
// built AdvancedQuery checks the same keywords in GetNondeterministicOperationWarnings (AdvancedQuery.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model;

public static partial class Nodes
{
    public sealed partial class AdvancedQuery
    {
        #region Extension methods

        public override void AddChild(bool undoable, ILogicChildNode child)
        {
            // Arguments may not exist yet, so it is initialized against this node and the argument
            // metadata before the first add. RemoveChild does no such setup, so it expects
            // Arguments to already exist.
            Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
            // The result of Add is passed to AndCheckResult, so an add that reports failure, such
            // as a duplicate, is not ignored silently.
            DebugExtensions.AndCheckResult(Arguments.Add(child));
        }

        public override void RemoveChild(bool undoable, ILogicChildNode child)
        {
            DebugExtensions.AndCheckResult(Arguments.Remove(child));
        }

        public override IEnumerable<VerifyMessage> VerifyProperties(IAggregator aggregator)
        {
            // With no aggregator or no SQL there is nothing to check, and the method yields an
            // empty sequence instead of failing.
            if (aggregator != null &&
                SQL != null)
            {
                // The check only runs when the database provider key's text is exactly
                // "PostgreSQL". Any null link in the chain yields null, which fails the
                // comparison, so no message is produced.
                if (aggregator.TopLevelPresenter?.ServerCommunicationsProvider?.DatabaseProviderKey?.ToString() == "PostgreSQL")
                {
                    // Keywords are matched one at a time in enum order, keeping only the first SQL
                    // element whose text equals each name, ignoring case. A keyword used several
                    // times is therefore reported once, and the warning lists the elements in enum
                    // order rather than in the order they appear in the SQL.
                    var usedNonDeterministicKeywords = System.Enum.GetNames(typeof(nondeterministicKeywords)).Select(k => SQL.SQLElements.FirstOrDefault(se => StringUtils.EqualsIgnoreCase(se.Text, k))).Where(se => (se != null)).ToList();
                    // At most one warning is raised per query, however many keywords match.
                    if (usedNonDeterministicKeywords.Count > 0)
                    {
                        yield return new VerifyMessage(this, VerifyMessageId.AdvancedQuery_AuroraLikeWarning, string.Join(",", usedNonDeterministicKeywords.Select(o => o.Text)));
                    }
                }
            }
        }

        #endregion Extension methods
    }
}
