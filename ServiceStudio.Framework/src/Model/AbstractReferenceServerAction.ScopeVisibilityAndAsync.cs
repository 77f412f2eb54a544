/*
 * Decides where a referenced server action may appear and how it is classified. It is left out of
 * scope in screen and client-side contexts, and notify-widget actions are shown only to
 * execute-action nodes. It is classed as an external library when its parent reference is not an
 * eSpace, and it is always reported as asynchronous. The nested scope cache and entry types only
 * cast their owner to this class and otherwise keep the base behavior. Subclasses report their
 * kind through the abstract AbstractReferenceServerActionKind, which the sealed base kind property
 * returns.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Telemetry;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using Model = ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using System.Linq.Expressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model
{
	public abstract partial class AbstractReferenceServerAction : AbstractReferenceAction, IGlobalServerAction
	{
		#region Actions

		#endregion

		#region protected classes

		protected partial class AbstractReferenceServerActionScopeCache : AbstractReferenceActionScopeCache
		{
			/// <summary>
			/// Direct cast of the base owner field, so an owner of any other type raises
			/// InvalidCastException instead of yielding null.
			/// </summary>
			private AbstractReferenceServerAction Owner { get { return ((AbstractReferenceServerAction)owner); } }

			public AbstractReferenceServerActionScopeCache(AbstractReferenceServerAction owner)
				: base(owner)
			{

			}

			protected override void AddEntries()
			{
				// Only the base cache's entries are added; no server-action-specific entries are
				// registered here.
				base.AddEntries();
			}
		}

		protected partial class AbstractReferenceServerActionScopeEntry : AbstractReferenceActionScopeEntry
		{
			private AbstractReferenceServerAction Owner { get { return ((AbstractReferenceServerAction)OwnerObject); } }

			public AbstractReferenceServerActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceServerAction owner)
				: base(parent, context, owner)
			{

			}
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// The base rule and the context rule are OR-ed, so either one excludes the action; a null
		/// context skips the screen/client-side check and leaves only the base rule.
		/// </summary>
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			// Server Actions cannot be accessed from Screens nor from client-side contexts
			return base.ExcludeFromScope(context, propertyInEdition)
					 || (context != null && context.IsInsideScreenOrClientSideContext());
		}

		public override bool IsVisibleOnReferer(IReferer referer)
		{
			// A notify-widget action is hidden from every referer except AbstractExecuteAction
			// nodes; all other cases fall through to the base visibility rule.
			if (IsNotifyWidget && !(referer is Nodes.AbstractExecuteAction))
			{
				return false;
			}

			return base.IsVisibleOnReferer(referer);
		}

		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);
		}

		#endregion

		#region Public Properties

		public override SoftwareUnitClass SoftwareUnitClass
		{
			get
			{
				//Server Action from another espace is ExternalLibrary
				bool isExternal = ParentReference.ReferenceKind != ReferenceKind.eSpace;
				return isExternal ? SoftwareUnitClass.ExternalLibrary : SoftwareUnitClass.ServerAction;
			}
		}

		public bool IsBuiltinAction
		{
			get
			{
				// Both checks must hold: the parent reference key must be an eSpace containing
				// runtime definitions, and the original key must be in FixedKeys.BuiltinActions.
				bool isBuiltinAction = Constants.IsEspaceContainingRuntimeDefinitions(ParentReference.ReferenceKey) &&
										FixedKeys.BuiltinActions.Contains(OriginalKey);
				return isBuiltinAction;
			}
		}

		#endregion

		#region CodeGenerationAPI

		#region CodeGeneration
		#endregion
		#endregion CodeGenerationAPI

		#region Preprocessing Methods
		/// <summary>
		/// Returns false without recomputing anything, since IsAsync below is a constant.
		/// </summary>
		bool IAsyncAction.InvalidateIsAsync()
		{
			return false;
		}

		/// <summary>
		/// Constant true for every referenced server action; IsAsyncByDefinition forwards to it.
		/// </summary>
		public bool IsAsync => true;

		bool IAsyncAction.IsAsyncByDefinition => IsAsync;

		#endregion

		#region AbstractReferenceActionKind

		public abstract AbstractReferenceServerActionKind AbstractReferenceServerActionKind { get; }

		/// <summary>
		/// Sealed, so subclasses cannot override it and must supply their kind through
		/// AbstractReferenceServerActionKind instead.
		/// </summary>
		public sealed override AbstractReferenceActionKind AbstractReferenceActionKind
		{
			get { return AbstractReferenceServerActionKind; }
		}

		#endregion

		#region ObjectUsages implementation

		#endregion

		#region private static constructor

		static AbstractReferenceServerAction()
		{
		}
		#endregion

		#region protected constructor

		protected AbstractReferenceServerAction(AbstractObject parent, string name, ObjectKey originalKey) : base(parent, name, originalKey)
		{
			// The write lock is paired with ExitWriteLock in finally, so it is released even if
			// the guarded block throws.
			EnterWriteLock();
			try
			{

			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// The key-based and deserializing constructors pass straight to the base without taking
		/// the write lock.
		/// </summary>
		protected AbstractReferenceServerAction(ObjectKey key) : base(key)
		{
		}

        protected AbstractReferenceServerAction(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion
    }
}
