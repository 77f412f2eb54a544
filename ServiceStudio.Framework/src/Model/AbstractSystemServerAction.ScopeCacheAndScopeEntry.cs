/*
 * Nested scope cache and scope entry types for system server actions, each narrowing its base
 * type's owner to AbstractSystemServerAction. Both hand their constructor arguments straight to
 * the system action base types and add no scope names of their own.
 */
#nullable disable
#pragma warning disable CA1001
#pragma warning disable CS1591

using BridaNia.Model.Logic;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using static ServiceStudio.Model.ModelExtensions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractSystemServerAction : AbstractSystemAction, ISystemEvent
        {
            /// <summary>
            /// Scope cache for system server actions; hides the system action cache type and adds
            /// no names of its own.
            /// </summary>
            protected new class AbstractSystemServerActionScopeCache : AbstractSystemActionScopeCache
            {
                /// <summary>
                /// The cast relies on the base owner field holding an AbstractSystemServerAction,
                /// which the constructor's parameter type ensures when it is passed through.
                /// </summary>
                private AbstractSystemServerAction Owner { get { return (AbstractSystemServerAction)owner; } }

                public AbstractSystemServerActionScopeCache(AbstractSystemServerAction owner) : base(owner)
                {
                }

                /// <summary>
                /// Only calls the base, so the cache's entries are exactly those the system action
                /// cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a system server action; behaves as a system action entry.
            /// </summary>
            protected new class AbstractSystemServerActionScopeEntry : AbstractSystemActionScopeEntry
            {
                /// <summary>
                /// The cast throws if OwnerObject holds some other type of object.
                /// </summary>
                private AbstractSystemServerAction Owner { get { return (AbstractSystemServerAction)OwnerObject; } }

                /// <summary>
                /// Parent and context go to the base entry unchanged.
                /// </summary>
                public AbstractSystemServerActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSystemServerAction owner) :
                    base(parent, context, owner)
                {
                }
            }
        }
    }
}
