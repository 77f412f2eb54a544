/*
 * Gives the TearDown test flow its kind and a typed parent, and routes parent-dependent actions
 * and visitors to the TearDown-specific overloads. Its kind comes from the shared Instance of
 * AbstractTestFlowKind<TearDown.Kind>.
 */
namespace ServiceStudio.Model
{
	using global::System;
	using global::System.Diagnostics;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Threading;
	using ObjectKey = global::BridaNia.ObjectKeys.ObjectKey;
	using TearDown = global::ServiceStudio.Model.TestFlows.TearDown;

	public static partial class TestFlows
	{
		public sealed partial class TearDown : AbstractTestFlow
		{
			public sealed override AbstractTestFlowKind AbstractTestFlowKind
			{
				get
				{
					return AbstractTestFlowKind<TearDown.Kind>.Instance;
				}
			}

			public global::ServiceStudio.Model.Interfaces.IParent<TearDown> Parent
			{
				get
				{
					// Reads the parent again from GetParent on every access rather than storing
					// it. The cast throws InvalidCastException if the parent does not implement
					// IParent<TearDown>.
					return (global::ServiceStudio.Model.Interfaces.IParent<TearDown>)GetParent();
				}
			}

			public sealed override void Execute(ParentDependentAction action)
			{
				// Hands the typed Parent and this flow to the action, so the action receives both
				// ends of the relation.
				action.Execute(Parent, this);
			}

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
	}
}
