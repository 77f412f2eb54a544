/*
 * Holds the property setters and accessors of a module object. Almost every Set method follows one
 * sequence: return early if the value is unchanged, take the write lock, record an undo field
 * change while the field still holds the old value, store the new value, raise a property-update
 * notification, and release the lock in a finally block. The setters for the splash screen and the
 * global error handler are reference-valued. They also update the referer lists on the old and new
 * targets, and when a target is replaced they keep a PreviousValue that is registered with the
 * owning module as a named reference. String setters normalize their input before comparing it.
 * The public properties at the end send assignments through these Set methods with
 * SetReason.PropertyChanged, which is the only reason that triggers the two validation hooks.
 */
using System;
using System.Threading;

namespace ServiceStudio.Model;
public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, IDisposable, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.IObjectWithDestinationProperty, Interfaces.IObjectWithPropertiesReferedByName, Interfaces.IReferer, Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, Interfaces.ITopLevelReferenceableElementParent, Interfaces.IObjectWithDescription, Interfaces.IObjectWithInvisibleWebStyleSheet, Interfaces.IObjectWithCustomizableIcon, Interfaces.IObjectWithTopLevelJsController, Interfaces.IObjectWithJsController, Interfaces.IObjectWithJsModule, Interfaces.IObjectWithTopLevelJsModel, Interfaces.IObjectWithJsModel, Interfaces.IObjectWithServerSideController, Interfaces.IObjectWithScriptDependencies, Interfaces.IObjectWithClientEntities, Interfaces.IObjectWithClientVariables, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithEntities
{
    /// <summary>
    /// Checks for a change by reference identity, not Equals. A distinct object that compares equal
    /// still counts as a change and records an undo entry. Because the guard ensures old and new
    /// differ, at least one of them is non-null whenever the body runs.
    /// </summary>
    private void SetSplashScreen(Interfaces.IWebDestinationWithUrl? value, SetReason reason)
    {
        if (!Object.ReferenceEquals(_splashScreen, value))
        {
            // The old value is captured, swapped and bookkept inside one write-lock region, so no
            // other writer can interleave. The finally block releases the lock even if referer
            // bookkeeping or the notification throws.
            EnterWriteLock();
            try
            {
                // The old reference must be kept before the field is overwritten, because the
                // referer removal and the PreviousValue construction below both need it.
                Interfaces.IWebDestinationWithUrl? oldSplashScreen = _splashScreen;
                // The undo field change is created before the assignment, so the getter handed to
                // it still reads the old splash screen when it is called.
                Undo.Operations.CreateChangeField<ESpace, Interfaces.IWebDestinationWithUrl>(this, _splashScreenGetter, _splashScreenSetter, SplashScreenPropertyDescriptor.PropertyCSharpType);
                _splashScreen = value;
                // The new target gains this module as a referer before the old target loses it.
                // The guard ensures these are never the same object, so a single target is never
                // both added and removed.
                if (_splashScreen != null)
                {
                    (_splashScreen!.AsAbstractObject).AddReferer(this);
                }

                if (oldSplashScreen != null)
                {
                    (oldSplashScreen!.AsAbstractObject).RemoveReferer(this);
                }

                // Clearing the reference splits by reason. With ReferenceReplaced on a live
                // (non-zombie) module, a PreviousValue built from the old target keeps the lost
                // reference as a by-name record. With any other reason, such as a user clearing
                // it, the existing PreviousSplashScreenValue stays as it was.
                if (value == null)
                {
                    if (reason == SetReason.ReferenceReplaced && IsZombie == false)
                    {
                        Interfaces.IReferedByName? referedValue = oldSplashScreen;
                        // The null-forgiving operator holds here: value is null in this branch and
                        // the identity guard ensured old differs from value, so oldSplashScreen is
                        // non-null. The assignment goes through the property, not the field.
                        PreviousSplashScreenValue = new PreviousValue(this, referedValue!);
                    }
                }

                else
                {
                    // Setting any real target discards the remembered previous reference, so a
                    // stale by-name record does not outlive a new assignment.
                    PreviousSplashScreenValue = null;
                }

                // Listeners are notified only after the field, the referers and the previous-value
                // record are all consistent, and still while the write lock is held.
                OnPropertyUpdate(SplashScreenPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Keeps the remembered splash-screen reference in step with the owning module's registry of
    /// named references. Each non-null value is registered exactly once while it is stored here.
    /// </summary>
    private void SetPreviousSplashScreenValue(PreviousValue? value, SetReason reason)
    {
        // Only a different PreviousValue instance passes this guard, so assigning the same
        // instance again does not unregister and re-register it.
        if (!Object.ReferenceEquals(_previousSplashScreenValue, value))
        {
            EnterWriteLock();
            try
            {
                if (_previousSplashScreenValue != null)
                {
                    // The outgoing value is unregistered before anything else changes. OwnerESpace
                    // is dereferenced without a null check, so an owning module must exist
                    // whenever a non-null previous value is replaced.
                    OwnerESpace!.UnregisterNamedReference(this, _previousSplashScreenValue);
                }

                // The undo entry is taken between unregistering and assigning, while the field
                // still holds the outgoing value.
                Undo.Operations.CreateChangeField<ESpace, PreviousValue>(this, _previousSplashScreenValueGetter, _previousSplashScreenValueSetter, PreviousSplashScreenValuePropertyDescriptor.PropertyCSharpType);
                _previousSplashScreenValue = value;
                if (_previousSplashScreenValue != null)
                {
                    // Registration mirrors the unregister step above. Assigning null only
                    // unregisters, leaving nothing registered for this property.
                    OwnerESpace!.RegisterNamedReference(this, _previousSplashScreenValue);
                }

                OnPropertyUpdate(PreviousSplashScreenValuePropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Mirrors SetSplashScreen for the global error handler: the same identity guard, referer
    /// transfer from the old target to the new one, and PreviousValue handling. Only the
    /// ReferenceReplaced reason on a non-zombie module records the lost reference.
    /// </summary>
    private void SetGlobalErrorHandler(Interfaces.IExceptionHandler? value, SetReason reason)
    {
        if (!Object.ReferenceEquals(_globalErrorHandler, value))
        {
            EnterWriteLock();
            try
            {
                // The old handler is captured before the swap, because both RemoveReferer and the
                // PreviousValue below need it after the field has changed.
                Interfaces.IExceptionHandler? oldGlobalErrorHandler = _globalErrorHandler;
                Undo.Operations.CreateChangeField<ESpace, Interfaces.IExceptionHandler>(this, _globalErrorHandlerGetter, _globalErrorHandlerSetter, GlobalErrorHandlerPropertyDescriptor.PropertyCSharpType);
                _globalErrorHandler = value;
                if (_globalErrorHandler != null)
                {
                    (_globalErrorHandler!.AsAbstractObject).AddReferer(this);
                }

                if (oldGlobalErrorHandler != null)
                {
                    (oldGlobalErrorHandler!.AsAbstractObject).RemoveReferer(this);
                }

                // Example: when the handler this module points to is replaced, the call arrives
                // with value null and ReferenceReplaced, and PreviousGlobalErrorHandlerValue is
                // set from the old handler. A user-driven clear with PropertyChanged leaves the
                // remembered value untouched.
                if (value == null)
                {
                    if (reason == SetReason.ReferenceReplaced && IsZombie == false)
                    {
                        Interfaces.IReferedByName? referedValue = oldGlobalErrorHandler;
                        // As with the splash screen, oldGlobalErrorHandler cannot be null here,
                        // because the identity guard means old differs from the null new value.
                        PreviousGlobalErrorHandlerValue = new PreviousValue(this, referedValue!);
                    }
                }

                else
                {
                    PreviousGlobalErrorHandlerValue = null;
                }

                OnPropertyUpdate(GlobalErrorHandlerPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same register-and-unregister sequence as SetPreviousSplashScreenValue, applied to the
    /// remembered global error handler. It also needs a non-null OwnerESpace whenever a non-null
    /// value is involved.
    /// </summary>
    private void SetPreviousGlobalErrorHandlerValue(PreviousValue? value, SetReason reason)
    {
        if (!Object.ReferenceEquals(_previousGlobalErrorHandlerValue, value))
        {
            EnterWriteLock();
            try
            {
                if (_previousGlobalErrorHandlerValue != null)
                {
                    OwnerESpace!.UnregisterNamedReference(this, _previousGlobalErrorHandlerValue);
                }

                Undo.Operations.CreateChangeField<ESpace, PreviousValue>(this, _previousGlobalErrorHandlerValueGetter, _previousGlobalErrorHandlerValueSetter, PreviousGlobalErrorHandlerValuePropertyDescriptor.PropertyCSharpType);
                _previousGlobalErrorHandlerValue = value;
                if (_previousGlobalErrorHandlerValue != null)
                {
                    OwnerESpace!.RegisterNamedReference(this, _previousGlobalErrorHandlerValue);
                }

                OnPropertyUpdate(PreviousGlobalErrorHandlerValuePropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Value-type setters like this one compare with !=. Writing the current value again is a no-op
    /// that takes no lock, records no undo entry and raises no notification.
    /// </summary>
    private void SetUseThemeErrorHandler(bool value, SetReason reason)
    {
        if (_useThemeErrorHandler != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, bool>(this, _useThemeErrorHandlerGetter, _useThemeErrorHandlerSetter, UseThemeErrorHandlerPropertyDescriptor.PropertyCSharpType);
                _useThemeErrorHandler = value;
                OnPropertyUpdate(UseThemeErrorHandlerPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Enum setter. The comparison is on the enum value, so an undefined numeric value cast to
    /// TransitionType is stored without a check.
    /// </summary>
    private void SetDefaultTransition(BridaNia.Model.Implementation.Enumerations.TransitionType value, SetReason reason)
    {
        if (_defaultTransition != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.TransitionType>(this, _defaultTransitionGetter, _defaultTransitionSetter, DefaultTransitionPropertyDescriptor.PropertyCSharpType);
                _defaultTransition = value;
                OnPropertyUpdate(DefaultTransitionPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The nullable comparison is lifted: null and 0 are different, so switching between "no
    /// timeout" and 0 is recorded as a change. Two nulls compare equal and do nothing.
    /// </summary>
    private void SetTimeout(int? value, SetReason reason)
    {
        if (_timeout != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, int?>(this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);
                _timeout = value;
                OnPropertyUpdate(TimeoutPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The input is normalized by StringUtils.FixEmptyStringAndRemoveNewLines before the
    /// comparison. Both the change check and the stored field therefore use the normalized form,
    /// and an input that normalizes to the current value records no undo entry and raises no
    /// update.
    /// </summary>
    private void SetMandatoryValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        // String != is ordinal content equality, not reference identity, so an equal string from
        // another source is not treated as a change.
        if (_mandatoryValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _mandatoryValidatorMsgGetter, _mandatoryValidatorMsgSetter, MandatoryValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _mandatoryValidatorMsg = value;
                OnPropertyUpdate(MandatoryValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalize, compare, lock, undo and notify sequence as the mandatory-validator message,
    /// applied to the integer-validator message.
    /// </summary>
    private void SetIntegerValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_integerValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _integerValidatorMsgGetter, _integerValidatorMsgSetter, IntegerValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _integerValidatorMsg = value;
                OnPropertyUpdate(IntegerValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the decimal-validator message.
    /// </summary>
    private void SetDecimalValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_decimalValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _decimalValidatorMsgGetter, _decimalValidatorMsgSetter, DecimalValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _decimalValidatorMsg = value;
                OnPropertyUpdate(DecimalValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the currency-validator message.
    /// </summary>
    private void SetCurrencyValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_currencyValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _currencyValidatorMsgGetter, _currencyValidatorMsgSetter, CurrencyValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _currencyValidatorMsg = value;
                OnPropertyUpdate(CurrencyValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the date-validator message.
    /// </summary>
    private void SetDateValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_dateValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _dateValidatorMsgGetter, _dateValidatorMsgSetter, DateValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _dateValidatorMsg = value;
                OnPropertyUpdate(DateValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the time-validator message.
    /// </summary>
    private void SetTimeValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_timeValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _timeValidatorMsgGetter, _timeValidatorMsgSetter, TimeValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _timeValidatorMsg = value;
                OnPropertyUpdate(TimeValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the date-time-validator message.
    /// </summary>
    private void SetDateTimeValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_dateTimeValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _dateTimeValidatorMsgGetter, _dateTimeValidatorMsgSetter, DateTimeValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _dateTimeValidatorMsg = value;
                OnPropertyUpdate(DateTimeValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the text-validator message.
    /// </summary>
    private void SetTextValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_textValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _textValidatorMsgGetter, _textValidatorMsgSetter, TextValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _textValidatorMsg = value;
                OnPropertyUpdate(TextValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the phone-number-validator message.
    /// </summary>
    private void SetPhoneNumberValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_phoneNumberValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _phoneNumberValidatorMsgGetter, _phoneNumberValidatorMsgSetter, PhoneNumberValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _phoneNumberValidatorMsg = value;
                OnPropertyUpdate(PhoneNumberValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the numeric-password-validator message.
    /// </summary>
    private void SetNumericPasswordValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_numericPasswordValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _numericPasswordValidatorMsgGetter, _numericPasswordValidatorMsgSetter, NumericPasswordValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _numericPasswordValidatorMsg = value;
                OnPropertyUpdate(NumericPasswordValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the email-validator message.
    /// </summary>
    private void SetEmailValidatorMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_emailValidatorMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _emailValidatorMsgGetter, _emailValidatorMsgSetter, EmailValidatorMsgPropertyDescriptor.PropertyCSharpType);
                _emailValidatorMsg = value;
                OnPropertyUpdate(EmailValidatorMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The upgrade message setters that follow share the normalized-string sequence. Each one has
    /// its own field, getter, setter and property metadata, so changing one does not notify
    /// listeners of the others.
    /// </summary>
    private void SetUpgradeCompleteMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeCompleteMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeCompleteMsgGetter, _upgradeCompleteMsgSetter, UpgradeCompleteMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeCompleteMsg = value;
                OnPropertyUpdate(UpgradeCompleteMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the upgrade-failed message.
    /// </summary>
    private void SetUpgradeFailedMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeFailedMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeFailedMsgGetter, _upgradeFailedMsgSetter, UpgradeFailedMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeFailedMsg = value;
                OnPropertyUpdate(UpgradeFailedMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the message about upgrades that failed on resources.
    /// </summary>
    private void SetUpgradeFailedOnResourcesMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeFailedOnResourcesMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeFailedOnResourcesMsgGetter, _upgradeFailedOnResourcesMsgSetter, UpgradeFailedOnResourcesMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeFailedOnResourcesMsg = value;
                OnPropertyUpdate(UpgradeFailedOnResourcesMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the message about upgrades that failed on the data
    /// model.
    /// </summary>
    private void SetUpgradeFailedOnDataModelMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeFailedOnDataModelMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeFailedOnDataModelMsgGetter, _upgradeFailedOnDataModelMsgSetter, UpgradeFailedOnDataModelMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeFailedOnDataModelMsg = value;
                OnPropertyUpdate(UpgradeFailedOnDataModelMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the upgrade-required message.
    /// </summary>
    private void SetUpgradeRequiredMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeRequiredMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeRequiredMsgGetter, _upgradeRequiredMsgSetter, UpgradeRequiredMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeRequiredMsg = value;
                OnPropertyUpdate(UpgradeRequiredMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same normalized-string sequence, for the upgrade-required-with-data-loss message.
    /// </summary>
    private void SetUpgradeRequiredDataLossMsg(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_upgradeRequiredDataLossMsg != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _upgradeRequiredDataLossMsgGetter, _upgradeRequiredDataLossMsgSetter, UpgradeRequiredDataLossMsgPropertyDescriptor.PropertyCSharpType);
                _upgradeRequiredDataLossMsg = value;
                OnPropertyUpdate(UpgradeRequiredDataLossMsgPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The SMS defaults that follow are plain enum setters with no validation. The reason parameter
    /// is accepted but not used.
    /// </summary>
    private void SetDefaultSMSEncoding(BridaNia.Model.Implementation.Enumerations.SMSEncoding value, SetReason reason)
    {
        if (_defaultSMSEncoding != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.SMSEncoding>(this, _defaultSMSEncodingGetter, _defaultSMSEncodingSetter, DefaultSMSEncodingPropertyDescriptor.PropertyCSharpType);
                _defaultSMSEncoding = value;
                OnPropertyUpdate(DefaultSMSEncodingPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same plain enum sequence, for the default SMS slot.
    /// </summary>
    private void SetDefaultSMSSlot(BridaNia.Model.Implementation.Enumerations.SMSSlot value, SetReason reason)
    {
        if (_defaultSMSSlot != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.SMSSlot>(this, _defaultSMSSlotGetter, _defaultSMSSlotSetter, DefaultSMSSlotPropertyDescriptor.PropertyCSharpType);
                _defaultSMSSlot = value;
                OnPropertyUpdate(DefaultSMSSlotPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Same plain enum sequence, for the default delivery report.
    /// </summary>
    private void SetDefaultDeliveryReport(BridaNia.Model.Implementation.Enumerations.SMSDeliveryReport value, SetReason reason)
    {
        if (_defaultDeliveryReport != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReport>(this, _defaultDeliveryReportGetter, _defaultDeliveryReportSetter, DefaultDeliveryReportPropertyDescriptor.PropertyCSharpType);
                _defaultDeliveryReport = value;
                OnPropertyUpdate(DefaultDeliveryReportPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Plain boolean setter. The reason parameter does not affect it.
    /// </summary>
    private void SetUseCookies(bool value, SetReason reason)
    {
        if (_useCookies != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, bool>(this, _useCookiesGetter, _useCookiesSetter, UseCookiesPropertyDescriptor.PropertyCSharpType);
                _useCookies = value;
                OnPropertyUpdate(UseCookiesPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Plain boolean setter with the same guarded sequence as UseCookies.
    /// </summary>
    private void SetIsMultitenant(bool value, SetReason reason)
    {
        if (_isMultitenant != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, bool>(this, _isMultitenantGetter, _isMultitenantSetter, IsMultitenantPropertyDescriptor.PropertyCSharpType);
                _isMultitenant = value;
                OnPropertyUpdate(IsMultitenantPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Plain enum setter for the web screen rendering mode, with no validation hook.
    /// </summary>
    private void SetWebScreenRenderingMode(BridaNia.Model.Implementation.Enumerations.WebScreenRenderingMode value, SetReason reason)
    {
        if (_webScreenRenderingMode != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.WebScreenRenderingMode>(this, _webScreenRenderingModeGetter, _webScreenRenderingModeSetter, WebScreenRenderingModePropertyDescriptor.PropertyCSharpType);
                _webScreenRenderingMode = value;
                OnPropertyUpdate(WebScreenRenderingModePropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The namespace string is normalized like the message strings, so line breaks in the input
    /// never reach the stored value, and the comparison uses the normalized result.
    /// </summary>
    private void SetWebServicesNamespace(string? value, SetReason reason)
    {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_webServicesNamespace != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, string?>(this, _webServicesNamespaceGetter, _webServicesNamespaceSetter, WebServicesNamespacePropertyDescriptor.PropertyCSharpType);
                _webServicesNamespace = value;
                OnPropertyUpdate(WebServicesNamespacePropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// The validation hook runs only for SetReason.PropertyChanged, so loading or undo replay
    /// writes the flag without touching IsInIsolatedChanged. It runs inside the lock and before the
    /// undo entry is recorded.
    /// </summary>
    private void SetIsInIsolated(bool value, SetReason reason)
    {
        if (_isInIsolated != value)
        {
            EnterWriteLock();
            try
            {
                if (reason == SetReason.PropertyChanged)
                {
                    // The value is passed by ref so the hook could change what gets stored, but
                    // ValidateIsInIsolatedChange only reads it.
                    ValidateIsInIsolatedChange(ref value);
                }

                Undo.Operations.CreateChangeField<ESpace, bool>(this, _isInIsolatedGetter, _isInIsolatedSetter, IsInIsolatedPropertyDescriptor.PropertyCSharpType);
                _isInIsolated = value;
                OnPropertyUpdate(IsInIsolatedPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Only user-driven changes run ValidateIsSUFreeChange. If one of its checks throws, control
    /// leaves before the undo entry and the field write, so nothing is stored, and the finally
    /// block still releases the lock.
    /// </summary>
    private void SetIsSUFree(bool value, SetReason reason)
    {
        if (_isSUFree != value)
        {
            EnterWriteLock();
            try
            {
                if (reason == SetReason.PropertyChanged)
                {
                    ValidateIsSUFreeChange(ref value);
                }

                Undo.Operations.CreateChangeField<ESpace, bool>(this, _isSUFreeGetter, _isSUFreeSetter, IsSUFreePropertyDescriptor.PropertyCSharpType);
                _isSUFree = value;
                OnPropertyUpdate(IsSUFreePropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Plain enum setter for the tool the module was created with. The reason parameter is not
    /// used.
    /// </summary>
    private void SetCreatedByTool(BridaNia.Model.Implementation.Enumerations.CreatedByTool value, SetReason reason)
    {
        if (_createdByTool != value)
        {
            EnterWriteLock();
            try
            {
                Undo.Operations.CreateChangeField<ESpace, BridaNia.Model.Implementation.Enumerations.CreatedByTool>(this, _createdByToolGetter, _createdByToolSetter, CreatedByToolPropertyDescriptor.PropertyCSharpType);
                _createdByTool = value;
                OnPropertyUpdate(CreatedByToolPropertyMetadata);
            }

            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Set when a user edit changes IsInIsolated; the command that switches the references reads
    /// it and clears it.
    /// </summary>
    public bool IsInIsolatedChanged { get; set; }

    /// <summary>
    /// Records whether the incoming value differs from the IsInIsolated property and leaves
    /// newValue unchanged. It is reached only through SetIsInIsolated with PropertyChanged.
    /// </summary>
    private void ValidateIsInIsolatedChange(ref bool newValue)
    {
        IsInIsolatedChanged = (newValue != IsInIsolated);
    }

    /// <summary>
    /// Rules for turning IsSUFree on; turning it off is never checked here. Setting it to true
    /// requires a module header that does not allow Edit, and also one marked IsProtectedByBridaNia
    /// unless model API support mode is on. Only user-driven changes (SetReason.PropertyChanged)
    /// reach this check, so loading or undo can still restore true on any module.
    /// </summary>
    private void ValidateIsSUFreeChange(ref bool newValue)
    {
        // A missing IInternalCommandServices service gives false through the null-conditional and
        // ?? operators, so support mode counts as off unless the service exists and reports it
        // enabled.
        bool IsInModelAPISupportMode()
        {
            return BridaNia.Model.ServicesProvider.Instance.GetService<BridaNia.Model.Internal.IInternalCommandServices>()?.SupportModeIsEnabled() ?? false;
        }

        // Only a change to true is checked. Switching the flag off passes without any header test.
        if (newValue)
        {
            // The first check needs a header that does not allow the Edit operation, and it
            // applies even in support mode.
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.oml.Header.IsAllowed(BridaNia.MetaModel.Enumerations.ModuleOperations.Edit), "This property can only be set for protected modules");

            string msgCannotSet = "This property cannot be set";

            // If looking up the support-mode service throws FileNotFoundException, the code falls
            // back to the same protected-header check. Support mode can therefore skip that check
            // only when the lookup succeeds and returns true.
            try
            {
                if (!IsInModelAPISupportMode())
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this.oml.Header.IsProtectedByBridaNia, msgCannotSet);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // The same check as in the try block, so a failed service load is treated exactly
                // like support mode being off.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this.oml.Header.IsProtectedByBridaNia, msgCannotSet);
            }
        }
    }

    /// <summary>
    /// Name has no setter. Renaming goes through SetName, so its reason and undo handling come from
    /// the two-argument overload.
    /// </summary>
    public sealed override string Name { get { return _name; } }

    public void SetName(string value)
    {
        // The public rename is always tagged as a user property change.
        SetName(value, SetReason.PropertyChanged);
    }

    public bool UsesLicensedCache
    {
        get
        {
            // The cached properties are refreshed only when the owning module allows it and the
            // monitor on the Command type can be taken without waiting. If another thread holds
            // that monitor, the getter skips the refresh and returns the current field.
            if (OwnerESpace!.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(ServiceStudio.Commands.Command)))
            {
                try
                {
                    // A refresh may update _usesLicensedCache before it is read below. The monitor
                    // is released in the finally block even if the refresh throws.
                    RefreshCacheProperties();
                }

                finally
                {
                    Monitor.Exit(typeof(ServiceStudio.Commands.Command));
                }
            }

            return _usesLicensedCache;
        }

        // The setter is private, so outside code can change this flag only indirectly. Inside the
        // class, assignments still go through SetUsesLicensedCache with PropertyChanged.
        private set
        {
            SetUsesLicensedCache(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// From here on, each public getter returns its backing field directly, and each setter
    /// forwards to its Set method with PropertyChanged. Assigning a property therefore behaves like
    /// a user edit, including any reason-dependent validation or bookkeeping.
    /// </summary>
    public BridaNia.ObjectKeys.ObjectKey? UserProviderESpaceKey
    {
        get
        {
            return _userProviderESpaceKey;
        }

        set
        {
            SetUserProviderESpaceKey(value, SetReason.PropertyChanged);
        }
    }

    public string? UserProviderESpaceName
    {
        get
        {
            return _userProviderESpaceName;
        }

        set
        {
            SetUserProviderESpaceName(value, SetReason.PropertyChanged);
        }
    }

    public bool IsUserProvider
    {
        get
        {
            return _isUserProvider;
        }

        set
        {
            SetIsUserProvider(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// Assigning the DBMS type goes through SetDBMS like every other user-facing setter.
    /// </summary>
    public BridaNia.MetaModel.Enumerations.DBMSType DBMS
    {
        get
        {
            return _dbms;
        }

        set
        {
            SetDBMS(value, SetReason.PropertyChanged);
        }
    }

    public string? Description
    {
        get
        {
            return _description;
        }

        set
        {
            SetDescription(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// The previous-value properties have private setters. They are filled by the reference setters
    /// when a target is replaced, not assigned by outside callers.
    /// </summary>
    public PreviousValue? PreviousDefaultScreenValue
    {
        get
        {
            return _previousDefaultScreenValue;
        }

        private set
        {
            SetPreviousDefaultScreenValue(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// DefaultScreen has a matching PreviousDefaultScreenValue above, which keeps the remembered
    /// reference when the screen is replaced.
    /// </summary>
    public Interfaces.IWebDestinationWithUrl? DefaultScreen
    {
        get
        {
            return _defaultScreen;
        }

        set
        {
            SetDefaultScreen(value, SetReason.PropertyChanged);
        }
    }

    public BridaNia.RuntimeCommon.JQueryVersion JQueryVersion
    {
        get
        {
            return _jQueryVersion;
        }

        set
        {
            SetJQueryVersion(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// The remembered reference for DefaultThemeNewRuntime, again assignable only from inside the
    /// class.
    /// </summary>
    public PreviousValue? PreviousDefaultThemeNewRuntimeValue
    {
        get
        {
            return _previousDefaultThemeNewRuntimeValue;
        }

        private set
        {
            SetPreviousDefaultThemeNewRuntimeValue(value, SetReason.PropertyChanged);
        }
    }

    public ServiceStudio.Model.NewRuntime.AbstractTheme? DefaultThemeNewRuntime
    {
        get
        {
            return _defaultThemeNewRuntime;
        }

        set
        {
            SetDefaultThemeNewRuntime(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// The remembered reference for DefaultTheme, with the same private-setter rule as the other
    /// previous-value properties.
    /// </summary>
    public PreviousValue? PreviousDefaultThemeValue
    {
        get
        {
            return _previousDefaultThemeValue;
        }

        private set
        {
            SetPreviousDefaultThemeValue(value, SetReason.PropertyChanged);
        }
    }

    public AbstractTheme? DefaultTheme
    {
        get
        {
            return _defaultTheme;
        }

        set
        {
            SetDefaultTheme(value, SetReason.PropertyChanged);
        }
    }

    /// <summary>
    /// The getter hands out the stored array reference itself. Changing its bytes in place skips
    /// SetImage, so that change gets no undo entry and no property-update notification.
    /// </summary>
    public byte[]? Image
    {
        get
        {
            return _image;
        }

        set
        {
            SetImage(value, SetReason.PropertyChanged);
        }
    }
}
