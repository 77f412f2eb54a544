namespace ServiceStudio.Model
{
    using System;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using ServiceStudio.Undo;
    using ServiceStudio.Serialization;
    using ServiceStudio.Verify;
    using ServiceStudio.Merge;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.PluginAPI.Model;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Diagnostics;
    using ServiceStudio.UserSettings;
    using static ServiceStudio.Model.Flows;
    using BridaNia.Model.Implementation.Enumerations;


    /// <summary>
    /// Represents Setup action flow.
    /// </summary>
public static partial class TestFlows
{
    public sealed partial class Setup : ServiceStudio.Model.TestFlows.AbstractTestFlow
    {
        /// <summary>
        /// Gets the Kind of this object. Used for cases where the type cannot be determined at compile time.
        /// </summary>
        /// <value>
        /// A TestFlowKind object that represents the kind of this object.
        /// </value>
        public sealed override AbstractTestFlowKind AbstractTestFlowKind
        {
            get
            {
                // Returns the shared singleton for the Setup kind, so every Setup reports the same
                // kind object and kinds can be compared by reference.
                return AbstractTestFlowKind<Setup.Kind>.Instance;
            }
        }


        /// <summary>
        /// Represents the parent of this object
        /// </summary>
        public ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TestFlows.Setup> Parent
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // The cast assumes the parent implements IParent for Setup; a parent of any other
                // type throws InvalidCastException here rather than returning null.
                return (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.TestFlows.Setup>)this.GetParent();
            }
        }

        /// <summary>
        /// Executes an action dependent on this object's parent type. The visitor must implement the <see cref="IParentDependentVisitor{TResult}"/> interface.
        /// Makes calls to the [ParentTypeIdentifier](Visitor_Spec.md) variant of the visitor's method. To be used sparingly.
        /// </summary>
        /// <param name="action">The visitor object that performs the action.</param>
        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the parent with this object so the action can pick its behaviour from the
            // parent's type; the cast in Parent applies here too.
            action.Execute(this.Parent, this);
        }

        /// <summary>
        /// Entry point method of the visitor pattern. Dispatches the visit call to the correct Type identifier method. For more calls check the [ParentTypeIdentifier](Visitor_Spec.md) variant.
        /// </summary>
        /// <param name="visitor">The visitor object that decides the call for each case.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Dispatches to the Setup overload of Visit, so a visitor can tell Setup apart from
            // other test flows without type checks.
            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts a recursive visitor and triggers an onEnter call for this object
        /// </summary>
        /// <param name="visitor">The visitor to accept</param>
        /// <returns>Whether to visit children</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The visitor's result decides whether the children of this Setup are visited.
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Accepts a recursive visitor and triggers an onExit call for this object
        /// </summary>
        /// <param name="visitor">The visitor to accept</param>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Called after the children have been visited, pairing with OnEnter.
            visitor.OnExit(this);
        }

    }

}
}
