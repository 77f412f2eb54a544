/*
 * Keeps the module's single-object references consistent and raises change events after a merge.
 * Five properties point at other model objects: the default theme, the new-runtime default theme,
 * the default screen, the splash screen and the global error handler. CleanupReferences clears any
 * of them that points at a given object, and ReferedObjects reports the same five so callers can
 * find them. When a reference is lost, a Previous...Value record keeps its name; Rebind uses it to
 * reattach a renamed object, and UnboundReferencesNames lists the names still waiting.
 * CallEventsForMergedProperties fires one OnPropertyUpdate for each merged property.
 */
using BridaNia.Model.Applications;
using BridaNia.RuntimeCommon;
using BridaNia.Telemetry;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Reference;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName
    {
        #region AbstractObject Base Class Implementations
        /// <summary>
        /// Matching is by object identity. The screen, splash and error-handler fields are
        /// interface-typed, so each is converted through IObject.AsAbstractObject before it is
        /// compared with previousObject. The base class runs first so its own references are
        /// cleared before this type's.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // The backing fields below are written directly rather than through the property
            // setters that Rebind uses, and this call expects change tracking on the owning module
            // to be off while that happens.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            // Each field is checked on its own with no early return. If one object fills two
            // roles, for example the same page as both default and splash screen, both fields are
            // cleared.
            if (_defaultTheme != null && previousObject == _defaultTheme)
            {
                _defaultTheme = null;
            }

            if (_defaultThemeNewRuntime != null && previousObject == _defaultThemeNewRuntime)
            {
                _defaultThemeNewRuntime = null;
            }

            if (_defaultScreen != null && previousObject == ((IObject)_defaultScreen).AsAbstractObject)
            {
                _defaultScreen = null;
            }

            if (_splashScreen != null && previousObject == ((IObject)_splashScreen).AsAbstractObject)
            {
                _splashScreen = null;
            }

            if (_globalErrorHandler != null && previousObject == ((IObject)_globalErrorHandler).AsAbstractObject)
            {
                _globalErrorHandler = null;
            }
        }
        /// <summary>
        /// Yields the base references first, then each non-null field in the same order that
        /// CleanupReferences checks them. If only the default theme and splash screen are set, the
        /// result is the base items followed by those two objects.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get
            {
                foreach (AbstractObject referedObject in base.ReferedObjects)
                    yield return referedObject;
                if (_defaultTheme != null)
                    yield return _defaultTheme;
                if (_defaultThemeNewRuntime != null)
                    yield return _defaultThemeNewRuntime;
                if (_defaultScreen != null)
                    yield return ((IObject)_defaultScreen).AsAbstractObject;
                if (_splashScreen != null)
                    yield return ((IObject)_splashScreen).AsAbstractObject;
                if (_globalErrorHandler != null)
                    yield return ((IObject)_globalErrorHandler).AsAbstractObject;
            }
        }
        #endregion

        #region IObjectWithPropertiesReferedByName members
        /// <summary>
        /// Tries to reattach a renamed object to each of the five properties whose saved previous
        /// value is still pending. For each property, the saved PreviousName must match the
        /// object's Name, ignoring case. If it does, the object must also have the right type,
        /// match the saved reference name, pass the descriptor's IsValid and pass
        /// IsValidValueForPropertyRebind. Properties whose saved name does not match are skipped
        /// and do not affect the result.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            var result = true;
            // The name used in a reference is computed relative to this module and can differ from
            // the plain Name, so both are checked against the saved values.
            string renamedObjReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            string renamedObjName = ((IObject)renamedObj).AsAbstractObject.Name;

            // The inner if/else has no braces, so the else belongs to the inner condition. The
            // result becomes false only when a saved name matched but a later check failed. For
            // example, a renamed screen that matches PreviousDefaultScreenValue's name but fails
            // IsValid leaves that value pending and makes Rebind return false.
            if (this.PreviousDefaultThemeValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousDefaultThemeValue.PreviousName))
                if (renamedObj is AbstractTheme renamedDesign && renamedObjReference.EqualsIgnoreCase(this.PreviousDefaultThemeValue.PreviousNameUsedInReference) && DefaultThemePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DefaultThemePropertyDescriptor, renamedObj))
                {
                    // Assigns through the property setter, unlike the direct field writes in
                    // CleanupReferences. Clearing the saved value afterwards removes its name from
                    // UnboundReferencesNames, so a later Rebind does not try this property again.
                    this.DefaultTheme = renamedDesign;
                    this.PreviousDefaultThemeValue = null;
                }
                else
                    result = false;

            // Same pattern for the new-runtime theme. The object must be a
            // NewRuntime.AbstractTheme and is validated with that property's own descriptor.
            if (this.PreviousDefaultThemeNewRuntimeValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousDefaultThemeNewRuntimeValue.PreviousName))
                if (renamedObj is NewRuntime.AbstractTheme renamedDesign && renamedObjReference.EqualsIgnoreCase(this.PreviousDefaultThemeNewRuntimeValue.PreviousNameUsedInReference) && DefaultThemeNewRuntimePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DefaultThemeNewRuntimePropertyDescriptor, renamedObj))
                {
                    this.DefaultThemeNewRuntime = renamedDesign;
                    this.PreviousDefaultThemeNewRuntimeValue = null;
                }
                else
                    result = false;

            // The default screen and the splash screen both accept IWebDestinationWithUrl. One
            // renamed page whose name matches both saved values can rebind both in a single call.
            if (this.PreviousDefaultScreenValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousDefaultScreenValue.PreviousName))
                if (renamedObj is IWebDestinationWithUrl renamedDestination && renamedObjReference.EqualsIgnoreCase(this.PreviousDefaultScreenValue.PreviousNameUsedInReference) && DefaultScreenPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DefaultScreenPropertyDescriptor, renamedObj))
                {
                    this.DefaultScreen = renamedDestination;
                    this.PreviousDefaultScreenValue = null;
                }
                else
                    result = false;

            if (this.PreviousSplashScreenValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousSplashScreenValue.PreviousName))
                if (renamedObj is IWebDestinationWithUrl renamedDestination && renamedObjReference.EqualsIgnoreCase(this.PreviousSplashScreenValue.PreviousNameUsedInReference) && SplashScreenPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SplashScreenPropertyDescriptor, renamedObj))
                {
                    this.SplashScreen = renamedDestination;
                    this.PreviousSplashScreenValue = null;
                }
                else
                    result = false;

            // The error handler must be an IExceptionHandler; otherwise the same checks apply as
            // for the other four properties.
            if (this.PreviousGlobalErrorHandlerValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousGlobalErrorHandlerValue.PreviousName))
                if (renamedObj is IExceptionHandler renamedDestination && renamedObjReference.EqualsIgnoreCase(this.PreviousGlobalErrorHandlerValue.PreviousNameUsedInReference) && GlobalErrorHandlerPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(GlobalErrorHandlerPropertyDescriptor, renamedObj))
                {
                    this.GlobalErrorHandler = renamedDestination;
                    this.PreviousGlobalErrorHandlerValue = null;
                }
                else
                    result = false;

            // True when there was nothing to rebind, or when every property whose saved name
            // matched was reattached.
            return result;
        }
        /// <summary>
        /// Yields the saved PreviousName of each pending reference, in the same property order as
        /// Rebind. The result is empty when nothing is pending, and it repeats a name if two
        /// properties lost references with the same name.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousDefaultThemeValue != null)
                    yield return PreviousDefaultThemeValue.PreviousName;
                if (PreviousDefaultThemeNewRuntimeValue != null)
                    yield return PreviousDefaultThemeNewRuntimeValue.PreviousName;
                if (PreviousDefaultScreenValue != null)
                    yield return PreviousDefaultScreenValue.PreviousName;
                if (PreviousSplashScreenValue != null)
                    yield return PreviousSplashScreenValue.PreviousName;
                if (PreviousGlobalErrorHandlerValue != null)
                    yield return PreviousGlobalErrorHandlerValue.PreviousName;
            }
        }
        #endregion

        #region MergePropertiesAbstractObject members
        /// <summary>
        /// After a merge, raises OnPropertyUpdate once for each listed property that the wasSet
        /// callback reports as set, in the order written here. The base class handles its own
        /// properties first. A new mergeable property on this class raises no event after a merge
        /// unless a check for it is added here.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(DBMSPropertyMetadata))
                OnPropertyUpdate(DBMSPropertyMetadata);
            if (wasSet(IsUserProviderPropertyMetadata))
                OnPropertyUpdate(IsUserProviderPropertyMetadata);
            if (wasSet(UserProviderESpaceNamePropertyMetadata))
                OnPropertyUpdate(UserProviderESpaceNamePropertyMetadata);
            if (wasSet(UserProviderESpaceKeyPropertyMetadata))
                OnPropertyUpdate(UserProviderESpaceKeyPropertyMetadata);
            if (wasSet(UsesLicensedCachePropertyMetadata))
                OnPropertyUpdate(UsesLicensedCachePropertyMetadata);           
            if (wasSet(ImagePropertyMetadata))
                OnPropertyUpdate(ImagePropertyMetadata);
            // Each reference property is followed by its Previous...Value counterpart, so
            // listeners also learn when a merge changed a pending unbound name.
            if (wasSet(DefaultThemePropertyMetadata))
                OnPropertyUpdate(DefaultThemePropertyMetadata);
            if (wasSet(PreviousDefaultThemeValuePropertyMetadata))
                OnPropertyUpdate(PreviousDefaultThemeValuePropertyMetadata);
            if (wasSet(DefaultThemeNewRuntimePropertyMetadata))
                OnPropertyUpdate(DefaultThemeNewRuntimePropertyMetadata);
            if (wasSet(PreviousDefaultThemeNewRuntimeValuePropertyMetadata))
                OnPropertyUpdate(PreviousDefaultThemeNewRuntimeValuePropertyMetadata);
            if (wasSet(JQueryVersionPropertyMetadata))
                OnPropertyUpdate(JQueryVersionPropertyMetadata);
            // The screen-related references are the default screen, the splash screen and the
            // global error handler. Each is reported on its own, so a merge that changes one of
            // them does not signal the others.
            if (wasSet(DefaultScreenPropertyMetadata))
                OnPropertyUpdate(DefaultScreenPropertyMetadata);
            if (wasSet(PreviousDefaultScreenValuePropertyMetadata))
                OnPropertyUpdate(PreviousDefaultScreenValuePropertyMetadata);
            if (wasSet(SplashScreenPropertyMetadata))
                OnPropertyUpdate(SplashScreenPropertyMetadata);
            if (wasSet(PreviousSplashScreenValuePropertyMetadata))
                OnPropertyUpdate(PreviousSplashScreenValuePropertyMetadata);
            if (wasSet(GlobalErrorHandlerPropertyMetadata))
                OnPropertyUpdate(GlobalErrorHandlerPropertyMetadata);
            if (wasSet(PreviousGlobalErrorHandlerValuePropertyMetadata))
                OnPropertyUpdate(PreviousGlobalErrorHandlerValuePropertyMetadata);
            if (wasSet(UseThemeErrorHandlerPropertyMetadata))
                OnPropertyUpdate(UseThemeErrorHandlerPropertyMetadata);
            if (wasSet(DefaultTransitionPropertyMetadata))
                OnPropertyUpdate(DefaultTransitionPropertyMetadata);
            if (wasSet(TimeoutPropertyMetadata))
                OnPropertyUpdate(TimeoutPropertyMetadata);
            // The validator messages are separate properties, one per input kind. Only the
            // messages the merge actually set raise an event.
            if (wasSet(MandatoryValidatorMsgPropertyMetadata))
                OnPropertyUpdate(MandatoryValidatorMsgPropertyMetadata);
            if (wasSet(IntegerValidatorMsgPropertyMetadata))
                OnPropertyUpdate(IntegerValidatorMsgPropertyMetadata);
            if (wasSet(DecimalValidatorMsgPropertyMetadata))
                OnPropertyUpdate(DecimalValidatorMsgPropertyMetadata);
            if (wasSet(CurrencyValidatorMsgPropertyMetadata))
                OnPropertyUpdate(CurrencyValidatorMsgPropertyMetadata);
            if (wasSet(DateValidatorMsgPropertyMetadata))
                OnPropertyUpdate(DateValidatorMsgPropertyMetadata);
            if (wasSet(TimeValidatorMsgPropertyMetadata))
                OnPropertyUpdate(TimeValidatorMsgPropertyMetadata);
            if (wasSet(DateTimeValidatorMsgPropertyMetadata))
                OnPropertyUpdate(DateTimeValidatorMsgPropertyMetadata);
            if (wasSet(TextValidatorMsgPropertyMetadata))
                OnPropertyUpdate(TextValidatorMsgPropertyMetadata);
            if (wasSet(PhoneNumberValidatorMsgPropertyMetadata))
                OnPropertyUpdate(PhoneNumberValidatorMsgPropertyMetadata);
            if (wasSet(NumericPasswordValidatorMsgPropertyMetadata))
                OnPropertyUpdate(NumericPasswordValidatorMsgPropertyMetadata);
            if (wasSet(EmailValidatorMsgPropertyMetadata))
                OnPropertyUpdate(EmailValidatorMsgPropertyMetadata);
            // The upgrade-status messages follow the same rule: one check for each message
            // property.
            if (wasSet(UpgradeCompleteMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeCompleteMsgPropertyMetadata);
            if (wasSet(UpgradeFailedMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeFailedMsgPropertyMetadata);
            if (wasSet(UpgradeFailedOnResourcesMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeFailedOnResourcesMsgPropertyMetadata);
            if (wasSet(UpgradeFailedOnDataModelMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeFailedOnDataModelMsgPropertyMetadata);
            if (wasSet(UpgradeRequiredMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeRequiredMsgPropertyMetadata);
            if (wasSet(UpgradeRequiredDataLossMsgPropertyMetadata))
                OnPropertyUpdate(UpgradeRequiredDataLossMsgPropertyMetadata);
            // The SMS defaults (encoding, slot and delivery report) are reported individually.
            if (wasSet(DefaultSMSEncodingPropertyMetadata))
                OnPropertyUpdate(DefaultSMSEncodingPropertyMetadata);
            if (wasSet(DefaultSMSSlotPropertyMetadata))
                OnPropertyUpdate(DefaultSMSSlotPropertyMetadata);
            if (wasSet(DefaultDeliveryReportPropertyMetadata))
                OnPropertyUpdate(DefaultDeliveryReportPropertyMetadata);
            if (wasSet(UseCookiesPropertyMetadata))
                OnPropertyUpdate(UseCookiesPropertyMetadata);
            if (wasSet(IsMultitenantPropertyMetadata))
                OnPropertyUpdate(IsMultitenantPropertyMetadata);
            if (wasSet(WebScreenRenderingModePropertyMetadata))
                OnPropertyUpdate(WebScreenRenderingModePropertyMetadata);
            if (wasSet(WebServicesNamespacePropertyMetadata))
                OnPropertyUpdate(WebServicesNamespacePropertyMetadata);
            if (wasSet(IsInIsolatedPropertyMetadata))
                OnPropertyUpdate(IsInIsolatedPropertyMetadata);
            if (wasSet(IsSUFreePropertyMetadata))
                OnPropertyUpdate(IsSUFreePropertyMetadata);
            // CreatedByTool is the last property checked here.
            if (wasSet(CreatedByToolPropertyMetadata))
                OnPropertyUpdate(CreatedByToolPropertyMetadata);
        }
        #endregion
    }
}
