/*
 * For eSpaces not on the new runtime, replaces uses of Session.ExceptionMessage inside action
 * flows with references to the name of the nearest preceding error handler node. InnerUpgrade
 * pairs each referer with the handler that GetErrorHandlerAncestor finds by walking incoming links
 * backwards, and rewrites the matching identifiers in those expressions. It then invalidates the
 * verify cache of whatever still refers to the session variable. The variable is always deleted,
 * and it is recreated as "ExceptionMessage" under the same fixed key only when referers remain.
 */
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Expressions.ExpressionElements;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Policy;
using System.Security.Principal;
using BridaNia.Internal.Db;
using System.Xml.XPath;
using System.Security.Cryptography;


using ServiceStudio.Expressions.ExpressionElements;
using StringExpression = ServiceStudio.Expressions.ExpressionElements.TextLiteral;

using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using System.Linq;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{

		private static partial class Upgrader
		{
			private static partial class SessionVariableExceptionMessage
			{
				public static void Upgrade(ESpace eSpace)
				{
					if (eSpace.IsNewRuntime)
					{
						return;
					}

					InnerUpgrade(eSpace);
				}

				private static void InnerUpgrade(ESpace eSpace)
				{
					bool changedStuff = false;
					Variables.SessionVariable sessionExceptionMessage = eSpace
						.SessionVariables
						.FirstIfSingleOrDefault(sessionVar => sessionVar.Key == BridaNia.Model.Implementation.FixedKeys.Session_ExceptionMessage);

					if (sessionExceptionMessage == null)
						return;

					// A referer qualifies when its nearest node lies inside an action flow; each
					// search gets its own fresh visited set.
					var tuple =
						from referer in sessionExceptionMessage.Referers
							let errorHandlerCandidate = referer.FindParentOrSelf<AbstractNode>()
							where errorHandlerCandidate != null && errorHandlerCandidate.FindParent<Flows.AbstractActionFlow>() != null
							select new
							{
								Referer = referer,
								errorHandler = GetErrorHandlerAncestor(errorHandlerCandidate, new HashSet<AbstractNode>())
							};

					// To avoid a foreach with side-effects below.
					var pairs = tuple.Where(pair => pair.errorHandler != null).ToArray();

					// Replace the write "Session.ExceptionMessage" by the new "ExceptionMessage" variable
					foreach (var pair in pairs)
					{
						// Each paired expression referer sets changedStuff, even if none of its
						// identifiers matched.
						if (pair.Referer is ParsedExpression exp)
						{
							// Only the head reference of the compound identifier is replaced with
							// the handler's name; Rest keeps its existing reference.
							exp.ExpressionElements
								.Where(elem => elem is CompoundIdentifier ci && 
										ci.Reference.DisplayValue == "Session" &&
										ci.Rest.Reference.DisplayValue == "ExceptionMessage")
								.Cast<CompoundIdentifier>()
								.Apply(compoundId => compoundId.Reference = new ExpressionElementReferenceByName(pair.errorHandler.Name));
							exp.Rebind();
							changedStuff = true;
						}
					}

					if (changedStuff)
					{
						// RefreshAllOutdatedCacheProperties is required by Verify()
						// Note: This also calculates signature for parameters inside expressions
						//		(because RegenerateSignatureHash() recursively calls RefreshAllOutdatedCacheProperties)
						eSpace.RefreshAllOutdatedCacheProperties();
						eSpace.RebuildReferers();
					}

					// since the error handlers at a specific point might have changed their name,
					// we need to invalidate the verify cache for everyone who was still referring to
					// "Session.ExceptionMessage", so that they are revalidated in the verification procedure of the espace
					// and receive an error
					sessionExceptionMessage.Referers.ToArray().Apply(referer => referer.InvalidateSelfVerifyCache());

					if (sessionExceptionMessage.Referers.IsEmpty())
					{
						sessionExceptionMessage.Delete();
					}
					else
					{
						sessionExceptionMessage.Delete();
						sessionExceptionMessage = new Variables.SessionVariable(eSpace, FixedKeys.Session_ExceptionMessage, "ExceptionMessage", false);
					}
				}

				private static AbstractNode GetErrorHandlerAncestor(AbstractNode startNode, ISet<AbstractNode> visited)
				{
					// Breadth-first search backwards over incoming links, starting from the
					// predecessors of startNode, so startNode itself is never returned and the
					// handler with the fewest links in between wins. Example: with links H→A→B→C
					// and H an ErrorHandler, starting at C visits B, then A, then returns H.
					var queue = new Queue<AbstractNode>(startNode.InLinks.Select(link => link.SourceNode));

					while (!queue.IsEmpty())
					{
						AbstractNode node = queue.Dequeue();
						// Because visited is checked on dequeue, a node reached by several links
						// may be queued more than once but is expanded only once, which also ends
						// the search on cycles.
						if(!visited.Contains(node))
						{
							if (node is Nodes.ErrorHandler)
							{
								return node;
							}
							visited.Add(node);
							node.InLinks.Apply(n => queue.Enqueue(n.SourceNode));
						}

					}

					// With no error handler upstream the result is null, and that referer is
					// dropped from pairs.
					return null;
				}
			}
		}
	}
}
