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
    }

    public partial class ESpace {
        #region Properties

        #region Name

        public string Name
        {
            get => _name;
            set
            {
                var oldValue = Name;

                // ReferenceEquals compares instances, not text. A different string object with the
                // same characters still counts as a change: it is stored and a notification fires.
                // The message properties below use == instead, which compares text.
                if (ReferenceEquals(value, oldValue)) return;
                _name = value;
                // The field is written before notifying, so handlers that read Name already see
                // the new value.
                NotifyPropertyChanged(NamePropertyMetadata);
            }
        }

        private string _name;
        #endregion Name
        #region Description

        public string Description
        {
            get => _description;
            set
            {
                var oldValue = Description;

                // Like Name, this compares string instances. Assigning an equal but separate
                // string still raises a change notification.
                if (ReferenceEquals(value, oldValue)) return;
                _description = value;
                NotifyPropertyChanged(DescriptionPropertyMetadata);
            }
        }

        private string _description;
        #endregion Description
        #region DBMS

        /// <summary>
        /// DatabaseManagementSystem Property Value
        /// </summary>
        public DBMSType DBMS {
            get => _dbms;
            set {
                // Enum values compare by value, so setting the current type again does nothing.
                if (_dbms == value) return;
                _dbms = value;
                NotifyPropertyChanged(DBMSPropertyMetadata);
            }
        }
        private DBMSType _dbms;
        #endregion DBMS
        #region IsUserProvider

        /// <summary>
        /// IsUserProvider Property Value
        /// </summary>
        public bool IsUserProvider {
            get => _isUserProvider;
            set {
                if (_isUserProvider == value) return;
                _isUserProvider = value;
                NotifyPropertyChanged(IsUserProviderPropertyMetadata);
            }
        }
        private bool _isUserProvider;
        #endregion IsUserProvider
        #region UserProviderESpaceName

        /// <summary>
        /// UserProviderESpaceName Property Value
        /// </summary>
        [CommandTarget(typeof(UseUserProviderCommand))]
        public string UserProviderESpaceName {
            get => _userProviderESpaceName;
            set {
                if (_userProviderESpaceName == value) return;
                _userProviderESpaceName = value;
                NotifyPropertyChanged(UserProviderESpaceNamePropertyMetadata);
            }
        }
        private string _userProviderESpaceName;
        #endregion UserProviderESpaceName
        #region UserProviderESpaceKey

        /// <summary>
        /// UserProviderESpaceKey Property Value
        /// </summary>
        [CommandTarget(typeof(UseUserProviderCommand))]
        public ObjectKey UserProviderESpaceKey {
            get => _userProviderESpaceKey;
            set {
                // Whether an equal but separate key counts as unchanged depends on how ObjectKey
                // defines ==.
                if (_userProviderESpaceKey == value) return;
                _userProviderESpaceKey = value;
                NotifyPropertyChanged(UserProviderESpaceKeyPropertyMetadata);
            }
        }
        private ObjectKey _userProviderESpaceKey;
        #endregion UserProviderESpaceKey
        #region UsesLicensedCache

        /// <summary>
        /// UsesLicensedCache Property Value
        /// </summary>
        public bool UsesLicensedCache {
            get => _usesLicensedCache;
            set {
                if (_usesLicensedCache == value) return;
                _usesLicensedCache = value;
                NotifyPropertyChanged(UsesLicensedCachePropertyMetadata);
            }
        }
        private bool _usesLicensedCache;
        #endregion UsesLicensedCache
        #region Image

        /// <summary>
        /// Image Property Value
        /// </summary>
        public byte[] Image {
            get => _image;
            set {
                // For arrays, == compares references. Replacing the image with a new array of
                // identical bytes still notifies. Editing the bytes of the current array in place
                // is never detected here, so listeners are not told.
                if (_image == value) return;
                _image = value;
                NotifyPropertyChanged(ImagePropertyMetadata);
            }
        }
        private byte[] _image;
        #endregion Image
        #region DefaultTheme

        /// <summary>
        /// DefaultTheme Property Value
        /// </summary>
        public AbstractTheme DefaultTheme {
            get => _defaultTheme;
            set {
                // For class types without their own == operator, this compares references. In that
                // case, assigning another object that represents the same theme still notifies.
                if (_defaultTheme == value) return;
                _defaultTheme = value;
                NotifyPropertyChanged(DefaultThemePropertyMetadata);
            }
        }
        private AbstractTheme _defaultTheme;
        #endregion DefaultTheme
        #region PreviousDefaultThemeValue

        /// <summary>
        /// PreviousDefaultThemeValue Property Value
        /// </summary>
        public PreviousValue PreviousDefaultThemeValue {
            get => _previousDefaultThemeValue;
            set {
                if (_previousDefaultThemeValue == value) return;
                _previousDefaultThemeValue = value;
                NotifyPropertyChanged(PreviousDefaultThemeValuePropertyMetadata);
            }
        }
        private PreviousValue _previousDefaultThemeValue;
        #endregion PreviousDefaultThemeValue
        #region DefaultThemeNewRuntime

        /// <summary>
        /// DefaultThemeNewRuntime Property Value
        /// </summary>
        public NewRuntime.AbstractTheme DefaultThemeNewRuntime {
            get => _defaultThemeNewRuntime;
            set {
                if (_defaultThemeNewRuntime == value) return;
                _defaultThemeNewRuntime = value;
                NotifyPropertyChanged(DefaultThemeNewRuntimePropertyMetadata);
            }
        }
        private NewRuntime.AbstractTheme _defaultThemeNewRuntime;
        #endregion DefaultThemeNewRuntime
        #region PreviousDefaultThemeNewRuntimeValue

        /// <summary>
        /// PreviousDefaultThemeNewRuntimeValue Property Value
        /// </summary>
        public PreviousValue PreviousDefaultThemeNewRuntimeValue {
            get => _previousDefaultThemeNewRuntimeValue;
            set {
                if (_previousDefaultThemeNewRuntimeValue == value) return;
                _previousDefaultThemeNewRuntimeValue = value;
                NotifyPropertyChanged(PreviousDefaultThemeNewRuntimeValuePropertyMetadata);
            }
        }
        private PreviousValue _previousDefaultThemeNewRuntimeValue;
        #endregion PreviousDefaultThemeNewRuntimeValue
        #region JQueryVersion

        /// <summary>
        /// JQueryVersion Property Value
        /// </summary>
        public JQueryVersion JQueryVersion {
            get => _jQueryVersion;
            set {
                if (_jQueryVersion == value) return;
                _jQueryVersion = value;
                NotifyPropertyChanged(JQueryVersionPropertyMetadata);
            }
        }
        private JQueryVersion _jQueryVersion;
        #endregion JQueryVersion
        #region DefaultScreen

        /// <summary>
        /// DefaultScreen Property Value
        /// </summary>
        public IWebDestinationWithUrl DefaultScreen {
            get => _defaultScreen;
            set {
                // Interface-typed values compare by reference here, so only assigning a different
                // object raises a notification.
                if (_defaultScreen == value) return;
                _defaultScreen = value;
                NotifyPropertyChanged(DefaultScreenPropertyMetadata);
            }
        }
        private IWebDestinationWithUrl _defaultScreen;
        #endregion DefaultScreen
        #region PreviousDefaultScreenValue

        /// <summary>
        /// PreviousDefaultScreenValue Property Value
        /// </summary>
        public PreviousValue PreviousDefaultScreenValue {
            get => _previousDefaultScreenValue;
            set {
                if (_previousDefaultScreenValue == value) return;
                _previousDefaultScreenValue = value;
                NotifyPropertyChanged(PreviousDefaultScreenValuePropertyMetadata);
            }
        }
        private PreviousValue _previousDefaultScreenValue;
        #endregion PreviousDefaultScreenValue
        #region SplashScreen

        /// <summary>
        /// SplashScreen Property Value
        /// </summary>
        public IWebDestinationWithUrl SplashScreen {
            get => _splashScreen;
            set {
                if (_splashScreen == value) return;
                _splashScreen = value;
                NotifyPropertyChanged(SplashScreenPropertyMetadata);
            }
        }
        private IWebDestinationWithUrl _splashScreen;
        #endregion SplashScreen
        #region PreviousSplashScreenValue

        /// <summary>
        /// PreviousSplashScreenValue Property Value
        /// </summary>
        public PreviousValue PreviousSplashScreenValue {
            get => _previousSplashScreenValue;
            set {
                if (_previousSplashScreenValue == value) return;
                _previousSplashScreenValue = value;
                NotifyPropertyChanged(PreviousSplashScreenValuePropertyMetadata);
            }
        }
        private PreviousValue _previousSplashScreenValue;
        #endregion PreviousSplashScreenValue
        #region GlobalErrorHandler

        /// <summary>
        /// GlobalErrorHandler Property Value
        /// </summary>
        public IExceptionHandler GlobalErrorHandler {
            get => _globalErrorHandler;
            set {
                if (_globalErrorHandler == value) return;
                _globalErrorHandler = value;
                NotifyPropertyChanged(GlobalErrorHandlerPropertyMetadata);
            }
        }
        private IExceptionHandler _globalErrorHandler;
        #endregion GlobalErrorHandler
        #region PreviousGlobalErrorHandlerValue

        /// <summary>
        /// PreviousGlobalErrorHandlerValue Property Value
        /// </summary>
        public PreviousValue PreviousGlobalErrorHandlerValue {
            get => _previousGlobalErrorHandlerValue;
            set {
                if (_previousGlobalErrorHandlerValue == value) return;
                _previousGlobalErrorHandlerValue = value;
                NotifyPropertyChanged(PreviousGlobalErrorHandlerValuePropertyMetadata);
            }
        }
        private PreviousValue _previousGlobalErrorHandlerValue;
        #endregion PreviousGlobalErrorHandlerValue
        #region UseThemeErrorHandler

        /// <summary>
        /// UseThemeErrorHandler Property Value
        /// </summary>
        public bool UseThemeErrorHandler {
            get => _useThemeErrorHandler;
            set {
                if (_useThemeErrorHandler == value) return;
                _useThemeErrorHandler = value;
                NotifyPropertyChanged(UseThemeErrorHandlerPropertyMetadata);
            }
        }
        private bool _useThemeErrorHandler;
        #endregion UseThemeErrorHandler
        #region DefaultTransition

        /// <summary>
        /// DefaultTransition Property Value
        /// </summary>
        public TransitionType DefaultTransition {
            get => _defaultTransition;
            set {
                if (_defaultTransition == value) return;
                _defaultTransition = value;
                NotifyPropertyChanged(DefaultTransitionPropertyMetadata);
            }
        }
        private TransitionType _defaultTransition;
        #endregion DefaultTransition
        #region Timeout

        /// <summary>
        /// Timeout Property Value
        /// </summary>
        public int? Timeout {
            get => _timeout;
            set {
                // The nullable comparison treats null and null as equal, so clearing an already
                // empty timeout does not notify. Null and 0 are different values, so switching
                // between them does notify.
                if (_timeout == value) return;
                _timeout = value;
                NotifyPropertyChanged(TimeoutPropertyMetadata);
            }
        }
        private int? _timeout;
        #endregion Timeout
        #region MandatoryValidatorMsg
        /// <summary>
        /// MandatoryValidatorMsg property value.
        /// </summary>
        public string MandatoryValidatorMsg {
            get => _mandatoryValidatorMsg;
            set {
                // Here == on strings compares text, so an equal value held by a different instance
                // is ignored. Null and the empty string are different values, so changing between
                // them notifies.
                var oldValue = MandatoryValidatorMsg; if (value == oldValue) return; _mandatoryValidatorMsg = value; NotifyPropertyChanged(MandatoryValidatorMsgPropertyMetadata);
            }
        }
        private string _mandatoryValidatorMsg;
        #endregion MandatoryValidatorMsg

        #region IntegerValidatorMsg
        /// <summary>
        /// IntegerValidatorMsg property value.
        /// </summary>
        public string IntegerValidatorMsg {
            get => _integerValidatorMsg;
            // String == compares content; assigning the same text again is a no-op with no
            // notification.
            set { var oldValue = IntegerValidatorMsg; if (value == oldValue) return; _integerValidatorMsg = value; NotifyPropertyChanged(IntegerValidatorMsgPropertyMetadata); }
        }
        private string _integerValidatorMsg;
        #endregion IntegerValidatorMsg

        #region DecimalValidatorMsg
        /// <summary>
        /// DecimalValidatorMsg property value.
        /// </summary>
        public string DecimalValidatorMsg {
            get => _decimalValidatorMsg;
            set { var oldValue = DecimalValidatorMsg; if (value == oldValue) return; _decimalValidatorMsg = value; NotifyPropertyChanged(DecimalValidatorMsgPropertyMetadata); }
        }
        private string _decimalValidatorMsg;
        #endregion DecimalValidatorMsg

        #region CurrencyValidatorMsg
        /// <summary>
        /// CurrencyValidatorMsg property value.
        /// </summary>
        public string CurrencyValidatorMsg {
            get => _currencyValidatorMsg;
            set { var oldValue = CurrencyValidatorMsg; if (value == oldValue) return; _currencyValidatorMsg = value; NotifyPropertyChanged(CurrencyValidatorMsgPropertyMetadata); }
        }
        private string _currencyValidatorMsg;
        #endregion CurrencyValidatorMsg

        #region DateValidatorMsg
        /// <summary>
        /// DateValidatorMsg property value.
        /// </summary>
        public string DateValidatorMsg {
            get => _dateValidatorMsg;
            set { var oldValue = DateValidatorMsg; if (value == oldValue) return; _dateValidatorMsg = value; NotifyPropertyChanged(DateValidatorMsgPropertyMetadata); }
        }
        private string _dateValidatorMsg;
        #endregion DateValidatorMsg

        #region TimeValidatorMsg
        /// <summary>
        /// TimeValidatorMsg property value.
        /// </summary>
        public string TimeValidatorMsg {
            get => _timeValidatorMsg;
            set { var oldValue = TimeValidatorMsg; if (value == oldValue) return; _timeValidatorMsg = value; NotifyPropertyChanged(TimeValidatorMsgPropertyMetadata); }
        }
        private string _timeValidatorMsg;
        #endregion TimeValidatorMsg

        #region DateTimeValidatorMsg
        /// <summary>
        /// DateTimeValidatorMsg property value.
        /// </summary>
        public string DateTimeValidatorMsg {
            get => _dateTimeValidatorMsg;
            set { var oldValue = DateTimeValidatorMsg; if (value == oldValue) return; _dateTimeValidatorMsg = value; NotifyPropertyChanged(DateTimeValidatorMsgPropertyMetadata); }
        }
        private string _dateTimeValidatorMsg;
        #endregion DateTimeValidatorMsg

        #region TextValidatorMsg
        /// <summary>
        /// TextValidatorMsg property value.
        /// </summary>
        public string TextValidatorMsg {
            get => _textValidatorMsg;
            set { var oldValue = TextValidatorMsg; if (value == oldValue) return; _textValidatorMsg = value; NotifyPropertyChanged(TextValidatorMsgPropertyMetadata); }
        }
        private string _textValidatorMsg;
        #endregion TextValidatorMsg

        #region PhoneNumberValidatorMsg
        /// <summary>
        /// PhoneNumberValidatorMsg property value.
        /// </summary>
        public string PhoneNumberValidatorMsg {
            get => _phoneNumberValidatorMsg;
            set { var oldValue = PhoneNumberValidatorMsg; if (value == oldValue) return; _phoneNumberValidatorMsg = value; NotifyPropertyChanged(PhoneNumberValidatorMsgPropertyMetadata); }
        }
        private string _phoneNumberValidatorMsg;
        #endregion PhoneNumberValidatorMsg

        #region NumericPasswordValidatorMsg
        /// <summary>
        /// NumericPasswordValidatorMsg property value.
        /// </summary>
        public string NumericPasswordValidatorMsg {
            get => _numericPasswordValidatorMsg;
            set { var oldValue = NumericPasswordValidatorMsg; if (value == oldValue) return; _numericPasswordValidatorMsg = value; NotifyPropertyChanged(NumericPasswordValidatorMsgPropertyMetadata); }
        }
        private string _numericPasswordValidatorMsg;
        #endregion NumericPasswordValidatorMsg

        #region EmailValidatorMsg
        /// <summary>
        /// EmailValidatorMsg property value.
        /// </summary>
        public string EmailValidatorMsg {
            get => _emailValidatorMsg;
            set { var oldValue = EmailValidatorMsg; if (value == oldValue) return; _emailValidatorMsg = value; NotifyPropertyChanged(EmailValidatorMsgPropertyMetadata); }
        }
        private string _emailValidatorMsg;
        #endregion EmailValidatorMsg

        #region UpgradeCompleteMsg
        /// <summary>
        /// UpgradeCompleteMsg property value.
        /// </summary>
        public string UpgradeCompleteMsg {
            get => _upgradeCompleteMsg;
            set { var oldValue = UpgradeCompleteMsg; if (value == oldValue) return; _upgradeCompleteMsg = value; NotifyPropertyChanged(UpgradeCompleteMsgPropertyMetadata); }
        }
        private string _upgradeCompleteMsg;
        #endregion UpgradeCompleteMsg

        #region UpgradeFailedMsg
        /// <summary>
        /// UpgradeFailedMsg property value.
        /// </summary>
        public string UpgradeFailedMsg {
            get => _upgradeFailedMsg;
            set { var oldValue = UpgradeFailedMsg; if (value == oldValue) return; _upgradeFailedMsg = value; NotifyPropertyChanged(UpgradeFailedMsgPropertyMetadata); }
        }
        private string _upgradeFailedMsg;
        #endregion UpgradeFailedMsg

        #region UpgradeFailedOnResourcesMsg
        /// <summary>
        /// UpgradeFailedOnResourcesMsg property value.
        /// </summary>
        public string UpgradeFailedOnResourcesMsg {
            get => _upgradeFailedOnResourcesMsg;
            set { var oldValue = UpgradeFailedOnResourcesMsg; if (value == oldValue) return; _upgradeFailedOnResourcesMsg = value; NotifyPropertyChanged(UpgradeFailedOnResourcesMsgPropertyMetadata); }
        }
        private string _upgradeFailedOnResourcesMsg;
        #endregion UpgradeFailedOnResourcesMsg

        #region UpgradeFailedOnDataModelMsg
        /// <summary>
        /// UpgradeFailedOnDataModelMsg property value.
        /// </summary>
        public string UpgradeFailedOnDataModelMsg {
            get => _upgradeFailedOnDataModelMsg;
            set { var oldValue = UpgradeFailedOnDataModelMsg; if (value == oldValue) return; _upgradeFailedOnDataModelMsg = value; NotifyPropertyChanged(UpgradeFailedOnDataModelMsgPropertyMetadata); }
        }
        private string _upgradeFailedOnDataModelMsg;
        #endregion UpgradeFailedOnDataModelMsg

        #region UpgradeRequiredMsg
        /// <summary>
        /// UpgradeRequiredMsg property value.
        /// </summary>
        public string UpgradeRequiredMsg {
            get => _upgradeRequiredMsg;
            set { var oldValue = UpgradeRequiredMsg; if (value == oldValue) return; _upgradeRequiredMsg = value; NotifyPropertyChanged(UpgradeRequiredMsgPropertyMetadata); }
        }
        private string _upgradeRequiredMsg;
        #endregion UpgradeRequiredMsg

        #region UpgradeRequiredDataLossMsg
        /// <summary>
        /// UpgradeRequiredDataLossMsg property value.
        /// </summary>
        public string UpgradeRequiredDataLossMsg {
            get => _upgradeRequiredDataLossMsg;
            set { var oldValue = UpgradeRequiredDataLossMsg; if (value == oldValue) return; _upgradeRequiredDataLossMsg = value; NotifyPropertyChanged(UpgradeRequiredDataLossMsgPropertyMetadata); }
        }
        private string _upgradeRequiredDataLossMsg;
        #endregion UpgradeRequiredDataLossMsg

        #region DefaultSMSEncoding
        /// <summary>
        /// DefaultSMSEncoding property value.
        /// </summary>
        public SMSEncoding DefaultSMSEncoding {
            get => _defaultSMSEncoding;
            // The new value is compared against the current one read through the getter. An
            // unchanged value returns early, without storing or notifying.
            set { var oldValue = DefaultSMSEncoding; if (value == oldValue) return; _defaultSMSEncoding = value; NotifyPropertyChanged(DefaultSMSEncodingPropertyMetadata); }
        }
        private SMSEncoding _defaultSMSEncoding;
        #endregion DefaultSMSEncoding

        #region DefaultSMSSlot
        /// <summary>
        /// DefaultSMSSlot property value.
        /// </summary>
        public SMSSlot DefaultSMSSlot {
            get => _defaultSMSSlot;
            set { var oldValue = DefaultSMSSlot; if (value == oldValue) return; _defaultSMSSlot = value; NotifyPropertyChanged(DefaultSMSSlotPropertyMetadata); }
        }
        private SMSSlot _defaultSMSSlot;
        #endregion DefaultSMSSlot

        #region DefaultDeliveryReport
        /// <summary>
        /// DefaultDeliveryReport property value.
        /// </summary>
        public SMSDeliveryReport DefaultDeliveryReport {
            get => _defaultDeliveryReport;
            set { var oldValue = DefaultDeliveryReport; if (value == oldValue) return; _defaultDeliveryReport = value; NotifyPropertyChanged(DefaultDeliveryReportPropertyMetadata); }
        }
        private SMSDeliveryReport _defaultDeliveryReport;
        #endregion DefaultDeliveryReport

        #region UseCookies
        /// <summary>
        /// UseCookies property value.
        /// </summary>
        public bool UseCookies {
            get => _useCookies;
            // Flags notify only on a real true/false transition; repeated assignments of the same
            // value are silent.
            set { var oldValue = UseCookies; if (value == oldValue) return; _useCookies = value; NotifyPropertyChanged(UseCookiesPropertyMetadata); }
        }
        private bool _useCookies;
        #endregion UseCookies

        #region IsMultitenant
        /// <summary>
        /// IsMultitenant property value.
        /// </summary>
        public bool IsMultitenant {
            get => _isMultitenant;
            set { var oldValue = IsMultitenant; if (value == oldValue) return; _isMultitenant = value; NotifyPropertyChanged(IsMultitenantPropertyMetadata); }
        }
        private bool _isMultitenant;
        #endregion IsMultitenant

        #region WebScreenRenderingMode
        /// <summary>
        /// WebScreenRenderingMode property value.
        /// </summary>
        public WebScreenRenderingMode WebScreenRenderingMode {
            get => _webScreenRenderingMode;
            set { var oldValue = WebScreenRenderingMode; if (value == oldValue) return; _webScreenRenderingMode = value; NotifyPropertyChanged(WebScreenRenderingModePropertyMetadata); }
        }
        private WebScreenRenderingMode _webScreenRenderingMode;
        #endregion WebScreenRenderingMode

        #region WebServicesNamespace
        /// <summary>
        /// WebServicesNamespace property value.
        /// </summary>
        public string WebServicesNamespace {
            get => _webServicesNamespace;
            set { var oldValue = WebServicesNamespace; if (value == oldValue) return; _webServicesNamespace = value; NotifyPropertyChanged(WebServicesNamespacePropertyMetadata); }
        }
        private string _webServicesNamespace;
        #endregion WebServicesNamespace

        #region IsInIsolated
        /// <summary>
        /// IsInIsolated property value.
        /// </summary>
        public bool IsInIsolated {
            get => _isInIsolated;
            set { var oldValue = IsInIsolated; if (value == oldValue) return; _isInIsolated = value; NotifyPropertyChanged(IsInIsolatedPropertyMetadata); }
        }
        private bool _isInIsolated;
        #endregion IsInIsolated

        #region IsSUFree
        /// <summary>
        /// IsSUFree property value.
        /// </summary>
        public bool IsSUFree {
            get => _isSUFree;
            set { var oldValue = IsSUFree; if (value == oldValue) return; _isSUFree = value; NotifyPropertyChanged(IsSUFreePropertyMetadata); }
        }
        private bool _isSUFree;
        #endregion IsSUFree

        #region CreatedByTool
        /// <summary>
        /// CreatedByTool property value.
        /// </summary>
        public CreatedByTool CreatedByTool {
            get => _createdByTool;
            set { var oldValue = CreatedByTool; if (value == oldValue) return; _createdByTool = value; NotifyPropertyChanged(CreatedByToolPropertyMetadata); }
        }
        private CreatedByTool _createdByTool;
        #endregion CreatedByTool

        #region JavaScript
        /// <summary>
        /// JavaScript property value.
        /// </summary>
        public JavaScript JavaScript {
            get => _javaScript;
            set { var oldValue = JavaScript; if (value == oldValue) return; _javaScript = value; NotifyPropertyChanged(JavaScriptPropertyMetadata); }
        }
        private JavaScript _javaScript;
        #endregion JavaScript

        #region InvisibleStyleSheet
        /// <summary>
        /// InvisibleStyleSheet property value.
        /// </summary>
        public InvisibleWebStyleSheet InvisibleStyleSheet {
            get => _invisibleStyleSheet;
            set { var oldValue = InvisibleStyleSheet; if (value == oldValue) return; _invisibleStyleSheet = value; NotifyPropertyChanged(InvisibleStyleSheetPropertyMetadata); }
        }
        private InvisibleWebStyleSheet _invisibleStyleSheet;
        #endregion InvisibleStyleSheet
        #endregion Properties
    }


    public partial class ESpace {
        #region Collections
        #region Processes Collection

        /// <summary>
        /// Processes collection.
        /// </summary>
        public ISSCollection<Flows.Process> Processes {
            get => _processes;
            set {
                // Unlike the scalar properties, there is no equality check here. Assigning the
                // same collection instance again still raises a notification. Null is accepted and
                // stored as is.
                _processes = value;
                NotifyPropertyChanged(ProcessesPropertyMetadata);
            }
        }

        private ISSCollection<Flows.Process> _processes;
        #endregion Processes Collection
        #region WebFlows Collection

        /// <summary>
        /// WebFlows collection.
        /// </summary>
        public ISSCollection<Flows.WebFlow> WebFlows {
            get => _webFlows;
            set {
                // There is no equality check, so every assignment notifies, even when it is the
                // current instance.
                _webFlows = value;
                NotifyPropertyChanged(WebFlowsPropertyMetadata);
            }
        }

        private ISSCollection<Flows.WebFlow> _webFlows;
        #endregion WebFlows Collection
        #region NRWebFlows Collection

        /// <summary>
        /// NRWebFlows collection.
        /// </summary>
        public ISSCollection<NRFlows.WebFlow> NRWebFlows {
            get => _nrWebFlows;
            set {
                // This also has no equality check; each assignment raises a notification.
                _nrWebFlows = value;
                NotifyPropertyChanged(NRWebFlowsPropertyMetadata);
            }
        }

        private ISSCollection<NRFlows.WebFlow> _nrWebFlows;
        #endregion NRWebFlows Collection
        #region SMSFlows Collection

        /// <summary>
        /// SMSFlows collection.
        /// </summary>
        public ISSCollection<Flows.SMSFlow> SMSFlows { get => _smsFlows; }

        private ISSCollection<Flows.SMSFlow> _smsFlows;
        #endregion SMSFlows Collection

        #endregion Collections
    }
}
