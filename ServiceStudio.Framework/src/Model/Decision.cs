using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.MetaModel;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using Process = global::ServiceStudio.Model.Flows.Process;
using ProcessNodes = global::ServiceStudio.Model.ProcessNodes;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class Decision : AbstractActivityNodeAction
		{
			#region Overridden methods

			/// <summary>
			/// Indicates the kind of the default terminal node that this activity must create.
			/// Currently this method must not return a null value.
			/// </summary>
			public override AbstractNodeKind GetStandardTerminalNodeKind()
			{
				return global::ServiceStudio.Model.Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>.Instance;
			}

			/// <summary>
			/// Notifies this object that a named link is about to be created on the workflow that
			/// contains it. This object may program itself to update its contents accordingly.
			/// </summary>
			internal void OnNamedLinkAdded(Links.Named namedLinkBeingCreated)
			{
				if (IsDefaultImplementation(namedLinkBeingCreated))
				{
					// The existing nodes are only rebuilt when they still match the generated
					// layout, so user edits are never discarded here.
					while (!Nodes.IsEmpty())
					{
						// Deleting the first node repeatedly avoids changing the collection while
						// it is being enumerated.
						Nodes.First().Delete();
					}
					CreateStandardNodes();
				}
			}

			/// <summary>
			/// Notifies this object that a named link is about to be removed from the workflow that
			/// contains it. This object may program itself to update its contents accordingly.
			/// </summary>
			internal void OnNamedLinkRemoved(Links.Named namedLinkBeingRemoved)
			{
				// we might be deleting due to a merge (zombification of a single node)
				if (!IsZombie && IsDefaultImplementation(null))
				{
					while (!Nodes.IsEmpty())
					{
						Nodes.First().Delete();
					}
					CreateStandardNodes();
				}
			}

			/// <summary>
			/// Tells whether or not this object is the default implementation of its container Decision node.
			/// </summary>
			/// <param name="exceptFor">A named link that is to be planned to be added or removed from the workflow. 
			/// This method is going to assume that it still has the same number of links.
			/// Pass null to this parameter if no link is being added or removed.</param>
			private bool IsDefaultImplementation(Links.Named? exceptFor) {
				// return false if there is not exactly one Start (this might leave the decision without any default behavior... by design)
				if (!this.GetDirectChildrenOfType<Nodes.Start>().CountEquals(1)) {
					return false;
				}

				// if only a Start child exists, the assumption is that the this flow is in its initial state
				if (Nodes.IsEmptyOrSingle()) {
					return true;
				}

				// get the number of links that exist, not counting the one being added / removed
				int existingLinks = Parent.Links.OfType<Links.Named>().Where(delegate(Links.Named link) {
					return link != exceptFor;
				}).Count();

				// all nodes must have an equivalent on the eSpace (NodesShownInESpaceTree is the number of nodes that are shown in eSpace on a stareless flow)
				if (this.NodesShownInESpaceTree.Count + this.NodesNotShownInESpaceTree.Count != (2 * existingLinks)) {
					return false;
				}

				// the number of outcomes has to correspond
				if (!this.GetDirectChildrenOfType<Nodes.Outcome>().CountEquals(existingLinks)) {
					return false;
				}

				// there needs to exist (number of links - 1) IFs without a condition
				int ifCount = 0;
				foreach (Nodes.If ndIf in this.GetDirectChildrenOfType<Nodes.If>()) {
					ifCount++;
					if (ndIf.Condition != null) {
						return false;
					}
				}
				// Every If must have no condition, and there must be exactly one fewer If than
				// links. For example, 3 links need 2 Ifs.
				if (ifCount != (existingLinks - 1)) {
					return false;
				}

				// all outcomes need to have a link (and be unique)
				if (this.GetDirectChildrenOfType<Nodes.Outcome>().Select(delegate(Nodes.Outcome outcome) {
						return outcome.LinkOutcome;
						}).Where( delegate(Links.Named? link) {
							return link != null;
						}).Distinct().Count() != existingLinks)
				{
					return false;
				}

				return true;
			}


			/// <summary>
			/// Creates a condition if node for each linked outcome and a default empty condition node
			/// without any link at the end of the decision implementation.
			/// </summary>
			public override void CreateStandardNodes()
			{
				//Create Start node
				AbstractNode lastNode = new Nodes.Start(this)
				{
					X = 3196,
					Y = 800
				};

				// Zombie links are left out so that links being removed by a merge get no branch.
				IEnumerable<Links.Named> namedLinks = (Parent.Links == null) ? Enumerable.Empty<Links.Named>() : Parent.Links.OfType<Links.Named>().Where(link => !link.IsZombie);
				if (namedLinks.IsEmpty())	//There are no Named Links
				{
					// The Start node is still created, so a decision with no named links is left
					// holding only Start.
					return;                 //No default behavior
				}

				int addedlinks = 0;

				// false sorts before true, so "Yes" comes second to last and "No" comes last. That
				// makes "No" the unconditional final outcome.
				namedLinks = namedLinks
					.OrderBy(lnk => lnk.Name == "No")           //Make sure that the 'No' named link is in the last position
					.ThenBy(lnk => lnk.Name == "Yes");          //Make sure that the 'Yes' named link is in the second to last position

				//For each named link do
				foreach (Links.Named namedLink in namedLinks)
				{
					addedlinks++;

					// Every link except the last gets an If with its own outcome; the last link
					// becomes the fallthrough outcome linked from the final If. Count()
					// re-enumerates the query on each loop pass.
					if (addedlinks < namedLinks.Count())
					{
						//Create If Node
						Nodes.If @if = new Nodes.If(this) { X = 3196, Y = 800 + (2660 * addedlinks) };

						//Link the last created node to the new if
						lastNode.LinkTo(@if);
						lastNode = @if;

						// Create Outcome Node
						Nodes.Outcome outcome = new Nodes.Outcome(this);
						outcome.LinkOutcome = namedLink;
						// Conditional outcomes sit to the right of their If; the fallthrough
						// outcome stays in the Start column.
						outcome.X = 5856;
						outcome.Y = 800 + (2660 * addedlinks);

						//Link the created if node with the new Terminal Node
						@if.LinkTo(outcome);
					}

					else
					{
						Nodes.Outcome outcomeNode = new Nodes.Outcome(this);
						outcomeNode.LinkOutcome = namedLink;

						//If there is only one unconditional Named Link to create ... will be in the middle
						if (addedlinks == 1)
						{
							// With a single link there are no Ifs, so the outcome is linked
							// straight from Start and placed at a fixed position.
							outcomeNode.X = 3196;
							outcomeNode.Y = 5120;
						}

						//Otherwise it is placed below the last If node
						else
						{
							outcomeNode.X = 3196;
							outcomeNode.Y = 800 + (2660 * addedlinks);
						}

						lastNode.LinkTo(outcomeNode);
					}
				}
			}
			#endregion


			public sealed override AbstractActivityNodeActionKind AbstractActivityNodeActionKind { get { return AbstractActivityNodeActionKind<Kind>.Instance; } }
			public new ProcessNodes.Decision Parent { get { return (ProcessNodes.Decision)GetParent(); } }

			#region Execution

			public sealed override void Execute(ParentDependentAction action) {
				action.Execute<Decision>(Parent, this);
			}

			#endregion


			#region Visitors

			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				visitor.Visit(this);
			}


			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed
			override global::ServiceStudio.Model.VisitorResult
			CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}


			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed
			override void
			CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion Visitors
		}
	}
}
