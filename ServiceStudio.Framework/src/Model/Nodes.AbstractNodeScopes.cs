/*
 * Declares the scope-tree types for several abstract flow nodes. Each node type nests a scope
 * cache, built from the node, and a scope entry, built from a parent entry, a context object and
 * the node, and each derives from the matching pair in the node's base class. Each nested type
 * exposes its owner as the concrete node type through a private Owner property. Most pairs only
 * forward to their bases. The execute-action entry takes its extra children from the called
 * action's output parameters, and the query entry appends runtime properties to its inherited
 * children.
 */
using System.Linq;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractDataSet : AbstractQuery, BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate, ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot, ServiceStudio.Framework.Commands.IObjectCommandTarget
        {
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractDestinationNode : AbstractTerminalNode, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Scope cache for destination nodes. Its only override calls the base, so it holds
            /// exactly the entries the terminal-node cache adds.
            /// </summary>
            protected class AbstractDestinationNodeScopeCache : AbstractTerminalNode.AbstractTerminalNodeScopeCache
            {
                private global::ServiceStudio.Model.Nodes.AbstractDestinationNode Owner
                {
                    get
                    {
                        // The cast goes through object first, so it always compiles, but it throws
                        // InvalidCastException at run time if the stored owner is not an
                        // AbstractDestinationNode.
                        return (global::ServiceStudio.Model.Nodes.AbstractDestinationNode)(object)this.owner;
                    }
                }

                /// <summary>
                /// The owner is upcast only so that the terminal-node base constructor is chosen.
                /// The parameter type ensures that what is passed in is a destination node.
                /// </summary>
                public AbstractDestinationNodeScopeCache(global::ServiceStudio.Model.Nodes.AbstractDestinationNode owner)
                    : base((AbstractTerminalNode)owner)
                {
                }

                protected override void AddEntries()
                {
                    // Keeping this base call is what preserves the inherited entries. An override
                    // without it would leave this cache with none of them.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for destination nodes. It changes neither the children nor the folder of
            /// the terminal-node entry it extends.
            /// </summary>
            protected class AbstractDestinationNodeScopeEntry : AbstractTerminalNode.AbstractTerminalNodeScopeEntry
            {
                private global::ServiceStudio.Model.Nodes.AbstractDestinationNode Owner
                {
                    get
                    {
                        // Reads OwnerObject rather than the cache's owner field. The cast fails
                        // the same way if the object is not a destination node.
                        return (global::ServiceStudio.Model.Nodes.AbstractDestinationNode)(object)this.OwnerObject;
                    }
                }

                /// <summary>
                /// The parent, the context and the owner are handed to the base unchanged, apart
                /// from upcasting the owner.
                /// </summary>
                public AbstractDestinationNodeScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, global::ServiceStudio.Model.Nodes.AbstractDestinationNode owner)
                    : base(parent, context, (AbstractTerminalNode)owner)
                {
                }
            }
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractExecuteAction : AbstractNode, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics, ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Scope cache for execute-action nodes. It adds no entries of its own.
            /// </summary>
            protected class AbstractExecuteActionScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                private global::ServiceStudio.Model.Nodes.AbstractExecuteAction Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractExecuteAction)(object)this.owner;
                    }
                }

                public AbstractExecuteActionScopeCache(global::ServiceStudio.Model.Nodes.AbstractExecuteAction owner)
                    : base((AbstractNode)owner)
                {
                }

                protected override void AddEntries()
                {
                    // Calls the node-level AddEntries so that the inherited entries stay in the
                    // cache.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for execute-action nodes. Its children come from the action the node
            /// calls, not from the node itself.
            /// </summary>
            protected class AbstractExecuteActionScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                private global::ServiceStudio.Model.Nodes.AbstractExecuteAction Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractExecuteAction)(object)this.OwnerObject;
                    }
                }

                public AbstractExecuteActionScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, global::ServiceStudio.Model.Nodes.AbstractExecuteAction owner)
                    : base(parent, context, (AbstractNode)owner)
                {

                }

                /// <summary>
                /// Execute-action entries are listed under the Locals folder of the scope tree.
                /// </summary>
                public override string ScopeTreeFolder { get { return "Locals"; } }

                /// <summary>
                /// The cast of Action to IAction throws if Action is set to an object of another
                /// type. A null Action passes the cast as null, so ?. stops the chain. If Action is
                /// null, or if VisibleScopeEntries returns null, ?? falls back to the base's extra
                /// children. For example, a node whose action is not set gets only the base's extra
                /// children. A node whose action has output parameters gets the visible entries for
                /// those parameters, built with this entry as parent and the same context, in place
                /// of the base's extra children rather than added to them.
                /// </summary>
                protected override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Scope.ScopeEntry> GetExtraChildren()
                {
                    return ((global::ServiceStudio.Model.Interfaces.IAction)this.Owner.Action)?.OutputParameters.VisibleScopeEntries(this, this.context) ?? base.GetExtraChildren();
                }
            }
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractGoToDestinationNode : AbstractNode, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
        /// <summary>
        /// Subclasses choose how a destination with a URL is stored, so this class does not hold
        /// one.
        /// </summary>
        public abstract void SetDestination(global::ServiceStudio.Model.Interfaces.IDestinationWithUrl value);
        /// <summary>
        /// Read counterpart of SetDestination, also left to subclasses.
        /// </summary>
        public abstract global::ServiceStudio.Model.Interfaces.IDestinationWithUrl GetDestination();
            /// <summary>
            /// Scope cache for go-to-destination nodes. It adds no entries beyond the node-level
            /// cache.
            /// </summary>
            protected class AbstractGoToDestinationNodeScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                private global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)(object)this.owner;
                    }
                }

                public AbstractGoToDestinationNodeScopeCache(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode owner)
                    : base((AbstractNode)owner)
                {
                }

                protected override void AddEntries()
                {
                    // The base call keeps the node-level entries.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for go-to-destination nodes. It inherits its children and folder from
            /// the node-level entry.
            /// </summary>
            protected class AbstractGoToDestinationNodeScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                private global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)(object)this.OwnerObject;
                    }
                }

                /// <summary>
                /// Passes the parent, the context and the upcast owner straight to the node-level
                /// entry.
                /// </summary>
                public AbstractGoToDestinationNodeScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode owner)
                    : base(parent, context, (AbstractNode)owner)
                {

                }
            }
        }
    }
}
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractQuery : AbstractNode, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IQueryInstanceProvider, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.ITestableObject, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithLicensedCache, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics, ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider, ServiceStudio.Model.Interfaces.IRefreshQueryTarget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Scope cache for query nodes. It adds no entries beyond the node-level cache.
            /// </summary>
            protected class AbstractQueryScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                private global::ServiceStudio.Model.Nodes.AbstractQuery Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractQuery)(object)this.owner;
                    }
                }

                public AbstractQueryScopeCache(global::ServiceStudio.Model.Nodes.AbstractQuery owner)
                    : base((AbstractNode)owner)
                {
                }

                protected override void AddEntries()
                {
                    // Keeps the node-level entries by delegating to the base.
                    base.AddEntries();
                }
            }

            protected partial class AbstractQueryScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// Unlike the other entries here, this class is declared partial. Members such as
                /// GetRuntimeProperties can come from other declarations of it.
                /// </summary>
                private global::ServiceStudio.Model.Nodes.AbstractQuery Owner
                {
                    get
                    {
                        return (global::ServiceStudio.Model.Nodes.AbstractQuery)(object)this.OwnerObject;
                    }
                }

                public AbstractQueryScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, global::ServiceStudio.Model.Nodes.AbstractQuery owner)
                    : base(parent, context, (AbstractNode)owner)
                {

                }

                /// <summary>
                /// Query entries sit in the Locals folder, like execute-action entries.
                /// </summary>
                public override string ScopeTreeFolder { get { return "Locals"; } }

                /// <summary>
                /// Overrides GetChildren itself, not GetExtraChildren. The runtime properties are
                /// therefore added after every inherited child, and the base result is kept in
                /// full.
                /// </summary>
                protected override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    // Concat needs System.Linq. It is evaluated lazily, so GetRuntimeProperties
                    // runs when the result is first enumerated rather than when this method
                    // returns.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
            }
        }
    }
}
