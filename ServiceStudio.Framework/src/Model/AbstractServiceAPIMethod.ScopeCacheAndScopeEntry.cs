/*
 * Fills the scope of a service API method with its input and output parameters after the
 * standalone action flow entries, and gives its scope entries a fixed folder label. Parameters are
 * added in collection order, inputs before outputs. Either group is left out when AvoidEntry
 * returns true for its metadata.
 */
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Model.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractServiceAPIMethod : AbstractStandaloneActionFlow, IServiceAPIMethod
        {
            protected class AbstractServiceAPIMethodScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                private AbstractServiceAPIMethod Owner { get { return (AbstractServiceAPIMethod)owner; } }
                public AbstractServiceAPIMethodScopeCache(AbstractServiceAPIMethod owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                    if (!AvoidEntry(InputParametersCollectionMetadata)) Owner.InputParameters.Apply(obj => Add(obj));
                    if (!AvoidEntry(OutputParametersCollectionMetadata)) Owner.OutputParameters.Apply(obj => Add(obj));
                }
            }

            protected class AbstractServiceAPIMethodScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                private AbstractServiceAPIMethod Owner { get { return (AbstractServiceAPIMethod)OwnerObject; } }
                public AbstractServiceAPIMethodScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServiceAPIMethod owner) : base(parent, context, owner) { }
                /// <summary>
                /// Returns the same constant for every entry of this type in place of the base
                /// entry's value, so all service API method entries fall under one scope tree
                /// folder.
                /// </summary>
                public override string ScopeTreeFolder { get { return "User Functions"; } }
            }

        }
    }
}
