/*
 * Builds the static tables that describe ESpace's module-level properties and child collections.
 * Each property gets a private getter/setter delegate pair over its backing field and a
 * PropertyMetadata record. Most also get a typed descriptor that wraps the public property and may
 * carry a default-value lambda. Each collection gets a delegate pair and a CollectionMetadata
 * keyed by a CollectionIndex value. A static constructor builds name sets shared between run and
 * test-query use, and reads a feature flag once to choose one of them. Static initializers run in
 * textual order, so any descriptor that takes another descriptor as an argument must stay below
 * it.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Services;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using BridaNia.Model.Implementation;
using global::BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using global::ServiceStudio.Import;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Properties;
using ServiceStudio.ModelFeatures;
using global::ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, IEspace
    {
        /// <summary>
        /// Assigned only in the static constructor, where it is pointed at the very instance held
        /// by baseFilesToSkipForRunAndTestQuery. readonly fixes the reference, not the contents, so
        /// this set and the base set always hold the same entries.
        /// </summary>
        private static readonly HashSet<string> filesToSkipForTestQuery;
        /// <summary>
        /// Either a brand-new empty set or the base set itself. The choice is made once, when the
        /// type initializes, from the NewPersonalAreaUX flag.
        /// </summary>
        private static readonly HashSet<string> filesToSkipForRun;
        /// <summary>
        /// The one set actually built with names. Up to two other fields may refer to this same
        /// object, so adding or removing an entry through any of them changes what all of them see.
        /// </summary>
        private static readonly HashSet<string> baseFilesToSkipForRunAndTestQuery;
        /// <summary>
        /// Starts empty and is its own instance. Filling it would not touch the base set or the
        /// test-query sets.
        /// </summary>
        private static readonly HashSet<string> additionalFilesToSkipForRun;
        
        /// <summary>
        /// Runs once, after every static field initializer of the class and before any static
        /// member is first used or any ESpace is created. Within the body, the base set must be
        /// assigned first: the next two lines copy its reference, and they would copy null if
        /// reordered.
        /// </summary>
        static ESpace()
        {
            // Holds thirteen entries: seven fixed names and the ToString text of six
            // CollectionIndex values. Renaming one of those CollectionIndex members silently
            // changes the string stored here. A duplicate entry would collapse into one, because
            // HashSet keeps each value once.
            baseFilesToSkipForRunAndTestQuery = new HashSet<string> { "VerifyCaches", "RebindData", "ReferersData", "SoftwareUnits", "LicensedFeatures", "Versions", "UnusedDependencies", CollectionIndex.EntityDiagrams.ToString(), CollectionIndex.MetaEntities.ToString(), CollectionIndex.BuiltinScriptActions.ToString(), CollectionIndex.Tutorials.ToString(), CollectionIndex.ContextualTutorials.ToString(), CollectionIndex.UserScriptActions.ToString() };
            // Copies the reference, not the contents, so the test-query set and the base set are
            // one object under two names.
            filesToSkipForTestQuery = baseFilesToSkipForRunAndTestQuery;
            // The flag is read only here, during type initialization. With NewPersonalAreaUX on,
            // the run set is a new empty set; with it off, it is the base instance and shares its
            // contents. Toggling the flag afterwards does not change which set this field holds.
            filesToSkipForRun = FeaturesProvider.Values.NewPersonalAreaUX ? new HashSet<string>() : baseFilesToSkipForRunAndTestQuery;
            // A fresh empty instance rather than an alias. Later additions stay local to the
            // run-side extras.
            additionalFilesToSkipForRun = new HashSet<string>();
            // A separate set holding one entry, "Signature". It is not an alias of the base set,
            // so this extra name applies on the test-query side only and does not leak into the
            // run sets.
            additionalFilesToSkipForTestQuery = new HashSet<string> { "Signature" };
        }
        /// <summary>
        /// Trace switches named "Loader" and "Saver" with empty descriptions, shared by every
        /// ESpace. As field initializers they are created before the static constructor body runs.
        /// </summary>
        public static readonly OSTraceSwitch loaderTraceSwitch = new OSTraceSwitch("Loader", string.Empty);
        public static readonly OSTraceSwitch saverTraceSwitch = new OSTraceSwitch("Saver", string.Empty);

        /// <summary>
        /// static readonly rather than const: other assemblies read the value at run time instead
        /// of copying it into their own code at compile time.
        /// </summary>
        public static readonly string DisabledTypesCacheId = "DisabledTypes";

        /// <summary>
        /// JavaScript condition text, true for Mozilla-flagged browsers whose second dotted version
        /// part is below 9. JavaScript turns that string part into a number for the comparison. For
        /// version "1.8" it yields true, and for "2.5" also true, since only the second part is
        /// tested.
        /// </summary>
        private static readonly string oldCurvyCornersCondition = "($.browser.mozilla && $.browser.version.split('.')[1]<9)";
        /// <summary>
        /// Same test with an extra check on the first version part. "1.8" still gives true (1 &lt;=
        /// 1 and 8 &lt; 9), but "2.5" now gives false because 2 is not at most 1.
        /// </summary>
        private static readonly string newCurvyCornersCondition = "($.browser.mozilla && $.browser.version.split('.')[0]<=1 && $.browser.version.split('.')[1]<9)";


        /// <summary>
        /// Parsed once from fixed strings when the type initializes, then shared by all ESpace
        /// instances. The strings are opaque identifiers and must be kept exactly as written.
        /// </summary>
        public static readonly ObjectKey FeedbackMessageKey = ObjectKey.Parse("2YCuqrXUrWhaUTY0YqmFDg");
        public static readonly ObjectKey MessageInputKey = ObjectKey.Parse("LPt5g0X3FtgkC_iFBgr6wA");
        public static readonly ObjectKey EncodeInputKey = ObjectKey.Parse("18fF8HBcTkSqcN8U8NayXw");

        #region Property Name
        /// <summary>
        /// Each property region opens with a static getter/setter pair that reads or writes the
        /// backing field, not the public property. Whatever the property itself does on get or set
        /// is therefore not run through these delegates. Being static, one pair serves every ESpace
        /// and nothing is allocated per object.
        /// </summary>
        private static readonly Func<ESpace, string> _nameGetter = (ESpace obj) => obj._name;
        /// <summary>
        /// Stores any value it is given, null included, with no check. Every setter delegate in
        /// this class has this shape.
        /// </summary>
        private static readonly Action<ESpace, string> _nameSetter = (ESpace obj, string val) => { obj._name = val; };
        
        #endregion


        #region Property Description
        /// <summary>
        /// Field-level access only. The Description descriptor further down goes through the public
        /// Description property instead.
        /// </summary>
        private static readonly Func<ESpace, string> _descriptionGetter = (ESpace obj) => obj._description;
        private static readonly Action<ESpace, string> _descriptionSetter = (ESpace obj, string val) => { obj._description = val; };
        
        #endregion


        #region Property DBMS
        /// <summary>
        /// Returns what is in _dbms. DBMSDefaultValue is consulted only by the descriptor's default
        /// lambda, never by this delegate.
        /// </summary>
        private static readonly Func<ESpace, DBMSType> _dbmsGetter = (ESpace obj) => obj._dbms;
        private static readonly Action<ESpace, DBMSType> _dbmsSetter = (ESpace obj, DBMSType val) => { obj._dbms = val; };
        
        #endregion


        #region Property IsUserProvider
        /// <summary>
        /// The CLR sets a bool field to false before any constructor code runs. That matches the
        /// constant false default lambda on the descriptor, but the two are not linked.
        /// </summary>
        private static readonly Func<ESpace, bool> _isUserProviderGetter = (ESpace obj) => obj._isUserProvider;
        private static readonly Action<ESpace, bool> _isUserProviderSetter = (ESpace obj, bool val) => { obj._isUserProvider = val; };
        
        #endregion


        #region Property UserProviderESpaceName
        /// <summary>
        /// Module-name half of the user-provider pair; the key is stored in its own field next to
        /// it. These delegates do nothing to keep the name and the key consistent with each other.
        /// </summary>
        private static readonly Func<ESpace, string> _userProviderESpaceNameGetter = (ESpace obj) => obj._userProviderESpaceName;
        private static readonly Action<ESpace, string> _userProviderESpaceNameSetter = (ESpace obj, string val) => { obj._userProviderESpaceName = val; };
        
        #endregion


        #region Property UserProviderESpaceKey
        /// <summary>
        /// Stores the ObjectKey as given, without parsing or comparing it against
        /// _userProviderESpaceName.
        /// </summary>
        private static readonly Func<ESpace, ObjectKey> _userProviderESpaceKeyGetter = (ESpace obj) => obj._userProviderESpaceKey;
        private static readonly Action<ESpace, ObjectKey> _userProviderESpaceKeySetter = (ESpace obj, ObjectKey val) => { obj._userProviderESpaceKey = val; };
        
        #endregion


        #region Property UsesLicensedCache
        /// <summary>
        /// The descriptor for this property passes null as its setter. This private delegate is the
        /// only write delegate for _usesLicensedCache declared in this class.
        /// </summary>
        private static readonly Func<ESpace, bool> _usesLicensedCacheGetter = (ESpace obj) =>  obj._usesLicensedCache;
        
        private static readonly Action<ESpace, bool> _usesLicensedCacheSetter = (ESpace obj, bool val) => { obj._usesLicensedCache = val; };
        
        #endregion


        #region Property Image
        /// <summary>
        /// Hands back the stored array itself, not a copy. A caller that changes its bytes changes
        /// the module's image without any setter being called.
        /// </summary>
        private static readonly Func<ESpace, byte[]> _imageGetter = (ESpace obj) => obj._image;
        private static readonly Action<ESpace, byte[]> _imageSetter = (ESpace obj, byte[] val) => { obj._image = val; };
        
        #endregion


        #region Property DefaultTheme
        /// <summary>
        /// Plain field access. Only the DefaultTheme descriptor is given both this value's
        /// accessors and the matching PreviousValue accessors.
        /// </summary>
        private static readonly Func<ESpace, AbstractTheme> _defaultThemeGetter = (ESpace obj) => obj._defaultTheme;

        private static readonly Action<ESpace, AbstractTheme> _defaultThemeSetter = (ESpace obj, AbstractTheme val) => { obj._defaultTheme = val; };
        
        #endregion


        #region Property PreviousDefaultThemeValue
        /// <summary>
        /// Keeps the PreviousValue for DefaultTheme in its own field. These delegates read and
        /// write it independently of _defaultTheme.
        /// </summary>
        private static readonly Func<ESpace, PreviousValue> _previousDefaultThemeValueGetter = (ESpace obj) => obj._previousDefaultThemeValue;
        private static readonly Action<ESpace, PreviousValue> _previousDefaultThemeValueSetter = (ESpace obj, PreviousValue val) => { obj._previousDefaultThemeValue = val; };
        
        #endregion


        #region Property DefaultThemeNewRuntime
        /// <summary>
        /// Written with its full NewRuntime name so it is not confused with the AbstractTheme used
        /// by DefaultTheme. The two themes live in separate fields.
        /// </summary>
        private static readonly Func<ESpace, ServiceStudio.Model.NewRuntime.AbstractTheme> _defaultThemeNewRuntimeGetter = (ESpace obj) => obj._defaultThemeNewRuntime;

        private static readonly Action<ESpace, ServiceStudio.Model.NewRuntime.AbstractTheme> _defaultThemeNewRuntimeSetter = (ESpace obj, ServiceStudio.Model.NewRuntime.AbstractTheme val) => { obj._defaultThemeNewRuntime = val; };
        
        #endregion


        #region Property PreviousDefaultThemeNewRuntimeValue
        /// <summary>
        /// The NewRuntime theme has its own PreviousValue field, apart from
        /// _previousDefaultThemeValue, so the two theme histories never overwrite each other.
        /// </summary>
        private static readonly Func<ESpace, PreviousValue> _previousDefaultThemeNewRuntimeValueGetter = (ESpace obj) => obj._previousDefaultThemeNewRuntimeValue;
        private static readonly Action<ESpace, PreviousValue> _previousDefaultThemeNewRuntimeValueSetter = (ESpace obj, PreviousValue val) => { obj._previousDefaultThemeNewRuntimeValue = val; };
        
        #endregion


        #region Property JQueryVersion
        /// <summary>
        /// Returns the stored value only. The metadata text "JQueryVersion.JQuery183" and
        /// JQueryVersionDefaultValue are separate sources and are not read here.
        /// </summary>
        private static readonly Func<ESpace, JQueryVersion> _jQueryVersionGetter = (ESpace obj) =>  obj._jQueryVersion;
        
        private static readonly Action<ESpace, JQueryVersion> _jQueryVersionSetter = (ESpace obj, JQueryVersion val) => { obj._jQueryVersion = val; };
        
        #endregion


        #region Property DefaultScreen
        /// <summary>
        /// Typed by the IWebDestinationWithUrl interface, so any object implementing it can be
        /// stored, whatever its concrete class.
        /// </summary>
        private static readonly Func<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> _defaultScreenGetter = (ESpace obj) => obj._defaultScreen;

        private static readonly Action<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> _defaultScreenSetter = (ESpace obj, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl val) => { obj._defaultScreen = val; };
        
        #endregion


        #region Property PreviousDefaultScreenValue
        /// <summary>
        /// PreviousValue companion of DefaultScreen, wired into DefaultScreenPropertyDescriptor
        /// through the public PreviousDefaultScreenValue property.
        /// </summary>
        private static readonly Func<ESpace, PreviousValue> _previousDefaultScreenValueGetter = (ESpace obj) => obj._previousDefaultScreenValue;
        private static readonly Action<ESpace, PreviousValue> _previousDefaultScreenValueSetter = (ESpace obj, PreviousValue val) => { obj._previousDefaultScreenValue = val; };
        
        #endregion


        #region Property SplashScreen
        /// <summary>
        /// Same interface type as DefaultScreen but its own field. Writing one never changes the
        /// other through these delegates.
        /// </summary>
        private static readonly Func<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> _splashScreenGetter = (ESpace obj) => obj._splashScreen;

        private static readonly Action<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> _splashScreenSetter = (ESpace obj, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl val) => { obj._splashScreen = val; };
        
        #endregion


        #region Property PreviousSplashScreenValue
        /// <summary>
        /// PreviousValue companion of SplashScreen, handled the same way as the default-screen one.
        /// </summary>
        private static readonly Func<ESpace, PreviousValue> _previousSplashScreenValueGetter = (ESpace obj) => obj._previousSplashScreenValue;
        private static readonly Action<ESpace, PreviousValue> _previousSplashScreenValueSetter = (ESpace obj, PreviousValue val) => { obj._previousSplashScreenValue = val; };
        
        #endregion


        #region Property GlobalErrorHandler
        /// <summary>
        /// Holds any IExceptionHandler implementation. Whether UseThemeErrorHandler is set has no
        /// effect on what this delegate returns.
        /// </summary>
        private static readonly Func<ESpace, global::ServiceStudio.Model.Interfaces.IExceptionHandler> _globalErrorHandlerGetter = (ESpace obj) => obj._globalErrorHandler;

        private static readonly Action<ESpace, global::ServiceStudio.Model.Interfaces.IExceptionHandler> _globalErrorHandlerSetter = (ESpace obj, global::ServiceStudio.Model.Interfaces.IExceptionHandler val) => { obj._globalErrorHandler = val; };
        
        #endregion


        #region Property PreviousGlobalErrorHandlerValue
        /// <summary>
        /// Companion PreviousValue field for the global error handler, reached by
        /// GlobalErrorHandlerPropertyDescriptor.
        /// </summary>
        private static readonly Func<ESpace, PreviousValue> _previousGlobalErrorHandlerValueGetter = (ESpace obj) => obj._previousGlobalErrorHandlerValue;
        private static readonly Action<ESpace, PreviousValue> _previousGlobalErrorHandlerValueSetter = (ESpace obj, PreviousValue val) => { obj._previousGlobalErrorHandlerValue = val; };
        
        #endregion


        #region Property UseThemeErrorHandler
        /// <summary>
        /// A bool stored apart from _globalErrorHandler. Nothing in these delegates ties the two
        /// together.
        /// </summary>
        private static readonly Func<ESpace, bool> _useThemeErrorHandlerGetter = (ESpace obj) =>  obj._useThemeErrorHandler;
        
        private static readonly Action<ESpace, bool> _useThemeErrorHandlerSetter = (ESpace obj, bool val) => { obj._useThemeErrorHandler = val; };
        
        #endregion


        #region Property DefaultTransition
        /// <summary>
        /// Returns the raw field. DefaultTransitionDefaultValue is used only by the descriptor's
        /// default lambda.
        /// </summary>
        private static readonly Func<ESpace, TransitionType> _defaultTransitionGetter = (ESpace obj) =>  obj._defaultTransition;
        
        private static readonly Action<ESpace, TransitionType> _defaultTransitionSetter = (ESpace obj, TransitionType val) => { obj._defaultTransition = val; };
        
        #endregion


        #region Property Timeout
        /// <summary>
        /// Nullable, so "no value" (null) stays distinct from an explicit 0. Passing null to the
        /// setter clears the field instead of storing zero.
        /// </summary>
        private static readonly Func<ESpace, int?> _timeoutGetter = (ESpace obj) => obj._timeout;
        private static readonly Action<ESpace, int?> _timeoutSetter = (ESpace obj, int? val) => { obj._timeout = val; };
        
        #endregion


        #region Property MandatoryValidatorMsg
        /// <summary>
        /// Each validator message below has its own field and delegate pair. A null stored here
        /// stays null: the quoted texts in the metadata records are not applied by these delegates.
        /// </summary>
        private static readonly Func<ESpace, string> _mandatoryValidatorMsgGetter = (ESpace obj) => obj._mandatoryValidatorMsg;
        private static readonly Action<ESpace, string> _mandatoryValidatorMsgSetter = (ESpace obj, string val) => { obj._mandatoryValidatorMsg = val; };
        
        #endregion


        #region Property IntegerValidatorMsg
        private static readonly Func<ESpace, string> _integerValidatorMsgGetter = (ESpace obj) => obj._integerValidatorMsg;
        private static readonly Action<ESpace, string> _integerValidatorMsgSetter = (ESpace obj, string val) => { obj._integerValidatorMsg = val; };
        
        #endregion


        #region Property DecimalValidatorMsg
        private static readonly Func<ESpace, string> _decimalValidatorMsgGetter = (ESpace obj) => obj._decimalValidatorMsg;
        private static readonly Action<ESpace, string> _decimalValidatorMsgSetter = (ESpace obj, string val) => { obj._decimalValidatorMsg = val; };
        
        #endregion


        #region Property CurrencyValidatorMsg
        private static readonly Func<ESpace, string> _currencyValidatorMsgGetter = (ESpace obj) => obj._currencyValidatorMsg;
        private static readonly Action<ESpace, string> _currencyValidatorMsgSetter = (ESpace obj, string val) => { obj._currencyValidatorMsg = val; };
        
        #endregion


        #region Property DateValidatorMsg
        private static readonly Func<ESpace, string> _dateValidatorMsgGetter = (ESpace obj) => obj._dateValidatorMsg;
        private static readonly Action<ESpace, string> _dateValidatorMsgSetter = (ESpace obj, string val) => { obj._dateValidatorMsg = val; };
        
        #endregion


        #region Property TimeValidatorMsg
        private static readonly Func<ESpace, string> _timeValidatorMsgGetter = (ESpace obj) => obj._timeValidatorMsg;
        private static readonly Action<ESpace, string> _timeValidatorMsgSetter = (ESpace obj, string val) => { obj._timeValidatorMsg = val; };
        
        #endregion


        #region Property DateTimeValidatorMsg
        private static readonly Func<ESpace, string> _dateTimeValidatorMsgGetter = (ESpace obj) => obj._dateTimeValidatorMsg;
        private static readonly Action<ESpace, string> _dateTimeValidatorMsgSetter = (ESpace obj, string val) => { obj._dateTimeValidatorMsg = val; };
        
        #endregion


        #region Property TextValidatorMsg
        private static readonly Func<ESpace, string> _textValidatorMsgGetter = (ESpace obj) => obj._textValidatorMsg;
        private static readonly Action<ESpace, string> _textValidatorMsgSetter = (ESpace obj, string val) => { obj._textValidatorMsg = val; };
        
        #endregion


        #region Property PhoneNumberValidatorMsg
        private static readonly Func<ESpace, string> _phoneNumberValidatorMsgGetter = (ESpace obj) => obj._phoneNumberValidatorMsg;
        private static readonly Action<ESpace, string> _phoneNumberValidatorMsgSetter = (ESpace obj, string val) => { obj._phoneNumberValidatorMsg = val; };
        
        #endregion


        #region Property NumericPasswordValidatorMsg
        private static readonly Func<ESpace, string> _numericPasswordValidatorMsgGetter = (ESpace obj) => obj._numericPasswordValidatorMsg;
        private static readonly Action<ESpace, string> _numericPasswordValidatorMsgSetter = (ESpace obj, string val) => { obj._numericPasswordValidatorMsg = val; };
        
        #endregion


        #region Property EmailValidatorMsg
        private static readonly Func<ESpace, string> _emailValidatorMsgGetter = (ESpace obj) => obj._emailValidatorMsg;
        private static readonly Action<ESpace, string> _emailValidatorMsgSetter = (ESpace obj, string val) => { obj._emailValidatorMsg = val; };
        
        #endregion


        #region Property UpgradeCompleteMsg
        /// <summary>
        /// The upgrade message fields follow the validator pattern: one string per field, raw
        /// access, no fallback to the texts in their metadata.
        /// </summary>
        private static readonly Func<ESpace, string> _upgradeCompleteMsgGetter = (ESpace obj) => obj._upgradeCompleteMsg;
        private static readonly Action<ESpace, string> _upgradeCompleteMsgSetter = (ESpace obj, string val) => { obj._upgradeCompleteMsg = val; };
        
        #endregion


        #region Property UpgradeFailedMsg
        private static readonly Func<ESpace, string> _upgradeFailedMsgGetter = (ESpace obj) => obj._upgradeFailedMsg;
        private static readonly Action<ESpace, string> _upgradeFailedMsgSetter = (ESpace obj, string val) => { obj._upgradeFailedMsg = val; };
        
        #endregion


        #region Property UpgradeFailedOnResourcesMsg
        private static readonly Func<ESpace, string> _upgradeFailedOnResourcesMsgGetter = (ESpace obj) => obj._upgradeFailedOnResourcesMsg;
        private static readonly Action<ESpace, string> _upgradeFailedOnResourcesMsgSetter = (ESpace obj, string val) => { obj._upgradeFailedOnResourcesMsg = val; };
        
        #endregion


        #region Property UpgradeFailedOnDataModelMsg
        private static readonly Func<ESpace, string> _upgradeFailedOnDataModelMsgGetter = (ESpace obj) => obj._upgradeFailedOnDataModelMsg;
        private static readonly Action<ESpace, string> _upgradeFailedOnDataModelMsgSetter = (ESpace obj, string val) => { obj._upgradeFailedOnDataModelMsg = val; };
        
        #endregion


        #region Property UpgradeRequiredMsg
        private static readonly Func<ESpace, string> _upgradeRequiredMsgGetter = (ESpace obj) => obj._upgradeRequiredMsg;
        private static readonly Action<ESpace, string> _upgradeRequiredMsgSetter = (ESpace obj, string val) => { obj._upgradeRequiredMsg = val; };
        
        #endregion


        #region Property UpgradeRequiredDataLossMsg
        private static readonly Func<ESpace, string> _upgradeRequiredDataLossMsgGetter = (ESpace obj) => obj._upgradeRequiredDataLossMsg;
        private static readonly Action<ESpace, string> _upgradeRequiredDataLossMsgSetter = (ESpace obj, string val) => { obj._upgradeRequiredDataLossMsg = val; };
        
        #endregion


        #region Property DefaultSMSEncoding
        /// <summary>
        /// SMS settings start here. Each of the three is a separate field read and written as is,
        /// without consulting its DefaultValue member.
        /// </summary>
        private static readonly Func<ESpace, SMSEncoding> _defaultSMSEncodingGetter = (ESpace obj) =>  obj._defaultSMSEncoding;
        
        private static readonly Action<ESpace, SMSEncoding> _defaultSMSEncodingSetter = (ESpace obj, SMSEncoding val) => { obj._defaultSMSEncoding = val; };
        
        #endregion


        #region Property DefaultSMSSlot
        private static readonly Func<ESpace, SMSSlot> _defaultSMSSlotGetter = (ESpace obj) =>  obj._defaultSMSSlot;
        
        private static readonly Action<ESpace, SMSSlot> _defaultSMSSlotSetter = (ESpace obj, SMSSlot val) => { obj._defaultSMSSlot = val; };
        
        #endregion


        #region Property DefaultDeliveryReport
        private static readonly Func<ESpace, SMSDeliveryReport> _defaultDeliveryReportGetter = (ESpace obj) =>  obj._defaultDeliveryReport;
        
        private static readonly Action<ESpace, SMSDeliveryReport> _defaultDeliveryReportSetter = (ESpace obj, SMSDeliveryReport val) => { obj._defaultDeliveryReport = val; };
        
        #endregion


        #region Property UseCookies
        /// <summary>
        /// Starts as false on a new object. The metadata text for this property is "true" and the
        /// descriptor defers to UseCookiesDefaultValue; none of the three is linked to the others
        /// here.
        /// </summary>
        private static readonly Func<ESpace, bool> _useCookiesGetter = (ESpace obj) => obj._useCookies;
        private static readonly Action<ESpace, bool> _useCookiesSetter = (ESpace obj, bool val) => { obj._useCookies = val; };
        
        #endregion


        #region Property IsMultitenant
        /// <summary>
        /// Raw bool access. The descriptor for this property is tied to ModelFeatures.MultiTenant;
        /// this delegate is not.
        /// </summary>
        private static readonly Func<ESpace, bool> _isMultitenantGetter = (ESpace obj) => obj._isMultitenant;
        private static readonly Action<ESpace, bool> _isMultitenantSetter = (ESpace obj, bool val) => { obj._isMultitenant = val; };
        
        #endregion


        #region Property WebScreenRenderingMode
        /// <summary>
        /// Returns the stored rendering mode without consulting WebScreenRenderingModeDefaultValue.
        /// </summary>
        private static readonly Func<ESpace, WebScreenRenderingMode> _webScreenRenderingModeGetter = (ESpace obj) =>  obj._webScreenRenderingMode;
        
        private static readonly Action<ESpace, WebScreenRenderingMode> _webScreenRenderingModeSetter = (ESpace obj, WebScreenRenderingMode val) => { obj._webScreenRenderingMode = val; };
        
        #endregion


        #region Property WebServicesNamespace
        /// <summary>
        /// String field with no default lambda on its descriptor, so a null here has no fallback
        /// value supplied by this class.
        /// </summary>
        private static readonly Func<ESpace, string> _webServicesNamespaceGetter = (ESpace obj) => obj._webServicesNamespace;
        private static readonly Action<ESpace, string> _webServicesNamespaceSetter = (ESpace obj, string val) => { obj._webServicesNamespace = val; };
        
        #endregion


        #region Property IsInIsolated
        /// <summary>
        /// Raw bool access to _isInIsolated; the MarkInIsolatedDB feature link sits only on the
        /// descriptor.
        /// </summary>
        private static readonly Func<ESpace, bool> _isInIsolatedGetter = (ESpace obj) => obj._isInIsolated;
        private static readonly Action<ESpace, bool> _isInIsolatedSetter = (ESpace obj, bool val) => { obj._isInIsolated = val; };
        
        #endregion


        #region Property IsSUFree
        /// <summary>
        /// Raw bool access to _isSUFree; the SUFreeModule feature link sits only on the descriptor.
        /// </summary>
        private static readonly Func<ESpace, bool> _isSUFreeGetter = (ESpace obj) => obj._isSUFree;
        private static readonly Action<ESpace, bool> _isSUFreeSetter = (ESpace obj, bool val) => { obj._isSUFree = val; };
        
        #endregion


        #region Property CreatedByTool
        /// <summary>
        /// Returns the stored value; CreatedByToolDefaultValue is read only by the descriptor's
        /// default lambda.
        /// </summary>
        private static readonly Func<ESpace, CreatedByTool> _createdByToolGetter = (ESpace obj) =>  obj._createdByTool;
        
        private static readonly Action<ESpace, CreatedByTool> _createdByToolSetter = (ESpace obj, CreatedByTool val) => { obj._createdByTool = val; };
        
        #endregion


        #region Property Name
        /// <summary>
        /// Arguments are the property name, a second name, a flag, a text, then a run of positional
        /// flags and a trailing null. Here the name appears twice and the text is empty. The
        /// unnamed booleans are easy to shift by one, so any edit should be checked against the
        /// constructor's parameter list.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata =
        new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        /// <summary>
        /// The only descriptor in this class whose setter calls a method, SetName, instead of
        /// assigning a public property. Its metadata lambda ignores its argument and returns the
        /// shared static record.
        /// </summary>
        public static readonly NamePropertyDescriptor<ESpace> NamePropertyDescriptor = new NamePropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => NamePropertyMetadata,
            (ESpace obj) => obj.Name,
            (ESpace obj, string val) => obj.SetName(val));
        #endregion


        #region Property Description
        public static readonly PropertyMetadata DescriptionPropertyMetadata =
        new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Shaped like the Name descriptor but uses PropertyType.Description, and its setter
        /// assigns the public Description property.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<ESpace> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => DescriptionPropertyMetadata,
            (ESpace obj) => obj.Description,
            (ESpace obj, string val) => obj.Description = val);
        #endregion


        #region Property DBMS
        /// <summary>
        /// Unlike Name and Description, the third argument is false here. The text is empty and the
        /// trailing argument null.
        /// </summary>
        public static readonly PropertyMetadata DBMSPropertyMetadata =
        new PropertyMetadata("DBMS", "DBMS", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// The default comes from a lambda that casts its argument to ESpace and reads
        /// DBMSDefaultValue. Any other object type throws InvalidCastException there, and null
        /// throws NullReferenceException when the property is read.
        /// </summary>
        public static readonly DBMSPropertyDescriptor<ESpace> DBMSPropertyDescriptor = new DBMSPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Enum, "DBMS", "DBMS", null, null, false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DBMSDefaultValue),
            (ESpace o) => DBMSPropertyMetadata,
            (ESpace obj) => obj.DBMS,
            (ESpace obj, DBMSType val) => obj.DBMS = val);
        #endregion


        #region Property IsUserProvider
        public static readonly PropertyMetadata IsUserProviderPropertyMetadata =
        new PropertyMetadata("IsUserProvider", "IsUserProvider", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Default lambda returns a constant false and never looks at the object, unlike the DBMS
        /// default which reads an instance member.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> IsUserProviderPropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "IsUserProvider", "Is User Provider", null, null, false, false, false, true, true, false, false, (obj) => false),
            (ESpace o) => IsUserProviderPropertyMetadata,
            (ESpace obj) => obj.IsUserProvider,
            (ESpace obj, bool val) => obj.IsUserProvider = val);
        #endregion


        #region Property UserProviderESpaceName
        /// <summary>
        /// The second name, "UserProviderEspace", is not the property name: it drops "Name" and
        /// writes "space" in lower case. Both strings must be kept exactly as written.
        /// </summary>
        public static readonly PropertyMetadata UserProviderESpaceNamePropertyMetadata =
        new PropertyMetadata("UserProviderESpaceName", "UserProviderEspace", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// A dedicated non-generic descriptor type with PropertyType.FK and the label "User
        /// Provider module". Its getter and setter go through the public property.
        /// </summary>
        public static readonly UserProviderESpaceNamePropertyDescriptor UserProviderESpaceNamePropertyDescriptor = new UserProviderESpaceNamePropertyDescriptor(
            new PropertyDescriptorInfo(PropertyType.FK, "UserProviderESpaceName", "User Provider module", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => UserProviderESpaceNamePropertyMetadata,
            (ESpace obj) => obj.UserProviderESpaceName,
            (ESpace obj, string val) => obj.UserProviderESpaceName = val);
        #endregion


        #region Property UserProviderESpaceKey
        /// <summary>
        /// Uses the form with one fewer argument: it ends in true instead of a trailing null, and
        /// its second name is an empty string.
        /// </summary>
        public static readonly PropertyMetadata UserProviderESpaceKeyPropertyMetadata =
        new PropertyMetadata("UserProviderESpaceKey", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// PropertyType.Key descriptor over the public UserProviderESpaceKey property, with no
        /// default lambda.
        /// </summary>
        public static readonly UserProviderESpaceKeyPropertyDescriptor UserProviderESpaceKeyPropertyDescriptor = new UserProviderESpaceKeyPropertyDescriptor(
            new PropertyDescriptorInfo(PropertyType.Key, "UserProviderESpaceKey", "UserProviderESpaceKey", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => UserProviderESpaceKeyPropertyMetadata,
            (ESpace obj) => obj.UserProviderESpaceKey,
            (ESpace obj, ObjectKey val) => obj.UserProviderESpaceKey = val);
        #endregion


        #region Property UsesLicensedCache
        /// <summary>
        /// Its second name is null rather than the empty string used by UserProviderESpaceKey. The
        /// two are different values and must not be swapped.
        /// </summary>
        public static readonly PropertyMetadata UsesLicensedCachePropertyMetadata =
        new PropertyMetadata("UsesLicensedCache", null, false, string.Empty, true, false, false, false, false, false, false, false, true, false, false, false, false, true);
        /// <summary>
        /// The setter argument is null, so this descriptor has no write delegate. Its sixth
        /// PropertyDescriptorInfo argument is true, where most descriptors here pass false.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> UsesLicensedCachePropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "UsesLicensedCache", "Uses Cache", null, null, true, false, false, true, true, false, false, (obj) => false),
            (ESpace o) => UsesLicensedCachePropertyMetadata,
            (ESpace obj) => obj.UsesLicensedCache,
            null);
        #endregion


        #region Property UsesLicensedCacheWasSkipped
        /// <summary>
        /// Only a metadata record: no getter/setter pair and no descriptor is declared for this
        /// name in this class.
        /// </summary>
        public static readonly PropertyMetadata UsesLicensedCacheWasSkippedPropertyMetadata =
        new PropertyMetadata("UsesLicensedCacheWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true);
        #endregion


        #region Property Image
        public static readonly PropertyMetadata ImagePropertyMetadata =
        new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// An icon descriptor that takes two extra strings after the setter, "Default Icon" and
        /// "Custom Icon". Its getter and setter hand the byte array through unchanged.
        /// </summary>
        public static readonly IconPropertyDescriptor<ESpace> ImagePropertyDescriptor = new IconPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => ImagePropertyMetadata,
            (ESpace obj) => obj.Image,
            (ESpace obj, byte[] val) => obj.Image = val,
            "Default Icon",
            "Custom Icon");
        #endregion


        #region Property DefaultTheme
        public static readonly PropertyMetadata DefaultThemePropertyMetadata =
        new PropertyMetadata("DefaultTheme", "DefaultTheme", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Gets the DefaultTheme getter and setter plus the getter and setter for
        /// PreviousDefaultThemeValue, so one descriptor reaches both fields. It shares the "Web"
        /// category string with the jQuery, screen and error-handler descriptors.
        /// </summary>
        public static readonly ThemePropertyDescriptor<ESpace> DefaultThemePropertyDescriptor = new ThemePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.ThemeFK, "DefaultTheme", "Default Theme", null, "Web", false, false, false, true, true, false, false, null),
                    (ESpace o) => DefaultThemePropertyMetadata,
                    (ESpace obj) => obj.DefaultTheme,
                    (ESpace obj, AbstractTheme val) => obj.DefaultTheme = val,
                    (ESpace obj) => obj.PreviousDefaultThemeValue,
                    (ESpace obj, PreviousValue val) => obj.PreviousDefaultThemeValue = val);
        #endregion


        #region Property PreviousDefaultThemeValue
        public static readonly PropertyMetadata PreviousDefaultThemeValuePropertyMetadata =
        new PropertyMetadata("PreviousDefaultThemeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Takes DefaultThemePropertyDescriptor as an object reference at the moment this
        /// initializer runs. Static initializers run top to bottom, so the DefaultTheme region must
        /// stay above this one; moved below, this would receive null. The metadata lambda has no
        /// such constraint because it reads its field only when called.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ESpace> PreviousDefaultThemeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDefaultThemeValue", "PreviousDefaultThemeValue", null, null, true, false, false, false, false, false, false, null),
                    (ESpace o) => PreviousDefaultThemeValuePropertyMetadata,
                    (ESpace obj) => obj.PreviousDefaultThemeValue,
                    DefaultThemePropertyDescriptor);
        #endregion


        #region Property DefaultThemeNewRuntime
        public static readonly PropertyMetadata DefaultThemeNewRuntimePropertyMetadata =
        new PropertyMetadata("DefaultThemeNewRuntime", "DefaultThemeNewRuntime", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Its label is "Default Theme", the same as the other theme descriptor. The two are told
        /// apart only by the name "DefaultThemeNewRuntime" and by their types.
        /// </summary>
        public static readonly ThemeNewRuntimePropertyDescriptor<ESpace> DefaultThemeNewRuntimePropertyDescriptor = new ThemeNewRuntimePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.ThemeFK, "DefaultThemeNewRuntime", "Default Theme", null, "Web", false, false, false, true, true, false, false, null),
                    (ESpace o) => DefaultThemeNewRuntimePropertyMetadata,
                    (ESpace obj) => obj.DefaultThemeNewRuntime,
                    (ESpace obj, ServiceStudio.Model.NewRuntime.AbstractTheme val) => obj.DefaultThemeNewRuntime = val,
                    (ESpace obj) => obj.PreviousDefaultThemeNewRuntimeValue,
                    (ESpace obj, PreviousValue val) => obj.PreviousDefaultThemeNewRuntimeValue = val);
        #endregion


        #region Property PreviousDefaultThemeNewRuntimeValue
        public static readonly PropertyMetadata PreviousDefaultThemeNewRuntimeValuePropertyMetadata =
        new PropertyMetadata("PreviousDefaultThemeNewRuntimeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// The same ordering rule as the DefaultTheme pair:
        /// DefaultThemeNewRuntimePropertyDescriptor must be initialized above this line, or null is
        /// captured.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ESpace> PreviousDefaultThemeNewRuntimeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDefaultThemeNewRuntimeValue", "PreviousDefaultThemeNewRuntimeValue", null, null, true, false, false, false, false, false, false, null),
                    (ESpace o) => PreviousDefaultThemeNewRuntimeValuePropertyMetadata,
                    (ESpace obj) => obj.PreviousDefaultThemeNewRuntimeValue,
                    DefaultThemeNewRuntimePropertyDescriptor);
        #endregion


        #region Property JQueryVersion
        /// <summary>
        /// The text argument "JQueryVersion.JQuery183" names a value in expression form, unlike the
        /// empty text most other records carry.
        /// </summary>
        public static readonly PropertyMetadata JQueryVersionPropertyMetadata =
        new PropertyMetadata("JQueryVersion", "JQueryVersion", false, "JQueryVersion.JQuery183", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Generic over the value type, so the getter and setter move JQueryVersion values without
        /// conversion. Its default comes from JQueryVersionDefaultValue on the instance.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, JQueryVersion> JQueryVersionPropertyDescriptor = new EnumPropertyDescriptor<ESpace, JQueryVersion>(
            new PropertyDescriptorInfo(PropertyType.Enum, "JQueryVersion", "jQuery Version", null, "Web", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).JQueryVersionDefaultValue),
            (ESpace o) => JQueryVersionPropertyMetadata,
            (ESpace obj) => obj.JQueryVersion,
            (ESpace obj, JQueryVersion val) => obj.JQueryVersion = val);
        #endregion


        #region Property DefaultScreen
        public static readonly PropertyMetadata DefaultScreenPropertyMetadata =
        new PropertyMetadata("DefaultScreen", "DefaultScreen", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// PropertyType.ModuleBasedScreenWithUrlFK descriptor. Like the theme descriptors, it
        /// receives both the DefaultScreen accessors and the PreviousDefaultScreenValue accessors.
        /// </summary>
        public static readonly DefaultScreenPropertyDescriptor<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> DefaultScreenPropertyDescriptor = new DefaultScreenPropertyDescriptor<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl>(
                    new PropertyDescriptorInfo(PropertyType.ModuleBasedScreenWithUrlFK, "DefaultScreen", "Default Screen", null, "Web", false, false, false, true, true, false, false, null),
                    (ESpace o) => DefaultScreenPropertyMetadata,
                    (ESpace obj) => obj.DefaultScreen,
                    (ESpace obj, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl val) => obj.DefaultScreen = val,
                    (ESpace obj) => obj.PreviousDefaultScreenValue,
                    (ESpace obj, PreviousValue val) => obj.PreviousDefaultScreenValue = val);
        #endregion


        #region Property PreviousDefaultScreenValue
        public static readonly PropertyMetadata PreviousDefaultScreenValuePropertyMetadata =
        new PropertyMetadata("PreviousDefaultScreenValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Captures DefaultScreenPropertyDescriptor when initialized, so that region must remain
        /// above this one.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ESpace> PreviousDefaultScreenValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDefaultScreenValue", "PreviousDefaultScreenValue", null, null, true, false, false, false, false, false, false, null),
                    (ESpace o) => PreviousDefaultScreenValuePropertyMetadata,
                    (ESpace obj) => obj.PreviousDefaultScreenValue,
                    DefaultScreenPropertyDescriptor);
        #endregion


        #region Property SplashScreen
        public static readonly PropertyMetadata SplashScreenPropertyMetadata =
        new PropertyMetadata("SplashScreen", "SplashScreen", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Same PropertyType and same two-accessor shape as DefaultScreen, but built from its own
        /// SplashScreenPropertyDescriptor type.
        /// </summary>
        public static readonly SplashScreenPropertyDescriptor<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl> SplashScreenPropertyDescriptor = new SplashScreenPropertyDescriptor<ESpace, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl>(
                    new PropertyDescriptorInfo(PropertyType.ModuleBasedScreenWithUrlFK, "SplashScreen", "Splash Screen", null, "Web", false, false, false, true, true, false, false, null),
                    (ESpace o) => SplashScreenPropertyMetadata,
                    (ESpace obj) => obj.SplashScreen,
                    (ESpace obj, global::ServiceStudio.Model.Interfaces.IWebDestinationWithUrl val) => obj.SplashScreen = val,
                    (ESpace obj) => obj.PreviousSplashScreenValue,
                    (ESpace obj, PreviousValue val) => obj.PreviousSplashScreenValue = val);
        #endregion


        #region Property PreviousSplashScreenValue
        public static readonly PropertyMetadata PreviousSplashScreenValuePropertyMetadata =
        new PropertyMetadata("PreviousSplashScreenValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Captures SplashScreenPropertyDescriptor at initialization, so the SplashScreen region
        /// has to stay above.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ESpace> PreviousSplashScreenValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousSplashScreenValue", "PreviousSplashScreenValue", null, null, true, false, false, false, false, false, false, null),
                    (ESpace o) => PreviousSplashScreenValuePropertyMetadata,
                    (ESpace obj) => obj.PreviousSplashScreenValue,
                    SplashScreenPropertyDescriptor);
        #endregion


        #region Property GlobalErrorHandler
        public static readonly PropertyMetadata GlobalErrorHandlerPropertyMetadata =
        new PropertyMetadata("GlobalErrorHandler", "GlobalErrorHandler", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// PropertyType.WebFlowFK with the label "Global Exception Handler", which differs from the
        /// property name. It is a dedicated non-generic descriptor type.
        /// </summary>
        public static readonly GlobalErrorHandlerPropertyDescriptor GlobalErrorHandlerPropertyDescriptor = new GlobalErrorHandlerPropertyDescriptor(
           new PropertyDescriptorInfo(PropertyType.WebFlowFK, "GlobalErrorHandler", "Global Exception Handler", null, "Web", false, false, false, true, true, false, false, null),
                    (ESpace o) => GlobalErrorHandlerPropertyMetadata,
                    (ESpace obj) => obj.GlobalErrorHandler,
                    (ESpace obj, global::ServiceStudio.Model.Interfaces.IExceptionHandler val) => obj.GlobalErrorHandler = val,
                    (ESpace obj) => obj.PreviousGlobalErrorHandlerValue,
                    (ESpace obj, PreviousValue val) => obj.PreviousGlobalErrorHandlerValue = val);
        #endregion


        #region Property PreviousGlobalErrorHandlerValue
        public static readonly PropertyMetadata PreviousGlobalErrorHandlerValuePropertyMetadata =
        new PropertyMetadata("PreviousGlobalErrorHandlerValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Captures GlobalErrorHandlerPropertyDescriptor at initialization, so it depends on that
        /// field being declared earlier.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<ESpace> PreviousGlobalErrorHandlerValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ESpace>(
                    new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousGlobalErrorHandlerValue", "PreviousGlobalErrorHandlerValue", null, null, true, false, false, false, false, false, false, null),
                    (ESpace o) => PreviousGlobalErrorHandlerValuePropertyMetadata,
                    (ESpace obj) => obj.PreviousGlobalErrorHandlerValue,
                    GlobalErrorHandlerPropertyDescriptor);
        #endregion


        #region Property UseThemeErrorHandler
        /// <summary>
        /// Uses the shorter constructor form ending in true, with a null second name like
        /// UsesLicensedCache.
        /// </summary>
        public static readonly PropertyMetadata UseThemeErrorHandlerPropertyMetadata =
        new PropertyMetadata("UseThemeErrorHandler", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// Its label, "Use the Default Theme's Error Handler", contains an apostrophe that must
        /// stay inside the C# string as written.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> UseThemeErrorHandlerPropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "UseThemeErrorHandler", "Use the Default Theme's Error Handler", null, null, false, false, false, true, true, false, false, (obj) => false),
            (ESpace o) => UseThemeErrorHandlerPropertyMetadata,
            (ESpace obj) => obj.UseThemeErrorHandler,
            (ESpace obj, bool val) => obj.UseThemeErrorHandler = val);
        #endregion


        #region Property DefaultTransition
        public static readonly PropertyMetadata DefaultTransitionPropertyMetadata =
        new PropertyMetadata("DefaultTransition", "DefaultTransition", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Enum descriptor that reads its default from DefaultTransitionDefaultValue, with no
        /// category string.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, TransitionType> DefaultTransitionPropertyDescriptor = new EnumPropertyDescriptor<ESpace, TransitionType>(
            new PropertyDescriptorInfo(PropertyType.Enum, "DefaultTransition", "Default Transition", null, null, false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DefaultTransitionDefaultValue),
            (ESpace o) => DefaultTransitionPropertyMetadata,
            (ESpace obj) => obj.DefaultTransition,
            (ESpace obj, TransitionType val) => obj.DefaultTransition = val);
        #endregion


        #region Property Timeout
        public static readonly PropertyMetadata TimeoutPropertyMetadata =
        new PropertyMetadata("Timeout", "Timeout", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// PropertyType.Integer backed by a nullable descriptor. The getter can yield null and the
        /// setter accepts null to clear the value; the label shown is "Server Request Timeout".
        /// </summary>
        public static readonly NullableIntegerPropertyDescriptor<ESpace> TimeoutPropertyDescriptor = new NullableIntegerPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Integer, "Timeout", "Server Request Timeout", null, null, false, false, false, true, true, false, false, null),
            (ESpace o) => TimeoutPropertyMetadata,
            (ESpace obj) => obj.Timeout,
            (ESpace obj, int? val) => obj.Timeout = val);
        #endregion


        #region Property MandatoryValidatorMsg
        /// <summary>
        /// The text argument is the message wrapped in its own double quotes, written as escaped
        /// quotes inside the C# literal. The second name, "MandatoryInput", differs from the
        /// property name.
        /// </summary>
        public static readonly PropertyMetadata MandatoryValidatorMsgPropertyMetadata =
        new PropertyMetadata("MandatoryValidatorMsg", "MandatoryInput", false, "\"Required field!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Every validator message descriptor passes a trailing false after the setter, shares the
        /// "Validation Messages" category, and takes its default from a per-property DefaultValue
        /// member.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> MandatoryValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "MandatoryValidatorMsg", "Mandatory Input", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).MandatoryValidatorMsgDefaultValue),
            (ESpace o) => MandatoryValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.MandatoryValidatorMsg,
            (ESpace obj, string val) => obj.MandatoryValidatorMsg = val, false);
        #endregion


        #region Property IntegerValidatorMsg
        /// <summary>
        /// Second name "InvalidInteger". All the validator records below keep this pattern of
        /// quoted text plus an "Invalid…" second name.
        /// </summary>
        public static readonly PropertyMetadata IntegerValidatorMsgPropertyMetadata =
        new PropertyMetadata("IntegerValidatorMsg", "InvalidInteger", false, "\"Integer expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> IntegerValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "IntegerValidatorMsg", "Invalid Integer", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).IntegerValidatorMsgDefaultValue),
            (ESpace o) => IntegerValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.IntegerValidatorMsg,
            (ESpace obj, string val) => obj.IntegerValidatorMsg = val, false);
        #endregion


        #region Property DecimalValidatorMsg
        public static readonly PropertyMetadata DecimalValidatorMsgPropertyMetadata =
        new PropertyMetadata("DecimalValidatorMsg", "InvalidDecimal", false, "\"Decimal expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Same shape as the integer validator, pointed at DecimalValidatorMsg and
        /// DecimalValidatorMsgDefaultValue.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> DecimalValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "DecimalValidatorMsg", "Invalid Decimal", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DecimalValidatorMsgDefaultValue),
            (ESpace o) => DecimalValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.DecimalValidatorMsg,
            (ESpace obj, string val) => obj.DecimalValidatorMsg = val, false);
        #endregion


        #region Property CurrencyValidatorMsg
        public static readonly PropertyMetadata CurrencyValidatorMsgPropertyMetadata =
        new PropertyMetadata("CurrencyValidatorMsg", "InvalidCurrency", false, "\"Currency expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> CurrencyValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "CurrencyValidatorMsg", "Invalid Currency", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).CurrencyValidatorMsgDefaultValue),
            (ESpace o) => CurrencyValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.CurrencyValidatorMsg,
            (ESpace obj, string val) => obj.CurrencyValidatorMsg = val, false);
        #endregion


        #region Property DateValidatorMsg
        public static readonly PropertyMetadata DateValidatorMsgPropertyMetadata =
        new PropertyMetadata("DateValidatorMsg", "InvalidDate", false, "\"Date expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Date validator descriptor; "Invalid Date" is the label and DateValidatorMsgDefaultValue
        /// the default.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> DateValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "DateValidatorMsg", "Invalid Date", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DateValidatorMsgDefaultValue),
            (ESpace o) => DateValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.DateValidatorMsg,
            (ESpace obj, string val) => obj.DateValidatorMsg = val, false);
        #endregion


        #region Property TimeValidatorMsg
        public static readonly PropertyMetadata TimeValidatorMsgPropertyMetadata =
        new PropertyMetadata("TimeValidatorMsg", "InvalidTime", false, "\"Time expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> TimeValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "TimeValidatorMsg", "Invalid Time", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).TimeValidatorMsgDefaultValue),
            (ESpace o) => TimeValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.TimeValidatorMsg,
            (ESpace obj, string val) => obj.TimeValidatorMsg = val, false);
        #endregion


        #region Property DateTimeValidatorMsg
        public static readonly PropertyMetadata DateTimeValidatorMsgPropertyMetadata =
        new PropertyMetadata("DateTimeValidatorMsg", "InvalidDateTime", false, "\"DateTime expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// DateTime validator descriptor. Its label, "Invalid DateTime", keeps DateTime as one
        /// word, like the property name.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> DateTimeValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "DateTimeValidatorMsg", "Invalid DateTime", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DateTimeValidatorMsgDefaultValue),
            (ESpace o) => DateTimeValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.DateTimeValidatorMsg,
            (ESpace obj, string val) => obj.DateTimeValidatorMsg = val, false);
        #endregion


        #region Property TextValidatorMsg
        public static readonly PropertyMetadata TextValidatorMsgPropertyMetadata =
        new PropertyMetadata("TextValidatorMsg", "InvalidText", false, "\"Text expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> TextValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "TextValidatorMsg", "Invalid Text", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).TextValidatorMsgDefaultValue),
            (ESpace o) => TextValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.TextValidatorMsg,
            (ESpace obj, string val) => obj.TextValidatorMsg = val, false);
        #endregion


        #region Property PhoneNumberValidatorMsg
        public static readonly PropertyMetadata PhoneNumberValidatorMsgPropertyMetadata =
        new PropertyMetadata("PhoneNumberValidatorMsg", "InvalidPhone", false, "\"Phone Number expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// The second name in its record is "InvalidPhone", shorter than the property name, while
        /// the label here reads "Invalid Phone".
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> PhoneNumberValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "PhoneNumberValidatorMsg", "Invalid Phone", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).PhoneNumberValidatorMsgDefaultValue),
            (ESpace o) => PhoneNumberValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.PhoneNumberValidatorMsg,
            (ESpace obj, string val) => obj.PhoneNumberValidatorMsg = val, false);
        #endregion


        #region Property NumericPasswordValidatorMsg
        public static readonly PropertyMetadata NumericPasswordValidatorMsgPropertyMetadata =
        new PropertyMetadata("NumericPasswordValidatorMsg", "InvalidNumericPassword", false, "\"Numeric Password expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> NumericPasswordValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "NumericPasswordValidatorMsg", "Invalid Numeric Password", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).NumericPasswordValidatorMsgDefaultValue),
            (ESpace o) => NumericPasswordValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.NumericPasswordValidatorMsg,
            (ESpace obj, string val) => obj.NumericPasswordValidatorMsg = val, false);
        #endregion


        #region Property EmailValidatorMsg
        public static readonly PropertyMetadata EmailValidatorMsgPropertyMetadata =
        new PropertyMetadata("EmailValidatorMsg", "InvalidEmail", false, "\"Email expected!\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Last descriptor in the "Validation Messages" group.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> EmailValidatorMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "EmailValidatorMsg", "Invalid Email", null, "Validation Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).EmailValidatorMsgDefaultValue),
            (ESpace o) => EmailValidatorMsgPropertyMetadata,
            (ESpace obj) => obj.EmailValidatorMsg,
            (ESpace obj, string val) => obj.EmailValidatorMsg = val, false);
        #endregion


        #region Property UpgradeCompleteMsg
        /// <summary>
        /// Upgrade messages use the same quoted-text pattern as the validators. Their descriptors
        /// share the "Upgrade Messages" category.
        /// </summary>
        public static readonly PropertyMetadata UpgradeCompleteMsgPropertyMetadata =
        new PropertyMetadata("UpgradeCompleteMsg", "UpgradeComplete", false, "\"Your application has been updated to the latest version.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> UpgradeCompleteMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeCompleteMsg", "Upgrade Complete", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeCompleteMsgDefaultValue),
            (ESpace o) => UpgradeCompleteMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeCompleteMsg,
            (ESpace obj, string val) => obj.UpgradeCompleteMsg = val, false);
        #endregion


        #region Property UpgradeFailedMsg
        /// <summary>
        /// Its text is identical to the UpgradeFailedOnResourcesMsg text. They are two separate
        /// literals, so editing one does not change the other.
        /// </summary>
        public static readonly PropertyMetadata UpgradeFailedMsgPropertyMetadata =
        new PropertyMetadata("UpgradeFailedMsg", "UpgradeFailed", false, "\"An error occurred while trying to update the app. If you want to retry the update, restart the app.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> UpgradeFailedMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeFailedMsg", "Upgrade Failed", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeFailedMsgDefaultValue),
            (ESpace o) => UpgradeFailedMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeFailedMsg,
            (ESpace obj, string val) => obj.UpgradeFailedMsg = val, false);
        #endregion


        #region Property UpgradeFailedOnResourcesMsg
        /// <summary>
        /// Starts with the same wording as UpgradeFailedMsg. UpgradeFailedOnDataModelMsg extends
        /// that wording with a reinstall warning.
        /// </summary>
        public static readonly PropertyMetadata UpgradeFailedOnResourcesMsgPropertyMetadata =
        new PropertyMetadata("UpgradeFailedOnResourcesMsg", "UpgradeFailedOnResources", false, "\"An error occurred while trying to update the app. If you want to retry the update, restart the app.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> UpgradeFailedOnResourcesMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeFailedOnResourcesMsg", "Upgrade Failed on Resources", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeFailedOnResourcesMsgDefaultValue),
            (ESpace o) => UpgradeFailedOnResourcesMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeFailedOnResourcesMsg,
            (ESpace obj, string val) => obj.UpgradeFailedOnResourcesMsg = val, false);
        #endregion


        #region Property UpgradeFailedOnDataModelMsg
        public static readonly PropertyMetadata UpgradeFailedOnDataModelMsgPropertyMetadata =
        new PropertyMetadata("UpgradeFailedOnDataModelMsg", "UpgradeFailedOnDataModel", false, "\"An error occurred while trying to update the app. If you want to retry the update, restart the app. If the problem persists you can reinstall, but all local data will be lost.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Same descriptor shape as the other upgrade messages, defaulting through
        /// UpgradeFailedOnDataModelMsgDefaultValue.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> UpgradeFailedOnDataModelMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeFailedOnDataModelMsg", "Upgrade Failed on Data Model", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeFailedOnDataModelMsgDefaultValue),
            (ESpace o) => UpgradeFailedOnDataModelMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeFailedOnDataModelMsg,
            (ESpace obj, string val) => obj.UpgradeFailedOnDataModelMsg = val, false);
        #endregion


        #region Property UpgradeRequiredMsg
        public static readonly PropertyMetadata UpgradeRequiredMsgPropertyMetadata =
        new PropertyMetadata("UpgradeRequiredMsg", "UpgradeRequired", false, "\"Your application needs to be updated. Tap here to update.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Descriptor for the plain upgrade-required message; the data-loss variant follows as a
        /// separate property.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> UpgradeRequiredMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeRequiredMsg", "Upgrade Required", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeRequiredMsgDefaultValue),
            (ESpace o) => UpgradeRequiredMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeRequiredMsg,
            (ESpace obj, string val) => obj.UpgradeRequiredMsg = val, false);
        #endregion


        #region Property UpgradeRequiredDataLossMsg
        public static readonly PropertyMetadata UpgradeRequiredDataLossMsgPropertyMetadata =
        new PropertyMetadata("UpgradeRequiredDataLossMsg", "UpgradeRequiredDataLoss", false, "\"Your application needs to be updated. Unsaved data will be lost. Tap here to update.\"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly StringPropertyDescriptor<ESpace> UpgradeRequiredDataLossMsgPropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "UpgradeRequiredDataLossMsg", "Upgrade Required with Data Loss", null, "Upgrade Messages", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UpgradeRequiredDataLossMsgDefaultValue),
            (ESpace o) => UpgradeRequiredDataLossMsgPropertyMetadata,
            (ESpace obj) => obj.UpgradeRequiredDataLossMsg,
            (ESpace obj, string val) => obj.UpgradeRequiredDataLossMsg = val, false);
        #endregion


        #region Property DefaultSMSEncoding
        /// <summary>
        /// Uses the shorter constructor form ending in true. Its second name, "DefaultSmsEncoding",
        /// writes "Sms" in mixed case unlike the property name.
        /// </summary>
        public static readonly PropertyMetadata DefaultSMSEncodingPropertyMetadata =
        new PropertyMetadata("DefaultSMSEncoding", "DefaultSmsEncoding", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// Enum descriptor in the "SMS" category; the default is read from
        /// DefaultSMSEncodingDefaultValue.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, SMSEncoding> DefaultSMSEncodingPropertyDescriptor = new EnumPropertyDescriptor<ESpace, SMSEncoding>(
            new PropertyDescriptorInfo(PropertyType.Enum, "DefaultSMSEncoding", "Default SMS Encoding", null, "SMS", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DefaultSMSEncodingDefaultValue),
            (ESpace o) => DefaultSMSEncodingPropertyMetadata,
            (ESpace obj) => obj.DefaultSMSEncoding,
            (ESpace obj, SMSEncoding val) => obj.DefaultSMSEncoding = val);
        #endregion


        #region Property DefaultSMSSlot
        /// <summary>
        /// Same form as the encoding record. The second name "DefaultSmsSlot" again writes "Sms" in
        /// mixed case.
        /// </summary>
        public static readonly PropertyMetadata DefaultSMSSlotPropertyMetadata =
        new PropertyMetadata("DefaultSMSSlot", "DefaultSmsSlot", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
        public static readonly EnumPropertyDescriptor<ESpace, SMSSlot> DefaultSMSSlotPropertyDescriptor = new EnumPropertyDescriptor<ESpace, SMSSlot>(
            new PropertyDescriptorInfo(PropertyType.Enum, "DefaultSMSSlot", "Default SMS Slot", null, "SMS", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DefaultSMSSlotDefaultValue),
            (ESpace o) => DefaultSMSSlotPropertyMetadata,
            (ESpace obj) => obj.DefaultSMSSlot,
            (ESpace obj, SMSSlot val) => obj.DefaultSMSSlot = val);
        #endregion


        #region Property DefaultDeliveryReport
        public static readonly PropertyMetadata DefaultDeliveryReportPropertyMetadata =
        new PropertyMetadata("DefaultDeliveryReport", "DefaultDeliveryReport", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// Third SMS descriptor. The second name of its record matches the property name exactly,
        /// unlike the two before it.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, SMSDeliveryReport> DefaultDeliveryReportPropertyDescriptor = new EnumPropertyDescriptor<ESpace, SMSDeliveryReport>(
            new PropertyDescriptorInfo(PropertyType.Enum, "DefaultDeliveryReport", "Default Delivery Report", null, "SMS", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).DefaultDeliveryReportDefaultValue),
            (ESpace o) => DefaultDeliveryReportPropertyMetadata,
            (ESpace obj) => obj.DefaultDeliveryReport,
            (ESpace obj, SMSDeliveryReport val) => obj.DefaultDeliveryReport = val);
        #endregion


        #region Property UseCookies
        /// <summary>
        /// The text is "true" without embedded quotes, unlike the message texts, which carry their
        /// own quotes.
        /// </summary>
        public static readonly PropertyMetadata UseCookiesPropertyMetadata =
        new PropertyMetadata("UseCookies", "UseCookies", true, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Boolean descriptor in the "Advanced" category. Its default is read from
        /// UseCookiesDefaultValue instead of being a constant.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> UseCookiesPropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "UseCookies", "Use Cookies", null, "Advanced", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).UseCookiesDefaultValue),
            (ESpace o) => UseCookiesPropertyMetadata,
            (ESpace obj) => obj.UseCookies,
            (ESpace obj, bool val) => obj.UseCookies = val);
        #endregion


        #region Property IsMultitenant
        public static readonly PropertyMetadata IsMultitenantPropertyMetadata =
        new PropertyMetadata("IsMultitenant", "IsMultitenant", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Passes ModelFeatures.MultiTenant as an extra last argument to PropertyDescriptorInfo.
        /// Only three descriptors in this class take such an argument: this one, IsInIsolated and
        /// IsSUFree.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> IsMultitenantPropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "IsMultitenant", "Is Multi-tenant", null, "Advanced", false, false, false, true, true, false, false, (obj) => false, ModelFeatures.ModelFeatures.MultiTenant),
            (ESpace o) => IsMultitenantPropertyMetadata,
            (ESpace obj) => obj.IsMultitenant,
            (ESpace obj, bool val) => obj.IsMultitenant = val);
        #endregion


        #region Property WebScreenRenderingMode
        public static readonly PropertyMetadata WebScreenRenderingModePropertyMetadata =
        new PropertyMetadata("WebScreenRenderingMode", "WebScreenRenderingMode", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Enum descriptor in the "Advanced" category, defaulting through
        /// WebScreenRenderingModeDefaultValue.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, WebScreenRenderingMode> WebScreenRenderingModePropertyDescriptor = new EnumPropertyDescriptor<ESpace, WebScreenRenderingMode>(
            new PropertyDescriptorInfo(PropertyType.Enum, "WebScreenRenderingMode", "Web Screen Rendering Mode", null, "Advanced", false, false, false, true, true, false, false, (obj) => ((ESpace)obj).WebScreenRenderingModeDefaultValue),
            (ESpace o) => WebScreenRenderingModePropertyMetadata,
            (ESpace obj) => obj.WebScreenRenderingMode,
            (ESpace obj, WebScreenRenderingMode val) => obj.WebScreenRenderingMode = val);
        #endregion


        #region Property WebServicesNamespace
        public static readonly PropertyMetadata WebServicesNamespacePropertyMetadata =
        new PropertyMetadata("WebServicesNamespace", "WebServicesNamespace", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// String descriptor with a null default lambda, so no fallback value is offered for this
        /// namespace.
        /// </summary>
        public static readonly StringPropertyDescriptor<ESpace> WebServicesNamespacePropertyDescriptor = new StringPropertyDescriptor<ESpace>(
            new PropertyDescriptorInfo(PropertyType.String, "WebServicesNamespace", "Web Services Namespace", null, "Advanced", false, false, false, true, true, false, false, null),
            (ESpace o) => WebServicesNamespacePropertyMetadata,
            (ESpace obj) => obj.WebServicesNamespace,
            (ESpace obj, string val) => obj.WebServicesNamespace = val, false);
        #endregion


        #region Property IsInIsolated
        /// <summary>
        /// Uses the shorter form ending in true, with the thirteenth argument also true.
        /// </summary>
        public static readonly PropertyMetadata IsInIsolatedPropertyMetadata =
        new PropertyMetadata("IsInIsolated", "IsInIsolated", false, string.Empty, false, false, false, false, false, false, false, false, true, false, false, false, false, true);
        /// <summary>
        /// Tied to ModelFeatures.MarkInIsolatedDB. It has no category string and a constant false
        /// default.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> IsInIsolatedPropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
                             new PropertyDescriptorInfo(PropertyType.Boolean, "IsInIsolated", "Is In Isolated", null, null, false, false, false, true, true, false, false, (obj) => false, ModelFeatures.ModelFeatures.MarkInIsolatedDB),
             (ESpace o) => IsInIsolatedPropertyMetadata,
             (ESpace obj) => obj.IsInIsolated,
             (ESpace obj, bool val) => obj.IsInIsolated = val);
        #endregion


        #region Property IsSUFree
        /// <summary>
        /// Its second name is null, as for UsesLicensedCache and UseThemeErrorHandler.
        /// </summary>
        public static readonly PropertyMetadata IsSUFreePropertyMetadata =
        new PropertyMetadata("IsSUFree", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// Tied to ModelFeatures.SUFreeModule. The label repeats the property name as is.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<ESpace> IsSUFreePropertyDescriptor = new BooleanPropertyDescriptor<ESpace>(
                             new PropertyDescriptorInfo(PropertyType.Boolean, "IsSUFree", "IsSUFree", null, null, false, false, false, true, true, false, false, (obj) => false, ModelFeatures.ModelFeatures.SUFreeModule),
             (ESpace o) => IsSUFreePropertyMetadata,
             (ESpace obj) => obj.IsSUFree,
             (ESpace obj, bool val) => obj.IsSUFree = val);
        #endregion


        #region Property CreatedByTool
        /// <summary>
        /// Shorter form with a null second name and false in every flag position except the last.
        /// </summary>
        public static readonly PropertyMetadata CreatedByToolPropertyMetadata =
        new PropertyMetadata("CreatedByTool", null, false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true);
        /// <summary>
        /// Enum descriptor whose default comes from CreatedByToolDefaultValue; its label is the raw
        /// property name.
        /// </summary>
        public static readonly EnumPropertyDescriptor<ESpace, CreatedByTool> CreatedByToolPropertyDescriptor = new EnumPropertyDescriptor<ESpace, CreatedByTool>(
                             new PropertyDescriptorInfo(PropertyType.Enum, "CreatedByTool", "CreatedByTool", null, null, false, false, false, true, true, false, false, (obj) => ((ESpace)obj).CreatedByToolDefaultValue),
             (ESpace o) => CreatedByToolPropertyMetadata,
             (ESpace obj) => obj.CreatedByTool,
             (ESpace obj, CreatedByTool val) => obj.CreatedByTool = val);
        #endregion


        #region Collection JavaScript
        /// <summary>
        /// Collection regions pair a getter/setter over the backing field with a
        /// CollectionMetadata. JavaScript holds a single object rather than an ISSCollection. Like
        /// the other single-object members here (InvisibleStyleSheet, PreviousScreen, Sentinel,
        /// EspaceConfigurations), its third and fourth flags are both true.
        /// </summary>
        private static readonly Func<ESpace, JavaScript> _javaScriptGetter = (ESpace obj) => obj._javaScript;
        private static readonly Action<ESpace, JavaScript> _javaScriptSetter = (ESpace obj, JavaScript val) => { obj._javaScript = val; };
        /// <summary>
        /// Arguments are the CollectionIndex, a name, seven flags, a label or null, a group string,
        /// a flag and the Kind type. Some records append further flags.
        /// </summary>
        public static readonly CollectionMetadata JavaScriptCollectionMetadata =
            new CollectionMetadata(CollectionIndex.JavaScript, "JavaScript", false, false, true, true, false, true, false, null, "Interface", false, typeof(JavaScript.Kind));
        

        #endregion


        #region Collection InvisibleStyleSheet
        /// <summary>
        /// Single-object member: the getter returns the one InvisibleWebStyleSheet instance or
        /// null, not a collection.
        /// </summary>
        private static readonly Func<ESpace, InvisibleWebStyleSheet> _invisibleStyleSheetGetter = (ESpace obj) => obj._invisibleStyleSheet;
        private static readonly Action<ESpace, InvisibleWebStyleSheet> _invisibleStyleSheetSetter = (ESpace obj, InvisibleWebStyleSheet val) => { obj._invisibleStyleSheet = val; };
        /// <summary>
        /// Its name, "StyleSheet", drops the "Invisible" part of the index name.
        /// </summary>
        public static readonly CollectionMetadata InvisibleStyleSheetCollectionMetadata =
            new CollectionMetadata(CollectionIndex.InvisibleStyleSheet, "StyleSheet", false, false, true, true, false, false, false, null, "Interface", false, typeof(InvisibleWebStyleSheet.Kind));
        

        #endregion


        #region Collection Processes
        /// <summary>
        /// From here on, members held as ISSCollection have false in both the third and fourth flag
        /// positions.
        /// </summary>
        private static readonly Func<ESpace, ISSCollection<Flows.Process>> _processesGetter = (ESpace obj) => obj._processes;
        private static readonly Action<ESpace, ISSCollection<Flows.Process>> _processesSetter = (ESpace obj, ISSCollection<Flows.Process> val) => { obj._processes = val; };
        /// <summary>
        /// Both the label and the group are "Processes". The seventh flag is true here, as it is
        /// for SystemActions, WebReferences, References and the custom client and service
        /// collections.
        /// </summary>
        public static readonly CollectionMetadata ProcessesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Processes, "Processes", true, true, false, false, true, true, true, "Processes", "Processes", false, typeof(Flows.Process.Kind));
        

        #endregion


        #region Collection WebFlows
        private static readonly Func<ESpace, ISSCollection<Flows.WebFlow>> _webFlowsGetter = (ESpace obj) => obj._webFlows;
        private static readonly Action<ESpace, ISSCollection<Flows.WebFlow>> _webFlowsSetter = (ESpace obj, ISSCollection<Flows.WebFlow> val) => { obj._webFlows = val; };
        /// <summary>
        /// Label "UI Flows" in the "Interface" group. NRWebFlows and SMSFlows carry the same label
        /// and group.
        /// </summary>
        public static readonly CollectionMetadata WebFlowsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.WebFlows, "WebFlows", true, true, false, false, true, true, false, "UI Flows", "Interface", false, typeof(Flows.WebFlow.Kind));
        

        #endregion


        #region Collection NRWebFlows
        private static readonly Func<ESpace, ISSCollection<NRFlows.WebFlow>> _nrWebFlowsGetter = (ESpace obj) => obj._nrWebFlows;
        
        private static readonly Action<ESpace, ISSCollection<NRFlows.WebFlow>> _nrWebFlowsSetter = (ESpace obj, ISSCollection<NRFlows.WebFlow> val) => { obj._nrWebFlows = val; };
        
        
        

        /// <summary>
        /// The name "Flows" differs from the index name NRWebFlows. Its label and group match
        /// WebFlows, so the index and the Kind type are what tell them apart.
        /// </summary>
        public static readonly CollectionMetadata NRWebFlowsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.NRWebFlows, "Flows", true, true, false, false, true, true, false, "UI Flows", "Interface", false, typeof(NRFlows.WebFlow.Kind));
        
        #endregion


        #region Collection SMSFlows
        private static readonly Func<ESpace, ISSCollection<Flows.SMSFlow>> _smsFlowsGetter = (ESpace obj) => obj._smsFlows;
        private static readonly Action<ESpace, ISSCollection<Flows.SMSFlow>> _smsFlowsSetter = (ESpace obj, ISSCollection<Flows.SMSFlow> val) => { obj._smsFlows = val; };
        /// <summary>
        /// The name "SmsFlows" writes "Sms" in mixed case while the index is SMSFlows.
        /// </summary>
        public static readonly CollectionMetadata SMSFlowsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SMSFlows, "SmsFlows", true, true, false, false, true, true, false, "UI Flows", "Interface", false, typeof(Flows.SMSFlow.Kind));
        

        #endregion


        #region Collection UserActions
        private static readonly Func<ESpace, ISSCollection<Flows.UserAction>> _userActionsGetter = (ESpace obj) => obj._userActions;
        private static readonly Action<ESpace, ISSCollection<Flows.UserAction>> _userActionsSetter = (ESpace obj, ISSCollection<Flows.UserAction> val) => { obj._userActions = val; };
        /// <summary>
        /// The name "Actions" and the label "Server Actions" both differ from the index name
        /// UserActions.
        /// </summary>
        public static readonly CollectionMetadata UserActionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.UserActions, "Actions", true, true, false, false, true, true, false, "Server Actions", "Logic", false, typeof(Flows.UserAction.Kind));
        

        #endregion


        #region Collection ServiceAPIMethods
        private static readonly Func<ESpace, ISSCollection<Flows.ServiceAPIMethod>> _serviceAPIMethodsGetter = (ESpace obj) => obj._serviceAPIMethods;
        
        private static readonly Action<ESpace, ISSCollection<Flows.ServiceAPIMethod>> _serviceAPIMethodsSetter = (ESpace obj, ISSCollection<Flows.ServiceAPIMethod> val) => { obj._serviceAPIMethods = val; };
        

        /// <summary>
        /// Label "Service Actions" in the "Logic" group, beside the server and client action
        /// collections.
        /// </summary>
        public static readonly CollectionMetadata ServiceAPIMethodsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ServiceAPIMethods, "ServiceAPIMethods", true, true, false, false, true, true, false, "Service Actions", "Logic", false, typeof(Flows.ServiceAPIMethod.Kind));
        

        #endregion


        #region Collection ClientActionFlows
        private static readonly Func<ESpace, ISSCollection<NRFlows.ClientActionFlow>> _clientActionFlowsGetter = (ESpace obj) => obj._clientActionFlows;
        private static readonly Action<ESpace, ISSCollection<NRFlows.ClientActionFlow>> _clientActionFlowsSetter = (ESpace obj, ISSCollection<NRFlows.ClientActionFlow> val) => { obj._clientActionFlows = val; };
        /// <summary>
        /// The name "ClientActions" drops "Flow" from the index name.
        /// </summary>
        public static readonly CollectionMetadata ClientActionFlowsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ClientActionFlows, "ClientActions", true, true, false, false, true, true, false, "Client Actions", "Logic", false, typeof(NRFlows.ClientActionFlow.Kind));
        

        #endregion


        #region Collection SystemActions
        private static readonly Func<ESpace, ISSCollection<Flows.AbstractSystemServerAction>> _systemActionsGetter = (ESpace obj) => obj._systemActions;
        private static readonly Action<ESpace, ISSCollection<Flows.AbstractSystemServerAction>> _systemActionsSetter = (ESpace obj, ISSCollection<Flows.AbstractSystemServerAction> val) => { obj._systemActions = val; };
        /// <summary>
        /// The first flag is false, unlike UserActions. The name "SystemActions" is shared with
        /// SystemClientActions, and the Kind type is a standalone AbstractSystemServerActionKind,
        /// not a nested Kind.
        /// </summary>
        public static readonly CollectionMetadata SystemActionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SystemActions, "SystemActions", false, true, false, false, true, true, true, "Server Actions", "Logic", false, typeof(Flows.AbstractSystemServerActionKind));
        

        #endregion


        #region Collection SystemClientActions
        private static readonly Func<ESpace, ISSCollection<NRFlows.AbstractSystemClientAction>> _systemClientActionsGetter = (ESpace obj) => obj._systemClientActions;
        private static readonly Action<ESpace, ISSCollection<NRFlows.AbstractSystemClientAction>> _systemClientActionsSetter = (ESpace obj, ISSCollection<NRFlows.AbstractSystemClientAction> val) => { obj._systemClientActions = val; };
        /// <summary>
        /// Same name string as SystemActions. Only the CollectionIndex, label and Kind type differ
        /// between the two records.
        /// </summary>
        public static readonly CollectionMetadata SystemClientActionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SystemClientActions, "SystemActions", false, true, false, false, true, true, true, "Client Actions", "Logic", false, typeof(NRFlows.AbstractSystemClientActionKind));
        

        
        #endregion


        #region Collection WebServices
        private static readonly Func<ESpace, ISSCollection<WebService>> _webServicesGetter = (ESpace obj) => obj._webServices;
        private static readonly Action<ESpace, ISSCollection<WebService>> _webServicesSetter = (ESpace obj, ISSCollection<WebService> val) => { obj._webServices = val; };
        /// <summary>
        /// Labelled "Integrations" with WebReferences and the custom clients and services, but its
        /// seventh flag is false.
        /// </summary>
        public static readonly CollectionMetadata WebServicesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.WebServices, "WebServices", true, true, false, false, true, true, false, "Integrations", "Logic", false, typeof(WebService.Kind));
        

        #endregion


        #region Collection WebReferences
        private static readonly Func<ESpace, ISSCollection<WebReference>> _webReferencesGetter = (ESpace obj) => obj._webReferences;
        private static readonly Action<ESpace, ISSCollection<WebReference>> _webReferencesSetter = (ESpace obj, ISSCollection<WebReference> val) => { obj._webReferences = val; };
        /// <summary>
        /// Same label and group as WebServices, with the seventh flag true.
        /// </summary>
        public static readonly CollectionMetadata WebReferencesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.WebReferences, "WebReferences", true, true, false, false, true, true, true, "Integrations", "Logic", false, typeof(WebReference.Kind));
        

        #endregion


        #region Collection Entities
        private static readonly Func<ESpace, ISSCollection<Entity>> _entitiesGetter = (ESpace obj) => obj._entities;
        private static readonly Action<ESpace, ISSCollection<Entity>> _entitiesSetter = (ESpace obj, ISSCollection<Entity> val) => { obj._entities = val; };
        /// <summary>
        /// Label and name are both "Entities", in the "Data" group with the structures, variables,
        /// locales and resources.
        /// </summary>
        public static readonly CollectionMetadata EntitiesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Entities, "Entities", true, true, false, false, true, true, false, "Entities", "Data", false, typeof(Entity.Kind));
        

        #endregion


        #region Collection Structures
        private static readonly Func<ESpace, ISSCollection<Structure>> _structuresGetter = (ESpace obj) => obj._structures;
        private static readonly Action<ESpace, ISSCollection<Structure>> _structuresSetter = (ESpace obj, ISSCollection<Structure> val) => { obj._structures = val; };
        /// <summary>
        /// Same flag pattern as Entities, in the "Data" group.
        /// </summary>
        public static readonly CollectionMetadata StructuresCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Structures, "Structures", true, true, false, false, true, true, false, "Structures", "Data", false, typeof(Structure.Kind));
        

        #endregion


        #region Collection ClientVariables
        private static readonly Func<ESpace, ISSCollection<Variables.ClientVariable>> _clientVariablesGetter = (ESpace obj) => obj._clientVariables;
        private static readonly Action<ESpace, ISSCollection<Variables.ClientVariable>> _clientVariablesSetter = (ESpace obj, ISSCollection<Variables.ClientVariable> val) => { obj._clientVariables = val; };
        /// <summary>
        /// Element type comes from the Variables namespace, as for SessionVariables and
        /// SiteProperties.
        /// </summary>
        public static readonly CollectionMetadata ClientVariablesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ClientVariables, "ClientVariables", true, true, false, false, true, true, false, "Client Variables", "Data", false, typeof(Variables.ClientVariable.Kind));
        

        #endregion


        #region Collection SessionVariables
        private static readonly Func<ESpace, ISSCollection<Variables.SessionVariable>> _sessionVariablesGetter = (ESpace obj) => obj._sessionVariables;
        private static readonly Action<ESpace, ISSCollection<Variables.SessionVariable>> _sessionVariablesSetter = (ESpace obj, ISSCollection<Variables.SessionVariable> val) => { obj._sessionVariables = val; };
        /// <summary>
        /// Same shape as ClientVariables, labelled "Session Variables".
        /// </summary>
        public static readonly CollectionMetadata SessionVariablesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SessionVariables, "SessionVariables", true, true, false, false, true, true, false, "Session Variables", "Data", false, typeof(Variables.SessionVariable.Kind));
        

        #endregion


        #region Collection SiteProperties
        private static readonly Func<ESpace, ISSCollection<Variables.SiteProperty>> _sitePropertiesGetter = (ESpace obj) => obj._siteProperties;
        private static readonly Action<ESpace, ISSCollection<Variables.SiteProperty>> _sitePropertiesSetter = (ESpace obj, ISSCollection<Variables.SiteProperty> val) => { obj._siteProperties = val; };
        /// <summary>
        /// Same shape as the other variable collections, labelled "Site Properties".
        /// </summary>
        public static readonly CollectionMetadata SitePropertiesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SiteProperties, "SiteProperties", true, true, false, false, true, true, false, "Site Properties", "Data", false, typeof(Variables.SiteProperty.Kind));
        

        #endregion


        #region Collection Timers
        private static readonly Func<ESpace, ISSCollection<Timer>> _timersGetter = (ESpace obj) => obj._timers;
        private static readonly Action<ESpace, ISSCollection<Timer>> _timersSetter = (ESpace obj, ISSCollection<Timer> val) => { obj._timers = val; };
        /// <summary>
        /// Labelled "Timers" but grouped under "Processes", not "Logic".
        /// </summary>
        public static readonly CollectionMetadata TimersCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Timers, "Timers", true, true, false, false, true, true, false, "Timers", "Processes", false, typeof(Timer.Kind));
        

        #endregion


        #region Collection Roles
        private static readonly Func<ESpace, ISSCollection<Role>> _rolesGetter = (ESpace obj) => obj._roles;
        private static readonly Action<ESpace, ISSCollection<Role>> _rolesSetter = (ESpace obj, ISSCollection<Role> val) => { obj._roles = val; };
        /// <summary>
        /// Labelled "Roles" in the "Logic" group; SystemRoles shares that label.
        /// </summary>
        public static readonly CollectionMetadata RolesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Roles, "Roles", true, true, false, false, true, true, false, "Roles", "Logic", false, typeof(Role.Kind));
        

        #endregion


        #region Collection SystemRoles
        private static readonly Func<ESpace, ISSCollection<SystemRole>> _systemRolesGetter = (ESpace obj) => obj._systemRoles;
        private static readonly Action<ESpace, ISSCollection<SystemRole>> _systemRolesSetter = (ESpace obj, ISSCollection<SystemRole> val) => { obj._systemRoles = val; };
        /// <summary>
        /// Shares the "Roles" label with Roles, but its second flag is false.
        /// </summary>
        public static readonly CollectionMetadata SystemRolesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SystemRoles, "SystemRoles", true, false, false, false, true, true, false, "Roles", "Logic", false, typeof(SystemRole.Kind));
        

        #endregion


        #region Collection UserExceptions
        private static readonly Func<ESpace, ISSCollection<UserException>> _userExceptionsGetter = (ESpace obj) => obj._userExceptions;
        private static readonly Action<ESpace, ISSCollection<UserException>> _userExceptionsSetter = (ESpace obj, ISSCollection<UserException> val) => { obj._userExceptions = val; };
        /// <summary>
        /// The name is "Exceptions", not the index name. The flag after the group string is true
        /// here, as for RoleExceptions and Folders only.
        /// </summary>
        public static readonly CollectionMetadata UserExceptionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.UserExceptions, "Exceptions", true, true, false, false, true, true, false, "Exceptions", "Logic", true, typeof(UserException.Kind));
        

        #endregion


        #region Collection RoleExceptions
        private static readonly Func<ESpace, ISSCollection<RoleException>> _roleExceptionsGetter = (ESpace obj) => obj._roleExceptions;
        private static readonly Action<ESpace, ISSCollection<RoleException>> _roleExceptionsSetter = (ESpace obj, ISSCollection<RoleException> val) => { obj._roleExceptions = val; };
        /// <summary>
        /// First flag false, unlike UserExceptions. It shares the "Exceptions" label and the true
        /// flag after the group.
        /// </summary>
        public static readonly CollectionMetadata RoleExceptionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.RoleExceptions, "RoleExceptions", false, true, false, false, true, true, false, "Exceptions", "Logic", true, typeof(RoleException.Kind));
        

        #endregion


        #region Collection Images
        private static readonly Func<ESpace, ISSCollection<Image>> _imagesGetter = (ESpace obj) => obj._images;
        private static readonly Action<ESpace, ISSCollection<Image>> _imagesSetter = (ESpace obj, ISSCollection<Image> val) => { obj._images = val; };
        /// <summary>
        /// Images group under "Interface" with the themes, scripts and web flows.
        /// </summary>
        public static readonly CollectionMetadata ImagesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Images, "Images", true, true, false, false, true, true, false, "Images", "Interface", false, typeof(Image.Kind));
        

        #endregion


        #region Collection Locales
        private static readonly Func<ESpace, ISSCollection<Locale>> _localesGetter = (ESpace obj) => obj._locales;
        private static readonly Action<ESpace, ISSCollection<Locale>> _localesSetter = (ESpace obj, ISSCollection<Locale> val) => { obj._locales = val; };
        /// <summary>
        /// Uses a longer form with eight extra flags ending in true, exactly as Resources and
        /// Scripts do.
        /// </summary>
        public static readonly CollectionMetadata LocalesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Locales, "Locales", true, true, false, false, true, true, false, "Multilingual Locales", "Data", false, typeof(Locale.Kind), false, false, false, false, false, false, false, true);
        

        #endregion


        #region Collection Resources
        private static readonly Func<ESpace, ISSCollection<Resource>> _resourcesGetter = (ESpace obj) => obj._resources;
        private static readonly Action<ESpace, ISSCollection<Resource>> _resourcesSetter = (ESpace obj, ISSCollection<Resource> val) => { obj._resources = val; };
        /// <summary>
        /// Same eight-flag tail as Locales and Scripts.
        /// </summary>
        public static readonly CollectionMetadata ResourcesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Resources, "Resources", true, true, false, false, true, true, false, "Resources", "Data", false, typeof(Resource.Kind), false, false, false, false, false, false, false, true);
        

        #endregion


        #region Collection Scripts
        private static readonly Func<ESpace, ISSCollection<Script>> _scriptsGetter = (ESpace obj) => obj._scripts;
        private static readonly Action<ESpace, ISSCollection<Script>> _scriptsSetter = (ESpace obj, ISSCollection<Script> val) => { obj._scripts = val; };
        /// <summary>
        /// Same extended form as Locales and Resources, but grouped under "Interface".
        /// </summary>
        public static readonly CollectionMetadata ScriptsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Scripts, "Scripts", true, true, false, false, true, true, false, "Scripts", "Interface", false, typeof(Script.Kind), false, false, false, false, false, false, false, true);
        

        #endregion


        #region Collection References
        private static readonly Func<ESpace, ISSCollection<Reference>> _referencesGetter = (ESpace obj) => obj._references;
        private static readonly Action<ESpace, ISSCollection<Reference>> _referencesSetter = (ESpace obj, ISSCollection<Reference> val) => { obj._references = val; };
        /// <summary>
        /// Labelled "Dependencies" though the index is References, with the seventh flag true.
        /// </summary>
        public static readonly CollectionMetadata ReferencesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.References, "References", true, true, false, false, true, true, true, "Dependencies", "Logic", false, typeof(Reference.Kind));
        

        #endregion


        #region Collection AnonymousStructures
        private static readonly Func<ESpace, ISSCollection<AnonymousStructure>> _anonymousStructuresGetter = (ESpace obj) => obj._anonymousStructures;
        private static readonly Action<ESpace, ISSCollection<AnonymousStructure>> _anonymousStructuresSetter = (ESpace obj, ISSCollection<AnonymousStructure> val) => { obj._anonymousStructures = val; };
        /// <summary>
        /// The name "RecordTypes" differs from the index. The label is null and the fifth flag
        /// false.
        /// </summary>
        public static readonly CollectionMetadata AnonymousStructuresCollectionMetadata =
            new CollectionMetadata(CollectionIndex.AnonymousStructures, "RecordTypes", true, true, false, false, false, true, false, null, "Data", false, typeof(AnonymousStructure.Kind));
        

        #endregion


        #region Collection ListTypes
        private static readonly Func<ESpace, ISSCollection<ListType>> _listTypesGetter = (ESpace obj) => obj._listTypes;
        private static readonly Action<ESpace, ISSCollection<ListType>> _listTypesSetter = (ESpace obj, ISSCollection<ListType> val) => { obj._listTypes = val; };
        /// <summary>
        /// Label null with the fifth and sixth flags both false.
        /// </summary>
        public static readonly CollectionMetadata ListTypesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ListTypes, "ListTypes", true, true, false, false, false, false, false, null, "Data", false, typeof(ListType.Kind));
        

        #endregion


        #region Collection EntityDiagrams
        /// <summary>
        /// The record below uses the singular name "EntityDiagram" and a first flag of false.
        /// </summary>
        private static readonly Func<ESpace, ISSCollection<Flows.EntityDiagram>> _entityDiagramsGetter = (ESpace obj) => obj._entityDiagrams;
        private static readonly Action<ESpace, ISSCollection<Flows.EntityDiagram>> _entityDiagramsSetter = (ESpace obj, ISSCollection<Flows.EntityDiagram> val) => { obj._entityDiagrams = val; };
        /// <summary>
        /// The index EntityDiagrams is also in the static skip list, so this collection is left
        /// out of runs and test queries unless the run set is empty.
        /// </summary>
        public static readonly CollectionMetadata EntityDiagramsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.EntityDiagrams, "EntityDiagram", false, true, false, false, true, true, false, "Entity Diagrams", "Data", false, typeof(Flows.EntityDiagram.Kind), false, true);
        

        #endregion


        #region Collection UserScriptActions
        /// <summary>
        /// Its index is one of the six CollectionIndex values in the base name set built by the
        /// static constructor.
        /// </summary>
        private static readonly Func<ESpace, ISSCollection<ScriptFlows.UserScriptAction>> _userScriptActionsGetter = (ESpace obj) => obj._userScriptActions;
        private static readonly Action<ESpace, ISSCollection<ScriptFlows.UserScriptAction>> _userScriptActionsSetter = (ESpace obj, ISSCollection<ScriptFlows.UserScriptAction> val) => { obj._userScriptActions = val; };
        /// <summary>
        /// Name null in the "Tutorials" group, with two extra flags (false, true) after the Kind
        /// type.
        /// </summary>
        public static readonly CollectionMetadata UserScriptActionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.UserScriptActions, null, false, true, false, false, true, true, false, "Script Actions", "Tutorials", false, typeof(ScriptFlows.UserScriptAction.Kind), false, true);
        

        #endregion


        #region Collection BuiltinScriptActions
        /// <summary>
        /// Also in the base name set. Its element type has no namespace prefix, unlike
        /// UserScriptActions.
        /// </summary>
        private static readonly Func<ESpace, ISSCollection<BuiltinScriptAction>> _builtinScriptActionsGetter = (ESpace obj) => obj._builtinScriptActions;
        private static readonly Action<ESpace, ISSCollection<BuiltinScriptAction>> _builtinScriptActionsSetter = (ESpace obj, ISSCollection<BuiltinScriptAction> val) => { obj._builtinScriptActions = val; };
        public static readonly CollectionMetadata BuiltinScriptActionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.BuiltinScriptActions, null, false, true, false, false, true, true, false, "Built-in Script Actions", "Tutorials", false, typeof(BuiltinScriptAction.Kind), false, true);
        

        #endregion


        #region Collection MetaEntities
        private static readonly Func<ESpace, ISSCollection<MetaEntity>> _metaEntitiesGetter = (ESpace obj) => obj._metaEntities;
        private static readonly Action<ESpace, ISSCollection<MetaEntity>> _metaEntitiesSetter = (ESpace obj, ISSCollection<MetaEntity> val) => { obj._metaEntities = val; };
        /// <summary>
        /// Uses a nine-flag tail (false, true, then six false, then true), longer than the other
        /// "Tutorials" group records.
        /// </summary>
        public static readonly CollectionMetadata MetaEntitiesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.MetaEntities, null, false, true, false, false, true, true, false, "Meta Entities", "Tutorials", false, typeof(MetaEntity.Kind), false, true, false, false, false, false, false, false, true);
        

        #endregion


        #region Collection Tutorials
        /// <summary>
        /// Held as an ISSSequence rather than an ISSCollection. Like the other sequences here, its
        /// third flag is true and its fourth false.
        /// </summary>
        private static readonly Func<ESpace, ISSSequence<ScriptFlows.Tutorial>> _tutorialsGetter = (ESpace obj) => obj._tutorials;
        private static readonly Action<ESpace, ISSSequence<ScriptFlows.Tutorial>> _tutorialsSetter = (ESpace obj, ISSSequence<ScriptFlows.Tutorial> val) => { obj._tutorials = val; };
        public static readonly CollectionMetadata TutorialsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Tutorials, null, false, true, true, false, true, true, false, "Tutorials", "Tutorials", false, typeof(ScriptFlows.Tutorial.Kind), false, true);
        

        #endregion


        #region Collection TutorialBlocks
        /// <summary>
        /// Shares the "Tutorials" group and the (false, true) tail, but its index is not in the
        /// base name set, unlike Tutorials and ContextualTutorials.
        /// </summary>
        private static readonly Func<ESpace, ISSCollection<ScriptFlows.TutorialBlock>> _tutorialBlocksGetter = (ESpace obj) => obj._tutorialBlocks;
        private static readonly Action<ESpace, ISSCollection<ScriptFlows.TutorialBlock>> _tutorialBlocksSetter = (ESpace obj, ISSCollection<ScriptFlows.TutorialBlock> val) => { obj._tutorialBlocks = val; };
        public static readonly CollectionMetadata TutorialBlocksCollectionMetadata =
            new CollectionMetadata(CollectionIndex.TutorialBlocks, null, false, true, false, false, true, true, false, "Tutorial Blocks", "Tutorials", false, typeof(ScriptFlows.TutorialBlock.Kind), false, true);
        

        #endregion


        #region Collection ContextualTutorials
        private static readonly Func<ESpace, ISSSequence<ScriptFlows.ContextualTutorial>> _contextualTutorialsGetter = (ESpace obj) => obj._contextualTutorials;
        
        private static readonly Action<ESpace, ISSSequence<ScriptFlows.ContextualTutorial>> _contextualTutorialsSetter = (ESpace obj, ISSSequence<ScriptFlows.ContextualTutorial> val) => { obj._contextualTutorials = val; };
        

        /// <summary>
        /// Sequence member with the same flags and tail as Tutorials. Its index is also in the base
        /// name set.
        /// </summary>
        public static readonly CollectionMetadata ContextualTutorialsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ContextualTutorials, null, false, true, true, false, true, true, false, "Contextual Tutorials", "Tutorials", false, typeof(ScriptFlows.ContextualTutorial.Kind), false, true);
        

        #endregion


        #region Collection Themes
        private static readonly Func<ESpace, ISSCollection<Theme>> _themesGetter = (ESpace obj) => obj._themes;
        private static readonly Action<ESpace, ISSCollection<Theme>> _themesSetter = (ESpace obj, ISSCollection<Theme> val) => { obj._themes = val; };
        /// <summary>
        /// Name and label are both "Themes". NRThemes uses the same two strings.
        /// </summary>
        public static readonly CollectionMetadata ThemesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Themes, "Themes", true, true, false, false, true, true, false, "Themes", "Interface", false, typeof(Theme.Kind));
        

        #endregion


        #region Collection NRThemes
        private static readonly Func<ESpace, ISSCollection<ServiceStudio.Model.NewRuntime.Theme>> _nrThemesGetter = (ESpace obj) => obj._nrThemes;
        
        private static readonly Action<ESpace, ISSCollection<ServiceStudio.Model.NewRuntime.Theme>> _nrThemesSetter = (ESpace obj, ISSCollection<ServiceStudio.Model.NewRuntime.Theme> val) => { obj._nrThemes = val; };
        

        /// <summary>
        /// Shares name, label and group with Themes. Only the index and the NewRuntime Kind type
        /// separate them.
        /// </summary>
        public static readonly CollectionMetadata NRThemesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.NRThemes, "Themes", true, true, false, false, true, true, false, "Themes", "Interface", false, typeof(ServiceStudio.Model.NewRuntime.Theme.Kind));
        

        #endregion


        #region Collection TestCases
        private static readonly Func<ESpace, ISSCollection<TestFlows.TestCase>> _testCasesGetter = (ESpace obj) => obj._testCases;
        private static readonly Action<ESpace, ISSCollection<TestFlows.TestCase>> _testCasesSetter = (ESpace obj, ISSCollection<TestFlows.TestCase> val) => { obj._testCases = val; };
        /// <summary>
        /// Name null in the "Tests" group. TestStubs has the same flag pattern.
        /// </summary>
        public static readonly CollectionMetadata TestCasesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.TestCases, null, false, true, false, false, true, true, false, "Test Cases", "Tests", false, typeof(TestFlows.TestCase.Kind));
        

        #endregion


        #region Collection TestCaseFolders
        private static readonly Func<ESpace, ISSCollection<TestCaseFolder>> _testCaseFoldersGetter = (ESpace obj) => obj._testCaseFolders;
        private static readonly Action<ESpace, ISSCollection<TestCaseFolder>> _testCaseFoldersSetter = (ESpace obj, ISSCollection<TestCaseFolder> val) => { obj._testCaseFolders = val; };
        /// <summary>
        /// Has a name string and a false second flag, unlike TestCases.
        /// </summary>
        public static readonly CollectionMetadata TestCaseFoldersCollectionMetadata =
            new CollectionMetadata(CollectionIndex.TestCaseFolders, "TestCaseFolders", true, false, false, false, true, true, false, "Test Cases", "Tests", false, typeof(TestCaseFolder.Kind));
        

        #endregion


        #region Collection TestStubs
        private static readonly Func<ESpace, ISSCollection<TestFlows.TestStub>> _testStubsGetter = (ESpace obj) => obj._testStubs;
        private static readonly Action<ESpace, ISSCollection<TestFlows.TestStub>> _testStubsSetter = (ESpace obj, ISSCollection<TestFlows.TestStub> val) => { obj._testStubs = val; };
        /// <summary>
        /// Same flags as TestCases, labelled "Test Stubs".
        /// </summary>
        public static readonly CollectionMetadata TestStubsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.TestStubs, null, false, true, false, false, true, true, false, "Test Stubs", "Tests", false, typeof(TestFlows.TestStub.Kind));
        

        #endregion


        #region Collection CustomClients
        private static readonly Func<ESpace, ISSCollection<CustomClient>> _customClientsGetter = (ESpace obj) => obj._customClients;
        private static readonly Action<ESpace, ISSCollection<CustomClient>> _customClientsSetter = (ESpace obj, ISSCollection<CustomClient> val) => { obj._customClients = val; };
        /// <summary>
        /// "Integrations" group member with the seventh flag true, like WebReferences and
        /// CustomServices.
        /// </summary>
        public static readonly CollectionMetadata CustomClientsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.CustomClients, "CustomClients", true, true, false, false, true, true, true, "Integrations", "Logic", false, typeof(CustomClient.Kind));
        

        #endregion


        #region Collection CustomServices
        private static readonly Func<ESpace, ISSCollection<CustomService>> _customServicesGetter = (ESpace obj) => obj._customServices;
        private static readonly Action<ESpace, ISSCollection<CustomService>> _customServicesSetter = (ESpace obj, ISSCollection<CustomService> val) => { obj._customServices = val; };
        /// <summary>
        /// Identical flags to CustomClients apart from the index, name, label and Kind type.
        /// </summary>
        public static readonly CollectionMetadata CustomServicesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.CustomServices, "CustomServices", true, true, false, false, true, true, true, "Integrations", "Logic", false, typeof(CustomService.Kind));
        

        #endregion


        #region Collection PreviousScreen
        private static readonly Func<ESpace, PreviousScreen> _previousScreenGetter = (ESpace obj) => obj._previousScreen;
        private static readonly Action<ESpace, PreviousScreen> _previousScreenSetter = (ESpace obj, PreviousScreen val) => { obj._previousScreen = val; };
        /// <summary>
        /// A single object, not a collection. It uses a nine-flag tail of eight false and a final
        /// true.
        /// </summary>
        public static readonly CollectionMetadata PreviousScreenCollectionMetadata =
            new CollectionMetadata(CollectionIndex.PreviousScreen, "PreviousScreen", false, false, true, true, false, true, false, null, "Interface", false, typeof(PreviousScreen.Kind), false, false, false, false, false, false, false, false, true);
        

        #endregion


        #region Collection Sentinel
        private static readonly Func<ESpace, ESpaceSentinel> _sentinelGetter = (ESpace obj) => obj._sentinel;
        private static readonly Action<ESpace, ESpaceSentinel> _sentinelSetter = (ESpace obj, ESpaceSentinel val) => { obj._sentinel = val; };
        /// <summary>
        /// Single-object member with a null name and label, grouped under "All".
        /// </summary>
        public static readonly CollectionMetadata SentinelCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Sentinel, null, false, false, true, true, false, false, false, null, "All", false, typeof(ESpaceSentinel.Kind));
        

        #endregion


        #region Collection ScriptDependencies
        private static readonly Func<ESpace, ISSSequence<ScriptDependency>> _scriptDependenciesGetter = (ESpace obj) => obj._scriptDependencies;
        private static readonly Action<ESpace, ISSSequence<ScriptDependency>> _scriptDependenciesSetter = (ESpace obj, ISSSequence<ScriptDependency> val) => { obj._scriptDependencies = val; };
        /// <summary>
        /// Sequence member with a six-flag tail ending in true, and the fifth flag false.
        /// </summary>
        public static readonly CollectionMetadata ScriptDependenciesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.ScriptDependencies, "ScriptDependencies", false, false, true, false, false, false, false, null, "All", false, typeof(ScriptDependency.Kind), false, false, false, false, false, true);
        

        #endregion


        #region Collection EspaceConfigurations
        private static readonly Func<ESpace, EspaceConfigurations> _espaceConfigurationsGetter = (ESpace obj) => obj._espaceConfigurations;
        private static readonly Action<ESpace, EspaceConfigurations> _espaceConfigurationsSetter = (ESpace obj, EspaceConfigurations val) => { obj._espaceConfigurations = val; };
        /// <summary>
        /// Single object, but unlike the other four its second flag is true.
        /// </summary>
        public static readonly CollectionMetadata EspaceConfigurationsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.EspaceConfigurations, "EspaceConfigurations", false, true, true, true, false, true, false, null, "All", false, typeof(EspaceConfigurations.Kind));
        

        #endregion


        #region Collection Folders
        private static readonly Func<ESpace, ISSCollection<ModelFolder>> _foldersGetter = (ESpace obj) => obj._folders;
        private static readonly Action<ESpace, ISSCollection<ModelFolder>> _foldersSetter = (ESpace obj, ISSCollection<ModelFolder> val) => { obj._folders = val; };
        /// <summary>
        /// Grouped under "All" with the flag after the group true, shared only with the two
        /// exception collections.
        /// </summary>
        public static readonly CollectionMetadata FoldersCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Folders, "Folders", true, false, false, false, true, true, false, null, "All", true, typeof(ModelFolder.Kind));
        

        #endregion


        #region Collection DatabaseViews
        private static readonly Func<ESpace, ISSCollection<AbstractReferenceableDatabaseView>> _databaseViewsGetter = (ESpace obj) => obj._databaseViews;
        private static readonly Action<ESpace, ISSCollection<AbstractReferenceableDatabaseView>> _databaseViewsSetter = (ESpace obj, ISSCollection<AbstractReferenceableDatabaseView> val) => { obj._databaseViews = val; };
        /// <summary>
        /// Name null, with both leading flags false. Its Kind type is a standalone
        /// AbstractReferenceableDatabaseViewKind.
        /// </summary>
        public static readonly CollectionMetadata DatabaseViewsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.DatabaseViews, null, false, false, false, false, true, true, false, "Views", "Data", false, typeof(AbstractReferenceableDatabaseViewKind));
        

        #endregion


        #region Collection InitialMetadata
        private static readonly Func<ESpace, ISSSequence<InitialMetadata>> _initialMetadataGetter = (ESpace obj) => obj._initialMetadata;
        private static readonly Action<ESpace, ISSSequence<InitialMetadata>> _initialMetadataSetter = (ESpace obj, ISSSequence<InitialMetadata> val) => { obj._initialMetadata = val; };
        /// <summary>
        /// Sequence with a null name, grouped under "All", with the two-flag tail (false, true).
        /// </summary>
        public static readonly CollectionMetadata InitialMetadataCollectionMetadata =
            new CollectionMetadata(CollectionIndex.InitialMetadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(InitialMetadata.Kind), false, true);
        

        #endregion


        #region Collection Metadata
        private static readonly Func<ESpace, ISSSequence<AbstractMetadata>> _metadataGetter = (ESpace obj) => obj._metadata;
        
        private static readonly Action<ESpace, ISSSequence<AbstractMetadata>> _metadataSetter = (ESpace obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };
        

        /// <summary>
        /// Sequence with a five-flag tail (false, true, false, false, true) and an abstract Kind
        /// type.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true);
        
        #endregion


        #region Collection BasicTypes
        /// <summary>
        /// Metadata only: no getter/setter pair is declared for this index in this class.
        /// </summary>
        public static readonly CollectionMetadata BasicTypesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.BasicTypes, null, false, false, false, false, false, true, false, null, "Data", false, typeof(AbstractTypeKind));
        

        #endregion


        #region Collection StructureTypes
        /// <summary>
        /// Identical to BasicTypes except for the index; both use AbstractTypeKind.
        /// </summary>
        public static readonly CollectionMetadata StructureTypesCollectionMetadata =
            new CollectionMetadata(CollectionIndex.StructureTypes, null, false, false, false, false, false, true, false, null, "Data", false, typeof(AbstractTypeKind));
        

        #endregion


        #region Collection SystemExceptions
        /// <summary>
        /// Metadata only, with the fifth flag true unlike the two type records above, and the label
        /// "Exceptions" in the "Logic" group.
        /// </summary>
        public static readonly CollectionMetadata SystemExceptionsCollectionMetadata =
            new CollectionMetadata(CollectionIndex.SystemExceptions, null, false, false, false, false, true, true, false, "Exceptions", "Logic", false, typeof(AbstractSystemExceptionKind));

        #endregion


        #region Property UsesLicensedCacheValueIsValid
        /// <summary>
        /// A bool pair with no metadata or descriptor here. It is kept apart from
        /// _usesLicensedCache, so setting one leaves the other as it was.
        /// </summary>
        private static readonly Func<ESpace, bool> _usesLicensedCacheValueIsValidGetter = (ESpace obj) => obj._usesLicensedCacheValueIsValid;
        private static readonly Action<ESpace, bool> _usesLicensedCacheValueIsValidSetter = (ESpace obj, bool val) => { obj._usesLicensedCacheValueIsValid = val; };


        #endregion
    }
}
