using System.Collections.Generic;

using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Types;

using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Model.Common;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Legacy;
using BridaNia.Model.Presentation;
using BridaNia.Model.Db;
using BridaNia.Model.Wires;
using BridaNia.Model.Integration;
using BridaNia.Model.Technology;
using BridaNia.Model.Logic.Sql;
using BridaNia.Model.Eventbus;

using ServiceStudio.Model;
using ServiceStudio.Model.Integration;
using ServiceStudio.Model.Logic;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.Common.ServiceStudio;
using ServiceStudio.Model.Presentation;
using ServiceStudio.Model.Presentation.PresentationExpression;
using ServiceStudio.Model.Types;
using ServiceStudio.Model.Data;
using ServiceStudio.Model.Data.Logic;
using ServiceStudio.Model.IntegratedStudio;
using ServiceStudio.Model.Logic.Sql;
using ServiceStudio.Model.Technology;
using ServiceStudio.Model.Eventbus;

using ServiceStudio.Undo;
using ServiceStudio.Framework.Undo.UndoExpressions;
using BridaNiaModel = BridaNia.Model;
using ServiceStudioModel = ServiceStudio.Model;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Migrations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Wires;
using ServiceStudio.PluginAPI.Descriptors.Util;
using ServiceStudio.PluginAPI.Descriptors.Actions;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors.Internal.Eventbus;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Eventbus;
using BridaNia.Model.Logic;
using BridaNia.Model.Common;
using BridaNia.Model.Types;
using BridaNia.Model.Wires;
using BridaNia.Model.Legacy;
using BridaNia.Model.Presentation;
using BridaNia.Model.Db.FormatCondition;
using BridaNia.Model.Extensions;
using BridaNia.Model.Technology;
using BridaNia.Model.Technology.Custom;
using ServiceStudio.Plugin.SOAP.UI ;
using ServiceStudio.PluginAPI.Descriptors.UI ;
using ServiceStudio.PluginAPI.Descriptors.Presentation ;
using ServiceStudio.PluginAPI.Descriptors.Versioning ;
using ServiceStudio.PluginAPI.Descriptors.Versioning.Merge ;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.Logic;
using ServiceStudio.Model.Logic.Eventbus;
using ServiceStudio.Model.Presentation;
using ServiceStudio.Model.Types;
using ServiceStudio.Model.Presentation.PresentationExpression;
using ServiceStudio.Model.IntegratedStudio;
using ServiceStudio.Model.Technology;
using ServiceStudio.Model.Technology.Custom;
using ServiceStudio.Model.Versioning ;
using ServiceStudio.Model.Versioning.Merge ;

using System;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Plugins;
using BridaNia.Model.Properties;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys.Merge;
using BridaNia.RuntimeFramework.Data;
using BridaNia.Types;
using BridaNia.TypeSystem.Util;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Data;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors.Properties.Presentation;
using ServiceStudio.PluginAPI.Descriptors.Properties.Wires;
using ServiceStudio.PluginAPI.Util;
using ServiceStudio.PluginAPI.Wires;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SOAP {
	[CustomServiceStudioObjectAttribute(CommandsInGroupOrder = 1.0f, HasAddCommand = false)]
	[CustomObjectAttribute("{48840BD7-B4B1-4C57-B17B-6D8736814BDF}")]
	internal sealed class SOAPStructureDescriptor : CustomStructureDescriptor<SOAPStructureDescriptor, SOAPClientDescriptor> {
        /// <summary>
        /// Positional arguments set the internal name, the label, the description and the
        /// "Advanced" group; the later boolean flags differ between properties here.
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty("OriginalNamespace", "Original Namespace", null,  "Namespace as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null,  "Name as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", null,  "Description of the Web Service as provided in the WSDL.", false, "Advanced", "", true, false, false, null);
        /// <summary>
        /// Has no label or description, unlike the other properties in this group.
        /// </summary>
        public static readonly BooleanProperty IsAnonymousProperty = new BooleanProperty("IsAnonymous", "", "",  false, "Advanced", false, false, false, null);
        /// <summary>
        /// Holds the name of the enclosing element, which matters for structures marked
        /// IsAnonymous.
        /// </summary>
        public static readonly StringProperty ParentElementProperty = new StringProperty("ParentElement", "Parent Element", null,  "When the structure is anonymous save the parent element name.", false, "Advanced", "", false, false, false, null);
        public static readonly StringProperty XmlKindProperty = new StringProperty("XmlKind", "XML Kind", null,  "", false, "Advanced", "", false, false, false, null);
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            
            // Only the four values taken from the contract are locked; ParentElement and XmlKind
            // stay editable unless the base locks them.
            if (property.IsOneOf(OriginalNameProperty, OriginalNamespaceProperty, IsAnonymousProperty, OriginalDescriptionProperty))
                return true;
            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// The order yielded here is the order the properties are listed in under the Advanced
        /// group.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return IsAnonymousProperty;
            yield return ParentElementProperty;
            yield return XmlKindProperty;
        }
        
        /// <summary>
        /// Updates made before the object is initialized, such as during loading, are skipped.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            if ( !obj.IsInitialized ) {
                return;
            }
            ISOAPStructure myObj = (ISOAPStructure)obj;
            string propName = property.Name;
            // Every case is empty; editing ParentElement or XmlKind triggers no further change on
            // the structure.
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
        /// No rule is enforced here, so ParentElement and XmlKind accept any value, including empty
        /// ones.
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

        private string GetHelpUrl(ISOAPStructure obj) {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStructure obj, string propertyName) {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        /// <summary>
        /// Must match the interface the SOAPStructure class implements, or the casts above fail.
        /// </summary>
        public override Type ConcreteInterfaceType {
            get {
                return typeof(ISOAPStructure);
            }
        }

        public override Type ConcreteClassType {
            get {
                return typeof(SOAPStructure);
            }
        }

        /// <summary>
        /// Shares the tab of SOAPStructure's Kind so the descriptor and the class list the
        /// structure in the same place.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPStructure.Kind.Instance.ESpaceTreeTab;
        }
    }
}
