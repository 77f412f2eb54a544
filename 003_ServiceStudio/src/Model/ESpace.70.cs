#region Imports

using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using System.Xml.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
#endregion

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IEspace {

        private static partial class Upgrader {

            private static partial class SecureInfo {

                #region internal static bool ReplaceEncryptForEncryptPassword(ESpace eSpace)
                /// <summary>
                /// Returns true only when at least one expression was rewritten; expressions with
                /// no matching call are left as they are.
                /// </summary>
                internal static bool ReplaceEncryptForEncryptPassword(ESpace eSpace)
                {
                    var wereExpressionsChanged = false;

                    // Null expressions are filtered out before their elements are read.
                    bool Predicate(ParsedExpression p) => p != null;

                    // By-name references are excluded because only bound references are repointed
                    // here; matching is on the display text "Encrypt".
                    bool FunctionPred(CallFunction cf) =>
                        cf.Reference.Type != ExpressionElementReferenceType.ByName &&
                        cf.Reference.DisplayValue == "Encrypt";

                    foreach (var expression in eSpace.GetNonObsoleteObjectsOfType<ParsedExpression>(Predicate, true))
                    {
                        var wasExpressionChanged = false;
                        foreach (var item in expression.ExpressionElements.OfType<CallFunction>()
                            .Where(FunctionPred))
                        {
                            wasExpressionChanged = true;
                            // Looked up inside the loop for each matching call; the helper's name
                            // says it gets or creates, so an expression without Encrypt never adds
                            // the reference.
                            var runtimePlatFormUtilsMD5Hash =
                                GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash(eSpace);
                            item.Reference = new ObjectElementReference(runtimePlatFormUtilsMD5Hash, false);
                            // Arguments whose reference reads "t" are renamed to the parameter
                            // name PlainTextPassword, so the call binds against the new function's
                            // signature after the rebind below.
                            item.Arguments.Where(x => x.Reference.DisplayValue == "t")
                                .Apply(x => x.Reference = new ExpressionElementReferenceByName("PlainTextPassword", false));
                        }

                        if (wasExpressionChanged)
                        {
                            // Rebind runs once per expression, after every matching call in it has
                            // been repointed; skipping it leaves the expression bound to the old
                            // Encrypt function.
                            expression.Rebind(null);
                            wereExpressionsChanged = true;
                        }
                    }

                    return wereExpressionsChanged;
                    #endregion
                }

            }

            private static partial class SessionVariableExceptionMessage
            {
                #region internal static void ReplaceSessionExceptionMessageForErrorHandlerStructureIdentifier(bool changedExpressions, IEnumerable<AbstractObject> allObjects)
                internal static void ReplaceSessionExceptionMessageForErrorHandlerStructureIdentifier(bool changedExpressions,
                                                                                                      IEnumerable<AbstractObject> allObjects)
                {
                    // Matches by fixed key, not by display name, so a renamed variable still
                    // matches.
                    bool FindSessionInSessionNameSpace(Variables.SessionVariable sessionVar) => sessionVar.Key == FixedKeys.Session_ExceptionMessage;

                    var session =
                        EspaceGlobals.CoreModule.FindReferenceableElement(ExpressionElementReferenceByName.GenerateSystemNamespaceReference(Session.RuntimeName))
                            as Session;

                    // Lazy query; it is enumerated again at each later use.
                    var sessionVarsWithSameRuntimeName = session.Variables
                                                                .Where(FindSessionInSessionNameSpace);

                    var refsInFlow = sessionVarsWithSameRuntimeName
                                        .SelectMany(x => x.GetRefererList()
                                                          .Where(referer =>
                                                                 {
                                                                     var ancestor = referer.FindParentOrSelf<AbstractNode>();
                                                                     return ancestor != null && ancestor.FindParent<Flows.AbstractActionFlow>() != null;
                                                                 }))
                                        .Select(referer =>
                                                {
                                                    var errorHandlerAncestor =
                                                        GetErrorHandlerAncestor(referer.FindParentOrSelf<AbstractNode>(),
                                                                                new HashSet<AbstractNode>());
                                                    return Pair.Create(referer, errorHandlerAncestor);
                                                }).Where(pair =>
                                                        pair.Second != null)
                                                .ToList();

                    foreach (var expr in allObjects.OfType<ParsedExpression>())
                    {
                        var compoundIds = expr.ExpressionElementsFlat
                                              .Where(elem => elem is CompoundIdentifier compoundId &&
                                                             compoundId.Reference.DisplayValue == "Session" &&
                                                             compoundId.Rest.Reference.DisplayValue == "ExceptionMessage")
                                              .Cast<CompoundIdentifier>()
                                              .ToList();

                        // If this is empty, there are no Session.ExceptionMessage expressions to fix, continue search
                        if (!compoundIds.Any())
                            continue;

                        // For identifiers, we may have to travel the expression tree until we find the parent node to its expression

                        // Start with base expr
                        AbstractObject obj = expr;
                        AbstractNode parentNode = null;
                        // Climbs past non-node parents, for example nested expressions, up to the
                        // first AbstractNode; an expression with no node ancestor is skipped.
                        while (parentNode == null && obj.GetParent() != null)
                        {
                            // Move up the tree
                            obj = obj.GetParent();
                            parentNode = obj as AbstractNode;
                        }

                        if (parentNode == null)
                            continue;

                        var errorHandlerNode =
                            GetErrorHandlerAncestor(parentNode, new HashSet<AbstractNode>());
                        if (errorHandlerNode == null)
                            continue;

                        // Every Session.ExceptionMessage identifier in the expression is renamed
                        // to the error handler node's name, turning it into a by-name reference.
                        compoundIds.Apply(compoundId =>
                            compoundId.Reference = new ExpressionElementReferenceByName(errorHandlerNode.Name, false));
                        // This assigns a by-value parameter, so the caller never sees the change.
                        changedExpressions = true;
                    }

                    // Every referer of the matched session variables drops its cached
                    // verification, including those not rewritten.
                    sessionVarsWithSameRuntimeName.SelectMany(x => x.GetRefererList())
                                                  .Apply(referer => referer.InvalidateSelfVerifyCache());

                    // With no in-flow referers that have an error handler ancestor, nothing else
                    // is removed; only the cache invalidation above has run.
                    if (!refsInFlow.Any())
                        return;

                    // Same as above: the assignment stays local to this method.
                    changedExpressions = true;
                    foreach (var pair in refsInFlow)
                    {
                        var initialNode = pair.First.FindParentOrSelf<AbstractNode>();

                        var targetNode = pair.Second;

                        // Queue with the steps that lead to the step using the session variable
                        var queue = new Queue<AbstractNode>(initialNode.LinksIn.Select(link => link.SourceNode));

                        // Steps that were already visited
                        var visited = new HashSet<AbstractNode>();

                        while (queue.Any())
                        {
                            var workingStep = queue.Dequeue();

                            // The visited set stops cycles in the flow graph from looping forever.
                            if (!visited.Add(workingStep))
                            {
                                continue;
                            }

                            if (workingStep == targetNode) // If the step is the error handler
                            {
                                var project = EspaceGlobals.MainEspace as ESpace;
                                var mainSession = project.FindReferenceableElement(
                                        ExpressionElementReferenceByName.GenerateSystemNamespaceReference(
                                            Session.RuntimeName)) as Session;

                                var sessionVar = mainSession.Variables.Find(FindSessionInSessionNameSpace);

                                mainSession.Variables.Remove(sessionVar);
                                // One removal per referer is enough, so the backward walk stops at
                                // the first reach of the error handler.
                                break;
                            }

                            // Add each source to queue
                            workingStep.LinksIn.ForEach(n => queue.Enqueue(n.SourceNode));
                        }
                    }
                }
                #endregion
            }

            private static partial class SetGlobalErrorHandlerOldRuntime
            {
                #region internal static void Upgrade(ESpace eSpace)
                internal static void Upgrade(ESpace eSpace)
                {
                    // A flow without its own theme counts when the module's default theme is a
                    // reference theme.
                    var webFlows = from o in eSpace.GetNonObsoleteObjectsOfType<Flows.WebFlow>()
                                   where o.Theme is ReferenceTheme || (o.Theme == null && eSpace.DefaultTheme is ReferenceTheme)
                                   select o;

                    var defaultTheme = ThemesManager.Instance.GetDefaultTheme(eSpace);

                    // Flows without a theme use the default theme; OfType drops nulls and
                    // non-Theme values, and Distinct makes sure each theme is handled only once.
                    var themes = webFlows.Select(flow => flow.Theme)
                                         .Select(theme => theme ?? defaultTheme)
                                         .OfType<Theme>()
                                         .Distinct()
                                         .ToList();

                    var flowExceptionHandler = themes.Select(theme => theme.ErrorHandlingFlow)
                                                     .Where(flow => flow != null && flow.FlowExceptionHandler != null)
                                                     .Select(flow => flow.FlowExceptionHandler)
                                                     .FirstOrDefault();

                    // If no theme's error-handling flow has an exception handler, no theme is
                    // changed, even those with an error-handling flow.
                    if (flowExceptionHandler == null)
                        return;

                    themes.Apply(t =>
                    {
                        if (t.ErrorHandlingFlow != null)
                        {
                            // The handler is read before the flow is cleared, since clearing first
                            // would make it unreachable. A theme whose flow has no handler still
                            // ends with a null handler and no flow.
                            t.OnExceptionHandler = t.ErrorHandlingFlow.FlowExceptionHandler;
                            t.ErrorHandlingFlow = null;
                        }
                    });
                    #endregion
                }

            }

            private static partial class ESpaceUpgrader10x
            {
                private sealed partial class ExpressionElementIterationInfoUpgrader : RecursiveVisitor
                {

                }
            }
        }

        internal sealed partial class VersionsManager
        {
            partial class VersionOperation : Operation
            {

            }
        }
    }
}
