/*
 * Builds the scope entry and scope cache for user actions. After the base standalone-flow entries,
 * the cache adds the action's input parameters and then its output parameters, unless AvoidEntry
 * rules out the matching collection. The entry reports the owner's icon. Its type and
 * function-scope view come from a FunctionScopeEntryHelper created on first use, and that view is
 * exposed only when the action is a function.
 */
#nullable disable
#pragma warning disable CA1001
#pragma warning disable CS1591

using BridaNia.Model.Logic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using System;
using static ServiceStudio.Model.ModelExtensions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractUserAction : AbstractStandaloneActionFlow
        {
            #region Scope related methods

            protected new class AbstractUserActionScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                /// <summary>
                /// Backing field for Helper; it stays null until Helper is first read.
                /// </summary>
                private ServiceStudio.Scope.FunctionScopeEntryHelper helper;
                private ServiceStudio.Scope.FunctionScopeEntryHelper Helper
                {
                    get
                    {
                        // The helper is built once per entry from this entry, the owner and the
                        // context, then reused by Type and FunctionScopeEntry.
                        if (helper == null)
                        {
                            helper = new ServiceStudio.Scope.FunctionScopeEntryHelper(this, Owner, context);
                        }

                        return helper;
                    }
                }

                public override Icon Icon
                {
                    get { return Owner.Icon; }
                }

                public override AbstractType Type
                {
                    // Type is computed for both actions and functions by passing IsFunction to the
                    // helper. Reading it therefore creates the helper even when FunctionScopeEntry
                    // returns null. The owner must implement IExecuteActionTarget, or the cast
                    // throws InvalidCastException.
                    get { return Helper.GetType(Owner.IsFunction, (IExecuteActionTarget) Owner); }
                }

                public override ServiceStudio.Scope.IFunctionScopeEntry FunctionScopeEntry
                {
                    get
                    {
                        // Non-function actions expose no function entry, so callers get null and
                        // must check for it.
                        if (!Owner.IsFunction)
                        {
                            return null;
                        }

                        return Helper;
                    }
                }


                /// <summary>
                /// Typed view of OwnerObject. The cast throws InvalidCastException if the entry's
                /// owner is not a user action.
                /// </summary>
                private AbstractUserAction Owner { get { return (AbstractUserAction) OwnerObject; } }

                public AbstractUserActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractUserAction owner) :
                    base(parent, context, owner)
                {
                }
            }

            protected new class AbstractUserActionScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                private AbstractUserAction Owner { get { return (AbstractUserAction) owner; } }

                public AbstractUserActionScopeCache(AbstractUserAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Base entries go in first, and the parameters follow.
                    base.AddEntries();

                    // Each parameter collection is checked against AvoidEntry on its own. Inputs
                    // can be skipped while outputs are still added, or the reverse.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }

                    // Output parameters are added after inputs, so within the cache inputs always
                    // precede outputs.
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            #endregion
        }
    }
}
