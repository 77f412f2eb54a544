/*
 * Decides whether a referenced server action is offered in a given action flow, on top of the base
 * class's check. Notify-widget actions show only in screen actions or preparations whose parent is
 * a web block. Other actions are hidden only when they are built in and the flow runs client side.
 */
using System;
using System.Linq;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using BridaNia.Model;
using ISSSerializable = ServiceStudio.Serialization.ISSSerializable;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
	public abstract partial class AbstractReferenceServerAction : AbstractReferenceAction, IGlobalServerAction, IServerExecuteActionClientSideTarget, IInputParametersProvider, IAsyncAction {

		public override bool IsVisibleOnActionFlow(ServiceStudio.Model.Flows.AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch) {
			if (!base.IsVisibleOnActionFlow(actionFlow, kindToMatch)) {
				return false;
			}

			if (IsNotifyWidget) {
				return (actionFlow is WebScreenAction || actionFlow is WebPreparation) && actionFlow.GetParent() is WebBlock;
			} else {
				// For example, a built-in action in a client-side flow gives !(true && true),
				// which is false, while the same action in a server-side flow stays visible.
				return !(IsBuiltinAction && actionFlow.IsInsideClientSide);
			}
		}

		protected partial class AbstractReferenceServerActionScopeCache : AbstractReferenceAction.AbstractReferenceActionScopeCache {
		}

		protected partial class AbstractReferenceServerActionScopeEntry : AbstractReferenceAction.AbstractReferenceActionScopeEntry {
		}
	}
}
