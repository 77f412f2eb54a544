/*
 * Describes the web service method object to the host: the static constructor builds the property
 * definitions once, GetBasePropertyDefinitions exposes them, and PropertyIsReadOnly decides which
 * of them users may edit. The update and validation hooks cast the object to ISOAPAction, the
 * interface that ConcreteInterfaceType reports, and match properties by their Name strings. The
 * nested UIContext is a string-keyed dictionary of UI state with typed string accessors. Its WSDL
 * location starts from the parent client's WSDL location when that value parses as a URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Plugin.SOAP.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomObject("{0CE7AC57-75F1-467B-96F4-352A6B42F8CC}")]
    [CustomServiceStudioObject(DisplayName = "Web Service Method", HasDependentProperties = true, HasDependentChilds = true, HasAddCommand = false)]
    internal sealed class SOAPActionDescriptor : CustomActionDescriptor<SOAPActionDescriptor, SOAPClientDescriptor>
    {
        /// <summary>
        /// Shared definitions built once by the static constructor; every descriptor call hands out
        /// these same instances, which is what lets PropertyIsReadOnly pick out a property by
        /// comparing it against a static field.
        /// </summary>
        public static readonly IntegerProperty TimeoutInSecondsProperty;
        public static readonly StringProperty OriginalNameProperty;
        public static readonly StringProperty OriginalDescriptionProperty;
        public static readonly BuiltInProperty CacheProperty;
        public static readonly StringProperty WcfNameProperty;

        /// <summary>
        /// Runs once before any static field is read, so all five properties are set before
        /// GetBasePropertyDefinitions enumerates them.
        /// </summary>
        static SOAPActionDescriptor()
        {
            const string TimeoutInSecondsPropertyName = "TimeoutInSeconds";
            const string TimeoutInSecondsPropertyDisplayName = "Timeout in Seconds";
            const string TimeoutInSecondsPropertyDescription = "Maximum time this method waits for a synchronous Web Service request to complete and after which an exception is raised. If unspecified, the timeout observed is 100 seconds.";
            // The default of 100 agrees with the 100-second fallback stated in the description;
            // the minimum of 1 rules out zero and negative timeouts, and the maximum is the full
            // int range.
            const int TimeoutInSecondsDefaultValue = 100;
            const int TimeoutInSecondsMinimumValue = 1;
            const int TimeoutInSecondsMaximumValue = Int32.MaxValue;
            const string TimeoutInSecondsGroup = "Advanced";
            TimeoutInSecondsProperty = new IntegerProperty(TimeoutInSecondsPropertyName, TimeoutInSecondsPropertyDisplayName, TimeoutInSecondsPropertyDescription, false, TimeoutInSecondsGroup, TimeoutInSecondsDefaultValue, TimeoutInSecondsMinimumValue, TimeoutInSecondsMaximumValue, true, false);

            const string OriginalNamePropertyName = "OriginalName";
            const string OriginalNamePropertyDisplayName = "Original Name";
            const string OriginalNamePropertyDescription = "Name of the element as defined in the module which implements it (producer module). This property is read-only.";
            const string OriginalNameGroup = "Advanced";
            // The default is the empty string, so a method with no recorded original name reads as
            // "" rather than null.
            OriginalNameProperty = new StringProperty(OriginalNamePropertyName, OriginalNamePropertyDisplayName, null, OriginalNamePropertyDescription, false, OriginalNameGroup, String.Empty, true);

            const string OriginalDescriptionPropertyName = "OriginalDescription";
            const string OriginalDescriptionPropertyDisplayName = "Original Description";
            const string OriginalDescriptionPropertyDescription = "Description of the Web Service as provided in the WSDL.";
            const string OriginalDescriptionGroup = "Advanced";
            OriginalDescriptionProperty = new StringProperty(OriginalDescriptionPropertyName, OriginalDescriptionPropertyDisplayName, null, OriginalDescriptionPropertyDescription, false, OriginalDescriptionGroup, String.Empty, true);

            // Cache is a built-in property with an empty group string, unlike the others, which
            // sit in "Advanced".
            CacheProperty = new BuiltInProperty("Cache", "", false);

            // Beyond the shared Advanced group and empty default, this definition also passes
            // ModelFeatures.NameclashingMethodNames as its last argument.
            WcfNameProperty = new StringProperty("WcfName", "WCF Name",
                null,
                "Name of the method as it will appear on WCF generated proxy code. Contructed from the original name, with invalid characters removed and after nameclashing." ,
                false, "Advanced",
                String.Empty, false, false, false, ModelFeatures.NameclashingMethodNames);
        }

        public override Type ConcreteInterfaceType { get { return typeof(ISOAPAction); } }

        public override Type ConcreteClassType { get { return typeof(SOAPAction); } }

        /// <summary>
        /// TimeoutInSeconds is the only editable property; every other property, including any the
        /// base type adds, is reported read-only.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == TimeoutInSecondsProperty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lazily yields the five static definitions; the host sees only what is listed here, so a
        /// new property needs a field, a constructor entry and a yield.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return TimeoutInSecondsProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return CacheProperty;
            yield return WcfNameProperty;
        }

        /// <summary>
        /// Updates that arrive before the object is initialized are dropped, so values set while
        /// the object is being built trigger nothing.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            ISOAPAction action = (ISOAPAction)obj;
            // Case labels must equal the Name strings given to the property constructors; none of
            // these cases triggers a follow-up action.
            switch (property.Name)
            {
                case "TimeoutInSeconds":
                case "OriginalName":
                case "OriginalDescription":
                case "Cache":
                case "WcfName":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // The cast throws InvalidCastException for any object not implementing ISOAPAction; no
            // case here creates a validation message.
            ISOAPAction action = (ISOAPAction)obj;
            switch (property.Name)
            {
                case "TimeoutInSeconds":
                case "OriginalName":
                case "OriginalDescription":
                case "Cache":
                case "WcfName":
                    break;
            }
        }

        /// <summary>
        /// Forwards to the base implementation with the parameter narrowed to ISOAPAction.
        /// </summary>
        private string GetHelpUrl(ISOAPAction obj)
        {
            return base.GetHelpUrl(obj);
        }

        private string GetHelpUrlForProperties(ISOAPAction obj, string propertyName)
        {
            return base.GetHelpUrlForProperties(obj, propertyName);
        }

        /// <summary>
        /// The tab comes from the SOAPAction kind singleton, so descriptor and concrete class
        /// report the same tree tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SOAPAction.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Values are stored as object under fixed lower camel-case keys; the typed accessors below
        /// convert on read.
        /// </summary>
        internal class UIContext : Dictionary<string, object>
        {
            public UIContext(ICustomObject parent, ICustomObject action)
            {
                this.parent = parent;
                this.action = action;
                // Assigning null goes through SetStringValue and stores "", so the wsdlLocation
                // key exists even when the parent has no usable location.
                this.WSDLLocation = null;
                string parentWsdlLocation = null;
                if (parent != null)
                {
                    parentWsdlLocation = SOAPClientDescriptor.WSDLLocationProperty.GetValue(parent);
                    // Example: a parent whose location does not parse leaves WSDLLocation as "";
                    // one that parses is copied unchanged.
                    if (SOAPHelper.CanParseURI(parentWsdlLocation))
                        this.WSDLLocation = parentWsdlLocation;
                }
            }

            #region Properties

            /// <summary>
            /// Each accessor pairs with one key constant; reading a key never set returns ""
            /// instead of throwing.
            /// </summary>
            public string Back { get { return GetStringValue(Context_Back); } set { SetStringValue(Context_Back, value); } }

            public string ForRefresh { get { return GetStringValue(Context_ForRefresh); } set { SetStringValue(Context_ForRefresh, value); } }

            public string Errors { get { return GetStringValue(Context_Errors); } set { SetStringValue(Context_Errors, value); } }

            public string WSDLLocation { get { return GetStringValue(Context_WSDLLocation); } set { SetStringValue(Context_WSDLLocation, value); } }

            public string InitialWSDLLocation { get { return GetStringValue(Context_InitialWSDLLocation); } set { SetStringValue(Context_InitialWSDLLocation, value); } }

            public string SavedWSDLLocations { get { return GetStringValue(Context_SavedWSDLLocations); } set { SetStringValue(Context_SavedWSDLLocations, value); } }

            public string SelectedPort { get { return GetStringValue(Context_SelectedPort); } set { SetStringValue(Context_SelectedPort, value); } }

            public string SelectedService { get { return GetStringValue(Context_SelectedService); } set { SetStringValue(Context_SelectedService, value); } }

            public string MethodsToChoose { get { return GetStringValue(Context_MethodsToChoose); } set { SetStringValue(Context_MethodsToChoose, value); } }

            public string HasBackButton { get { return GetStringValue(Context_HasBackButton); } set { SetStringValue(Context_HasBackButton, value); } }

            public string Services { get { return GetStringValue(Context_Services); } set { SetStringValue(Context_Services, value); } }
            #endregion

            #region Auxilary Methods

            private void SetStringValue(string key, string value)
            {
                // Null is stored as "", so a string written through a setter never reads back as
                // null.
                this[key] = value ?? String.Empty;
            }

            private string GetStringValue(string key)
            {
                object result;
                if (TryGetValue(key, out result))
                {
                    // Because the class is a public Dictionary, a non-string written directly
                    // under a key reads back here as null, not "".
                    return result as String;
                }
                return String.Empty;
            }

            private void SetStringArrayValue(string key, string[] value)
            {
                // Null becomes an empty array, mirroring SetStringValue.
                this[key] = value ?? new string[] { };
            }

            private string[] GetStringArrayValue(string key)
            {
                object result;
                if (TryGetValue(key, out result))
                {
                    // As with strings, a value of another type under the key yields null.
                    return result as string[];
                }

                return new string[] { };
            }
            #endregion

            /// <summary>
            /// Any code reading the dictionary directly must use these exact key strings.
            /// </summary>
            private const string Context_WSDLLocation = "wsdlLocation";
            private const string Context_InitialWSDLLocation = "initialWsdlLocation";
            private const string Context_SavedWSDLLocations = "savedWsdlLocations";
            private const string Context_MethodsToChoose = "methodsToChoose";
            private const string Context_HasBackButton = "hasBackButton";
            private const string Context_Services = "services";
            private const string Context_SelectedPort = "selectedPort";
            private const string Context_SelectedService = "selectedService";
            private const string Context_Errors = "errors";
            private const string Context_ForRefresh = "forRefresh";
            private const string Context_Back = "back";

            private readonly ICustomObject parent;
            private readonly ICustomObject action;
        }
    }
}
