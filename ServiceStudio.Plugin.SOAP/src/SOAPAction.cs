/*
 * Model object for a consumed SOAP action that keeps its settings in static properties of
 * SOAPActionDescriptor rather than in fields. The explicit ISOAPAction properties read and write
 * those descriptor properties. The Create methods build the action's inputs and outputs with this
 * action as their parent. The nested Kind is the factory that rebuilds a SOAPAction from a key
 * when loading or merging, or creates a new one under a parent. Kind also ties the class to its
 * descriptor, interface type and tag name.
 */
using ServiceStudio.Model;
using System;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Undo;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
namespace ServiceStudio.Plugin.SOAP {
	internal sealed class SOAPAction : CustomAction, ISOAPAction, IConsumedAction {
		/// <summary>
		/// Key-only constructor, reached by Kind when the object is rebuilt by the loader or on
		/// merge; being private, it is not available outside the class.
		/// </summary>
		private SOAPAction(ObjectKey key) : base(key) {
		}
		public SOAPAction(AbstractObject parent, string name) : this(parent, null, name) {
		}
		[ModelAPIConstructor]
		internal SOAPAction(AbstractObject parent, ObjectKey key, string name) : base(parent,  key, name, CustomObjectDescriptor<SOAPActionDescriptor>.Instance) {
		}
		public SOAPAction(IUndoDeserializer reader) : base(reader) {
		}
		#region Properties
		int? ISOAPAction.TimeoutInSeconds {
			get {
				return SOAPActionDescriptor.TimeoutInSecondsProperty.GetValue(this);
			}
			set {
				// Assigning null does not store null: it is replaced by
				// TimeoutInSecondsProperty.DefaultValue before SetValue is called.
				SOAPActionDescriptor.TimeoutInSecondsProperty.SetValue(this, value ?? SOAPActionDescriptor.TimeoutInSecondsProperty.DefaultValue);
			}
		}
		string ISOAPAction.OriginalName {
			get {
				return SOAPActionDescriptor.OriginalNameProperty.GetValue(this);
			}
			set {
				SOAPActionDescriptor.OriginalNameProperty.SetValue(this, value);
			}
		}
		string ISOAPAction.OriginalDescription {
			get {
				return SOAPActionDescriptor.OriginalDescriptionProperty.GetValue(this);
			}
			set {
				SOAPActionDescriptor.OriginalDescriptionProperty.SetValue(this, value);
			}
		}
		string ISOAPAction.WcfName {
			get {
				return SOAPActionDescriptor.WcfNameProperty.GetValue(this);
			}
			set {
				SOAPActionDescriptor.WcfNameProperty.SetValue(this, value);
			}
		}
		#endregion
		/// <summary>
		/// Each Create method converts the caller's IKey with ToObjectKey and constructs the
		/// matching input or output type with this action as its parent object.
		/// </summary>
		ISOAPDynamicUsernameInput ISOAPAction.CreateSOAPDynamicUsernameInput(string name, BridaNia.Model.IKey key) {
    		return new SOAPDynamicUsernameInput(this, ToObjectKey(key), name);
		}
		ISOAPDynamicPasswordInput ISOAPAction.CreateSOAPDynamicPasswordInput(string name, BridaNia.Model.IKey key) {
    		return new SOAPDynamicPasswordInput(this, ToObjectKey(key), name);
		}
		ISOAPActionInput ISOAPAction.CreateSOAPActionInput(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionInput(this, ToObjectKey(key), name);
		}
		ISOAPActionInputPolymorphic ISOAPAction.CreateSOAPActionInputPolymorphic(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionInputPolymorphic(this, ToObjectKey(key), name);
		}
		ISOAPActionInputWildcard ISOAPAction.CreateSOAPActionInputWildcard(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionInputWildcard(this, ToObjectKey(key), name);
		}
		ISOAPActionOutput ISOAPAction.CreateSOAPActionOutput(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionOutput(this, ToObjectKey(key), name);
		}
		ISOAPActionOutputPolymorphic ISOAPAction.CreateSOAPActionOutputPolymorphic(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionOutputPolymorphic(this, ToObjectKey(key), name);
		}
		ISOAPActionOutputWildcard ISOAPAction.CreateSOAPActionOutputWildcard(string name, BridaNia.Model.IKey key) {
    		return new SOAPActionOutputWildcard(this, ToObjectKey(key), name);
		}
		protected override AbstractObjectKind ConcreteKind
		{
			get { return Kind.Instance; }
		}
		public class Kind : CustomAction.Kind {
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new SOAPAction(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new SOAPAction(key);
			}
			public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
				// Only the SOAPActionDescriptor singleton is accepted, compared by reference; any
				// other descriptor throws InvalidOperationException instead of creating a
				// SOAPAction paired with the wrong descriptor.
				if (customObjectDescriptor != CustomObjectDescriptor<SOAPActionDescriptor>.Instance) {
						throw new InvalidOperationException("Object descriptor is not of the correct type");
				}
				return new SOAPAction(parent, null, name);
			}
			protected override string ConcreteClassTagName
			{
				get { return "BridaNia.Plugin.SOAP.SOAPAction"; }
			}
			public override CustomObjectDescriptor Descriptor
			{
				get { return CustomObjectDescriptor<SOAPActionDescriptor>.Instance; }
			}
			public override Type ConcreteInterfaceType => typeof(ISOAPAction);
			/// <summary>
			/// The single shared Kind, returned by ConcreteKind for every SOAPAction.
			/// </summary>
			public static readonly Kind Instance = new Kind();
		}
	}
}
