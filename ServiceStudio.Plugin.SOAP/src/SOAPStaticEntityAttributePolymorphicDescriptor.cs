/*
 * Describes the attribute objects of polymorphic static SOAP entities for the model. Its generic
 * arguments tie it to itself and to SOAPStaticEntityPolymorphicDescriptor. It adds no properties
 * of its own, so an attribute exposes only what the base descriptor defines. Update and validation
 * hooks cast the object to ISOAPStaticEntityAttributePolymorphic but take no action of their own.
 * The type properties and GetESpaceTab link the descriptor back to the concrete class and its Kind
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
    /// HasAddCommand is false, so this attribute has no add command of its own.
    /// </summary>
    [CustomServiceStudioObjectAttribute(HasAddCommand = false)]
    [CustomObjectAttribute("{3B13A5E5-8539-42E5-8EB8-62729E90CFFA}")]
    sealed internal class SOAPStaticEntityAttributePolymorphicDescriptor : CustomEntityAttributeDescriptor<SOAPStaticEntityAttributePolymorphicDescriptor, SOAPStaticEntityPolymorphicDescriptor> {
        /// <summary>
        /// An empty sequence: no extra properties beyond those of the base descriptor.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield break;
        }
        
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            // Updates that arrive before the object is initialized are ignored. This happens
            // during construction or loading.
            if ( !obj.IsInitialized ) {
                return;
            }
            // An explicit cast, so an object of another type throws InvalidCastException here.
            ISOAPStaticEntityAttributePolymorphic myObj = (ISOAPStaticEntityAttributePolymorphic)obj;
            string propName = property.Name;
        }
        
        /// <summary>
        /// Adds no validation messages of its own. The cast still throws for an object of the wrong
        /// type.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            ISOAPStaticEntityAttributePolymorphic myObj = (ISOAPStaticEntityAttributePolymorphic)obj;
            string propName = property.Name;
        }

        /// <summary>
        /// Forwards to the base help lookup. The typed parameter limits it to this descriptor's
        /// objects.
        /// </summary>
        private string GetHelpUrl(ISOAPStaticEntityAttributePolymorphic obj) {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        /// <summary>
        /// Forwards the property name unchanged to the base per-property help lookup.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPStaticEntityAttributePolymorphic obj, string propertyName) {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType {
            get {
                return typeof(ISOAPStaticEntityAttributePolymorphic);
            }
        }

        public override Type ConcreteClassType {
            get {
                return typeof(SOAPStaticEntityAttributePolymorphic);
            }
        }

        /// <summary>
        /// The tab comes from the Kind singleton of the concrete class, so descriptor and object
        /// report the same tab.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPStaticEntityAttributePolymorphic.Kind.Instance.ESpaceTreeTab;
        }
    }
}
