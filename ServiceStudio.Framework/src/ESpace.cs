/*
 * Part of the module model object: it merges a foreign copy's settings into this instance, reports
 * its translatable message texts, supplies its scope objects and keeps one cached flag,
 * UsesLicensedCache, up to date. During a merge, each setting is either copied from the matched
 * foreign module or recorded as skipped. References to other objects are translated into their
 * local counterparts, and a by-name record is kept when no live counterpart exists. The cached
 * flag is paired with a validity bit. Invalidating that bit notifies the owner module and
 * registers an undo step, and RefreshCacheProperties recomputes the value only while the bit is
 * false. Loading marks the bit valid without going through that machinery.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNiaImplementation = BridaNia.Model.Implementation;

using RuntimeCommon = BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

using ServiceStudio.WeakReferences;
using ServiceStudio;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio
{
	namespace Model {

		public sealed partial class ESpace: AbstractObject, IModule, ICompoundDataTypeProvider {

			/// <summary>
			/// Whether a rebind may start while another one is running (RunPendingRebinds turns it off),
			/// and how deep the running rebinds are nested.
			/// </summary>
			internal bool DoRecursiveRebinds { get; set; } = true;

			/// <summary>
			/// Read and written by rebind code outside this class; nothing here changes it.
			/// </summary>
			internal int CurrentRebindDepth { get; set; }

			/// <summary>
			/// Copies every merged setting from the matched foreign module onto this one with
			/// SetReason.Merge, after the base class has merged its own. For each setting,
			/// Match.SkipProperty decides whether the local value is kept; kept settings are added
			/// to skippedProperties so the caller knows they were not taken from the foreign side.
			/// The Previous*Value settings are merged before the references they back up
			/// (DefaultTheme, DefaultScreen and so on). Because of that order, a by-name record
			/// created while resolving a reference replaces the one just copied from the foreign
			/// side, rather than being overwritten by it.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// Match.ForeignObject is cast directly, so a match whose foreign side is not an
				// ESpace throws InvalidCastException here, before any setting is touched.
				ESpace foreignESpace = (ESpace)Match.ForeignObject;

				if (Match.SkipProperty(PreviousDefaultThemeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousDefaultThemeValuePropertyMetadata);
				}
				else
				{
					// Plain value copy; a record created further down for an unresolved
					// DefaultTheme reference replaces this value.
					SetPreviousDefaultThemeValue(foreignESpace.PreviousDefaultThemeValue, SetReason.Merge);
				}
				if (Match.SkipProperty(PreviousDefaultThemeNewRuntimeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousDefaultThemeNewRuntimeValuePropertyMetadata);
				}
				else
				{
					SetPreviousDefaultThemeNewRuntimeValue(foreignESpace.PreviousDefaultThemeNewRuntimeValue, SetReason.Merge);
				}
				if (Match.SkipProperty(PreviousDefaultScreenValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousDefaultScreenValuePropertyMetadata);
				}
				else
				{
					SetPreviousDefaultScreenValue(foreignESpace.PreviousDefaultScreenValue, SetReason.Merge);
				}
				if (Match.SkipProperty(PreviousSplashScreenValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousSplashScreenValuePropertyMetadata);
				}
				else
				{
					SetPreviousSplashScreenValue(foreignESpace.PreviousSplashScreenValue, SetReason.Merge);
				}
				if (Match.SkipProperty(PreviousGlobalErrorHandlerValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousGlobalErrorHandlerValuePropertyMetadata);
				}
				else
				{
					SetPreviousGlobalErrorHandlerValue(foreignESpace.PreviousGlobalErrorHandlerValue, SetReason.Merge);
				}
				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					// Name and the other scalar settings are copied as they are, with no lookup;
					// only the object references further down need translating into local objects.
					SetName(foreignESpace.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(DescriptionPropertyMetadata))
				{
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else
				{
					SetDescription(foreignESpace.Description, SetReason.Merge);
				}
				if (Match.SkipProperty(DBMSPropertyMetadata))
				{
					skippedProperties.Add(DBMSPropertyMetadata);
				}
				else
				{
					SetDBMS(foreignESpace.DBMS, SetReason.Merge);
				}
				if (Match.SkipProperty(IsUserProviderPropertyMetadata))
				{
					skippedProperties.Add(IsUserProviderPropertyMetadata);
				}
				else
				{
					SetIsUserProvider(foreignESpace.IsUserProvider, SetReason.Merge);
				}
				if (Match.SkipProperty(UserProviderESpaceNamePropertyMetadata))
				{
					skippedProperties.Add(UserProviderESpaceNamePropertyMetadata);
				}
				else
				{
					SetUserProviderESpaceName(foreignESpace.UserProviderESpaceName, SetReason.Merge);
				}
				if (Match.SkipProperty(UserProviderESpaceKeyPropertyMetadata))
				{
					skippedProperties.Add(UserProviderESpaceKeyPropertyMetadata);
				}
				else
				{
					SetUserProviderESpaceKey(foreignESpace.UserProviderESpaceKey, SetReason.Merge);
				}
				if (Match.SkipProperty(UsesLicensedCachePropertyMetadata))
				{
					skippedProperties.Add(UsesLicensedCachePropertyMetadata);
				}
				else
				{
					SetUsesLicensedCache(foreignESpace.UsesLicensedCache, SetReason.Merge);
				}
				if (Match.SkipProperty(ImagePropertyMetadata))
				{
					skippedProperties.Add(ImagePropertyMetadata);
				}
				else
				{
					SetImage(foreignESpace.Image, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultThemePropertyMetadata))
				{
					skippedProperties.Add(DefaultThemePropertyMetadata);
				}
				else
				{
					// References cannot be copied across trees: the foreign theme is mapped to its
					// local twin through MatchTree, and a null foreign value short-circuits to
					// null without a lookup.
					ServiceStudio.Model.AbstractTheme foreignDefaultTheme = foreignESpace.DefaultTheme;
					ServiceStudio.Model.AbstractTheme localDefaultTheme = foreignDefaultTheme == null ? null : (ServiceStudio.Model.AbstractTheme) MatchTree.ForeignToLocal(foreignDefaultTheme);
					// A local twin that exists but is a zombie is treated as absent, so the
					// reference never points at such an object.
					if ((localDefaultTheme != null) && localDefaultTheme.IsZombie)
					{
						localDefaultTheme = null;
					}
					// The foreign side had a theme but there is no live local one. For example,
					// foreign theme T maps to a zombie: the local value becomes null,
					// PreviousDefaultThemeValue records T by name, and DefaultTheme is then set to
					// null. If the foreign theme is null, no record is made and the value copied
					// earlier stays.
					if (localDefaultTheme == null && foreignDefaultTheme != null) 
					{
						// The theme is used through IReferedByName, so the record keeps a
						// name-based handle rather than the foreign object itself.
						IReferedByName referedByName = foreignDefaultTheme;
						PreviousDefaultThemeValue = new PreviousValue(this, referedByName);
					}
					SetDefaultTheme(localDefaultTheme, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultThemeNewRuntimePropertyMetadata))
				{
					skippedProperties.Add(DefaultThemeNewRuntimePropertyMetadata);
				}
				else
				{
					// Same resolution as DefaultTheme, but for the separate new-runtime theme type
					// and its own PreviousDefaultThemeNewRuntimeValue record.
					ServiceStudio.Model.NewRuntime.AbstractTheme foreignDefaultThemeNewRuntime = foreignESpace.DefaultThemeNewRuntime;
					ServiceStudio.Model.NewRuntime.AbstractTheme localDefaultThemeNewRuntime = foreignDefaultThemeNewRuntime == null ? null : (ServiceStudio.Model.NewRuntime.AbstractTheme) MatchTree.ForeignToLocal(foreignDefaultThemeNewRuntime);
					if ((localDefaultThemeNewRuntime != null) && localDefaultThemeNewRuntime.IsZombie)
					{
						localDefaultThemeNewRuntime = null;
					}
					if (localDefaultThemeNewRuntime == null && foreignDefaultThemeNewRuntime != null) 
					{
						IReferedByName referedByName = foreignDefaultThemeNewRuntime;
						PreviousDefaultThemeNewRuntimeValue = new PreviousValue(this, referedByName);
					}
					SetDefaultThemeNewRuntime(localDefaultThemeNewRuntime, SetReason.Merge);
				}
				if (Match.SkipProperty(JQueryVersionPropertyMetadata))
				{
					skippedProperties.Add(JQueryVersionPropertyMetadata);
				}
				else
				{
					SetJQueryVersion(foreignESpace.JQueryVersion, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultScreenPropertyMetadata))
				{
					skippedProperties.Add(DefaultScreenPropertyMetadata);
				}
				else
				{
					IWebDestinationWithUrl foreignDefaultScreen = foreignESpace.DefaultScreen;
					// The screen is held through an interface, so the MatchTree lookup and the
					// zombie test both go through AsAbstractObject, and the result is cast back to
					// IWebDestinationWithUrl.
					IWebDestinationWithUrl localDefaultScreen = foreignDefaultScreen == null ? null : (IWebDestinationWithUrl) MatchTree.ForeignToLocal(foreignDefaultScreen.AsAbstractObject);
					if ((localDefaultScreen != null) && localDefaultScreen.AsAbstractObject.IsZombie)
					{
						localDefaultScreen = null;
					}
					if (localDefaultScreen == null && foreignDefaultScreen != null) 
					{
						IReferedByName referedByName = foreignDefaultScreen;
						// A default screen that cannot be resolved locally is kept by name in
						// PreviousDefaultScreenValue, and the property itself becomes null.
						PreviousDefaultScreenValue = new PreviousValue(this, referedByName);
					}
					SetDefaultScreen(localDefaultScreen, SetReason.Merge);
				}
				if (Match.SkipProperty(SplashScreenPropertyMetadata))
				{
					skippedProperties.Add(SplashScreenPropertyMetadata);
				}
				else
				{
					IWebDestinationWithUrl foreignSplashScreen = foreignESpace.SplashScreen;
					// SplashScreen follows the DefaultScreen pattern, with
					// PreviousSplashScreenValue as its by-name fallback.
					IWebDestinationWithUrl localSplashScreen = foreignSplashScreen == null ? null : (IWebDestinationWithUrl) MatchTree.ForeignToLocal(foreignSplashScreen.AsAbstractObject);
					if ((localSplashScreen != null) && localSplashScreen.AsAbstractObject.IsZombie)
					{
						localSplashScreen = null;
					}
					if (localSplashScreen == null && foreignSplashScreen != null) 
					{
						IReferedByName referedByName = foreignSplashScreen;
						PreviousSplashScreenValue = new PreviousValue(this, referedByName);
					}
					SetSplashScreen(localSplashScreen, SetReason.Merge);
				}
				if (Match.SkipProperty(GlobalErrorHandlerPropertyMetadata))
				{
					skippedProperties.Add(GlobalErrorHandlerPropertyMetadata);
				}
				else
				{
					IExceptionHandler foreignGlobalErrorHandler = foreignESpace.GlobalErrorHandler;
					// The error handler is resolved like the screens, through AsAbstractObject,
					// with PreviousGlobalErrorHandlerValue as its by-name fallback when no live
					// local handler exists.
					IExceptionHandler localGlobalErrorHandler = foreignGlobalErrorHandler == null ? null : (IExceptionHandler) MatchTree.ForeignToLocal(foreignGlobalErrorHandler.AsAbstractObject);
					if ((localGlobalErrorHandler != null) && localGlobalErrorHandler.AsAbstractObject.IsZombie)
					{
						localGlobalErrorHandler = null;
					}
					if (localGlobalErrorHandler == null && foreignGlobalErrorHandler != null) 
					{
						IReferedByName referedByName = foreignGlobalErrorHandler;
						PreviousGlobalErrorHandlerValue = new PreviousValue(this, referedByName);
					}
					SetGlobalErrorHandler(localGlobalErrorHandler, SetReason.Merge);
				}
				if (Match.SkipProperty(UseThemeErrorHandlerPropertyMetadata))
				{
					skippedProperties.Add(UseThemeErrorHandlerPropertyMetadata);
				}
				else
				{
					SetUseThemeErrorHandler(foreignESpace.UseThemeErrorHandler, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultTransitionPropertyMetadata))
				{
					skippedProperties.Add(DefaultTransitionPropertyMetadata);
				}
				else
				{
					// From here to the end of the method, the remaining settings are plain value
					// copies with no reference resolution.
					SetDefaultTransition(foreignESpace.DefaultTransition, SetReason.Merge);
				}
				if (Match.SkipProperty(TimeoutPropertyMetadata))
				{
					skippedProperties.Add(TimeoutPropertyMetadata);
				}
				else
				{
					SetTimeout(foreignESpace.Timeout, SetReason.Merge);
				}
				if (Match.SkipProperty(MandatoryValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(MandatoryValidatorMsgPropertyMetadata);
				}
				else
				{
					SetMandatoryValidatorMsg(foreignESpace.MandatoryValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(IntegerValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(IntegerValidatorMsgPropertyMetadata);
				}
				else
				{
					SetIntegerValidatorMsg(foreignESpace.IntegerValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(DecimalValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(DecimalValidatorMsgPropertyMetadata);
				}
				else
				{
					SetDecimalValidatorMsg(foreignESpace.DecimalValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(CurrencyValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(CurrencyValidatorMsgPropertyMetadata);
				}
				else
				{
					SetCurrencyValidatorMsg(foreignESpace.CurrencyValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(DateValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(DateValidatorMsgPropertyMetadata);
				}
				else
				{
					SetDateValidatorMsg(foreignESpace.DateValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(TimeValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(TimeValidatorMsgPropertyMetadata);
				}
				else
				{
					SetTimeValidatorMsg(foreignESpace.TimeValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(DateTimeValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(DateTimeValidatorMsgPropertyMetadata);
				}
				else
				{
					SetDateTimeValidatorMsg(foreignESpace.DateTimeValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(TextValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(TextValidatorMsgPropertyMetadata);
				}
				else
				{
					SetTextValidatorMsg(foreignESpace.TextValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(PhoneNumberValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(PhoneNumberValidatorMsgPropertyMetadata);
				}
				else
				{
					SetPhoneNumberValidatorMsg(foreignESpace.PhoneNumberValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(NumericPasswordValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(NumericPasswordValidatorMsgPropertyMetadata);
				}
				else
				{
					SetNumericPasswordValidatorMsg(foreignESpace.NumericPasswordValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(EmailValidatorMsgPropertyMetadata))
				{
					skippedProperties.Add(EmailValidatorMsgPropertyMetadata);
				}
				else
				{
					SetEmailValidatorMsg(foreignESpace.EmailValidatorMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeCompleteMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeCompleteMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeCompleteMsg(foreignESpace.UpgradeCompleteMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeFailedMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeFailedMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeFailedMsg(foreignESpace.UpgradeFailedMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeFailedOnResourcesMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeFailedOnResourcesMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeFailedOnResourcesMsg(foreignESpace.UpgradeFailedOnResourcesMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeFailedOnDataModelMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeFailedOnDataModelMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeFailedOnDataModelMsg(foreignESpace.UpgradeFailedOnDataModelMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeRequiredMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeRequiredMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeRequiredMsg(foreignESpace.UpgradeRequiredMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(UpgradeRequiredDataLossMsgPropertyMetadata))
				{
					skippedProperties.Add(UpgradeRequiredDataLossMsgPropertyMetadata);
				}
				else
				{
					SetUpgradeRequiredDataLossMsg(foreignESpace.UpgradeRequiredDataLossMsg, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultSMSEncodingPropertyMetadata))
				{
					skippedProperties.Add(DefaultSMSEncodingPropertyMetadata);
				}
				else
				{
					SetDefaultSMSEncoding(foreignESpace.DefaultSMSEncoding, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultSMSSlotPropertyMetadata))
				{
					skippedProperties.Add(DefaultSMSSlotPropertyMetadata);
				}
				else
				{
					SetDefaultSMSSlot(foreignESpace.DefaultSMSSlot, SetReason.Merge);
				}
				if (Match.SkipProperty(DefaultDeliveryReportPropertyMetadata))
				{
					skippedProperties.Add(DefaultDeliveryReportPropertyMetadata);
				}
				else
				{
					SetDefaultDeliveryReport(foreignESpace.DefaultDeliveryReport, SetReason.Merge);
				}
				if (Match.SkipProperty(UseCookiesPropertyMetadata))
				{
					skippedProperties.Add(UseCookiesPropertyMetadata);
				}
				else
				{
					SetUseCookies(foreignESpace.UseCookies, SetReason.Merge);
				}
				if (Match.SkipProperty(IsMultitenantPropertyMetadata))
				{
					skippedProperties.Add(IsMultitenantPropertyMetadata);
				}
				else
				{
					SetIsMultitenant(foreignESpace.IsMultitenant, SetReason.Merge);
				}
				if (Match.SkipProperty(WebScreenRenderingModePropertyMetadata))
				{
					skippedProperties.Add(WebScreenRenderingModePropertyMetadata);
				}
				else
				{
					SetWebScreenRenderingMode(foreignESpace.WebScreenRenderingMode, SetReason.Merge);
				}
				if (Match.SkipProperty(WebServicesNamespacePropertyMetadata))
				{
					skippedProperties.Add(WebServicesNamespacePropertyMetadata);
				}
				else
				{
					SetWebServicesNamespace(foreignESpace.WebServicesNamespace, SetReason.Merge);
				}
				if (Match.SkipProperty(IsInIsolatedPropertyMetadata))
				{
					skippedProperties.Add(IsInIsolatedPropertyMetadata);
				}
				else
				{
					SetIsInIsolated(foreignESpace.IsInIsolated, SetReason.Merge);
				}
				if (Match.SkipProperty(IsSUFreePropertyMetadata))
				{
					skippedProperties.Add(IsSUFreePropertyMetadata);
				}
				else
				{
					SetIsSUFree(foreignESpace.IsSUFree, SetReason.Merge);
				}
				if (Match.SkipProperty(CreatedByToolPropertyMetadata))
				{
					skippedProperties.Add(CreatedByToolPropertyMetadata);
				}
				else
				{
					SetCreatedByTool(foreignESpace.CreatedByTool, SetReason.Merge);
				}
			}

			/// <summary>
			/// Reports translatable texts to the visitor, first the base class's, then this
			/// module's validator and upgrade messages, in a fixed order. A message is passed on
			/// only when AbstractObjectKind.HasTranslationResources accepts it. The visitor gets
			/// the property name as a string literal, the kind TextResourceType.Property and the
			/// current text. Renaming one of these properties means updating its literal too, both
			/// in the check and in the action call.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action) {
			   base.ApplyToTextResources(action);
			   // The same name and value are handed both to the check and to the action, so the
			   // two stay in step for each message.
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MandatoryValidatorMsg", MandatoryValidatorMsg))  {
			   		action("MandatoryValidatorMsg", TextResourceType.Property, MandatoryValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "IntegerValidatorMsg", IntegerValidatorMsg))  {
			   		action("IntegerValidatorMsg", TextResourceType.Property, IntegerValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "DecimalValidatorMsg", DecimalValidatorMsg))  {
			   		action("DecimalValidatorMsg", TextResourceType.Property, DecimalValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "CurrencyValidatorMsg", CurrencyValidatorMsg))  {
			   		action("CurrencyValidatorMsg", TextResourceType.Property, CurrencyValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "DateValidatorMsg", DateValidatorMsg))  {
			   		action("DateValidatorMsg", TextResourceType.Property, DateValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "TimeValidatorMsg", TimeValidatorMsg))  {
			   		action("TimeValidatorMsg", TextResourceType.Property, TimeValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "DateTimeValidatorMsg", DateTimeValidatorMsg))  {
			   		action("DateTimeValidatorMsg", TextResourceType.Property, DateTimeValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "TextValidatorMsg", TextValidatorMsg))  {
			   		action("TextValidatorMsg", TextResourceType.Property, TextValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "PhoneNumberValidatorMsg", PhoneNumberValidatorMsg))  {
			   		action("PhoneNumberValidatorMsg", TextResourceType.Property, PhoneNumberValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "NumericPasswordValidatorMsg", NumericPasswordValidatorMsg))  {
			   		action("NumericPasswordValidatorMsg", TextResourceType.Property, NumericPasswordValidatorMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "EmailValidatorMsg", EmailValidatorMsg))  {
			   		action("EmailValidatorMsg", TextResourceType.Property, EmailValidatorMsg);
			   }
			   // The upgrade-related messages follow the validator messages and use the same
			   // check-then-report pattern.
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeCompleteMsg", UpgradeCompleteMsg))  {
			   		action("UpgradeCompleteMsg", TextResourceType.Property, UpgradeCompleteMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeFailedMsg", UpgradeFailedMsg))  {
			   		action("UpgradeFailedMsg", TextResourceType.Property, UpgradeFailedMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeFailedOnResourcesMsg", UpgradeFailedOnResourcesMsg))  {
			   		action("UpgradeFailedOnResourcesMsg", TextResourceType.Property, UpgradeFailedOnResourcesMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeFailedOnDataModelMsg", UpgradeFailedOnDataModelMsg))  {
			   		action("UpgradeFailedOnDataModelMsg", TextResourceType.Property, UpgradeFailedOnDataModelMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeRequiredMsg", UpgradeRequiredMsg))  {
			   		action("UpgradeRequiredMsg", TextResourceType.Property, UpgradeRequiredMsg);
			   }
			   if (this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "UpgradeRequiredDataLossMsg", UpgradeRequiredDataLossMsg))  {
			   		action("UpgradeRequiredDataLossMsg", TextResourceType.Property, UpgradeRequiredDataLossMsg);
			   }
			}

			/// <summary>
			/// Sealed, so subclasses cannot change how the module appears in a scope. Each call
			/// builds a new ESpaceScopeEntry around this module, with the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new ESpaceScopeEntry(parent, context, this);
			}

			/// <summary>
			/// The top-level scope cache is an ESpaceScopeCache bound to this module, which takes
			/// the place of the base class's cache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ESpaceScopeCache(this);
			}

			/// <summary>
			/// Validity bit for the cached UsesLicensedCache value; false means the stored value
			/// must be recomputed by RefreshCacheProperties.
			/// </summary>
			private bool UsesLicensedCacheValueIsValid {
				get {
					return _usesLicensedCacheValueIsValid;
				}
				set 
				{
					// Setting false always notifies the owner module, even when the bit is already
					// false. The notification comes before the equality check below.
					if (!value)
					{
						OwnerESpace.OnCachePropertyInvalidation(this);
					}
					// The undo step and the field write happen only on a real change, so repeated
					// invalidations add no extra undo entries.
					if (value != _usesLicensedCacheValueIsValid) 
					{
						// This undo action may be irrelevant on the first call because we will fix it on the first load
						Operations.CreateChangeField<ESpace, bool>(this, _usesLicensedCacheValueIsValidGetter, _usesLicensedCacheValueIsValidSetter, typeof(Boolean));
						// The change is registered with Operations before the field is written,
						// while the getter still returns the old value.
						_usesLicensedCacheValueIsValid = value;
					}				
				}
			}

			/// <summary>
			/// Marks the cached value stale without computing anything; the new value is worked out
			/// later, in RefreshCacheProperties.
			/// </summary>
			internal void InvalidateUsesLicensedCache() {
				UsesLicensedCacheValueIsValid = false;
			}

			/// <summary>
			/// Invalidates the base class's cached properties first, then this module's own cached
			/// flag.
			/// </summary>
			internal override void InvalidateAllCacheProperties()
			{
				base.InvalidateAllCacheProperties();
				InvalidateUsesLicensedCache();
			}

			/// <summary>
			/// Reports stale cache state if either the base class has any or this module's flag is
			/// stale, so a refresh is asked for in both cases.
			/// </summary>
			internal override bool HasInvalidCacheProperties
			{
				get
				{
					return base.HasInvalidCacheProperties || !UsesLicensedCacheValueIsValid;
				}
			}

			/// <summary>
			/// Refreshes the base class's cached properties first. UsesLicensedCache is
			/// recalculated only when its bit is false, so calling this again on a valid cache does
			/// no work.
			/// </summary>
			internal override void RefreshCacheProperties()
			{
				base.RefreshCacheProperties();
				if (!UsesLicensedCacheValueIsValid) 
				{
					// The bit is set to true before CalculateUsesLicensedCache runs, so anything
					// that reads the bit during the calculation already sees it as valid.
					this.UsesLicensedCacheValueIsValid = true;
					this.UsesLicensedCache = CalculateUsesLicensedCache();
				}
			}

			/// <summary>
			/// After loading, the stored value is accepted as current. The backing field is written
			/// directly, which skips the owner notification and the undo step that the property
			/// setter would trigger.
			/// </summary>
			internal override void OnAfterLoad() {
				base.OnAfterLoad();
				_usesLicensedCacheValueIsValid = true;
			}
		}
	}
}
