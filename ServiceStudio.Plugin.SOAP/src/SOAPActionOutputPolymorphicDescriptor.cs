/*
 * Describes the polymorphic SOAP action output to the plugin framework. It declares six static
 * property definitions (original name, description, min and max occurrences, nillability and
 * output placement), lists them for the base class, and reports which interface and class it
 * describes. SOAPActionOutputPolymorphic uses these same static objects to get and set its values,
 * so a property's definition and its per-object value go through one object. Every property
 * contained in GetPropertyDefinitions is treated as read-only. The update and validation handlers
 * cast the object to ISOAPActionOutputPolymorphic and compare the property name against each
 * definition. Help lookups forward to the base, and the tree tab comes from the Kind singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Plugin.SOAP.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

using StringProperty = ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty;


namespace ServiceStudio.Plugin.SOAP {

    [CustomObject("{81C97D09-AB96-403D-82A9-B7638670D2AC}")]
    [CustomServiceStudioObject(HasDependentProperties=true, HasAddCommand=false)]
    internal sealed class SOAPActionOutputPolymorphicDescriptor : CustomActionOutputDescriptor<SOAPActionOutputPolymorphicDescriptor, SOAPActionDescriptor> {

        #region Additional PropertyIsReadOnly
        /// <summary>
        /// Any property that GetPropertyDefinitions contains is read-only for every object,
        /// whatever its state. Properties outside that set get the base answer unchanged.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) { 
                bool myIsReadOnly = (GetPropertyDefinitions().Contains (property))? true: false;
                return ( myIsReadOnly || base.PropertyIsReadOnly(obj, property));
        }
        #endregion Additional PropertyIsReadOnly


        #region Methods
         #endregion Methods

        #region Constructors

        #endregion Constructors

        #region Properties 
        /// <summary>
        /// Each definition carries an internal name, a display label and a description. The
        /// occurrence bounds are string-typed, so they can hold any text, not only digits.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null, "Name of the output parameter as defined in the WSDL.", true, "Advanced", "", true, false, false, null);
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", null, "Description of the output parameter as provided in the WSDL.", false, "Advanced", "", true, false, false, null);
        public static readonly StringProperty MinOccurrenciesProperty = new StringProperty("MinOccurrencies", "Min. Occurrences", null, "Minimum number of times this element can appear as defined in the WSDL.", true, "", "", true, false, false, null);
        public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty("MaxOccurrencies", "Max. Occurrences", null, "Maximum number of times this element can appear as defined in the WSDL.", true, "", "", true, false, false, null);
        /// <summary>
        /// Defaults to Nillable.Yes. The Values table maps each member to its display text, and the
        /// SupportsValueDelegate accepts every object and value.
        /// </summary>
        public static readonly EnumProperty<Nillable> NillableProperty =
                      new EnumProperty<Nillable>("Nillable", "Nillable", Nillable.Yes, "Set to Yes to allow elements to accept nil values.", "Advanced", true, false,
                      new EnumProperty<Nillable>.Values {
                       { Nillable.Yes, "Yes" },
                       { Nillable.No, "No" }
                      },
                      new EnumProperty<Nillable>.SupportsValueDelegate((ICustomObject obj, Nillable value) => true), null);
        /// <summary>
        /// Defaults to BodyPlacement and maps the Body and Header labels in the same way. Unlike
        /// Nillable, it passes ModelFeatures.ManyHeadersProcessingModelFeature as its final
        /// argument instead of null.
        /// </summary>
        public static readonly EnumProperty<OutputPlacement> OutputPlacementProperty =
                      new EnumProperty<OutputPlacement>("OutputPlacement", "Receive In", OutputPlacement.BodyPlacement, "Placement of the parameter in the response.", "Advanced", true, false,
                      new EnumProperty<OutputPlacement>.Values {
                       { OutputPlacement.BodyPlacement, "Body" },
                       { OutputPlacement.HeaderPlacement, "Header" }
                      },
                      new EnumProperty<OutputPlacement>.SupportsValueDelegate((ICustomObject obj, OutputPlacement value) => true), ModelFeatures.ManyHeadersProcessingModelFeature);
        #endregion

        #region Property Data
        /// <summary>
        /// Yields the six definitions in a fixed order, lazily, each time the sequence is
        /// enumerated. A new static property must be added here as well for the base class to
        /// receive it.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return OutputPlacementProperty;
        }
        #endregion
        
        #region Properties and Parameters Updates

        /// <summary>
        /// Handler for property changed events.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            /* Behavior after a properties update and/or object created from model api in memory.
             * If the object has not been initialized yet, the update will be ignored. This will be picked up later on, by the Initialize method. */
            if (!obj.IsInitialized) return;

            // Direct cast, run only after the initialization check. An obj that does not implement
            // ISOAPActionOutputPolymorphic throws InvalidCastException here.
            ISOAPActionOutputPolymorphic myObj = (ISOAPActionOutputPolymorphic) obj;

            // Matching is by Name rather than by reference, so any property object with the same
            // name takes the same branch.
            if (property.Name == OriginalNameProperty.Name) { // [OriginalName]
            }
            if (property.Name == OriginalDescriptionProperty.Name) { // [OriginalDescription]
            }
            if (property.Name == MinOccurrenciesProperty.Name) { // [MinOccurrencies]
            }
            if (property.Name == MaxOccurrenciesProperty.Name) { // [MaxOccurrencies]
            }
            if (property.Name == NillableProperty.Name) { // [Nillable]
            }
            if (property.Name == OutputPlacementProperty.Name) { // [OutputPlacement]
            }
        }
        #endregion

        #region Validate properties
        /// <summary>
        /// Handler for property validation.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {		

            // There is no IsInitialized check, unlike OnPropertyUpdate, so this cast runs on every
            // call. A non-matching object throws InvalidCastException.
            ISOAPActionOutputPolymorphic myObj = (ISOAPActionOutputPolymorphic) obj;
            if (property.Name == OriginalNameProperty.Name) { // [OriginalName]
            }
            if (property.Name == OriginalDescriptionProperty.Name) { // [OriginalDescription]
            }
            if (property.Name == MinOccurrenciesProperty.Name) { // [MinOccurrencies]
            }
            if (property.Name == MaxOccurrenciesProperty.Name) { // [MaxOccurrencies]
            }
            if (property.Name == NillableProperty.Name) { // [Nillable]
            }
            if (property.Name == OutputPlacementProperty.Name) { // [OutputPlacement]
            }
        }
        #endregion Validate Properties		
 
        #region Help Methods

        /// <summary>
        /// Casts back to ICustomObject and forwards to the base lookup, so the result is whatever
        /// the base returns for this object.
        /// </summary>
        private string GetHelpUrl(ISOAPActionOutputPolymorphic obj) { 
            return (base.GetHelpUrl((ICustomObject) obj)); 
        }

        /// <summary>
        /// Forwards propertyName unchanged to the base lookup for the same object.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPActionOutputPolymorphic obj, string propertyName) { 
            return (base.GetHelpUrlForProperties((ICustomObject) obj, propertyName)); 
        }
        #endregion Help Methods
        
        #region Concrete Types
        /// <summary>
        /// Reports the same interface type as
        /// SOAPActionOutputPolymorphic.Kind.ConcreteInterfaceType.
        /// </summary>
        public override Type ConcreteInterfaceType {get{ return typeof(ISOAPActionOutputPolymorphic);}} 
        public override Type ConcreteClassType  {get{ return typeof(SOAPActionOutputPolymorphic);}}  
        #endregion

        /// <summary>
        /// Reads the tab from the Kind singleton, so the descriptor and the class report the same
        /// tab.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPActionOutputPolymorphic.Kind.Instance.ESpaceTreeTab;
        }

    }
}
