/*
 * Describes SOAP structures and places them under SOAPClientDescriptor through its generic
 * arguments. It declares six properties in the "Advanced" group: five strings and one boolean,
 * IsAnonymous. OriginalName, OriginalNamespace, IsAnonymous and OriginalDescription are always
 * read-only. ParentElement and XmlKind are left to the base descriptor's rule. The update and
 * validation hooks cast to ISOAPStructure and switch on property name without acting in any case.
 * The type properties and GetESpaceTab link the descriptor to SOAPStructure and its Kind
 * singleton.
 */
using System.Collections.Generic;

using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;

using ServiceStudio.Model;

using ServiceStudio.Undo;
using BridaNiaModel = BridaNia.Model;
using ServiceStudioModel = ServiceStudio.Model;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic;
using BridaNia.Model.Types;
using BridaNia.Model.Extensions;
using ServiceStudio.Plugin.SOAP.UI ;
using ServiceStudio.Model;
using ServiceStudio.Undo;

using System;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SOAP {
	/// <summary>
	/// HasAddCommand is false, so no add command is offered, and CommandsInGroupOrder is set to
	/// 1.0.
	/// </summary>
	[CustomServiceStudioObjectAttribute(CommandsInGroupOrder = 1.0f, HasAddCommand = false)]
	[CustomObjectAttribute("{48840BD7-B4B1-4C57-B17B-6D8736814BDF}")]
	internal sealed class SOAPStructureDescriptor : CustomStructureDescriptor<SOAPStructureDescriptor, SOAPClientDescriptor> {
        /// <summary>
        /// The first argument, "OriginalNamespace", is the name that the switch statements below
        /// match on. Any rename must be made in both places.
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty("OriginalNamespace", "Original Namespace", null,  "Namespace as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null,  "Name as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        /// <summary>
        /// Holds the service description text, as stated in its own description argument.
        /// </summary>
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", null,  "Description of the Web Service as provided in the WSDL.", false, "Advanced", "", true, false, false, null);
        /// <summary>
        /// A boolean flag whose display name and description are both passed as empty strings.
        /// </summary>
        public static readonly BooleanProperty IsAnonymousProperty = new BooleanProperty("IsAnonymous", "", "",  false, "Advanced", false, false, false, null);
        /// <summary>
        /// Per its description, this holds the parent element's name when the structure is
        /// anonymous. It is not part of the forced read-only set in PropertyIsReadOnly.
        /// </summary>
        public static readonly StringProperty ParentElementProperty = new StringProperty("ParentElement", "Parent Element", null,  "When the structure is anonymous save the parent element name.", false, "Advanced", "", false, false, false, null);
        /// <summary>
        /// Passed an empty description. Its read-only state is left to the base rule.
        /// </summary>
        public static readonly StringProperty XmlKindProperty = new StringProperty("XmlKind", "XML Kind", null,  "", false, "Advanced", "", false, false, false, null);
        /// <summary>
        /// Four properties are forced read-only. For example, IsAnonymousProperty matches IsOneOf
        /// and returns true. ParentElementProperty does not match, so the base descriptor decides.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            
            if (property.IsOneOf(OriginalNameProperty, OriginalNamespaceProperty, IsAnonymousProperty, OriginalDescriptionProperty))
                return true;
            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Yields the six static properties in declaration order. This order is the one the model
        /// receives them in.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return IsAnonymousProperty;
            yield return ParentElementProperty;
            yield return XmlKindProperty;
        }
        
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            // Updates that arrive before the object is initialized are ignored. This happens
            // during construction or loading.
            if ( !obj.IsInitialized ) {
                return;
            }
            // An explicit cast, so an object not implementing ISOAPStructure throws
            // InvalidCastException.
            ISOAPStructure myObj = (ISOAPStructure)obj;
            string propName = property.Name;
            // The literal case labels must match the property name arguments above. A name with no
            // matching case falls through with no effect.
            switch ( propName ) { 
                case "OriginalNamespace": {
                    break;
                }
                case "OriginalName": {
                    break;
                }
                case "OriginalDescription": {
                    break;
                }
                case "IsAnonymous": {
                    break;
                }
                case "ParentElement": {
                    break;
                }
                case "XmlKind": {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Uses the same cast and name switch as OnPropertyUpdate. No case adds a validation
        /// message through validationMessageCreator.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            ISOAPStructure myObj = (ISOAPStructure)obj;
            string propName = property.Name;
            switch ( propName ) { 
                case "OriginalNamespace": {
                    break;
                }
                case "OriginalName": {
                    break;
                }
                case "OriginalDescription": {
                    break;
                }
                case "IsAnonymous": {
                    break;
                }
                case "ParentElement": {
                    break;
                }
                case "XmlKind": {
                    break;
                }
            }
        }

        /// <summary>
        /// Forwards to the base help lookup. The typed parameter limits it to structure objects.
        /// </summary>
        private string GetHelpUrl(ISOAPStructure obj) {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        /// <summary>
        /// Passes the property name unchanged to the base per-property help lookup.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPStructure obj, string propertyName) {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType {
            get {
                return typeof(ISOAPStructure);
            }
        }

        /// <summary>
        /// Must name the concrete class that implements the interface returned by
        /// ConcreteInterfaceType.
        /// </summary>
        public override Type ConcreteClassType {
            get {
                return typeof(SOAPStructure);
            }
        }

        /// <summary>
        /// The tab comes from the SOAPStructure Kind singleton, so descriptor and object report the
        /// same tab.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPStructure.Kind.Instance.ESpaceTreeTab;
        }
    }
}
