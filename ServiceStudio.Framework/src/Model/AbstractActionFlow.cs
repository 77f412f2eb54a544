/*
 * Supplies the scope cache and scope entry types for action flows, each built on the
 * flow-with-scope versions. The cache fills its entries only by calling the base, so an action
 * flow's scope holds just what a flow with scope adds. The entry type only passes a parent entry,
 * a context object and the owning flow to its base constructor.
 */
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractActionFlow : AbstractFlowWithScope, IObjectWithUnusedParametersWarning
        {
            protected class AbstractActionFlowScopeCache : AbstractFlowWithScopeScopeCache
            {
                /// <summary>
                /// Casts the base owner back to the action flow type; the cast holds because this
                /// cache's constructor only accepts that type.
                /// </summary>
                private AbstractActionFlow Owner { get { return (AbstractActionFlow)owner; } }
                public AbstractActionFlowScopeCache(AbstractActionFlow owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractActionFlowScopeEntry : AbstractFlowWithScopeScopeEntry
            {
                private AbstractActionFlow Owner { get { return (AbstractActionFlow)OwnerObject; } }
                public AbstractActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActionFlow owner) : base(parent, context, owner) { }
            }
        }
    }
}
