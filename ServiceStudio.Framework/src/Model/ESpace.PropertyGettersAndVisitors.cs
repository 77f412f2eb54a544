/*
 * Holds the ESpace part that exposes the model's settings as properties, lists them as property
 * descriptors, looks them up by name, validates them and dispatches visitors. Each public setter
 * sends the value through the matching Set method with SetReason.PropertyChanged, and each getter
 * reads the backing field directly. Properties and GetPropertyByName name the same forty-nine
 * ESpace descriptors in the same order, after and before the base class's own. ValidateProperties
 * runs the base checks first, then checks the description length, then checks each default that
 * still remembers a previous referenced element, and finally checks the timeout. Accept and the
 * OnEnter/OnExit hooks hand this object to the visitor.
 */
using UsedImplicitlyAttribute = JetBrains.Annotations.UsedImplicitlyAttribute;
namespace ServiceStudio.Model {
    using System;
    using System.Security.Cryptography;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Applications;
    using BridaNia.Model;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using PropertyDescriptor = Model.PropertyDescriptors.PropertyDescriptor;

    /// <summary>
    /// Defines an element that represents an application. 
    /// While an application can be deployed as a whole, using its eModules, 
    /// an eSpace is a deployment unit, for the end user.
    /// </summary>
    /// <remarks>
    /// An application can be made up of one or more eSpaces. Each one is meant to be
    /// delivered as an independent .NET assembly file; using references among
    /// themselves, in order to call each other.
    /// </remarks>
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_networkCredentials",
        Justification =
            "NetworkCredentials do not need to be disposed. They are just holding in memory the value of the password. In WriteXmlWithoutSavingAsXml, we do a V-DISPOSABLE violation to better support all the network credentials setting logic")]
    public sealed partial class ESpace : AbstractObject, IModule, ServiceStudio.PluginAPI.Model.IEspace {
        /// <summary>
        /// Cache for the Properties getter: null until the first read, then the array built from
        /// the base descriptors followed by the ESpace ones. Nothing shown here sets it back to
        /// null, so the list is built once per instance.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        /// <summary>
        /// Previous value of GlobalErrorHandler, read by ValidateProperties: when it is non-null
        /// and the GlobalErrorHandler property is visible to the user, a message naming the
        /// previous referenced element is added.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "Used in Properties")]
        public PreviousValue PreviousGlobalErrorHandlerValue {
            // Returns the backing field directly and skips the Set method, so a read never changes
            // state.
            get { return _previousGlobalErrorHandlerValue; }
            // The setter is private but still goes through SetPreviousGlobalErrorHandlerValue with
            // SetReason.PropertyChanged, the same path the public setters use. A write here is
            // therefore handled like any other property change.
            private set { SetPreviousGlobalErrorHandlerValue(value, SetReason.PropertyChanged); }
        }
        
        /// <summary>
        /// Previous value of SplashScreen, used by ValidateProperties in the same way as
        /// PreviousGlobalErrorHandlerValue. When it is non-null and SplashScreen is visible to the
        /// user, a message with its PreviousNameUsedInReference is added.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "Used in Properties")]
        public PreviousValue PreviousSplashScreenValue {
            get { return _previousSplashScreenValue; }
            // Private like PreviousGlobalErrorHandlerValue's setter, and routed through
            // SetPreviousSplashScreenValue with SetReason.PropertyChanged.
            private set { SetPreviousSplashScreenValue(value, SetReason.PropertyChanged); }
        }
        
        /// <summary>
        /// Reference to a web destination with a URL. ValidateProperties calls MustNotBeSet on it
        /// whenever PreviousSplashScreenValue is non-null and the property is user-visible.
        /// </summary>
        public IWebDestinationWithUrl SplashScreen {
            get { return _splashScreen; }
            set { SetSplashScreen(value, SetReason.PropertyChanged); }
        }
        #region Public Properties

        /// <summary>
        /// Every public property from here to the end of the region follows one pattern. The getter
        /// returns the underscore field, and the setter calls the matching Set method with
        /// SetReason.PropertyChanged. Code that needs a different SetReason must call the Set
        /// method itself.
        /// </summary>
        public IExceptionHandler GlobalErrorHandler {
            get { return _globalErrorHandler; }
            // GlobalErrorHandler has a previous-value companion, PreviousGlobalErrorHandlerValue,
            // and the two are checked together in ValidateProperties.
            set { SetGlobalErrorHandler(value, SetReason.PropertyChanged); }
        }

        
        public CreatedByTool CreatedByTool {
            get { return _createdByTool;}
            set {SetCreatedByTool(value, SetReason.PropertyChanged);}
        }

        public bool IsSUFree {
            get { return _isSUFree;}
            set {SetIsSUFree(value, SetReason.PropertyChanged);}
        }

        public bool IsInIsolated {
            get { return _isInIsolated;}
            set {SetIsInIsolated(value, SetReason.PropertyChanged);}
        }

        public string WebServicesNamespace {
            get { return _webServicesNamespace; }
            set { SetWebServicesNamespace(value, SetReason.PropertyChanged); }
        }

        public WebScreenRenderingMode WebScreenRenderingMode {
            get { return _webScreenRenderingMode; }
            set { SetWebScreenRenderingMode(value, SetReason.PropertyChanged); }
        }

        public bool IsMultitenant {
            get { return _isMultitenant; }
            set { SetIsMultitenant(value, SetReason.PropertyChanged); }
        }

        public bool UseCookies {
            get { return _useCookies; }
            set { SetUseCookies(value, SetReason.PropertyChanged); }
        }

        public SMSDeliveryReport DefaultDeliveryReport {
            get { return _defaultDeliveryReport; }
            set { SetDefaultDeliveryReport(value, SetReason.PropertyChanged); }
        }

        public SMSSlot DefaultSMSSlot {
            get { return _defaultSMSSlot; }
            set { SetDefaultSMSSlot(value, SetReason.PropertyChanged); }
        }

        public SMSEncoding DefaultSMSEncoding {
            get { return _defaultSMSEncoding; }
            set { SetDefaultSMSEncoding(value, SetReason.PropertyChanged); }
        }

        public string UpgradeRequiredDataLossMsg {
            get { return _upgradeRequiredDataLossMsg; }
            set { SetUpgradeRequiredDataLossMsg(value, SetReason.PropertyChanged); }
        }

        public string UpgradeRequiredMsg {
            get { return _upgradeRequiredMsg; }
            set { SetUpgradeRequiredMsg(value, SetReason.PropertyChanged); }
        }

        public string UpgradeFailedOnDataModelMsg {
            get { return _upgradeFailedOnDataModelMsg; }
            set { SetUpgradeFailedOnDataModelMsg(value, SetReason.PropertyChanged); }
        }

        public string UpgradeFailedOnResourcesMsg {
            get { return _upgradeFailedOnResourcesMsg; }
            set { SetUpgradeFailedOnResourcesMsg(value, SetReason.PropertyChanged); }
        }

        public string UpgradeFailedMsg {
            get { return _upgradeFailedMsg; }
            set { SetUpgradeFailedMsg(value, SetReason.PropertyChanged); }
        }

        public string UpgradeCompleteMsg {
            get { return _upgradeCompleteMsg; }
            set { SetUpgradeCompleteMsg(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The validator message strings below are plain text properties. Each one has a descriptor
        /// listed in Properties and matched in GetPropertyByName, so adding another message needs
        /// an entry in both places.
        /// </summary>
        public string EmailValidatorMsg {
            get { return _emailValidatorMsg; }
            set { SetEmailValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string NumericPasswordValidatorMsg {
            get { return _numericPasswordValidatorMsg; }
            set { SetNumericPasswordValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string PhoneNumberValidatorMsg {
            get { return _phoneNumberValidatorMsg; }
            set { SetPhoneNumberValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string TextValidatorMsg {
            get { return _textValidatorMsg; }
            set { SetTextValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string DateTimeValidatorMsg {
            get { return _dateTimeValidatorMsg; }
            set { SetDateTimeValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string TimeValidatorMsg {
            get { return _timeValidatorMsg; }
            set { SetTimeValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string DateValidatorMsg {
            get { return _dateValidatorMsg; }
            set { SetDateValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string CurrencyValidatorMsg {
            get { return _currencyValidatorMsg; }
            set { SetCurrencyValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string DecimalValidatorMsg {
            get { return _decimalValidatorMsg; }
            set { SetDecimalValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string IntegerValidatorMsg {
            get { return _integerValidatorMsg; }
            set { SetIntegerValidatorMsg(value, SetReason.PropertyChanged); }
        }

        public string MandatoryValidatorMsg {
            get { return _mandatoryValidatorMsg; }
            set { SetMandatoryValidatorMsg(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Nullable, so "no timeout set" is kept apart from any number. ValidateProperties passes a
        /// minimum of 0 to TimeoutPropertyDescriptor.ValidateMinValue for this value.
        /// </summary>
        public int? Timeout {
            get { return _timeout; }
            set { SetTimeout(value, SetReason.PropertyChanged); }
        }

        public TransitionType DefaultTransition {
            get { return _defaultTransition; }
            set { SetDefaultTransition(value, SetReason.PropertyChanged); }
        }

        public bool UseThemeErrorHandler {
            get { return _useThemeErrorHandler; }
            set { SetUseThemeErrorHandler(value, SetReason.PropertyChanged); }
        }
        #endregion // Public Properties

        #region Properties

        /// <summary>
        /// Always false for an ESpace, whatever its state.
        /// </summary>
        public override bool CanBeUserDeleted {
            get { return false; }
        }

        /// <summary>
        /// An ESpace does not take part in Find.
        /// </summary>
        public override bool SupportsFind => false;

        /// <summary>
        /// Throws for every action it is given and never runs it.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            // If this code ever executes, it will result in a bug, and the wrong references being taken out.
            // To solve the bug, ESpace will need to be showed in the Where Used dialog, and all the elements elements inside it too.
            throw new InvalidOperationException("Parent dependent actions not be used on eSpaces");
        }

        #endregion // Properties

        #region Visits

        /// <summary>
        /// Double dispatch: calling visitor.Visit on this picks the Visit overload for ESpace at
        /// compile time. Because the method is sealed, no subclass can send a different type to the
        /// visitor.
        /// </summary>
        [DebuggerNonUserCode, UsedImplicitly]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <summary>
        /// Hands back exactly what the visitor's OnEnter overload for ESpace returns, without
        /// changing it, to the recursive walk that called it.
        /// </summary>
        [DebuggerNonUserCode, UsedImplicitly]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Pairs with CallOnEnterOfVisitor. It calls the ESpace overload of OnExit and returns
        /// nothing.
        /// </summary>
        [DebuggerNonUserCode, UsedImplicitly]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        #endregion // Visits

        #region Platform

        /// <summary>
        /// The list is built lazily on first read and then reused. With N base descriptors, the
        /// array holds N + 49 entries, with the base ones first.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // The ?? returns the cached array when there is one. Otherwise it concatenates the
                // lists, and ToArray runs the Concat once so later reads neither enumerate the
                // base list again nor rebuild anything. Because the result is cached, a change to
                // base.Properties after the first read does not show up here.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    DBMSPropertyDescriptor,
                    IsUserProviderPropertyDescriptor,
                    UserProviderESpaceNamePropertyDescriptor,
                    UserProviderESpaceKeyPropertyDescriptor,
                    UsesLicensedCachePropertyDescriptor,
                    ImagePropertyDescriptor,
                    DefaultThemePropertyDescriptor,
                    PreviousDefaultThemeValuePropertyDescriptor,
                    DefaultThemeNewRuntimePropertyDescriptor,
                    PreviousDefaultThemeNewRuntimeValuePropertyDescriptor,
                    JQueryVersionPropertyDescriptor,
                    DefaultScreenPropertyDescriptor,
                    PreviousDefaultScreenValuePropertyDescriptor,
                    SplashScreenPropertyDescriptor,
                    PreviousSplashScreenValuePropertyDescriptor,
                    GlobalErrorHandlerPropertyDescriptor,
                    PreviousGlobalErrorHandlerValuePropertyDescriptor,
                    UseThemeErrorHandlerPropertyDescriptor,
                    DefaultTransitionPropertyDescriptor,
                    TimeoutPropertyDescriptor,
                    MandatoryValidatorMsgPropertyDescriptor,
                    IntegerValidatorMsgPropertyDescriptor,
                    DecimalValidatorMsgPropertyDescriptor,
                    CurrencyValidatorMsgPropertyDescriptor,
                    DateValidatorMsgPropertyDescriptor,
                    TimeValidatorMsgPropertyDescriptor,
                    DateTimeValidatorMsgPropertyDescriptor,
                    TextValidatorMsgPropertyDescriptor,
                    PhoneNumberValidatorMsgPropertyDescriptor,
                    NumericPasswordValidatorMsgPropertyDescriptor,
                    EmailValidatorMsgPropertyDescriptor,
                    UpgradeCompleteMsgPropertyDescriptor,
                    UpgradeFailedMsgPropertyDescriptor,
                    UpgradeFailedOnResourcesMsgPropertyDescriptor,
                    UpgradeFailedOnDataModelMsgPropertyDescriptor,
                    UpgradeRequiredMsgPropertyDescriptor,
                    UpgradeRequiredDataLossMsgPropertyDescriptor,
                    DefaultSMSEncodingPropertyDescriptor,
                    DefaultSMSSlotPropertyDescriptor,
                    DefaultDeliveryReportPropertyDescriptor,
                    UseCookiesPropertyDescriptor,
                    IsMultitenantPropertyDescriptor,
                    WebScreenRenderingModePropertyDescriptor,
                    WebServicesNamespacePropertyDescriptor,
                    IsInIsolatedPropertyDescriptor,
                    IsSUFreePropertyDescriptor,
                    CreatedByToolPropertyDescriptor
                }).ToArray());
            }
        }

        /// <summary>
        /// Compares the name against each ESpace descriptor's Name with string ==, which is ordinal
        /// and case-sensitive, and returns the first match. The checks run in the same order as
        /// Properties, so if two descriptors ever shared a name, the earlier one would win. A null
        /// name equals no non-null Name and goes on to the base lookup. Any descriptor added to
        /// Properties must also get a check here, or it will only be found if the base class knows
        /// it.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {

            // Platform

            if (name == NamePropertyDescriptor.Name) {
                // The first check is for Name, so a name that matches Name returns at once and
                // none of the later comparisons run.
                return NamePropertyDescriptor;
            }

            if (name == DescriptionPropertyDescriptor.Name) {
                return DescriptionPropertyDescriptor;
            }

            if (name == DBMSPropertyDescriptor.Name) {
                return DBMSPropertyDescriptor;
            }

            if (name == IsUserProviderPropertyDescriptor.Name) {
                return IsUserProviderPropertyDescriptor;
            }

            if (name == UserProviderESpaceNamePropertyDescriptor.Name) {
                return UserProviderESpaceNamePropertyDescriptor;
            }

            if (name == UserProviderESpaceKeyPropertyDescriptor.Name) {
                return UserProviderESpaceKeyPropertyDescriptor;
            }

            if (name == UsesLicensedCachePropertyDescriptor.Name) {
                return UsesLicensedCachePropertyDescriptor;
            }

            if (name == ImagePropertyDescriptor.Name) {
                return ImagePropertyDescriptor;
            }

            if (name == DefaultThemePropertyDescriptor.Name) {
                return DefaultThemePropertyDescriptor;
            }

            if (name == PreviousDefaultThemeValuePropertyDescriptor.Name) {
                return PreviousDefaultThemeValuePropertyDescriptor;
            }

            if (name == DefaultThemeNewRuntimePropertyDescriptor.Name) {
                return DefaultThemeNewRuntimePropertyDescriptor;
            }

            if (name == PreviousDefaultThemeNewRuntimeValuePropertyDescriptor.Name) {
                return PreviousDefaultThemeNewRuntimeValuePropertyDescriptor;
            }

            if (name == JQueryVersionPropertyDescriptor.Name) {
                return JQueryVersionPropertyDescriptor;
            }

            if (name == DefaultScreenPropertyDescriptor.Name) {
                return DefaultScreenPropertyDescriptor;
            }

            if (name == PreviousDefaultScreenValuePropertyDescriptor.Name) {
                return PreviousDefaultScreenValuePropertyDescriptor;
            }

            if (name == SplashScreenPropertyDescriptor.Name) {
                return SplashScreenPropertyDescriptor;
            }

            if (name == PreviousSplashScreenValuePropertyDescriptor.Name) {
                return PreviousSplashScreenValuePropertyDescriptor;
            }

            if (name == GlobalErrorHandlerPropertyDescriptor.Name) {
                return GlobalErrorHandlerPropertyDescriptor;
            }

            if (name == PreviousGlobalErrorHandlerValuePropertyDescriptor.Name) {
                return PreviousGlobalErrorHandlerValuePropertyDescriptor;
            }

            if (name == UseThemeErrorHandlerPropertyDescriptor.Name) {
                return UseThemeErrorHandlerPropertyDescriptor;
            }

            if (name == DefaultTransitionPropertyDescriptor.Name) {
                return DefaultTransitionPropertyDescriptor;
            }

            if (name == TimeoutPropertyDescriptor.Name) {
                return TimeoutPropertyDescriptor;
            }

            if (name == MandatoryValidatorMsgPropertyDescriptor.Name) {
                return MandatoryValidatorMsgPropertyDescriptor;
            }

            if (name == IntegerValidatorMsgPropertyDescriptor.Name) {
                return IntegerValidatorMsgPropertyDescriptor;
            }

            if (name == DecimalValidatorMsgPropertyDescriptor.Name) {
                return DecimalValidatorMsgPropertyDescriptor;
            }

            if (name == CurrencyValidatorMsgPropertyDescriptor.Name) {
                return CurrencyValidatorMsgPropertyDescriptor;
            }

            if (name == DateValidatorMsgPropertyDescriptor.Name) {
                return DateValidatorMsgPropertyDescriptor;
            }

            if (name == TimeValidatorMsgPropertyDescriptor.Name) {
                return TimeValidatorMsgPropertyDescriptor;
            }

            if (name == DateTimeValidatorMsgPropertyDescriptor.Name) {
                return DateTimeValidatorMsgPropertyDescriptor;
            }

            if (name == TextValidatorMsgPropertyDescriptor.Name) {
                return TextValidatorMsgPropertyDescriptor;
            }

            if (name == PhoneNumberValidatorMsgPropertyDescriptor.Name) {
                return PhoneNumberValidatorMsgPropertyDescriptor;
            }

            if (name == NumericPasswordValidatorMsgPropertyDescriptor.Name) {
                return NumericPasswordValidatorMsgPropertyDescriptor;
            }

            if (name == EmailValidatorMsgPropertyDescriptor.Name) {
                return EmailValidatorMsgPropertyDescriptor;
            }

            if (name == UpgradeCompleteMsgPropertyDescriptor.Name) {
                return UpgradeCompleteMsgPropertyDescriptor;
            }

            if (name == UpgradeFailedMsgPropertyDescriptor.Name) {
                return UpgradeFailedMsgPropertyDescriptor;
            }

            if (name == UpgradeFailedOnResourcesMsgPropertyDescriptor.Name) {
                return UpgradeFailedOnResourcesMsgPropertyDescriptor;
            }

            if (name == UpgradeFailedOnDataModelMsgPropertyDescriptor.Name) {
                return UpgradeFailedOnDataModelMsgPropertyDescriptor;
            }

            if (name == UpgradeRequiredMsgPropertyDescriptor.Name) {
                return UpgradeRequiredMsgPropertyDescriptor;
            }

            if (name == UpgradeRequiredDataLossMsgPropertyDescriptor.Name) {
                return UpgradeRequiredDataLossMsgPropertyDescriptor;
            }

            if (name == DefaultSMSEncodingPropertyDescriptor.Name) {
                return DefaultSMSEncodingPropertyDescriptor;
            }

            if (name == DefaultSMSSlotPropertyDescriptor.Name) {
                return DefaultSMSSlotPropertyDescriptor;
            }

            if (name == DefaultDeliveryReportPropertyDescriptor.Name) {
                return DefaultDeliveryReportPropertyDescriptor;
            }

            if (name == UseCookiesPropertyDescriptor.Name) {
                return UseCookiesPropertyDescriptor;
            }

            if (name == IsMultitenantPropertyDescriptor.Name) {
                return IsMultitenantPropertyDescriptor;
            }

            if (name == WebScreenRenderingModePropertyDescriptor.Name) {
                return WebScreenRenderingModePropertyDescriptor;
            }

            if (name == WebServicesNamespacePropertyDescriptor.Name) {
                return WebServicesNamespacePropertyDescriptor;
            }

            if (name == IsInIsolatedPropertyDescriptor.Name) {
                return IsInIsolatedPropertyDescriptor;
            }

            if (name == IsSUFreePropertyDescriptor.Name) {
                return IsSUFreePropertyDescriptor;
            }

            if (name == CreatedByToolPropertyDescriptor.Name) {
                return CreatedByToolPropertyDescriptor;
            }
            
            // Reached only when none of the forty-nine ESpace descriptors matched, for example
            // when the name belongs to a descriptor in the base list. Whatever the base returns,
            // including its result for an unknown name, is returned unchanged.
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Reports problems through the addMessage callback and returns nothing. The base checks
        /// run first, so their messages come before the ESpace ones.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            // Runs the inherited property checks before any ESpace-specific check.
            base.ValidateProperties(addMessage);

            // The description is limited to 2000 characters. The check and any resulting message
            // are handled by the descriptor.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);

            // The same check is repeated for five reference properties: DefaultTheme,
            // DefaultThemeNewRuntime, DefaultScreen, SplashScreen and GlobalErrorHandler. It runs
            // only when a previous value was recorded and the property is visible to the user, so
            // a hidden property with a previous value adds no message.
            if (PreviousDefaultThemeValue != null && PropertyIsUserVisible(DefaultThemePropertyDescriptor)) {
                // Called only when a previous value exists, so that the current reference is unset
                // in that state.
                DefaultTheme.MustNotBeSet();
                // The message takes the property's display name for this ESpace and the name the
                // earlier reference used, so the user can see which element the setting used to
                // point to.
                addMessage(
                    new VerifyMessage(this, DefaultThemePropertyDescriptor,
                        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        DefaultThemePropertyDescriptor.GetDisplayName(this),
                        PreviousDefaultThemeValue.PreviousNameUsedInReference
                ));
            }

            // Same check as for DefaultTheme, applied to DefaultThemeNewRuntime and its own
            // previous value.
            if (PreviousDefaultThemeNewRuntimeValue != null && PropertyIsUserVisible(DefaultThemeNewRuntimePropertyDescriptor)) {
                DefaultThemeNewRuntime.MustNotBeSet();
                addMessage(
                    new VerifyMessage(this, DefaultThemeNewRuntimePropertyDescriptor,
                        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        DefaultThemeNewRuntimePropertyDescriptor.GetDisplayName(this),
                        PreviousDefaultThemeNewRuntimeValue.PreviousNameUsedInReference
                ));
            }

            // Same check for DefaultScreen, using PreviousDefaultScreenValue's remembered name in
            // the message.
            if (PreviousDefaultScreenValue != null && PropertyIsUserVisible(DefaultScreenPropertyDescriptor)) {
                DefaultScreen.MustNotBeSet();
                addMessage(
                    new VerifyMessage(this, DefaultScreenPropertyDescriptor,
                        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        DefaultScreenPropertyDescriptor.GetDisplayName(this),
                        PreviousDefaultScreenValue.PreviousNameUsedInReference
                ));
            }

            // Same check for SplashScreen, driven by PreviousSplashScreenValue.
            if (PreviousSplashScreenValue != null && PropertyIsUserVisible(SplashScreenPropertyDescriptor)) {
                SplashScreen.MustNotBeSet();
                addMessage(
                    new VerifyMessage(this, SplashScreenPropertyDescriptor,
                        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        SplashScreenPropertyDescriptor.GetDisplayName(this),
                        PreviousSplashScreenValue.PreviousNameUsedInReference
                ));
            }

            // Same check for GlobalErrorHandler, driven by PreviousGlobalErrorHandlerValue. It is
            // the last of the five previous-value checks.
            if (PreviousGlobalErrorHandlerValue != null && PropertyIsUserVisible(GlobalErrorHandlerPropertyDescriptor)) {
                GlobalErrorHandler.MustNotBeSet();
                addMessage(
                    new VerifyMessage(this, GlobalErrorHandlerPropertyDescriptor,
                        VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                        GlobalErrorHandlerPropertyDescriptor.GetDisplayName(this),
                        PreviousGlobalErrorHandlerValue.PreviousNameUsedInReference
                ));
            }

            // Runs last, after the previous-value checks, and gives Timeout a lower bound of 0.
            TimeoutPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }
        #endregion // Platform

        #region ICustomizableIcon Members
        /// <summary>
        /// Explicit interface implementation, so the icon descriptor is reachable through
        /// IObjectWithCustomizableIcon. It returns the same ImagePropertyDescriptor that Properties
        /// lists and GetPropertyByName matches.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;
        #endregion // ICustomizableIcon Members

    }
}
