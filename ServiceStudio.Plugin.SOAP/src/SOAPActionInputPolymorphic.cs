using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP
{
	#region SOAPActionInputPolymorphic

	/// <summary>An Action Input parameter of the SOAP Action node.</summary>
	/// <remarks>
	///   <para>Here is a summary of the properties present in instances of this object type:</para>
	///   <list type="table">
	///     <listheader><term>Property Name</term><description>Accepted values</description></listheader>
	///     <item><term>OriginalName</term><description>String</description></item>
	///     <item><term>OriginalDescription</term><description>String</description></item>
	///     <item><term>MinOccurrencies</term><description>String</description></item>
	///     <item><term>MaxOccurrencies</term><description>String</description></item>
	///     <item><term>Nillable</term><description>Yes, No</description></item>
	///   </list>
	/// </remarks>
	/// <seealso cref="SOAPActionInputDescriptor"/>
	[CustomObjectAttribute("{FA8A130F-C7D2-454E-8AE9-60C3DEFB7496}")]
	[CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false)]
	internal sealed class SOAPActionInputPolymorphicDescriptor : CustomActionInputDescriptor<SOAPActionInputPolymorphicDescriptor, SOAPActionDescriptor>
	{
		/// <summary>
		/// The only property here declared with the BuiltInProperty type, so it is listed first
		/// ahead of the WSDL-derived string and enum properties.
		/// </summary>
		public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);

		/// <summary>
		///   <para>Descriptor for the OriginalName property of the SOAPActionInputPolymorphic object kind.</para>
		/// </summary>
		/// <remarks>
		///   <para>Name of the service method input parameter as defined in the WSDL.</para>
		/// </remarks>
		public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName","Original Name",null,"Name of the input parameter as defined in the WSDL.",true,"Advanced","",true,false,false);
		/// <summary>
		///   <para>Descriptor for the OriginalDescription property of the SOAPActionInputPolymorphic object kind.</para>
		/// </summary>
		/// <remarks>
		///   <para>Description of the service method input parameter as provided in the WSDL.</para>
		/// </remarks>
		public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription","Original Description",null,"Description of the input parameter as provided in the WSDL.",false,"Advanced","",true,false,false);
		/// <summary>
		///   <para>Descriptor for the MinOccurrencies property of the SOAPActionInputPolymorphic object kind.</para>
		/// </summary>
		/// <remarks>
		///   <para>Minimum number of times this element can appear as defined in the WSDL.</para>
		/// </remarks>
		public static readonly StringProperty MinOccurrenciesProperty = new StringProperty("MinOccurrencies","Min. Occurrences",null,"Minimum number of times this element can appear as defined in the WSDL.",true,"Advanced","",true,false,false);
		/// <summary>
		///   <para>Descriptor for the MaxOccurrencies property of the SOAPActionInputPolymorphic object kind.</para>
		/// </summary>
		/// <remarks>
		///   <para>Maximum number of times this element can appear as defined in the WSDL.</para>
		/// </remarks>
		public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty("MaxOccurrencies","Max. Occurrences",null,"Maximum number of times this element can appear as defined in the WSDL.",true,"Advanced","",true,false,false);
		/// <summary>
		///   <para>Descriptor for the Nillable property of the SOAPActionInputPolymorphic object kind.</para>
		/// </summary>
		/// <remarks>
		///   <para>Set to Yes to allow elements to accept nil values.</para>
		/// </remarks>
		public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>("Nillable","Nillable",Nillable.No,"Set to Yes to allow elements to accept nil values.","Advanced",true,false,new EnumProperty<Nillable>.Values() { { Nillable.Yes, "Yes" }, { Nillable.No, "No" }},(ICustomObject obj, Nillable value) => true);

		/// <summary>
		/// This property is tied to ModelFeatures.ManyHeadersProcessingModelFeature, and it
		/// defaults to Body so an input is sent in the request body unless set otherwise.
		/// </summary>
		public static readonly EnumProperty<InputPlacement> InputPlacementProperty = new EnumProperty<InputPlacement>("InputPlacement","Send In",InputPlacement.BodyPlacement,"Placement of the parameter in the request.","Advanced",true,false,new EnumProperty<InputPlacement>.Values() { { InputPlacement.BodyPlacement, "Body" }, { InputPlacement.HeaderPlacement, "Header" }},(ICustomObject obj, InputPlacement value) => true, ModelFeatures.ManyHeadersProcessingModelFeature);

       
		/// <inheritdoc cref="CustomObjectDescriptor.PropertyIsReadOnly"/>
		public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
			// These two statements have no effect on the result; the decision does not depend on
			// the object or the property passed in.
			var prop = property;
			_ = NillableProperty;

			// Every property of a polymorphic input is reported read-only, so a user cannot edit
			// any of them directly; their values only change through code or the model itself.
			return true;
		}

		/// <inheritdoc cref="CustomObjectDescriptor.GetBasePropertyDefinitions"/>
		protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
			// This order is the order in which the properties are defined for the object kind, so
			// moving entries changes their order in the descriptor's property list.
			yield return IsMandatoryProperty;
			yield return OriginalNameProperty;
			yield return OriginalDescriptionProperty;
			yield return MinOccurrenciesProperty;
			yield return MaxOccurrenciesProperty;
			yield return NillableProperty;
			yield return InputPlacementProperty;
		}

		#region Events
	
		/// <inheritdoc cref="CustomObjectDescriptor.OnPropertyUpdate"/>
		public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
			// Updates made while the object is still being built, for example during load or
			// merge, are ignored before the cast below is reached.
			if (!obj.IsInitialized) return;
			// The cast assumes the object was created through this descriptor; an object of
			// another kind would throw here.
			var impl = (ISOAPActionInputPolymorphic) obj;
			// Every case only breaks, so a property change currently triggers no follow-up work; a
			// new reaction belongs in the matching case.
			switch(property.Name) {
				case "IsMandatory":
				{
					break;
    			}
				case "OriginalName":
				{
					break;
    			}
				case "OriginalDescription":
				{
					break;
    			}
				case "MinOccurrencies":
				{
					break;
    			}
				case "MaxOccurrencies":
				{
					break;
    			}
				case "Nillable":
				{
					break;
    			}
				case "InputPlacement":
				{
					break;
    			}
				default:
				{
					break;
    			}
    		}
		}
	
		/// <inheritdoc cref="CustomObjectDescriptor.ValidateProperty"/>
		public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator) {
			// Unlike OnPropertyUpdate there is no initialization check, so the cast runs for every
			// call and throws if the object is not of this kind.
			var impl = (ISOAPActionInputPolymorphic) obj;
			// Each case only breaks, so no validation message is ever produced for these
			// properties.
			switch(property.Name) {
				case "IsMandatory":
				{
					break;
    			}
				case "OriginalName":
				{
					break;
    			}
				case "OriginalDescription":
				{
					break;
    			}
				case "MinOccurrencies":
				{
					break;
    			}
				case "MaxOccurrencies":
				{
					break;
    			}
				case "Nillable":
				{
					break;
    			}
				case "InputPlacement":
				{
					break;
    			}
				default:
				{
					break;
    			}
    		}
		}
	
		#endregion


		#region Predicate Methods

		/// <summary>
		/// Narrows the base help lookup to this object kind by casting back to ICustomObject.
		/// </summary>
		private string GetHelpUrl(ISOAPActionInputPolymorphic obj) {
			return base.GetHelpUrl((ICustomObject)obj);
		}

		/// <summary>
		/// Same pass-through as GetHelpUrl, keyed additionally by the property name.
		/// </summary>
		private string GetHelpUrlForProperties(ISOAPActionInputPolymorphic obj, string propertyName) {
			return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
		}

		#endregion

		/// <inheritdoc cref="CustomObjectDescriptor.ConcreteInterfaceType"/>
		public override Type ConcreteInterfaceType {
			get {
				return typeof(ISOAPActionInputPolymorphic);
			}
		}

		/// <inheritdoc cref="CustomObjectDescriptor.ConcreteClassType"/>
		public override Type ConcreteClassType {
			get {
				// The descriptor and the implementation class point at each other, so renaming
				// either requires updating both this and the Kind below.
				return typeof(SOAPActionInputPolymorphic);
			}
		}

		/// <inheritdoc cref="CustomObjectDescriptor.GetESpaceTab"/>
		public override string GetESpaceTab() {
			// The tab is taken from the implementation's Kind so the descriptor and the object
			// report the same tree tab.
			return SOAPActionInputPolymorphic.Kind.Instance.ESpaceTreeTab;
		}
	}	/// <summary>Implementation of the SOAPActionInputPolymorphic object kind.</summary>
	/// <seealso cref="SOAPActionInputPolymorphicDescriptor"/>
	internal sealed class SOAPActionInputPolymorphic : CustomActionInput, ISOAPActionInputPolymorphic
	{
		/// <summary>Property signalling if a given property is "read-only" or not.</summary>
		/// <param name="prop">Reference to a property to check.</param>
		/// <returns>
		///   <para>This operation returns true if the value of the given property is managed by a framework and cannot be changed directly.</para>
		/// </returns>
		public override bool PropertyIsReadOnly(IProperty prop) {
			// As for the non-polymorphic input, the mandatory flag and the type are forced
			// read-only before the base rule is consulted.
			return prop.IsOneOf(((ICustomActionInput)this).IsMandatoryPropertyDescriptor, ((ICustomObjectWithType)this).TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
		}



		string ISOAPActionInputPolymorphic.OriginalName {
			get {
				// Values are read and written through the polymorphic descriptor's static
				// properties, not those of SOAPActionInputDescriptor, so the two kinds keep
				// separate property definitions even where names match.
				return SOAPActionInputPolymorphicDescriptor.OriginalNameProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.OriginalNameProperty.SetValue(this, value);
			}
		}



		string ISOAPActionInputPolymorphic.OriginalDescription {
			get {
				return SOAPActionInputPolymorphicDescriptor.OriginalDescriptionProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.OriginalDescriptionProperty.SetValue(this, value);
			}
		}



		string ISOAPActionInputPolymorphic.MinOccurrencies {
			// The limit is kept as the WSDL string, so no numeric check happens on read or write.
			get {
				return SOAPActionInputPolymorphicDescriptor.MinOccurrenciesProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.MinOccurrenciesProperty.SetValue(this, value);
			}
		}



		string ISOAPActionInputPolymorphic.MaxOccurrencies {
			get {
				return SOAPActionInputPolymorphicDescriptor.MaxOccurrenciesProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.MaxOccurrenciesProperty.SetValue(this, value);
			}
		}



		ServiceStudio.Plugin.SOAP.Enumerations.Nillable ISOAPActionInputPolymorphic.Nillable {
			get {
				return SOAPActionInputPolymorphicDescriptor.NillableProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.NillableProperty.SetValue(this, value);
			}
		}
		
		ServiceStudio.Plugin.SOAP.Enumerations.InputPlacement ISOAPActionInputPolymorphic.InputPlacement {
			get {
				// Returns BodyPlacement when never set, as that is the descriptor's default.
				return SOAPActionInputPolymorphicDescriptor.InputPlacementProperty.GetValue(this);
			}
			set {
				SOAPActionInputPolymorphicDescriptor.InputPlacementProperty.SetValue(this, value);
			}
		}


		#region ServiceStudio.Model.AbstractObject

		/// <inheritdoc cref="AbstractObject.ConcreteKind"/>
		protected override AbstractObjectKind ConcreteKind { 
			get {
				return Kind.Instance;
			}
		}
		#endregion

		#region Kind

		/// <summary>
		/// Factory the model uses to rebuild polymorphic inputs; it mirrors the non-polymorphic
		/// Kind but binds to the polymorphic descriptor.
		/// </summary>
		public class Kind : CustomActionInput.Kind
		{
			/// <summary> Singleton instance of this kind.</summary>
			public static readonly ServiceStudio.Plugin.SOAP.SOAPActionInputPolymorphic.Kind Instance = new ServiceStudio.Plugin.SOAP.SOAPActionInputPolymorphic.Kind();
	
			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceFromLoader(ObjectKey)"/>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				// Loading needs only the saved key; parent and name are restored by the loader.
				return new SOAPActionInputPolymorphic(key);
			}
			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceOnMerge(ObjectKey)"/>
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				// Merge creation is identical to load creation.
				return new SOAPActionInputPolymorphic(key);
			}
			/// <inheritdoc cref="AbstractObjectKind.CreateInstanceInParent(AbstractObject,string,CustomObjectDescriptor)"/>
			public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
				// Rejects any descriptor but the polymorphic singleton, so this Kind cannot build
				// an object described by SOAPActionInputDescriptor.
				if (customObjectDescriptor != CustomObjectDescriptor<SOAPActionInputPolymorphicDescriptor>.Instance) {
					throw new InvalidOperationException("Object descriptor is not of the correct type");
				}
				// A null key asks the base class to assign a new key for the freshly created
				// input.
				return new SOAPActionInputPolymorphic(parent, null, name);
			}
			/// <inheritdoc cref="AbstractObjectKind.ConcreteClassTagName"/>
			protected override string ConcreteClassTagName {
				get {
					// Stored in saved models to recognise this type; it must stay distinct from
					// the non-polymorphic tag, or the two kinds could not be told apart on load.
					return "BridaNia.Plugin.SOAP.SOAPActionInputPolymorphic";
				}
			}

			/// <inheritdoc cref="AbstractObjectKind.Descriptor"/>
			public override CustomObjectDescriptor Descriptor {
				get {
					return CustomObjectDescriptor<SOAPActionInputPolymorphicDescriptor>.Instance;
				}
			}

			/// <inheritdoc cref="AbstractObjectKind.ConcreteInterfaceType"/>
			public override Type ConcreteInterfaceType {
				get {
					return typeof(ISOAPActionInputPolymorphic);
				}
			}
		}
		#endregion

		#region Private Constructors


		/// <summary>
		/// Reserved for the Kind factory; the null descriptor argument matches the loading and
		/// merging path of the non-polymorphic input.
		/// </summary>
		private SOAPActionInputPolymorphic(ObjectKey key)
			: base(key, null) {
		}

		#endregion

		#region Public Constructors


		/// <summary>Constructor for a newly created action input.</summary>
		/// <param name="parent">The owner of the newly created object.</param>
		/// <param name="name">The name of the newly created object.</param>
		public SOAPActionInputPolymorphic(AbstractObject parent, string name)
			: this(parent, null, name) {

		}

		/// <summary>Constructor for a newly created action input.</summary>
		/// <param name="parent">The owner of the newly created object.</param>
		/// <param name="key">The key of the object, if desired.</param>
		/// <param name="name">The name of the newly created object.</param>
        [ModelAPIConstructor]
        internal SOAPActionInputPolymorphic(AbstractObject parent, ObjectKey key, string name)
			: base(parent, key, name, CustomObjectDescriptor<SOAPActionInputPolymorphicDescriptor>.Instance) {
		}

		#endregion

		#region Deserialization Constructor


		/// <summary> This constructor is called when the undo system instanciate a deleted node. It is not intended to be called explicit by the plugins.</summary>
		/// <param name="reader">The reader for deserializing the object.</param>
		public SOAPActionInputPolymorphic(IUndoDeserializer reader)
			: base(reader) {
		}



		#endregion




	}

	#endregion
}
