/*
 * Holds the backing state of the ESpace module: private fields for its settings, four flow
 * collections that start out empty, and an SMSFlows property that reads and replaces one of those
 * collections. Each read of SMSFlows first calls a load-on-demand helper, passing it an accessor
 * for the field, a collection index and a loaded flag, and then returns the field. Each write that
 * actually changes the value first creates a change operation through Operations and only then
 * reassigns the field. The other collections and settings are stored here and have no accessors
 * shown.
 */
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    ///     Module
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IXmlSerializable, ISSSerializable, IImportTarget, IDropTarget, IDraggableType, IPasteTarget, IDraggableObject,
        IObjectWithDestinationProperty, ICompoundDataTypeProvider, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithTopLevelJsModel,
        ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithServerSideController, IObjectWithScriptDependencies,
        IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities {
                
        /// <summary>
        /// SMSFlows collection.
        /// </summary>
        public ISSCollection<Flows.SMSFlow> SMSFlows
        {
            get
            {
                // The loaded flag is passed by ref, which lets the helper update it in place. The
                // field is passed as a lambda, so the helper sees its current value at the moment
                // it checks, not a copy taken at this call.
                EnsureCacheableCollectionIsLoaded(() => _smsFlows, BridaNia.Model.Implementation.CollectionIndex.SMSFlows, ref _smsFlowsIsLoaded);
                // The field is read only after the load step, so callers get whatever that step
                // left in it. The field starts out as the empty collection assigned at its
                // declaration.
                return _smsFlows;
            }
            // Private, so only ESpace itself can swap in a different SMSFlows collection.
            private set
            {
                // When the new value is equal to the current one by !=, nothing happens and no
                // change operation is created.
                if (_smsFlows != value)
                {
                    // Runs before the assignment, so the field still holds the old collection
                    // during this call. The call receives the getter and setter fields and the
                    // same collection index that the getter's load step uses.
                    Operations.CreateChangeCacheableCollectionField(this, _smsFlowsGetter, _smsFlowsSetter, BridaNia.Model.Implementation.CollectionIndex.SMSFlows);
                    _smsFlows = value;
                }
            }
        }
    }

    public partial class ESpace {
        #region Properties

        #region Name

        private string _name;
        #endregion Name
        #region Description

        private string _description;
        #endregion Description
        #region DBMS
        private DBMSType _dbms;
        #endregion DBMS
        #region IsUserProvider
        private bool _isUserProvider;
        #endregion IsUserProvider
        #region UserProviderESpaceName
        private string _userProviderESpaceName;
        #endregion UserProviderESpaceName
        #region UserProviderESpaceKey
        /// <summary>
        /// Stored separately from _userProviderESpaceName. Nothing in this file keeps the key and
        /// the name in step.
        /// </summary>
        private ObjectKey _userProviderESpaceKey;
        #endregion UserProviderESpaceKey
        #region UsesLicensedCache
        private bool _usesLicensedCache;
        #endregion UsesLicensedCache
        #region Image
        private byte[] _image;
        #endregion Image
        #region DefaultTheme
        private AbstractTheme _defaultTheme;
        #endregion DefaultTheme
        #region PreviousDefaultThemeValue
        /// <summary>
        /// The PreviousValue fields sit only beside reference-typed settings: _defaultTheme,
        /// _defaultThemeNewRuntime, _defaultScreen, _splashScreen and _globalErrorHandler. No plain
        /// bool, enum or string setting here has one.
        /// </summary>
        private PreviousValue _previousDefaultThemeValue;
        #endregion PreviousDefaultThemeValue
        #region DefaultThemeNewRuntime
        /// <summary>
        /// Its type is NewRuntime.AbstractTheme, not the AbstractTheme used by _defaultTheme, so
        /// the module holds two independent default-theme references, each with its own
        /// previous-value field.
        /// </summary>
        private NewRuntime.AbstractTheme _defaultThemeNewRuntime;
        #endregion DefaultThemeNewRuntime
        #region PreviousDefaultThemeNewRuntimeValue
        private PreviousValue _previousDefaultThemeNewRuntimeValue;
        #endregion PreviousDefaultThemeNewRuntimeValue
        #region JQueryVersion
        private JQueryVersion _jQueryVersion;
        #endregion JQueryVersion
        #region DefaultScreen
        private IWebDestinationWithUrl _defaultScreen;
        #endregion DefaultScreen
        #region PreviousDefaultScreenValue
        private PreviousValue _previousDefaultScreenValue;
        #endregion PreviousDefaultScreenValue
        #region SplashScreen
        private IWebDestinationWithUrl _splashScreen;
        #endregion SplashScreen
        #region PreviousSplashScreenValue
        private PreviousValue _previousSplashScreenValue;
        #endregion PreviousSplashScreenValue
        #region GlobalErrorHandler
        private IExceptionHandler _globalErrorHandler;
        #endregion GlobalErrorHandler
        #region PreviousGlobalErrorHandlerValue
        private PreviousValue _previousGlobalErrorHandlerValue;
        #endregion PreviousGlobalErrorHandlerValue
        #region UseThemeErrorHandler
        private bool _useThemeErrorHandler;
        #endregion UseThemeErrorHandler
        #region DefaultTransition
        private TransitionType _defaultTransition;
        #endregion DefaultTransition
        #region Timeout
        /// <summary>
        /// Nullable, so null and 0 are different states. Code that reads it must handle the case
        /// where it has no value.
        /// </summary>
        private int? _timeout;
        #endregion Timeout
        #region MandatoryValidatorMsg
        /// <summary>
        /// The validator and upgrade message fields have no initializer, so each one is null until
        /// it is assigned.
        /// </summary>
        private string _mandatoryValidatorMsg;
        #endregion MandatoryValidatorMsg

        #region IntegerValidatorMsg
        private string _integerValidatorMsg;
        #endregion IntegerValidatorMsg

        #region DecimalValidatorMsg
        private string _decimalValidatorMsg;
        #endregion DecimalValidatorMsg

        #region CurrencyValidatorMsg
        private string _currencyValidatorMsg;
        #endregion CurrencyValidatorMsg

        #region DateValidatorMsg
        private string _dateValidatorMsg;
        #endregion DateValidatorMsg

        #region TimeValidatorMsg
        private string _timeValidatorMsg;
        #endregion TimeValidatorMsg

        #region DateTimeValidatorMsg
        private string _dateTimeValidatorMsg;
        #endregion DateTimeValidatorMsg

        #region TextValidatorMsg
        private string _textValidatorMsg;
        #endregion TextValidatorMsg

        #region PhoneNumberValidatorMsg
        private string _phoneNumberValidatorMsg;
        #endregion PhoneNumberValidatorMsg

        #region NumericPasswordValidatorMsg
        private string _numericPasswordValidatorMsg;
        #endregion NumericPasswordValidatorMsg

        #region EmailValidatorMsg
        private string _emailValidatorMsg;
        #endregion EmailValidatorMsg

        #region UpgradeCompleteMsg
        private string _upgradeCompleteMsg;
        #endregion UpgradeCompleteMsg

        #region UpgradeFailedMsg
        private string _upgradeFailedMsg;
        #endregion UpgradeFailedMsg

        #region UpgradeFailedOnResourcesMsg
        private string _upgradeFailedOnResourcesMsg;
        #endregion UpgradeFailedOnResourcesMsg

        #region UpgradeFailedOnDataModelMsg
        private string _upgradeFailedOnDataModelMsg;
        #endregion UpgradeFailedOnDataModelMsg

        #region UpgradeRequiredMsg
        private string _upgradeRequiredMsg;
        #endregion UpgradeRequiredMsg

        #region UpgradeRequiredDataLossMsg
        private string _upgradeRequiredDataLossMsg;
        #endregion UpgradeRequiredDataLossMsg

        #region DefaultSMSEncoding
        /// <summary>
        /// The enum-typed SMS defaults have no initializer, so each one starts at its enum's zero
        /// value until it is assigned.
        /// </summary>
        private SMSEncoding _defaultSMSEncoding;
        #endregion DefaultSMSEncoding

        #region DefaultSMSSlot
        private SMSSlot _defaultSMSSlot;
        #endregion DefaultSMSSlot

        #region DefaultDeliveryReport
        private SMSDeliveryReport _defaultDeliveryReport;
        #endregion DefaultDeliveryReport

        #region UseCookies
        /// <summary>
        /// Like every bool field here, it defaults to false when not assigned.
        /// </summary>
        private bool _useCookies;
        #endregion UseCookies

        #region IsMultitenant
        private bool _isMultitenant;
        #endregion IsMultitenant

        #region WebScreenRenderingMode
        private WebScreenRenderingMode _webScreenRenderingMode;
        #endregion WebScreenRenderingMode

        #region WebServicesNamespace
        private string _webServicesNamespace;
        #endregion WebServicesNamespace

        #region IsInIsolated
        private bool _isInIsolated;
        #endregion IsInIsolated

        #region IsSUFree
        private bool _isSUFree;
        #endregion IsSUFree

        #region CreatedByTool
        private CreatedByTool _createdByTool;
        #endregion CreatedByTool

        #region JavaScript
        private JavaScript _javaScript;
        #endregion JavaScript

        #region InvisibleStyleSheet
        private InvisibleWebStyleSheet _invisibleStyleSheet;
        #endregion InvisibleStyleSheet
        #endregion Properties
    }


    public partial class ESpace {
        #region Collections
        #region Processes Collection

        /// <summary>
        /// Starts as an empty collection rather than null, so code that reaches the field before
        /// any load still finds a collection to enumerate.
        /// </summary>
        private ISSCollection<Flows.Process> _processes = Collections.EmptyCollection<Flows.Process>();
        #endregion Processes Collection
        #region WebFlows Collection

        private ISSCollection<Flows.WebFlow> _webFlows = Collections.EmptyCollection<Flows.WebFlow>();
        #endregion WebFlows Collection
        #region NRWebFlows Collection

        /// <summary>
        /// Uses the NRFlows.WebFlow type, separate from the Flows.WebFlow collection above, so the
        /// two web flow kinds are held in separate fields.
        /// </summary>
        private ISSCollection<NRFlows.WebFlow> _nrWebFlows = Collections.EmptyCollection<NRFlows.WebFlow>();
        #endregion NRWebFlows Collection
        #region SMSFlows Collection

        /// <summary>
        /// The backing field that the SMSFlows getter loads and that the private setter replaces.
        /// Its empty initial value is what the getter finds before the load step has populated it.
        /// </summary>
        private ISSCollection<Flows.SMSFlow> _smsFlows = Collections.EmptyCollection<Flows.SMSFlow>();
        #endregion SMSFlows Collection

        #endregion Collections
    }
}
