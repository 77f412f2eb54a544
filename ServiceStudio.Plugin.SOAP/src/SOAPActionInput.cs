using System;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Model.Integration;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Plugin.SOAP
{
	/// <summary>An Action Input parameter of the SOAP Action node.</summary>
	/// <remarks>
	///   <para>Here is a summary of the properties present in instances of this object type:</para>
	///   <list type="table">
	///     <listheader><term>Property Name</term><description>Accepted values</description></listheader>
	///     <item><term>DefaultValueBehavior</term><description>DefaultData, DefaultInputValue, NoDefaultValue</description></item>
	///     <item><term>InputPlacement</term>
	///		<description>Body, Header</description></item>
	///     <item><term>OriginalNamespace</term><description>String</description></item>
	///     <item><term>OriginalName</term><description>String</description></item>
	///     <item><term>OriginalDescription</term><description>String</description></item>
	///     <item><term>OriginalType</term><description>String</description></item>
	///     <item><term>OriginalDefaultValue</term><description>String</description></item>
	///     <item><term>MinOccurrencies</term><description>String</description></item>
	///     <item><term>MaxOccurrencies</term><description>String</description></item>
	///     <item><term>Nillable</term><description>Yes, No</description></item>
	///     <item><term>FullPath</term><description>String</description></item>
	///     <item><term>Order</term><description>String</description></item>
	///   </list>
	/// </remarks>
	/// <seealso cref="SOAPActionInputDescriptor"/>
	internal sealed class SOAPActionInput : CustomActionInput, ISOAPActionInput
	{
		/// <summary>Property signalling if a given property is "read-only" or not.</summary>
		/// <param name="prop">Reference to a property to check.</param>
		/// <returns>
		///   <para>This operation returns true if the value of the given property is managed by a framework and cannot be changed directly.</para>
		/// </returns>
		public override bool PropertyIsReadOnly(IProperty prop) {
			// The mandatory flag and the type come from the imported WSDL, so both are reported as
			// read-only here whatever the base class decides; any other property falls through to
			// the base rule.
			return prop.IsOneOf(((ICustomActionInput)this).IsMandatoryPropertyDescriptor, ((ICustomObjectWithType)this).TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.DefaultValueBehaviorProperty"/>
		DefaultValueBehavior ISOAPActionInput.DefaultValueBehavior {
			get {
				// Every accessor below reads and writes through the static descriptor property
				// instead of a field, so the value lives in the model's property store and follows
				// whatever undo and change notification that store applies.
				return SOAPActionInputDescriptor.DefaultValueBehaviorProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.InputPlacementProperty"/>
		ServiceStudio.Plugin.SOAP.Enumerations.InputPlacement ISOAPActionInput.InputPlacement {
			get {
				// The stored value is an InputPlacement enum, while the class summary lists the
				// display texts Body and Header for it.
				return SOAPActionInputDescriptor.InputPlacementProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.InputPlacementProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OriginalNamespaceProperty"/>
		string ISOAPActionInput.OriginalNamespace {
			get {
				return SOAPActionInputDescriptor.OriginalNamespaceProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OriginalNamespaceProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OriginalNameProperty"/>
		string ISOAPActionInput.OriginalName {
			get {
				return SOAPActionInputDescriptor.OriginalNameProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OriginalNameProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OriginalDescriptionProperty"/>
		string ISOAPActionInput.OriginalDescription {
			get {
				return SOAPActionInputDescriptor.OriginalDescriptionProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OriginalDescriptionProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OriginalTypeProperty"/>
		string ISOAPActionInput.OriginalType {
			get {
				return SOAPActionInputDescriptor.OriginalTypeProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OriginalTypeProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OriginalDefaultValueProperty"/>
		string ISOAPActionInput.OriginalDefaultValue {
			get {
				return SOAPActionInputDescriptor.OriginalDefaultValueProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OriginalDefaultValueProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.MinOccurrenciesProperty"/>
		string ISOAPActionInput.MinOccurrencies {
			get {
				// Occurrence limits are kept as strings exactly as read from the WSDL, so a value
				// that is not a number passes through unchanged; nothing here parses or
				// range-checks it.
				return SOAPActionInputDescriptor.MinOccurrenciesProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.MinOccurrenciesProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.MaxOccurrenciesProperty"/>
		string ISOAPActionInput.MaxOccurrencies {
			get {
				// Kept as a string like the minimum, so a non-numeric WSDL value is stored as
				// given rather than failing on read.
				return SOAPActionInputDescriptor.MaxOccurrenciesProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.MaxOccurrenciesProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.NillableProperty"/>
		ServiceStudio.Plugin.SOAP.Enumerations.Nillable ISOAPActionInput.Nillable {
			get {
				return SOAPActionInputDescriptor.NillableProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.NillableProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.FullPathProperty"/>
		string ISOAPActionInput.FullPath {
			get {
				return SOAPActionInputDescriptor.FullPathProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.FullPathProperty.SetValue(this, value);
			}
		}

		/// <inheritdoc cref="SOAPActionInputDescriptor.OrderProperty"/>
		string ISOAPActionInput.Order {
			get {
				// Order is also a string, so sorting inputs by it would compare text unless a
				// caller converts it first.
				return SOAPActionInputDescriptor.OrderProperty.GetValue(this);
			}
			set {
				SOAPActionInputDescriptor.OrderProperty.SetValue(this, value);
			}
		}

		#region ServiceStudio.Model.AbstractObject

		/// <inheritdoc cref="AbstractObject.ConcreteKind"/>
		protected override AbstractObjectKind ConcreteKind {
			get {
				// All instances share the single Kind object, which the model uses to recreate
				// this type on load, merge and undo.
				return Kind.Instance;
			}
		}
		#endregion

		#region Kind


		/// <summary>
		/// Kind is the factory the model calls to rebuild SOAPActionInput objects; each creation
		/// path below maps to one of the ways an input can come into existence.
		/// </summary>
		public class Kind : CustomActionInput.Kind
		{
			/// <summary> Singleton instance of this kind.</summary>
			public static readonly ServiceStudio.Plugin.SOAP.SOAPActionInput.Kind Instance = new ServiceStudio.Plugin.SOAP.SOAPActionInput.Kind();

			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceFromLoader(ObjectKey)"/>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				// Loading from storage only needs the saved key; the properties are filled in
				// afterwards by the loader, so no parent or name is passed.
				return new SOAPActionInput(key);
			}

			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceOnMerge(ObjectKey)"/>
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				// Merging follows the same path as loading, so a merged input gets the incoming
				// key and no parent at construction.
				return new SOAPActionInput(key);
			}

			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceInParent(AbstractObject,string,CustomObjectDescriptor)"/>
			public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
				// Only the SOAPActionInputDescriptor singleton is accepted, so a request carrying
				// any other descriptor, including the polymorphic one, throws instead of building
				// an object with mismatched properties.
				if(customObjectDescriptor != CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance) {
					throw new InvalidOperationException("Object descriptor is not of the correct type");
				}
				// A null key lets the base class assign a new one, because this path creates a
				// fresh input in the given parent.
				return new SOAPActionInput(parent, null, name);
			}

			/// <inheritdoc cref="AbstractObjectKind.ConcreteClassTagName"/>
			protected override string ConcreteClassTagName {
				get {
					// This tag name is written into saved models to identify the type; changing it
					// would keep existing models from finding this kind when they load.
					return "BridaNia.Plugin.SOAP.SOAPActionInput";
				}
			}

			/// <inheritdoc cref="AbstractObjectKind.Descriptor"/>
			public override CustomObjectDescriptor Descriptor {
				get {
					return CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance;
				}
			}

			/// <inheritdoc cref="AbstractObjectKind.ConcreteInterfaceType"/>
			public override Type ConcreteInterfaceType {
				get {
					return typeof(ISOAPActionInput);
				}
			}
		}
		#endregion

		#region Private Constructors


		/// <summary>
		/// Used only by the Kind factory for loading and merging; the null second argument leaves
		/// the descriptor to be resolved from the Kind.
		/// </summary>
		private SOAPActionInput(ObjectKey key)
			: base(key, null) {
		}

		#endregion

		#region Public Constructors


		/// <summary>Constructor for a newly created action input.</summary>
		/// <param name="parent">The owner of the newly created object.</param>
		/// <param name="name">The name of the newly created object.</param>
        /// <exclude />
        public SOAPActionInput(AbstractObject parent, string name)
            : this(parent, null, name) {

        }

        /// <summary>Constructor for a newly created action input.</summary>
		/// <param name="parent">The owner of the newly created object.</param>
		/// <param name="key">The key of the object, if desired.</param>
		/// <param name="name">The name of the newly created object.</param>
        [ModelAPIConstructor]
        internal SOAPActionInput(AbstractObject parent, ObjectKey key, string name)
			: base(parent, key, name, CustomObjectDescriptor<SOAPActionInputDescriptor>.Instance) {
		}

		#endregion

		#region Deserialization Constructor


		/// <summary> This constructor is called when the undo system instanciate a deleted node. It is not intended to be called explicit by the plugins.</summary>
		/// <param name="reader">The reader for deserializing the object.</param>
        public SOAPActionInput(IUndoDeserializer reader)
			: base(reader) {
		}



		#endregion





	}
}
