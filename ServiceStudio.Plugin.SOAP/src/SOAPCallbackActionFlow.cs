/*
 * Model object for a SOAP callback flow. Its only own setting, CallbackType, lives in
 * SOAPCallbackActionFlowDescriptor.CallbackTypeProperty and is read and written through the
 * explicit interface property. The nested Kind recreates the flow from a key when loading or
 * merging and creates new flows under a parent. Kind rejects any descriptor other than its own.
 */
using System;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
namespace ServiceStudio.Plugin.SOAP {
	internal sealed class SOAPCallbackActionFlow : CustomCallbackFlow, ISOAPCallbackActionFlow, IPluginCallback {
		/// <summary>
		/// Key-only constructor, reached by Kind when the flow is rebuilt by the loader or on
		/// merge.
		/// </summary>
		private SOAPCallbackActionFlow(ObjectKey key) : base(key) {
		}
		public SOAPCallbackActionFlow(AbstractObject parent, string name) : this(parent, null, name) {
		}
		[ModelAPIConstructor]
		internal SOAPCallbackActionFlow(AbstractObject parent, ObjectKey key, string name) : base(parent,  key, name, CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance) {
		}
		public SOAPCallbackActionFlow(IUndoDeserializer reader) : base(reader) {
		}
		#region Properties
		CallbackType ISOAPCallbackActionFlow.CallbackType {
			get {
				return SOAPCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(this);
			}
			set {
				// Unlike the timeout setter in SOAPAction, the value is stored exactly as given,
				// with no default substitution.
				SOAPCallbackActionFlowDescriptor.CallbackTypeProperty.SetValue(this, value);
			}
		}
		#endregion
		protected override AbstractObjectKind ConcreteKind
		{
			get { return Kind.Instance; }
		}
		public class Kind : CustomCallbackFlow.Kind {
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new SOAPCallbackActionFlow(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new SOAPCallbackActionFlow(key);
			}
			public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
				// Reference comparison with the descriptor singleton; a mismatch throws
				// InvalidOperationException rather than building a flow with a foreign descriptor.
				if (customObjectDescriptor != CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance) {
						throw new InvalidOperationException("Object descriptor is not of the correct type");
				}
				return new SOAPCallbackActionFlow(parent, null, name);
			}
			protected override string ConcreteClassTagName
			{
				get { return "BridaNia.Plugin.SOAP.SOAPCallbackActionFlow"; }
			}
			public override CustomObjectDescriptor Descriptor
			{
				get { return CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance; }
			}
			public override Type ConcreteInterfaceType => typeof(ISOAPCallbackActionFlow);
			/// <summary>
			/// The single shared Kind, returned by ConcreteKind for every SOAPCallbackActionFlow.
			/// </summary>
			public static readonly Kind Instance = new Kind();
		}
	}
}
