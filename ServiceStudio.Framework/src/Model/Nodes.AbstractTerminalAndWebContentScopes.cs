/*
 * Supplies scope-related nested types for three kinds of model node. For queries, a scope entry
 * produces two runtime properties, a list and its count, that can be referred to under the query.
 * Terminal nodes and web content nodes each get a scope cache and a scope entry. These pass the
 * owner on to their base classes and expose it through a typed Owner property. Their caches add
 * the same entries as their bases.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractQuery : AbstractNode,
ServiceStudio.Model.Interfaces.IQueryInstanceProvider,
ServiceStudio.Model.Interfaces.IReferedInScope,
ServiceStudio.Model.Interfaces.IReferedByName,
ServiceStudio.Model.Interfaces.IWatchable,
ServiceStudio.Model.Interfaces.ITestableObject,
ServiceStudio.Model.Interfaces.IInputParametersProvider,
ServiceStudio.Model.Interfaces.IObjectWithLicensedCache,
ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics,
ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider,
ServiceStudio.Model.Interfaces.IRefreshQueryTarget,
ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition,
ServiceStudio.Model.Interfaces.IObjectWithDescription,
ServiceStudio.Model.Interfaces.IObjectWithWritableName,
ServiceStudio.Model.Interfaces.IReferer
        {
            #region Scope

            protected partial class AbstractQueryScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// Uses yield, so each enumeration builds new RuntimeProperty objects, with "List"
                /// always before "Count".
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // The type is given as a delegate, so it is worked out when asked for rather
                    // than when the property is built. If the query has no Type yet, an unknown
                    // record list type for OwnerESpace stands in.
                    yield return new RuntimeProperty(this, context, "List", false, delegate() { return Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace); });

                    // Unlike "List", this type is fixed to Integer whatever the query returns.
                    yield return new RuntimeProperty(this, context, "Count", false, TypeKind.Integer);
                }
            }

            #endregion
        }

        public abstract partial class AbstractTerminalNode : AbstractNode
        {
            #region Scope

            /// <summary>
            /// Scope cache for terminal nodes; its constructor only takes an AbstractTerminalNode,
            /// which matches the cast in Owner.
            /// </summary>
            protected class AbstractTerminalNodeScopeCache : AbstractNodeScopeCache
            {
                private AbstractTerminalNode Owner
                {
                    get
                    {
                        // Narrows the base class's owner field back to the node type the
                        // constructor received.
                        return (AbstractTerminalNode)owner;
                    }
                }

                public AbstractTerminalNodeScopeCache(AbstractTerminalNode owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only calls the base, so the entries are those of AbstractNodeScopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a terminal node, built under a parent entry and within a context
            /// object.
            /// </summary>
            protected class AbstractTerminalNodeScopeEntry : AbstractNodeScopeEntry
            {
                private AbstractTerminalNode Owner
                {
                    get
                    {
                        // Narrows OwnerObject from the base entry to the terminal node type.
                        return (AbstractTerminalNode)OwnerObject;
                    }
                }

                public AbstractTerminalNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTerminalNode owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        public abstract partial class AbstractWebContentNode : AbstractContentNode,
            ServiceStudio.Model.Interfaces.IServerWebContentNode,
            ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            ServiceStudio.PluginAPI.Model.UI.IContentNode
        {
            #region Scope

            /// <summary>
            /// Web content counterpart of the terminal node cache, built on
            /// AbstractContentNodeScopeCache instead.
            /// </summary>
            protected class AbstractWebContentNodeScopeCache : AbstractContentNodeScopeCache
            {
                private AbstractWebContentNode Owner
                {
                    get
                    {
                        return (AbstractWebContentNode)owner;
                    }
                }

                public AbstractWebContentNodeScopeCache(AbstractWebContentNode owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only calls the base, so the entries are those of AbstractContentNodeScopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractWebContentNodeScopeEntry : AbstractContentNodeScopeEntry
            {
                private AbstractWebContentNode Owner
                {
                    get
                    {
                        // Narrows OwnerObject to the web content node type.
                        return (AbstractWebContentNode)OwnerObject;
                    }
                }

                public AbstractWebContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebContentNode owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
