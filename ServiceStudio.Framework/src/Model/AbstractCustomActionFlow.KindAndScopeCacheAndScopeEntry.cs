/*
 * Builds the scope of a custom action flow by adding its input and output parameters on top of
 * what a standalone action flow adds, and defines a kind whose conversion list is empty. The
 * cache's AddEntries runs the base first, then inputs, then outputs. Each parameter group can be
 * skipped on its own when AvoidEntry returns true for that collection's metadata.
 */
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using C5;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Model.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow, ICustomActionFlow
        {
            private partial class Kind
            {
                public IEnumerable<IKindConversion> ConcreteConversions
                {
                    // The yield break makes this an iterator that ends at once, so callers get an
                    // empty sequence of conversions rather than null.
                    get { yield break; }
                }

                public Kind()
                {
                }
            }

            protected class AbstractCustomActionFlowScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                private AbstractCustomActionFlow Owner { get { return (AbstractCustomActionFlow)owner; } }
                public AbstractCustomActionFlowScopeCache(AbstractCustomActionFlow owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                    // If AvoidEntry returns true for the input collection, no input parameter is
                    // added, but the output collection is still checked on its own below.
                    if (!AvoidEntry(InputParametersCollectionMetadata)) Owner.InputParameters.Apply(obj => Add(obj));
                    if (!AvoidEntry(OutputParametersCollectionMetadata)) Owner.OutputParameters.Apply(obj => Add(obj));
                }
            }

            protected class AbstractCustomActionFlowScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                private AbstractCustomActionFlow Owner { get { return (AbstractCustomActionFlow)OwnerObject; } }
                public AbstractCustomActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCustomActionFlow owner) : base(parent, context, owner) { }
            }
        }
    }
}
