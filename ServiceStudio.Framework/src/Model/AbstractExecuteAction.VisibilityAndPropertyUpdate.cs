/*
 * Decides whether an execute-action target can be offered from a referer or an action flow, by
 * checking the action kind and whether both sides are client-side or server-side. It also keeps
 * dependent state current when a property changes. The visibility helpers are static so target
 * types can call them. BaseIsVisibleOnReferer hands execute-action referers to the target's
 * IsVisibleOnActionFlow, along with the referer's parent flow and kind.
 */
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Merge;
using Action = System.Action;
using Interfaces = ServiceStudio.Model.Interfaces;
using Argument = ServiceStudio.Model.Argument;
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractExecuteAction : AbstractNode
        {
		    public static bool BaseIsVisibleOnReferer(Interfaces.IExecuteActionTarget target, IReferer referer)
		    {
		        if ( referer is AbstractExecuteAction actionReferer )
		        {
		            // The referer's parent is cast to an action flow, and the target's own
		            // IsVisibleOnActionFlow decides using that flow and the referer's action kind.
		            return target.IsVisibleOnActionFlow( ( AbstractActionFlow ) actionReferer.Parent, actionReferer.AbstractExecuteActionKind );
		        }

		        // Any other referer sees the target only when both are on the same side: a referer
		        // inside a screen or client-side context matches a client-side target, and
		        // anything else matches a server-side one.
		        return referer.AsAbstractObject.IsInsideScreenOrClientSideContext() == target.AsAbstractObject.IsInsideClientSide;
		    }

		    public static bool BaseIsVisibleOnActionFlow(Interfaces.IExecuteActionTarget target, AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch)
		    {
		        // The kind check comes first, so a kind that is invalid for the target hides it in
		        // every flow.
		        if ( !kindToMatch.IsValidForTarget( target ) ) return false;

		        if (actionFlow.IsInsideClientSide)
		        {
		            // A client-side flow shows only targets that implement the client-side target
		            // interface, wherever they live.
		            return target is Interfaces.IExecuteActionClientSideTarget;
		        }

		        // A server-side flow shows any target that is not itself inside client side.
		        return !target.AsAbstractObject.IsInsideClientSide;
		    }

		    protected override void InnerOnPropertyUpdate( PropertyMetadata metadata )
		    {
		        base.InnerOnPropertyUpdate( metadata );

		        // Only a change to the Action property, with an action set, clears that action's
		        // self-verify cache.
		        if ( metadata == ActionPropertyMetadata && Action != null )
		        {
		            Action.AsAbstractObject.InvalidateSelfVerifyCache();
		        }
		    }

		    public override bool IsValidPredefinedValueForProperty(PropertyDescriptor descriptor, AbstractObject value)
		    {
		        // Rejects the client screen action flow that encloses this node as a predefined
		        // value for any property; every other value goes to the base rule.
		        NRFlows.AbstractClientScreenActionFlow clientActionFlow = this.FindParent< NRFlows.AbstractClientScreenActionFlow>();
		        if (clientActionFlow != null && value == clientActionFlow)
		            return false;

		        return base.IsValidPredefinedValueForProperty(descriptor, value);
		    }

            /// <summary>
            /// Updates the expression type of every record literal found anywhere under each
            /// argument, passing true; with no argument collection it does nothing.
            /// </summary>
            void UpdateArgumentsRecordLiteralTypes()
            {
                ISSCollection<Argument> arguments = Arguments;
                if (arguments == null)
                    return;
                arguments.Cast<IArgument>().Apply(delegate (IArgument x) {
                    x.GetAllDescendantsOfType<RecordLiteralExpression>().Apply(delegate (RecordLiteralExpression a) { a.UpdateExpressionType(true); });
                });
            }
        }
    }
}
