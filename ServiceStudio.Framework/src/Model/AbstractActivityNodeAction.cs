/*
 * Gives activity node actions their own scope cache and scope entry types, each derived from the
 * activity action versions. Entries are filled only by the base cache, and the entry type passes
 * parent, context and owner unchanged to its base constructor.
 */
using static ServiceStudio.Model.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractActivityNodeAction : AbstractActivityAction, IIntermediateObjectWithCommands
        {
            protected class AbstractActivityNodeActionScopeCache : AbstractActivityActionScopeCache
            {
                private AbstractActivityNodeAction Owner { get { return (AbstractActivityNodeAction)owner; } }
                public AbstractActivityNodeActionScopeCache(AbstractActivityNodeAction owner) : base(owner) { }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractActivityNodeActionScopeEntry : AbstractActivityActionScopeEntry
            {
                /// <summary>
                /// Reads the owner through OwnerObject and casts it to the node action type; the
                /// constructor only accepts that type, so the cast holds for entries built here.
                /// </summary>
                private AbstractActivityNodeAction Owner { get { return (AbstractActivityNodeAction)OwnerObject; } }
                public AbstractActivityNodeActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActivityNodeAction owner) : base(parent, context, owner) { }
            }
        }
    }
}
