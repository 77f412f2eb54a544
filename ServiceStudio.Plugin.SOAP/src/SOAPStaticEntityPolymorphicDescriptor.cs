/*
 * Describes polymorphic static SOAP entities and places them under SOAPClientDescriptor through
 * its generic arguments. Each entity carries three string properties: OriginalNamespace,
 * OriginalName and OriginalType. All three are in the "Advanced" group and are declared in that
 * order. PropertyIsReadOnly answers true for every property of every object, so none of them can
 * be edited. The update and validation hooks switch on property name and take no action in any
 * case. The type properties and GetESpaceTab link the descriptor to SOAPStaticEntityPolymorphic
 * and its Kind singleton.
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
	[CustomObjectAttribute("{6AB510DE-0DC7-4FF9-B713-8BBBFEC44107}")]
	sealed internal class SOAPStaticEntityPolymorphicDescriptor : CustomEntityDescriptor<SOAPStaticEntityPolymorphicDescriptor, SOAPClientDescriptor> {
        /// <summary>
        /// The first argument, "OriginalNamespace", is the name that the switch statements below
        /// match on. The two must stay identical for the case to be reached.
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty("OriginalNamespace", "Original Namespace", null,  "Namespace as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null,  "Name as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        /// <summary>
        /// Unlike the other two properties, this one is given an empty description string.
        /// </summary>
        public static readonly StringProperty OriginalTypeProperty = new StringProperty("OriginalType", "Original Type", null,  "", false, "Advanced", "", true, false, false, null);
        /// <summary>
        /// Ignores both arguments and returns true, so even the base descriptor's properties are
        /// read-only on these entities.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            return true;
        }

        /// <summary>
        /// Yields the three static properties in declaration order. This order is the one the model
        /// receives them in.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalTypeProperty;
        }
        
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            // Updates that arrive before the object is initialized are ignored. This happens
            // during construction or loading.
            if ( !obj.IsInitialized ) {
                return;
            }
            // An explicit cast, so an object not implementing ISOAPStaticEntityPolymorphic throws
            // InvalidCastException.
            ISOAPStaticEntityPolymorphic myObj = (ISOAPStaticEntityPolymorphic)obj;
            string propName = property.Name;
            // The case labels are literal strings and must match the property name arguments
            // above. A name with no matching case, such as a base property, falls through with no
            // effect.
            switch ( propName ) { 
                case "OriginalNamespace": {
                    break;
                }
                case "OriginalName": {
                    break;
                }
                case "OriginalType": {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Uses the same cast and name switch as OnPropertyUpdate. No case adds a validation
        /// message.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            ISOAPStaticEntityPolymorphic myObj = (ISOAPStaticEntityPolymorphic)obj;
            string propName = property.Name;
            switch ( propName ) { 
                case "OriginalNamespace": {
                    break;
                }
                case "OriginalName": {
                    break;
                }
                case "OriginalType": {
                    break;
                }
            }
        }

        /// <summary>
        /// Forwards to the base help lookup. The typed parameter limits it to this descriptor's
        /// objects.
        /// </summary>
        private string GetHelpUrl(ISOAPStaticEntityPolymorphic obj) {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        /// <summary>
        /// Passes the property name unchanged to the base per-property help lookup.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPStaticEntityPolymorphic obj, string propertyName) {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType {
            get {
                return typeof(ISOAPStaticEntityPolymorphic);
            }
        }

        public override Type ConcreteClassType {
            get {
                return typeof(SOAPStaticEntityPolymorphic);
            }
        }

        /// <summary>
        /// The tab comes from the SOAPStaticEntityPolymorphic Kind singleton, so descriptor and
        /// object agree on placement.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPStaticEntityPolymorphic.Kind.Instance.ESpaceTreeTab;
        }
    }
}
