/*
 * Extends the shared execute-action clash rules for user actions with two more sets of names. The
 * first comes from a fixed list of system server action kinds. The second is the display names of
 * the eSpace's service API methods.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractUserActionHandler : ExecuteActionTargetAbstractHandler<AbstractUserActionHandler, Flows.AbstractUserAction>
    {
        /// <summary>
        /// Holds, for each listed system action kind, its SignatureElementIndex converted with
        /// ToString. It is built once in the static constructor.
        /// </summary>
        private static readonly string[] SystemActionNames;

        static AbstractUserActionHandler()
        {
			SystemActionNames = new []
			{
				Flows.AbstractSystemServerActionKind<SystemActions.OnBeginWebRequest.Kind>    .Instance.SignatureElementIndex.ToString(),
				Flows.AbstractSystemServerActionKind<SystemActions.OnDeliveryReport.Kind>     .Instance.SignatureElementIndex.ToString(),
				Flows.AbstractSystemServerActionKind<SystemActions.OnMobileOriginatedMessage.Kind>    .Instance.SignatureElementIndex.ToString(),
				Flows.AbstractSystemServerActionKind<SystemActions.OnMobileTerminatedMessage.Kind>    .Instance.SignatureElementIndex.ToString(),
				Flows.AbstractSystemServerActionKind<SystemActions.OnSessionStart.Kind>       .Instance.SignatureElementIndex.ToString(),
			};
        }
		/// <summary>
		/// Public and static, so callers can get these names without a handler instance. The
		/// sequence is lazy and reads ServiceAPIMethods only when enumerated.
		/// </summary>
		public static IEnumerable<string> GetServiceAPIMethodsNames(ESpace espace) 
        {
            return espace.ServiceAPIMethods.Select(sapim=>sapim.DisplayName);
        }

        public override IEnumerable<string> GetNamesToNameClash(Flows.AbstractUserAction clashAgainst, AbstractObject parent)
        {
            // The service API names come from the parent's eSpace, not from the eSpace of
            // clashAgainst.
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(SystemActionNames).Concat(GetServiceAPIMethodsNames(parent.OwnerESpace));
        }
    }

}
