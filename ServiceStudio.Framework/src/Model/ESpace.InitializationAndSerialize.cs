/*
 * Sets up a module object after construction and moves its settings in and out of storage.
 * InitializeDefaultValues swaps each setting that still holds its "unset" value (None or
 * NotApplicable enums, null strings, a false cookie flag) for the matching default. OnAfterInit
 * attaches child objects (three of them only when the owner's RuntimeKind has the ServiceStudio
 * flag), clears cached properties, and then runs ExtraOnAfterInit for the style sheet text, the
 * library user provider and the configurations object. Serialize writes every scalar, reference
 * and collection in a fixed sequence, each only if the writer accepts its metadata.
 * LoadPropertyAttributes reads back the scalar and reference settings.
 */
using System;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
        ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Both collections start as shared empty collections rather than null, so Serialize can
        // hand them to writer.Write at any time, even before anything fills them.
        private ISSCollection<NRFlows.WebFlow> _NRWebFlows = Collections.EmptyCollection<NRFlows.WebFlow>();
        // Written by Serialize under NRThemesCollectionMetadata next to the older _themes
        // collection.
        private ISSCollection<NewRuntime.Theme> _NRThemes = Collections.EmptyCollection<NewRuntime.Theme>();
        #region Constructors

        // Declarations of the partial hooks; under C# rules a call to a partial method with no
        // body is dropped, but both bodies are given below.
        partial void InitializeDefaultValues();
        partial void ExtraOnAfterInit();

        // Each test treats one sentinel as "not set yet" and only then assigns the default, so any
        // value already loaded survives. For example, a _dbms loaded as a real DBMS type is kept,
        // while DBMSType.None becomes DBMSDefaultValue.
        partial void InitializeDefaultValues()
        {
            if (_dbms == DBMSType.None)
            {
                _dbms = DBMSDefaultValue;
            }

            // For jQuery the "unset" marker is NotApplicable rather than None, so NotApplicable
            // can never remain once this method has run.
            if (_jQueryVersion == JQueryVersion.NotApplicable)
            {
                _jQueryVersion = JQueryVersionDefaultValue;
            }

            if (_defaultTransition == TransitionType.None)
            {
                _defaultTransition = DefaultTransitionDefaultValue;
            }

            // Only null counts as unset for the message strings; an empty string is kept as is.
            if (_mandatoryValidatorMsg == null)
            {
                _mandatoryValidatorMsg = MandatoryValidatorMsgDefaultValue;
            }

            if (_integerValidatorMsg == null)
            {
                _integerValidatorMsg = IntegerValidatorMsgDefaultValue;
            }

            if (_decimalValidatorMsg == null)
            {
                _decimalValidatorMsg = DecimalValidatorMsgDefaultValue;
            }

            if (_currencyValidatorMsg == null)
            {
                _currencyValidatorMsg = CurrencyValidatorMsgDefaultValue;
            }

            if (_dateValidatorMsg == null)
            {
                _dateValidatorMsg = DateValidatorMsgDefaultValue;
            }

            if (_timeValidatorMsg == null)
            {
                _timeValidatorMsg = TimeValidatorMsgDefaultValue;
            }

            if (_dateTimeValidatorMsg == null)
            {
                _dateTimeValidatorMsg = DateTimeValidatorMsgDefaultValue;
            }

            if (_textValidatorMsg == null)
            {
                _textValidatorMsg = TextValidatorMsgDefaultValue;
            }

            if (_phoneNumberValidatorMsg == null)
            {
                _phoneNumberValidatorMsg = PhoneNumberValidatorMsgDefaultValue;
            }

            if (_numericPasswordValidatorMsg == null)
            {
                _numericPasswordValidatorMsg = NumericPasswordValidatorMsgDefaultValue;
            }

            if (_emailValidatorMsg == null)
            {
                _emailValidatorMsg = EmailValidatorMsgDefaultValue;
            }
            
            // The upgrade messages follow the same null-means-unset rule as the validator messages
            // above.
            if (_upgradeCompleteMsg == null)
            {
                _upgradeCompleteMsg = UpgradeCompleteMsgDefaultValue;
            }
            
            if (_upgradeFailedMsg == null)
            {
                _upgradeFailedMsg = UpgradeFailedMsgDefaultValue;
            }
            
            if (_upgradeFailedOnResourcesMsg == null)
            {
                _upgradeFailedOnResourcesMsg = UpgradeFailedOnResourcesMsgDefaultValue;
            }
            
            if (_upgradeFailedOnDataModelMsg == null)
            {
                _upgradeFailedOnDataModelMsg = UpgradeFailedOnDataModelMsgDefaultValue;
            }
            
            if (_upgradeRequiredMsg == null)
            {
                _upgradeRequiredMsg = UpgradeRequiredMsgDefaultValue;
            }
            
            if (_upgradeRequiredDataLossMsg == null)
            {
                _upgradeRequiredDataLossMsg = UpgradeRequiredDataLossMsgDefaultValue;
            }

            // The three SMS settings treat None as unset, like the other enum settings.
            if (_defaultSMSEncoding == SMSEncoding.None)
            {
                _defaultSMSEncoding = DefaultSMSEncodingDefaultValue;
            }

            if (_defaultSMSSlot == SMSSlot.None)
            {
                _defaultSMSSlot = DefaultSMSSlotDefaultValue;
            }

            if (_defaultDeliveryReport == SMSDeliveryReport.None)
            {
                _defaultDeliveryReport = DefaultDeliveryReportDefaultValue;
            }

            // A boolean has no separate unset state, so false is the trigger. Whatever the source
            // of a false value, it is replaced by UseCookiesDefaultValue; a true value is always
            // kept.
            if (!_useCookies)
            {
                _useCookies = UseCookiesDefaultValue;
            }
            
            if (_webScreenRenderingMode == WebScreenRenderingMode.None)
            {
                _webScreenRenderingMode = WebScreenRenderingModeDefaultValue;
            }

            // Last of the defaults; the order of these checks does not matter because each touches
            // only its own field.
            if (_createdByTool == CreatedByTool.None)
            {
                _createdByTool = CreatedByToolDefaultValue;
            }
        }

        // Called as the final step of OnAfterInit, so the children that OnAfterInit creates
        // already exist when this body runs.
        partial void ExtraOnAfterInit()
        {
            // Skipped when no invisible style sheet is attached. When there is one, its text is
            // replaced with the basic style sheet for the runtime that IsNewRuntime selects, so
            // any earlier value is overwritten.
            if (_invisibleStyleSheet != null)
            {
                _invisibleStyleSheet.Value = HtmlModelConstants.GetBasicStyleSheet(IsNewRuntime);
            }

            // Library modules get a fixed user provider: the name "Users" and the key taken from
            // the runtime constants. This overwrites whatever name and key were loaded.
            if (IsLibraryEspace)
            {
                UserProviderESpaceName = "Users";
                UserProviderESpaceKey = BridaNia.RuntimeCommon.Constants.UserManagementProviderEspaceKey;
            }
            // The new object is not stored in a local; the constructor gets this module. Serialize
            // later writes the EspaceConfigurations property under its own collection metadata.
            new EspaceConfigurations(this);
        }

        // Order of steps: base initialisation first, then the child objects, then cache
        // invalidation, then ExtraOnAfterInit. Because ExtraOnAfterInit comes after the
        // invalidation, any cached property it reads (IsNewRuntime, IsLibraryEspace) is worked out
        // again rather than reused from before the children were added.
        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // RuntimeKind is tested as a bit flag: the body runs whenever the ServiceStudio bit is
            // set, whatever other bits are present. For example, ServiceStudio combined with
            // another kind still gives a non-zero AND. The test reads the owner module's
            // RuntimeKind, not a field of this object.
            if ((OwnerESpace.RuntimeKind & RuntimeKind.ServiceStudio) != 0)
            {
                new JavaScript(this);
            }

            // The same flag gates the invisible style sheet. When it is absent, ExtraOnAfterInit
            // may find _invisibleStyleSheet null and skip setting its text.
            if ((OwnerESpace.RuntimeKind & RuntimeKind.ServiceStudio) != 0)
            {
                new InvisibleWebStyleSheet(this);
            }

            if ((OwnerESpace.RuntimeKind & RuntimeKind.ServiceStudio) != 0)
            {
                new PreviousScreen(this);
            }

            // Unlike the three objects above, the sentinel is created for every RuntimeKind.
            // Serialize writes it through the Sentinel property.
            new ESpaceSentinel(this);

            // Clears cached derived values so that reads after this point reflect the newly
            // attached children.
            InvalidateAllCacheProperties();
            ExtraOnAfterInit();
        }


        #endregion

        #region ISSSerializable implementation

        // Writes the base object's data first, then each setting and collection in a fixed order.
        // Every block is gated by writer.ShouldSerialize on that member's metadata, so one writer
        // can emit all the members or only a subset. A new member needs both a block here and a
        // matching read where applicable, such as LoadPropertyAttributes for scalars.
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }

            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }

            if (writer.ShouldSerialize(DBMSPropertyMetadata))
            {
                writer.Write(_dbms);
            }

            if (writer.ShouldSerialize(IsUserProviderPropertyMetadata))
            {
                writer.Write(_isUserProvider);
            }

            if (writer.ShouldSerialize(UserProviderESpaceNamePropertyMetadata))
            {
                writer.Write(_userProviderESpaceName);
            }
            
            if (writer.ShouldSerialize(UserProviderESpaceKeyPropertyMetadata))
            {
                writer.Write(_userProviderESpaceKey);
            }

            // The licensed-cache flag carries a second value, whether the stored value is valid,
            // but only in undo snapshots. Outside undo, LoadPropertyAttributes rebuilds that
            // validity from the "was skipped" attribute.
            if (writer.ShouldSerialize(UsesLicensedCachePropertyMetadata))
            {
                writer.Write(_usesLicensedCache);
                if (writer.ForUndo)
                {
                    writer.Write(_usesLicensedCacheValueIsValid);
                }
            }

            if (writer.ShouldSerialize(ImagePropertyMetadata))
            {
                writer.Write(_image);
            }

            // Each reference setting (theme, screen, splash screen, error handler) is followed by
            // its stored previous value, and LoadPropertyAttributes reads them back in the same
            // pairs.
            if (writer.ShouldSerialize(DefaultThemePropertyMetadata))
            {
                writer.Write(_defaultTheme);
            }

            if (writer.ShouldSerialize(PreviousDefaultThemeValuePropertyMetadata))
            {
                writer.Write(_previousDefaultThemeValue);
            }
            
            // The new-runtime default theme is kept apart from _defaultTheme, each with its own
            // previous value.
            if (writer.ShouldSerialize(DefaultThemeNewRuntimePropertyMetadata))
            {
                writer.Write(_defaultThemeNewRuntime);
            }
            
            if (writer.ShouldSerialize(PreviousDefaultThemeNewRuntimeValuePropertyMetadata))
            {
                writer.Write(_previousDefaultThemeNewRuntimeValue);
            }

            if (writer.ShouldSerialize(JQueryVersionPropertyMetadata))
            {
                writer.Write(_jQueryVersion);
            }

            if (writer.ShouldSerialize(DefaultScreenPropertyMetadata))
            {
                writer.Write(_defaultScreen);
            }

            if (writer.ShouldSerialize(PreviousDefaultScreenValuePropertyMetadata))
            {
                writer.Write(_previousDefaultScreenValue);
            }

            if (writer.ShouldSerialize(SplashScreenPropertyMetadata))
            {
                writer.Write(_splashScreen);
            }

            if (writer.ShouldSerialize(PreviousSplashScreenValuePropertyMetadata))
            {
                writer.Write(_previousSplashScreenValue);
            }

            if (writer.ShouldSerialize(GlobalErrorHandlerPropertyMetadata))
            {
                writer.Write(_globalErrorHandler);
            }

            if (writer.ShouldSerialize(PreviousGlobalErrorHandlerValuePropertyMetadata))
            {
                writer.Write(_previousGlobalErrorHandlerValue);
            }
            
            if (writer.ShouldSerialize(UseThemeErrorHandlerPropertyMetadata))
            {
                writer.Write(_useThemeErrorHandler);
            }

            if (writer.ShouldSerialize(DefaultTransitionPropertyMetadata))
            {
                writer.Write(_defaultTransition);
            }

            // _timeout is a nullable integer (see GetNullableInteger in LoadPropertyAttributes),
            // so it is written even when it holds no value.
            if (writer.ShouldSerialize(TimeoutPropertyMetadata))
            {
                writer.Write(_timeout);
            }

            if (writer.ShouldSerialize(MandatoryValidatorMsgPropertyMetadata))
            {
                writer.Write(_mandatoryValidatorMsg);
            }

            if (writer.ShouldSerialize(IntegerValidatorMsgPropertyMetadata))
            {
                writer.Write(_integerValidatorMsg);
            }

            if (writer.ShouldSerialize(DecimalValidatorMsgPropertyMetadata))
            {
                writer.Write(_decimalValidatorMsg);
            }

            if (writer.ShouldSerialize(CurrencyValidatorMsgPropertyMetadata))
            {
                writer.Write(_currencyValidatorMsg);
            }

            if (writer.ShouldSerialize(DateValidatorMsgPropertyMetadata))
            {
                writer.Write(_dateValidatorMsg);
            }

            if (writer.ShouldSerialize(TimeValidatorMsgPropertyMetadata))
            {
                writer.Write(_timeValidatorMsg);
            }

            if (writer.ShouldSerialize(DateTimeValidatorMsgPropertyMetadata))
            {
                writer.Write(_dateTimeValidatorMsg);
            }

            if (writer.ShouldSerialize(TextValidatorMsgPropertyMetadata))
            {
                writer.Write(_textValidatorMsg);
            }

            if (writer.ShouldSerialize(PhoneNumberValidatorMsgPropertyMetadata))
            {
                writer.Write(_phoneNumberValidatorMsg);
            }

            if (writer.ShouldSerialize(NumericPasswordValidatorMsgPropertyMetadata))
            {
                writer.Write(_numericPasswordValidatorMsg);
            }

            if (writer.ShouldSerialize(EmailValidatorMsgPropertyMetadata))
            {
                writer.Write(_emailValidatorMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeCompleteMsgPropertyMetadata))
            {
                writer.Write(_upgradeCompleteMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeFailedMsgPropertyMetadata))
            {
                writer.Write(_upgradeFailedMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeFailedOnResourcesMsgPropertyMetadata))
            {
                writer.Write(_upgradeFailedOnResourcesMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeFailedOnDataModelMsgPropertyMetadata))
            {
                writer.Write(_upgradeFailedOnDataModelMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeRequiredMsgPropertyMetadata))
            {
                writer.Write(_upgradeRequiredMsg);
            }
            
            if (writer.ShouldSerialize(UpgradeRequiredDataLossMsgPropertyMetadata))
            {
                writer.Write(_upgradeRequiredDataLossMsg);
            }

            if (writer.ShouldSerialize(DefaultSMSEncodingPropertyMetadata))
            {
                writer.Write(_defaultSMSEncoding);
            }

            if (writer.ShouldSerialize(DefaultSMSSlotPropertyMetadata))
            {
                writer.Write(_defaultSMSSlot);
            }

            if (writer.ShouldSerialize(DefaultDeliveryReportPropertyMetadata))
            {
                writer.Write(_defaultDeliveryReport);
            }

            // Written as stored. A false here may already have been replaced by
            // InitializeDefaultValues, because false is its "unset" marker.
            if (writer.ShouldSerialize(UseCookiesPropertyMetadata))
            {
                writer.Write(_useCookies);
            }

            if (writer.ShouldSerialize(IsMultitenantPropertyMetadata))
            {
                writer.Write(_isMultitenant);
            }
            
            if (writer.ShouldSerialize(WebScreenRenderingModePropertyMetadata))
            {
                writer.Write(_webScreenRenderingMode);
            }
            
            if (writer.ShouldSerialize(WebServicesNamespacePropertyMetadata))
            {
                writer.Write(_webServicesNamespace);
            }

            if (writer.ShouldSerialize(IsInIsolatedPropertyMetadata))
            {
                writer.Write(_isInIsolated);
            }

            if (writer.ShouldSerialize(IsSUFreePropertyMetadata))
            {
                writer.Write(_isSUFree);
            }

            if (writer.ShouldSerialize(CreatedByToolPropertyMetadata))
            {
                writer.Write(_createdByTool);
            }

            // Members created in OnAfterInit (JavaScript, InvisibleStyleSheet, PreviousScreen,
            // Sentinel, EspaceConfigurations) and SystemRoles are written through their
            // properties, while the other collections are written straight from their fields.
            if (writer.ShouldSerialize(JavaScriptCollectionMetadata))
            {
                writer.Write(JavaScript);
            }
            
            if (writer.ShouldSerialize(InvisibleStyleSheetCollectionMetadata))
            {
                writer.Write(InvisibleStyleSheet);
            }

            // From here on the collections are written. LoadPropertyAttributes reads none of them,
            // so their loading happens elsewhere.
            if (writer.ShouldSerialize(ProcessesCollectionMetadata))
            {
                writer.Write(_processes);
            }

            if (writer.ShouldSerialize(WebFlowsCollectionMetadata))
            {
                writer.Write(_webFlows);
            }

            // Uses the field set up at the top of this file, so it is an empty collection rather
            // than null when nothing has filled it.
            if (writer.ShouldSerialize(NRWebFlowsCollectionMetadata))
            {
                writer.Write(_NRWebFlows);
            }

            if (writer.ShouldSerialize(SMSFlowsCollectionMetadata))
            {
                writer.Write(_smsFlows);
            }

            if (writer.ShouldSerialize(UserActionsCollectionMetadata))
            {
                writer.Write(_userActions);
            }

            if (writer.ShouldSerialize(ServiceAPIMethodsCollectionMetadata))
            {
                writer.Write(_serviceAPIMethods);
            }

            if (writer.ShouldSerialize(ClientActionFlowsCollectionMetadata))
            {
                writer.Write(_clientActionFlows);
            }

            // System actions and system client actions are written like user-defined members,
            // gated by their own metadata, so a writer can leave them out on their own.
            if (writer.ShouldSerialize(SystemActionsCollectionMetadata))
            {
                writer.Write(this._systemActions);
            }

            if (writer.ShouldSerialize(SystemClientActionsCollectionMetadata))
            {
                writer.Write(this._systemClientActions);
            }

            if (writer.ShouldSerialize(WebServicesCollectionMetadata))
            {
                writer.Write(_webServices);
            }

            if (writer.ShouldSerialize(WebReferencesCollectionMetadata))
            {
                writer.Write(this._webReferences);
            }

            if (writer.ShouldSerialize(EntitiesCollectionMetadata))
            {
                writer.Write(_entities);
            }

            if (writer.ShouldSerialize(StructuresCollectionMetadata))
            {
                writer.Write(_structures);
            }

            if (writer.ShouldSerialize(ClientVariablesCollectionMetadata))
            {
                writer.Write(_clientVariables);
            }
            
            if (writer.ShouldSerialize(SessionVariablesCollectionMetadata))
            {
                writer.Write(_sessionVariables);
            }
            
            if (writer.ShouldSerialize(SitePropertiesCollectionMetadata))
            {
                writer.Write(_siteProperties);
            }

            if (writer.ShouldSerialize(TimersCollectionMetadata))
            {
                writer.Write(_timers);
            }

            if (writer.ShouldSerialize(RolesCollectionMetadata))
            {
                writer.Write(_roles);
            }
            
            if (writer.ShouldSerialize(SystemRolesCollectionMetadata))
            {
                writer.Write(SystemRoles);
            }
            
            if (writer.ShouldSerialize(UserExceptionsCollectionMetadata))
            {
                writer.Write(_userExceptions);
            }
            
            if (writer.ShouldSerialize(RoleExceptionsCollectionMetadata))
            {
                writer.Write(_roleExceptions);
            }

            if (writer.ShouldSerialize(ImagesCollectionMetadata))
            {
                writer.Write(_images);
            }

            if (writer.ShouldSerialize(LocalesCollectionMetadata))
            {
                writer.Write(_locales);
            }

            if (writer.ShouldSerialize(ResourcesCollectionMetadata))
            {
                writer.Write(_resources);
            }

            if (writer.ShouldSerialize(ScriptsCollectionMetadata))
            {
                writer.Write(_scripts);
            }

            if (writer.ShouldSerialize(ReferencesCollectionMetadata))
            {
                writer.Write(_references);
            }

            if (writer.ShouldSerialize(AnonymousStructuresCollectionMetadata))
            {
                writer.Write(_anonymousStructures);
            }

            if (writer.ShouldSerialize(ListTypesCollectionMetadata))
            {
                writer.Write(_listTypes);
            }

            if (writer.ShouldSerialize(EntityDiagramsCollectionMetadata))
            {
                writer.Write(_entityDiagrams);
            }

            if (writer.ShouldSerialize(UserScriptActionsCollectionMetadata))
            {
                writer.Write(_userScriptActions);
            }

            if (writer.ShouldSerialize(BuiltinScriptActionsCollectionMetadata))
            {
                writer.Write(_builtinScriptActions);
            }

            if (writer.ShouldSerialize(MetaEntitiesCollectionMetadata))
            {
                writer.Write(_metaEntities);
            }

            if (writer.ShouldSerialize(TutorialsCollectionMetadata))
            {
                writer.Write(_tutorials);
            }

            if (writer.ShouldSerialize(TutorialBlocksCollectionMetadata))
            {
                writer.Write(_tutorialBlocks);
            }

            if (writer.ShouldSerialize(ContextualTutorialsCollectionMetadata))
            {
                writer.Write(_contextualTutorials);
            }

            // Old-runtime themes and new-runtime themes (_NRThemes) go out as two separate
            // collections.
            if (writer.ShouldSerialize(ThemesCollectionMetadata))
            {
                writer.Write(_themes);
            }
            
            if (writer.ShouldSerialize(NRThemesCollectionMetadata))
            {
                writer.Write(_NRThemes);
            }

            if (writer.ShouldSerialize(TestCasesCollectionMetadata))
            {
                writer.Write(_testCases);
            }

            if (writer.ShouldSerialize(TestCaseFoldersCollectionMetadata))
            {
                writer.Write(_testCaseFolders);
            }

            if (writer.ShouldSerialize(TestStubsCollectionMetadata))
            {
                writer.Write(_testStubs);
            }

            if (writer.ShouldSerialize(CustomClientsCollectionMetadata))
            {
                writer.Write(_customClients);
            }

            if (writer.ShouldSerialize(CustomServicesCollectionMetadata))
            {
                writer.Write(_customServices);
            }

            if (writer.ShouldSerialize(PreviousScreenCollectionMetadata))
            {
                writer.Write(PreviousScreen);
            }

            if (writer.ShouldSerialize(SentinelCollectionMetadata))
            {
                writer.Write(Sentinel);
            }

            if (writer.ShouldSerialize(ScriptDependenciesCollectionMetadata))
            {
                writer.Write(_scriptDependencies);
            }

            if (writer.ShouldSerialize(EspaceConfigurationsCollectionMetadata))
            {
                writer.Write(EspaceConfigurations);
            }

            if (writer.ShouldSerialize(FoldersCollectionMetadata))
            {
                writer.Write(_folders);
            }

            if (writer.ShouldSerialize(DatabaseViewsCollectionMetadata))
            {
                writer.Write(_databaseViews);
            }

            // The initial metadata and the current metadata are written as two separate
            // collections, initial first.
            if (writer.ShouldSerialize(InitialMetadataCollectionMetadata))
            {
                writer.Write(this._initialMetadata);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this._metadata);
            }
        }

        // Reads the scalar settings and references after the base class has read its own. It
        // covers every scalar and reference that Serialize writes, but no collection. No default
        // is applied here: a field read as null or None keeps that value until
        // InitializeDefaultValues replaces it.
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Each field is read from the attribute that Serialize pairs with the same metadata,
            // so the metadata names must match on both sides.
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _dbms = loader.GetEnum<DBMSType>(DBMSPropertyMetadata);
            _isUserProvider = loader.GetBoolean(IsUserProviderPropertyMetadata);
            _userProviderESpaceName = loader.GetString(UserProviderESpaceNamePropertyMetadata);
            // The user provider key is read with GetKey rather than GetString, so it is typed as a
            // key even though it is set next to the provider name.
            _userProviderESpaceKey = loader.GetKey(UserProviderESpaceKeyPropertyMetadata);
            _usesLicensedCache = loader.GetBoolean(UsesLicensedCachePropertyMetadata);
            // Stored inverted: the value counts as valid unless the "was skipped" attribute is
            // true. A missing skip flag that reads as false therefore means valid.
            _usesLicensedCacheValueIsValid = !loader.GetBoolean(UsesLicensedCacheWasSkippedPropertyMetadata);
            // References are resolved with this module as the referring object and with the
            // expected target type. The previous value is read next to each one so that the pair
            // stays together, as in Serialize.
            _defaultTheme = loader.LoadReference<AbstractTheme>(this, DefaultThemePropertyMetadata);
            _previousDefaultThemeValue = loader.GetPreviousValue(PreviousDefaultThemeValuePropertyMetadata);
            // The new-runtime theme reference expects NewRuntime.AbstractTheme rather than the
            // AbstractTheme used for _defaultTheme above.
            _defaultThemeNewRuntime = loader.LoadReference<NewRuntime.AbstractTheme>(this, DefaultThemeNewRuntimePropertyMetadata);
            _previousDefaultThemeNewRuntimeValue = loader.GetPreviousValue(PreviousDefaultThemeNewRuntimeValuePropertyMetadata);
            _jQueryVersion = loader.GetEnum<JQueryVersion>(JQueryVersionPropertyMetadata);
            // Default screen and splash screen both resolve to IWebDestinationWithUrl, so either
            // can point at any destination that has a URL.
            _defaultScreen = loader.LoadReference<IWebDestinationWithUrl>(this, DefaultScreenPropertyMetadata);
            _previousDefaultScreenValue = loader.GetPreviousValue(PreviousDefaultScreenValuePropertyMetadata);
            _splashScreen = loader.LoadReference<IWebDestinationWithUrl>(this, SplashScreenPropertyMetadata);
            _previousSplashScreenValue = loader.GetPreviousValue(PreviousSplashScreenValuePropertyMetadata);
            _globalErrorHandler = loader.LoadReference<IExceptionHandler>(this, GlobalErrorHandlerPropertyMetadata);
            _previousGlobalErrorHandlerValue = loader.GetPreviousValue(PreviousGlobalErrorHandlerValuePropertyMetadata);
            _useThemeErrorHandler = loader.GetBoolean(UseThemeErrorHandlerPropertyMetadata);
            _defaultTransition = loader.GetEnum<TransitionType>(DefaultTransitionPropertyMetadata);
            // Read as a nullable integer so that a missing timeout stays distinct from zero.
            _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
            // The validator and upgrade messages come back as stored; a null from the loader is
            // later filled by InitializeDefaultValues.
            _mandatoryValidatorMsg = loader.GetString(MandatoryValidatorMsgPropertyMetadata);
            _integerValidatorMsg = loader.GetString(IntegerValidatorMsgPropertyMetadata);
            _decimalValidatorMsg = loader.GetString(DecimalValidatorMsgPropertyMetadata);
            _currencyValidatorMsg = loader.GetString(CurrencyValidatorMsgPropertyMetadata);
            _dateValidatorMsg = loader.GetString(DateValidatorMsgPropertyMetadata);
            _timeValidatorMsg = loader.GetString(TimeValidatorMsgPropertyMetadata);
            _dateTimeValidatorMsg = loader.GetString(DateTimeValidatorMsgPropertyMetadata);
            _textValidatorMsg = loader.GetString(TextValidatorMsgPropertyMetadata);
            _phoneNumberValidatorMsg = loader.GetString(PhoneNumberValidatorMsgPropertyMetadata);
            _numericPasswordValidatorMsg = loader.GetString(NumericPasswordValidatorMsgPropertyMetadata);
            _emailValidatorMsg = loader.GetString(EmailValidatorMsgPropertyMetadata);
            _upgradeCompleteMsg = loader.GetString(UpgradeCompleteMsgPropertyMetadata);
            _upgradeFailedMsg = loader.GetString(UpgradeFailedMsgPropertyMetadata);
            _upgradeFailedOnResourcesMsg = loader.GetString(UpgradeFailedOnResourcesMsgPropertyMetadata);
            _upgradeFailedOnDataModelMsg = loader.GetString(UpgradeFailedOnDataModelMsgPropertyMetadata);
            _upgradeRequiredMsg = loader.GetString(UpgradeRequiredMsgPropertyMetadata);
            _upgradeRequiredDataLossMsg = loader.GetString(UpgradeRequiredDataLossMsgPropertyMetadata);
            _defaultSMSEncoding = loader.GetEnum<SMSEncoding>(DefaultSMSEncodingPropertyMetadata);
            _defaultSMSSlot = loader.GetEnum<SMSSlot>(DefaultSMSSlotPropertyMetadata);
            _defaultDeliveryReport = loader.GetEnum<SMSDeliveryReport>(DefaultDeliveryReportPropertyMetadata);
            _useCookies = loader.GetBoolean(UseCookiesPropertyMetadata);
            _isMultitenant = loader.GetBoolean(IsMultitenantPropertyMetadata);
            _webScreenRenderingMode = loader.GetEnum<WebScreenRenderingMode>(WebScreenRenderingModePropertyMetadata);
            _webServicesNamespace = loader.GetString(WebServicesNamespacePropertyMetadata);
            _isInIsolated = loader.GetBoolean(IsInIsolatedPropertyMetadata);
            _isSUFree = loader.GetBoolean(IsSUFreePropertyMetadata);
            // Last read. _createdByTool left at None is later replaced by
            // CreatedByToolDefaultValue in InitializeDefaultValues.
            _createdByTool = loader.GetEnum<CreatedByTool>(CreatedByToolPropertyMetadata);
        }

        #endregion
    }
}
