using System;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		/// <summary>
		/// CustomActionFlow.
		/// In ONG tree is under the node "ReactiveWebOrMobile/Logic/CustomActionFlow".
		/// </summary>
		public partial class CustomActionFlow : Flows.AbstractCustomActionFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.IAction, BridaNia.Model.Logic.IActionSignature, BridaNia.Model.Logic.Integrations.IExposedAction, ServiceStudio.Model.Interfaces.IAction, ServiceStudio.Model.Interfaces.ICallable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
		{
			System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes
			{
				get
				{
					// OfType silently drops any node that does not implement IActionNode, so this
					// can list fewer items than Nodes.
					return System.Linq.Enumerable.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(Nodes);
				}
			}

			/// <summary>
			/// The collection is passed as a getter rather than a snapshot, so the sequence reads
			/// OutputParameters when it is used, not when it is built.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters =>
				new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, ServiceStudio.Model.Variables.CustomActionOutput>(
					() => OutputParameters,
					c => c
				);

			/// <summary>
			/// This throws unless a subclass overrides it, so IAction.CreateInputParameter fails on
			/// a plain CustomActionFlow.
			/// </summary>
			protected virtual BridaNia.Model.IInputParameter CreateInputParameter(string name, BridaNia.Model.IKey key)
			{
				throw new System.NotImplementedException("This method must be overriden");
			}

			BridaNia.Model.IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name, BridaNia.Model.IKey key)
			{
				return CreateInputParameter(name, key);
			}

			BridaNia.Model.ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, BridaNia.Model.IKey key)
			{
				ServiceStudio.Model.Variables.LocalVariable newLocalVariable = new ServiceStudio.Model.Variables.LocalVariable(this, ToObjectKey(key), name);
				return newLocalVariable;
			}

			T BridaNia.Model.Logic.IAction.CreateNode<T>(string name, BridaNia.Model.IKey key)
			{
				T node = ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name);
				// The node is created with this flow as its owner and then placed at the default
				// position before it is returned to the caller.
				return node.AtDefaultPosition();
			}

			/// <summary>
			/// This throws unless a subclass overrides it, so IAction.CreateOutputParameter fails
			/// on a plain CustomActionFlow.
			/// </summary>
			protected virtual BridaNia.Model.IOutputParameter CreateOutputParameter(string name, BridaNia.Model.IKey key)
			{
				throw new System.NotImplementedException("This method must be overriden");
			}

			BridaNia.Model.IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, BridaNia.Model.IKey key)
			{
				return CreateOutputParameter(name, key);
			}

			System.Collections.Generic.IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters
			{
				get
				{
					// The same filtering applies here: inputs that do not implement
					// IInputParameterSignature are left out.
					return System.Linq.Enumerable.OfType<BridaNia.Model.IInputParameterSignature>(InputParameters);
				}
			}

			System.Collections.Generic.IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters
			{
				get
				{
					return System.Linq.Enumerable.OfType<BridaNia.Model.IOutputParameterSignature>(OutputParameters);
				}
			}

			BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.Logic.Integrations.IExposedAction.ExtendedProperties
			{
				get
				{
					// The getter is handed over in the same way, so the sequence reads
					// ExtendedProperties when it is used.
					return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ServiceStudio.Model.ExtendedProperty>(
						() => this.ExtendedProperties,
						c => c
					);
				}
			}

			BridaNia.Model.IExtendedProperty BridaNia.Model.Logic.Integrations.IExposedAction.CreateExtendedProperty()
			{
				return new ServiceStudio.Model.ExtendedProperty(this);
			}

			string BridaNia.Model.IFlowSignature.Name
			{
				get { return Name; }
				// SetName is used rather than a direct assignment, so renaming through this
				// interface follows the same path as the model's own renames.
				set { SetName(value); }
			}

			/// <summary>
			/// Refresh the current Custom Action Flow with the new Custom Action Flow received.
			/// </summary>
			/// <param name="reason">Why is the refresh happening.</param>
			/// <param name="wasSet">Function that determines if a certain property is set to a non-default value.</param>
			/// <param name="additionalDataGetter">Function that gets additional import data by key.</param>
			protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// Nothing is added here; refreshing relies entirely on the base class.
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}

			bool ServiceStudio.Model.Interfaces.IAction.IsFunction
			{
				get
				{
					// A custom action flow never reports itself as a function.
					return false;
				}
			}

			System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractInputParameter> ServiceStudio.Model.Interfaces.IAction.InputParameters
			{
				get
				{
					return InputParameters;
				}
			}

			System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractOutputParameter> ServiceStudio.Model.Interfaces.IAction.OutputParameters
			{
				get
				{
					return OutputParameters;
				}
			}

			ISSSequence<ServiceStudio.Model.Variables.LocalVariable> ServiceStudio.Model.Interfaces.IAction.LocalVariables
			{
				get
				{
					return LocalVariables;
				}
			}

			/// <summary>
			/// Returns the Custom Action Flow software unit class.
			/// Consider the Custom Object Interoperability property value to determine if it is an extension point flow or a normal Custom Action Flow.
			/// </summary>
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
			{
				get
				{
					// Getting Object Interoperability property value
					if (GetParent() is ServiceStudio.Model.Interfaces.ICustomObject customObject)
					{
						// Only a parent that implements ICustomObject can make this flow an
						// extension point. The property is looked up by the exact, case-sensitive
						// name "Interoperability", and a missing property gives null.
						var interoperabilityPropVal = customObject.GetCustomProperties()
							.FirstOrDefault(p => p.Name == "Interoperability")?.EffectiveValue;

						// A null value, or text that Enum.TryParse cannot map to an
						// Interoperability member, falls through to the base class instead of
						// throwing.
						if (interoperabilityPropVal != null && Enum.TryParse<BridaNia.Model.Implementation.Enumerations.Interoperability>(interoperabilityPropVal.ToString(), out var iop))
						{
							// The Custom Action Flow is an Extension Point
							if (iop == BridaNia.Model.Implementation.Enumerations.Interoperability.ExtensionPoint)
							{
								return BridaNia.Model.Implementation.SoftwareUnitClass.CustomExtension;
							}
						}
					}
					// This is reached for every parent that is not a custom object, and for every
					// interoperability value other than ExtensionPoint.
					return base.SoftwareUnitClass;
				}
			}

			/// <summary>
			/// Used in the ClonePath logic.
			/// The base class seek for the specific derived type of the kind; 
			/// here we cast it to the corresponding derived type of this class' kind.
			/// </summary>
			public override AbstractCustomActionFlowKind AbstractCustomActionFlowKind => (Flows.AbstractCustomActionFlowKind)(object)ConcreteKind;

			/// <summary>
			/// Subclasses override this to return their own kind. The AbstractCustomActionFlowKind
			/// override casts whatever this returns, so an override must return an instance of a
			/// type derived from Flows.AbstractCustomActionFlowKind. Any other type makes that cast
			/// throw InvalidCastException.
			/// </summary>
			protected virtual AbstractObjectKind ConcreteKind => Flows.AbstractCustomActionFlowKind<CustomActionFlow.Kind>.Instance;

			/// <summary>
			/// It's always false
			/// </summary>
			public override bool SupportsFind => false;

			/// <summary>
			/// This is a hard cast, so reading Parent throws InvalidCastException when the parent
			/// is not a CustomService. Execute depends on it.
			/// </summary>
			public new CustomService Parent => (CustomService)GetParent(); // We only need to override return type

			/// <summary>
			/// Executes a specific <see cref="ParentDependentAction"/> on this object
			/// </summary>
			/// <param name="action">The action to be executed</param>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<CustomActionFlow>(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <summary>
			/// The parent goes through object before the IParent cast, so a parent of the wrong
			/// type fails at run time rather than at compile time. The descriptor must be an
			/// AbstractCustomObjectDescriptor; its Guid is what is passed on to the other
			/// constructor.
			/// </summary>
			protected CustomActionFlow(AbstractObject parent, ObjectKey key, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
				: this((ServiceStudio.Model.Interfaces.IParent<CustomActionFlow>)(object)parent, key, name, ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid())
			{
			}
		}
	}
}
