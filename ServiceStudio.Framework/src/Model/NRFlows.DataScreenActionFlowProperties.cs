/*
 * Defines the data-fetching screen action flow. It exposes its nodes, output parameters and
 * after-fetch event through the IDataAction interface, and creates local variables, nodes and
 * output parameters owned by this flow. It adds two settable fields, Timeout and Fetch. Each
 * setter does nothing when the value is unchanged; otherwise it takes the write lock, records an
 * undoable change, stores the value and raises a property update. Both fields are appended to the
 * base property list and name lookup, and validation adds a non-negative check on Timeout. The
 * visitor methods dispatch to the overloads for this exact type.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using BridaNia.RuntimeCommon;
	using BridaNia.Model;
	using ServiceStudio.Model.API;
	using ServiceStudio.Model.API.V1;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Verify;
	using BridaNia.Model.Logic.Nodes;
	using BridaNia.Model.UI.Mobile;
	using BridaNia.Model.UI.Mobile.Events;
	using BridaNia.Model.Implementation.Enumerations;
	

	public static partial class NRFlows
	{
		public sealed partial class DataScreenActionFlow : NRFlows.AbstractServerScreenActionFlow,
			BridaNia.Model.IFlow,
			BridaNia.Model.IFlowSignature,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.IObject,
			BridaNia.Model.UI.Mobile.IDataAction,
			ServiceStudio.Model.Interfaces.IWatchable,
			ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject,
			ServiceStudio.Serialization.ISSSerializable,
			ServiceStudio.WeakReferences.IObjectWithIdentifier,
			ServiceStudio.Serialization.IXmlSerializable,
			ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget,
			ServiceStudio.CopyPaste.IPasteTarget,
			ServiceStudio.DragDrop.IDropTarget,
			ServiceStudio.DragDrop.IDraggableObject,
			ServiceStudio.PluginAPI.DragDrop.IDraggableType,
			ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
			ServiceStudio.Model.Interfaces.IReferedInScope,
			ServiceStudio.Model.Interfaces.IReferedByName,
			ServiceStudio.Model.Interfaces.IRefreshQueryTarget,
			ServiceStudio.Model.Interfaces.IInputParametersProvider,
			ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus,
			ServiceStudio.Model.Interfaces.IViewDataSource,
			ServiceStudio.Model.Interfaces.IObjectWithWritableName,
			ServiceStudio.Model.Interfaces.IServerAPIWithSignature,
			ServiceStudio.Model.Interfaces.IObjectWithOnAfterFetch
		{
			/// <summary>
			/// Nullable, so a flow can carry no timeout at all. ValidateProperties checks it
			/// against a minimum of 0.
			/// </summary>
			private int? _timeout;
			private DataSourceFetch _fetch;
			/// <summary>
			/// Cache for the Properties getter, filled on its first read and reused afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region Methods

			/// <summary>
			/// Only nodes that implement IActionNode are returned; other node types in Nodes are
			/// filtered out.
			/// </summary>
			IEnumerable<IActionNode> IDataAction.Nodes => Nodes.OfType<IActionNode>();


			IUILifeCycleEvent IDataAction.OnAfterFetch { get { return OnAfterFetch; } }

			ISequence<BridaNia.Model.IOutputParameter> IDataAction.OutputParameters
			{
				get
				{
					// A new wrapper is built on each read. The first delegate reads
					// OutputParameters, and the second casts each GenericOutputParameter to the
					// interface type.
					return new SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(
						() => OutputParameters,
						(Variables.GenericOutputParameter c) => (BridaNia.Model.IOutputParameter)c);
				}
			}

			BridaNia.Model.ILocalVariable IDataAction.CreateLocalVariable(string name, IKey key)
			{
				// The interface key is converted with AbstractObject.ToObjectKey, and the new
				// variable is constructed with this flow as its owner.
				return new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
			}

			T IDataAction.CreateNode<T>(string name, IKey key)
			{
				// The created node is placed with AtDefaultPosition before being returned to the
				// caller.
				return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
			}

			BridaNia.Model.IOutputParameter IDataAction.CreateOutputParameter(string name, IKey key)
			{
				return new Variables.GenericOutputParameter(this, AbstractObject.ToObjectKey(key), name);
			}

			#endregion

			#region Fields

			string IFlowSignature.Name
			{
				get { return Name; }
				// Writes go through SetName rather than assigning the name directly.
				set { SetName(value); }
			}

			#endregion

			public sealed override NRFlows.AbstractServerScreenActionFlowKind AbstractServerScreenActionFlowKind
			{
				get
				{
					return NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance;
				}
			}

			#region Getters / Setters

			private void SetTimeout(System.Nullable<System.Int32> value, SetReason reason)
			{
				// Nullable comparison: null versus null counts as equal, while null versus 30
				// counts as different. An unchanged value skips the lock, the undo record and the
				// notification.
				if ((_timeout != value))
				{
					this.EnterWriteLock();
					try
					{
						// The undoable change is created from the field's getter and setter
						// delegates before the field is overwritten.
						Operations.CreateChangeField<DataScreenActionFlow, System.Nullable<System.Int32>>(this, _timeoutGetter, _timeoutSetter, NRFlows.DataScreenActionFlow.TimeoutPropertyDescriptor.PropertyCSharpType);
						this._timeout = value;
						// Listeners are notified while the write lock is still held.
						OnPropertyUpdate(NRFlows.DataScreenActionFlow.TimeoutPropertyMetadata);
						return;
					}
					finally
					{
						// Runs on both the early return and an exception from recording the
						// change, so the lock is always released.
						this.ExitWriteLock();
					}
				}
			}
			private void SetFetch(BridaNia.Model.Implementation.Enumerations.DataSourceFetch value, SetReason reason)
			{
				if ((_fetch != value))
				{
					this.EnterWriteLock();
					try
					{
						Operations.CreateChangeField<DataScreenActionFlow, BridaNia.Model.Implementation.Enumerations.DataSourceFetch>(this, _fetchGetter, _fetchSetter, NRFlows.DataScreenActionFlow.FetchPropertyDescriptor.PropertyCSharpType);
						this._fetch = value;
						OnPropertyUpdate(NRFlows.DataScreenActionFlow.FetchPropertyMetadata);
						return;
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			public System.Nullable<System.Int32> Timeout
			{
				get
				{
					return this._timeout;
				}
				set
				{
					SetTimeout(value, SetReason.PropertyChanged);
				}
			}
			public BridaNia.Model.Implementation.Enumerations.DataSourceFetch Fetch
			{
				get
				{
					return this._fetch;
				}
				set
				{
					SetFetch(value, SetReason.PropertyChanged);
				}
			}

			#endregion

			/// <summary>
			/// A direct cast, so a parent of any other type throws InvalidCastException.
			/// </summary>
			public NRNodes.AbstractWebInteractiveContentNode Parent { get { return (NRNodes.AbstractWebInteractiveContentNode)GetParent(); } }


			public sealed override void Execute(ParentDependentAction action)
			{
				// The action receives both this flow's parent and the flow itself.
				action.Execute(this.Parent, this);
			}


			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}


			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}


			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}


			#region Overridable Methods

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						// ToArray materializes the combined list once, so later reads do not
						// enumerate base.Properties again.
						properties = base.Properties.Concat(
							new PropertyDescriptor[]
							{
							TimeoutPropertyDescriptor,
							FetchPropertyDescriptor,
							}
						).ToArray();
					}
					return properties;
				}
			}


			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// This flow's own two descriptors are matched before falling back to the base
				// lookup.
				if (name == TimeoutPropertyDescriptor.Name)
					return TimeoutPropertyDescriptor;
				if (name == FetchPropertyDescriptor.Name)
					return FetchPropertyDescriptor;

				return base.GetPropertyByName(name);
			}


			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Base checks run first. A Timeout below 0, for example -5, then adds a message
				// through addMessage.
				TimeoutPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
			}

			#endregion
		}
	}
}
