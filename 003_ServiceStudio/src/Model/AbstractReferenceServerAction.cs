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
using ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Actions;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;

namespace ServiceStudio.Model {
	/// <summary>
	/// Server action referenced from another module. Always reports itself as asynchronous, and can
	/// be hidden from client-side flows and from screen or client-side scopes.
	/// </summary>
	public abstract partial class AbstractReferenceServerAction : AbstractReferenceAction, IGlobalServerAction, IServerExecuteActionClientSideTarget, IInputParametersProvider, IAsyncAction {

		protected AbstractReferenceServerAction(AbstractObject parent, string name, ObjectKey originalKey) : base(parent, name, originalKey) {
			EnterWriteLock();

			try {
			} finally {
				ExitWriteLock();
			}
		}

		protected AbstractReferenceServerAction(ObjectKey key) : base(key) { }

		protected AbstractReferenceServerAction(IUndoDeserializer reader) : base(reader) { }

		/// <summary>
		/// Two-way extension references are classed as internal extensions. Every other reference
		/// kind is classed as an external server action.
		/// </summary>
		public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => (ParentReference.ReferenceKind == ReferenceKind.ExtensionTwoWay) ? SoftwareUnitClass.InternalExtension : SoftwareUnitClass.ExternalServerAction;

		/// <summary>
		/// Even when the base scope would include the action, it is excluded wherever the context
		/// is inside a screen or client-side context. A null context leaves the result to the base
		/// check.
		/// </summary>
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) => base.ExcludeFromScope(context, propertyInEdition) || context?.IsInsideScreenOrClientSideContext() == true;

		public override bool IsVisibleOnReferer(IReferer referer) {
			// Notify widget actions can only be referenced by execute-action nodes. Any other
			// referer never sees them.
			if (IsNotifyWidget && !(referer is ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
				return false;
			}
			return base.IsVisibleOnReferer(referer);
		}

		public override bool IsVisibleOnActionFlow(ServiceStudio.Model.Flows.AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch) {
			if (!base.IsVisibleOnActionFlow(actionFlow, kindToMatch)) {
				return false;
			}

			// Notify widget actions are offered only in screen actions or preparations whose
			// parent is a web block.
			if (IsNotifyWidget) {
				return (actionFlow is WebScreenAction || actionFlow is WebPreparation) && actionFlow.GetParent() is WebBlock;
			} else {
				// Built-in actions are hidden from client-side flows. Non-built-in actions pass
				// whenever the base check passes.
				return !(IsBuiltinAction && actionFlow.IsInsideClientSide);
			}
		}

		/// <summary>
		/// Both conditions must hold: the referenced module must contain runtime definitions, and
		/// the original key must be in the built-in action list.
		/// </summary>
		public bool IsBuiltinAction => (BridaNia.RuntimeCommon.Constants.IsEspaceContainingRuntimeDefinitions(ParentReference.ReferenceKey) && FixedKeys.BuiltinActions.Contains(OriginalKey));

		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			base.RefreshState(reason, wasSet, additionalDataGetter);
		}

		/// <summary>
		/// Async status is fixed at true, so there is nothing to recompute and invalidation reports
		/// no change.
		/// </summary>
		bool IAsyncAction.InvalidateIsAsync() => false;

		public bool IsAsync => true;

		bool IAsyncAction.IsAsyncByDefinition => IsAsync;

		public sealed override AbstractReferenceActionKind AbstractReferenceActionKind => AbstractReferenceServerActionKind;

		protected partial class AbstractReferenceServerActionScopeCache : AbstractReferenceAction.AbstractReferenceActionScopeCache {
			private AbstractReferenceServerAction Owner => (AbstractReferenceServerAction)owner;

			public AbstractReferenceServerActionScopeCache(AbstractReferenceServerAction owner) : base(owner) { }

			protected override void AddEntries() {
				base.AddEntries();
			}
		}

		protected partial class AbstractReferenceServerActionScopeEntry : AbstractReferenceAction.AbstractReferenceActionScopeEntry {
			private AbstractReferenceServerAction Owner => (AbstractReferenceServerAction)OwnerObject;

			public AbstractReferenceServerActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceServerAction owner) : base(parent, context, owner) { }
		}
	}
}
