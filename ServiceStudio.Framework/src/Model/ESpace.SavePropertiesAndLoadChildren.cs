/*
 * Persists and restores the module's own settings and child collections through the serialization
 * interfaces. SavePropertyAttributes writes scalar settings as attributes, each gated by
 * saver.ShouldSave. References to themes, screens, the splash screen and the global error handler
 * go through SaveReference paired with a companion "previous value" property, which is written as
 * a plain attribute only when the live reference is null. The image travels as an element rather
 * than an attribute, and InnerLoadChildren restores child collections one by one, recording load
 * flags for the cacheable ones. ExtraSaveChildren adds sorted verification messages when the saver
 * is a doc saver. Each override calls its base implementation before doing its own work.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using System.Linq;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Reference implementation of <see cref="IModule"/>
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IEspace, IObjectWithDestinationProperty, ICompoundDataTypeProvider,
                                 ITopLevelReferenceableElementParent, PluginAPI.DragDrop.IDraggableType,
                                 IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon,
                                 IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule,
                                 IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController,
                                 IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables,
                                 IObjectWithWritableName, IObjectWithEntities
    {
        #region Save, Load, SaveChildren, LoadChildren and IsDefault

        /// <summary>
        /// Writes every scalar setting of the module as an XML attribute. Each property is gated on
        /// its own by ShouldSave, so the saver alone decides which of them appear, and skipping one
        /// does not affect the others. Attributes are added in the order of the calls below, so
        /// reordering the blocks changes the order of attributes in the output.
        /// </summary>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            // Inherited attributes are written first, so they come before the module's own
            // attributes in the output.
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }

            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            if (saver.ShouldSave(this, DBMSPropertyMetadata))
            {
                saver.AddAttribute(DBMSPropertyMetadata, _dbms);
            }

            if (saver.ShouldSave(this, IsUserProviderPropertyMetadata))
            {
                saver.AddAttribute(IsUserProviderPropertyMetadata, _isUserProvider);
            }

            if (saver.ShouldSave(this, UserProviderESpaceNamePropertyMetadata))
            {
                saver.AddAttribute(UserProviderESpaceNamePropertyMetadata, _userProviderESpaceName);
            }

            if (saver.ShouldSave(this, UserProviderESpaceKeyPropertyMetadata))
            {
                // Unlike the other attributes in this method, this one is added with an extra
                // third argument of true; that flag is interpreted by the saver.
                saver.AddAttribute(UserProviderESpaceKeyPropertyMetadata, _userProviderESpaceKey, true);
            }

            // This is the only property in the method with an else branch. When the saver declines
            // UsesLicensedCache, a separate attribute holding true is written in its place, so the
            // output explicitly records that the value was skipped instead of just leaving it out.
            if (saver.ShouldSave(this, UsesLicensedCachePropertyMetadata))
            {
                saver.AddAttribute(UsesLicensedCachePropertyMetadata, _usesLicensedCache);
            }
            else
            {
                saver.AddAttribute(UsesLicensedCacheWasSkippedPropertyMetadata, true);
            }

            if (saver.ShouldSave(this, DefaultThemePropertyMetadata))
            {
                // SaveReference receives both the reference property and its companion
                // previous-value property, so the saver can relate the two when it writes
                // _defaultTheme.
                saver.SaveReference(this, DefaultThemePropertyMetadata, PreviousDefaultThemeValuePropertyMetadata, _defaultTheme);
            }
            // The previous theme value is written only when three things hold: the saver accepts
            // the property, a previous value is stored, and no current theme is set. For example,
            // if the theme was cleared but _previousDefaultThemeValue still holds something, that
            // value is written. Once a theme is set again, the previous value is not written, even
            // if the field still holds it.
            if (saver.ShouldSave(this, PreviousDefaultThemeValuePropertyMetadata) && _previousDefaultThemeValue != null && _defaultTheme == null)
            {
                saver.AddAttribute(PreviousDefaultThemeValuePropertyMetadata, _previousDefaultThemeValue);
            }

            // The new-runtime default theme follows the same reference and previous-value pattern
            // as the default theme above, using its own pair of fields.
            if (saver.ShouldSave(this, DefaultThemeNewRuntimePropertyMetadata))
            {
                saver.SaveReference(this, DefaultThemeNewRuntimePropertyMetadata, PreviousDefaultThemeNewRuntimeValuePropertyMetadata, _defaultThemeNewRuntime);
            }
            // Same three-part condition as for the default theme: the previous value is written
            // only while _defaultThemeNewRuntime is null.
            if (saver.ShouldSave(this, PreviousDefaultThemeNewRuntimeValuePropertyMetadata) && _previousDefaultThemeNewRuntimeValue != null && _defaultThemeNewRuntime == null)
            {
                saver.AddAttribute(PreviousDefaultThemeNewRuntimeValuePropertyMetadata, _previousDefaultThemeNewRuntimeValue);
            }

            if (saver.ShouldSave(this, JQueryVersionPropertyMetadata))
            {
                saver.AddAttribute(JQueryVersionPropertyMetadata, _jQueryVersion);
            }

            if (saver.ShouldSave(this, DefaultScreenPropertyMetadata))
            {
                // The null-conditional passes null to SaveReference when no default screen is set;
                // otherwise the screen is passed through its AsAbstractObject view, because
                // SaveReference takes an abstract object.
                saver.SaveReference(this, DefaultScreenPropertyMetadata, PreviousDefaultScreenValuePropertyMetadata, _defaultScreen?.AsAbstractObject);
            }
            // The check is made against the _defaultScreen field itself rather than its
            // AsAbstractObject view, so the previous value is written exactly when the reference
            // above was passed as null.
            if (saver.ShouldSave(this, PreviousDefaultScreenValuePropertyMetadata) && _previousDefaultScreenValue != null && _defaultScreen == null)
            {
                saver.AddAttribute(PreviousDefaultScreenValuePropertyMetadata, _previousDefaultScreenValue);
            }

            if (saver.ShouldSave(this, SplashScreenPropertyMetadata))
            {
                // Same pattern as the default screen: a missing splash screen is passed to
                // SaveReference as null.
                saver.SaveReference(this, SplashScreenPropertyMetadata, PreviousSplashScreenValuePropertyMetadata, _splashScreen?.AsAbstractObject);
            }
            // The previous splash-screen value is written only while no splash screen is set.
            if (saver.ShouldSave(this, PreviousSplashScreenValuePropertyMetadata) && _previousSplashScreenValue != null && _splashScreen == null)
            {
                saver.AddAttribute(PreviousSplashScreenValuePropertyMetadata, _previousSplashScreenValue);
            }

            if (saver.ShouldSave(this, GlobalErrorHandlerPropertyMetadata))
            {
                // Same pattern for the global error handler: it is passed as null when absent, or
                // as its abstract-object view when set.
                saver.SaveReference(this, GlobalErrorHandlerPropertyMetadata, PreviousGlobalErrorHandlerValuePropertyMetadata, _globalErrorHandler?.AsAbstractObject);
            }
            // The previous error-handler value is written only while _globalErrorHandler is null.
            if (saver.ShouldSave(this, PreviousGlobalErrorHandlerValuePropertyMetadata) && _previousGlobalErrorHandlerValue != null && _globalErrorHandler == null)
            {
                saver.AddAttribute(PreviousGlobalErrorHandlerValuePropertyMetadata, _previousGlobalErrorHandlerValue);
            }

            // From here to the end of the method, each setting is a plain attribute with no
            // companion property; each one depends only on its own ShouldSave check.
            if (saver.ShouldSave(this, UseThemeErrorHandlerPropertyMetadata))
            {
                saver.AddAttribute(UseThemeErrorHandlerPropertyMetadata, _useThemeErrorHandler);
            }

            if (saver.ShouldSave(this, DefaultTransitionPropertyMetadata))
            {
                saver.AddAttribute(DefaultTransitionPropertyMetadata, _defaultTransition);
            }

            if (saver.ShouldSave(this, TimeoutPropertyMetadata))
            {
                saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
            }

            // Validation message texts follow, one attribute per message field, in a fixed order
            // from mandatory through email.
            if (saver.ShouldSave(this, MandatoryValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(MandatoryValidatorMsgPropertyMetadata, _mandatoryValidatorMsg);
            }

            if (saver.ShouldSave(this, IntegerValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(IntegerValidatorMsgPropertyMetadata, _integerValidatorMsg);
            }

            if (saver.ShouldSave(this, DecimalValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(DecimalValidatorMsgPropertyMetadata, _decimalValidatorMsg);
            }

            if (saver.ShouldSave(this, CurrencyValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(CurrencyValidatorMsgPropertyMetadata, _currencyValidatorMsg);
            }

            if (saver.ShouldSave(this, DateValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(DateValidatorMsgPropertyMetadata, _dateValidatorMsg);
            }

            if (saver.ShouldSave(this, TimeValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(TimeValidatorMsgPropertyMetadata, _timeValidatorMsg);
            }

            if (saver.ShouldSave(this, DateTimeValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(DateTimeValidatorMsgPropertyMetadata, _dateTimeValidatorMsg);
            }

            if (saver.ShouldSave(this, TextValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(TextValidatorMsgPropertyMetadata, _textValidatorMsg);
            }

            if (saver.ShouldSave(this, PhoneNumberValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(PhoneNumberValidatorMsgPropertyMetadata, _phoneNumberValidatorMsg);
            }

            if (saver.ShouldSave(this, NumericPasswordValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(NumericPasswordValidatorMsgPropertyMetadata, _numericPasswordValidatorMsg);
            }

            if (saver.ShouldSave(this, EmailValidatorMsgPropertyMetadata))
            {
                saver.AddAttribute(EmailValidatorMsgPropertyMetadata, _emailValidatorMsg);
            }

            // Upgrade-related message texts are saved as one attribute per field, using the same
            // independent gating.
            if (saver.ShouldSave(this, UpgradeCompleteMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeCompleteMsgPropertyMetadata, _upgradeCompleteMsg);
            }

            if (saver.ShouldSave(this, UpgradeFailedMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeFailedMsgPropertyMetadata, _upgradeFailedMsg);
            }

            if (saver.ShouldSave(this, UpgradeFailedOnResourcesMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeFailedOnResourcesMsgPropertyMetadata, _upgradeFailedOnResourcesMsg);
            }

            if (saver.ShouldSave(this, UpgradeFailedOnDataModelMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeFailedOnDataModelMsgPropertyMetadata, _upgradeFailedOnDataModelMsg);
            }

            if (saver.ShouldSave(this, UpgradeRequiredMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeRequiredMsgPropertyMetadata, _upgradeRequiredMsg);
            }

            if (saver.ShouldSave(this, UpgradeRequiredDataLossMsgPropertyMetadata))
            {
                saver.AddAttribute(UpgradeRequiredDataLossMsgPropertyMetadata, _upgradeRequiredDataLossMsg);
            }

            // The default SMS settings (encoding, slot and delivery report) are saved one per
            // attribute.
            if (saver.ShouldSave(this, DefaultSMSEncodingPropertyMetadata))
            {
                saver.AddAttribute(DefaultSMSEncodingPropertyMetadata, _defaultSMSEncoding);
            }

            if (saver.ShouldSave(this, DefaultSMSSlotPropertyMetadata))
            {
                saver.AddAttribute(DefaultSMSSlotPropertyMetadata, _defaultSMSSlot);
            }

            if (saver.ShouldSave(this, DefaultDeliveryReportPropertyMetadata))
            {
                saver.AddAttribute(DefaultDeliveryReportPropertyMetadata, _defaultDeliveryReport);
            }

            if (saver.ShouldSave(this, UseCookiesPropertyMetadata))
            {
                saver.AddAttribute(UseCookiesPropertyMetadata, _useCookies);
            }

            if (saver.ShouldSave(this, IsMultitenantPropertyMetadata))
            {
                saver.AddAttribute(IsMultitenantPropertyMetadata, _isMultitenant);
            }

            if (saver.ShouldSave(this, WebScreenRenderingModePropertyMetadata))
            {
                saver.AddAttribute(WebScreenRenderingModePropertyMetadata, _webScreenRenderingMode);
            }

            if (saver.ShouldSave(this, WebServicesNamespacePropertyMetadata))
            {
                saver.AddAttribute(WebServicesNamespacePropertyMetadata, _webServicesNamespace);
            }

            if (saver.ShouldSave(this, IsInIsolatedPropertyMetadata))
            {
                saver.AddAttribute(IsInIsolatedPropertyMetadata, _isInIsolated);
            }

            if (saver.ShouldSave(this, IsSUFreePropertyMetadata))
            {
                saver.AddAttribute(IsSUFreePropertyMetadata, _isSUFree);
            }

            // This is the last attribute written by this method.
            if (saver.ShouldSave(this, CreatedByToolPropertyMetadata))
            {
                saver.AddAttribute(CreatedByToolPropertyMetadata, _createdByTool);
            }
        }

        /// <summary>
        /// Reads the module's element-based properties after the inherited ones are loaded.
        /// </summary>
        public override void LoadPropertyElements(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            // The image is read without any ShouldLoad check, even though the save side asks
            // ShouldSave first. Whatever GetElementBinary returns replaces the current _image.
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }

        /// <summary>
        /// Writes the module's element-based properties after the inherited ones.
        /// </summary>
        public override void SavePropertyElements(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);

            // The image is the only element this override adds. It is written as binary content
            // under ImagePropertyMetadata, matching what LoadPropertyElements reads back.
            if (saver.ShouldSave(this, ImagePropertyMetadata))
            {
                saver.AddElement(ImagePropertyMetadata, _image);
            }
        }

        /// <summary>
        /// Rebuilds the module's child collections from the deserializer, in the fixed order listed
        /// below and after the inherited children. Each collection is gated by ShouldLoad with its
        /// own metadata. Two load styles are used: LoadChildren, which returns nothing stored here,
        /// and LoadCacheableChildren, whose boolean result goes into the matching _…IsLoaded field.
        /// When ShouldLoad is false, that flag field is not touched and keeps its previous value.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // JavaScript and invisible style sheets are loaded with plain LoadChildren, so no load
            // flag is recorded for them.
            if (loader.ShouldLoad(JavaScriptCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.JavaScript);
            }

            if (loader.ShouldLoad(InvisibleStyleSheetCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InvisibleStyleSheet);
            }

            // This is the first cacheable collection. The value returned by LoadCacheableChildren
            // is kept in _processesIsLoaded, and every following cacheable collection stores its
            // result in its own flag the same way.
            if (loader.ShouldLoad(ProcessesCollectionMetadata))
            {
                _processesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Processes);
            }

            if (loader.ShouldLoad(WebFlowsCollectionMetadata))
            {
                _webFlowsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.WebFlows);
            }

            if (loader.ShouldLoad(NRWebFlowsCollectionMetadata))
            {
                // The new-runtime web flows have their own collection index and flag, separate
                // from the web flows loaded just above.
                _nrWebFlowsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.NRWebFlows);
            }

            if (loader.ShouldLoad(SMSFlowsCollectionMetadata))
            {
                _smsFlowsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SMSFlows);
            }

            if (loader.ShouldLoad(UserActionsCollectionMetadata))
            {
                _userActionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.UserActions);
            }

            if (loader.ShouldLoad(ServiceAPIMethodsCollectionMetadata))
            {
                _serviceAPIMethodsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ServiceAPIMethods);
            }

            if (loader.ShouldLoad(ClientActionFlowsCollectionMetadata))
            {
                _clientActionFlowsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ClientActionFlows);
            }

            if (loader.ShouldLoad(SystemActionsCollectionMetadata))
            {
                _systemActionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SystemActions);
            }

            if (loader.ShouldLoad(SystemClientActionsCollectionMetadata))
            {
                _systemClientActionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SystemClientActions);
            }

            if (loader.ShouldLoad(WebServicesCollectionMetadata))
            {
                _webServicesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.WebServices);
            }

            if (loader.ShouldLoad(WebReferencesCollectionMetadata))
            {
                _webReferencesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.WebReferences);
            }

            if (loader.ShouldLoad(EntitiesCollectionMetadata))
            {
                // Entities record their load result in _entitiesIsLoaded, just like the other
                // cacheable collections.
                _entitiesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Entities);
            }

            if (loader.ShouldLoad(StructuresCollectionMetadata))
            {
                _structuresIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Structures);
            }

            if (loader.ShouldLoad(ClientVariablesCollectionMetadata))
            {
                _clientVariablesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ClientVariables);
            }

            if (loader.ShouldLoad(SessionVariablesCollectionMetadata))
            {
                _sessionVariablesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SessionVariables);
            }

            if (loader.ShouldLoad(SitePropertiesCollectionMetadata))
            {
                _sitePropertiesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.SiteProperties);
            }

            if (loader.ShouldLoad(TimersCollectionMetadata))
            {
                _timersIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Timers);
            }

            if (loader.ShouldLoad(RolesCollectionMetadata))
            {
                _rolesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Roles);
            }

            // System roles are loaded with plain LoadChildren even though they sit between
            // cacheable collections, so no IsLoaded flag exists for them here.
            if (loader.ShouldLoad(SystemRolesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.SystemRoles);
            }

            if (loader.ShouldLoad(UserExceptionsCollectionMetadata))
            {
                _userExceptionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.UserExceptions);
            }

            if (loader.ShouldLoad(RoleExceptionsCollectionMetadata))
            {
                _roleExceptionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.RoleExceptions);
            }

            if (loader.ShouldLoad(ImagesCollectionMetadata))
            {
                _imagesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Images);
            }

            if (loader.ShouldLoad(LocalesCollectionMetadata))
            {
                _localesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Locales);
            }

            if (loader.ShouldLoad(ResourcesCollectionMetadata))
            {
                _resourcesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Resources);
            }

            if (loader.ShouldLoad(ScriptsCollectionMetadata))
            {
                _scriptsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Scripts);
            }

            // References are loaded as a cacheable collection, and the result is kept in
            // _referencesIsLoaded.
            if (loader.ShouldLoad(ReferencesCollectionMetadata))
            {
                _referencesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.References);
            }

            if (loader.ShouldLoad(AnonymousStructuresCollectionMetadata))
            {
                _anonymousStructuresIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.AnonymousStructures);
            }

            if (loader.ShouldLoad(ListTypesCollectionMetadata))
            {
                _listTypesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ListTypes);
            }

            if (loader.ShouldLoad(EntityDiagramsCollectionMetadata))
            {
                _entityDiagramsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.EntityDiagrams);
            }

            if (loader.ShouldLoad(UserScriptActionsCollectionMetadata))
            {
                _userScriptActionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.UserScriptActions);
            }

            if (loader.ShouldLoad(BuiltinScriptActionsCollectionMetadata))
            {
                _builtinScriptActionsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.BuiltinScriptActions);
            }

            if (loader.ShouldLoad(MetaEntitiesCollectionMetadata))
            {
                _metaEntitiesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.MetaEntities);
            }

            if (loader.ShouldLoad(TutorialsCollectionMetadata))
            {
                _tutorialsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Tutorials);
            }

            if (loader.ShouldLoad(TutorialBlocksCollectionMetadata))
            {
                _tutorialBlocksIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.TutorialBlocks);
            }

            if (loader.ShouldLoad(ContextualTutorialsCollectionMetadata))
            {
                _contextualTutorialsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ContextualTutorials);
            }

            if (loader.ShouldLoad(ThemesCollectionMetadata))
            {
                _themesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Themes);
            }

            if (loader.ShouldLoad(NRThemesCollectionMetadata))
            {
                _nrThemesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.NRThemes);
            }

            if (loader.ShouldLoad(TestCasesCollectionMetadata))
            {
                _testCasesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.TestCases);
            }

            if (loader.ShouldLoad(TestCaseFoldersCollectionMetadata))
            {
                // Test case folders use plain LoadChildren, unlike the test cases and test stubs
                // that surround them.
                loader.LoadChildren(this, CollectionIndex.TestCaseFolders);
            }

            if (loader.ShouldLoad(TestStubsCollectionMetadata))
            {
                _testStubsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.TestStubs);
            }

            if (loader.ShouldLoad(CustomClientsCollectionMetadata))
            {
                _customClientsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.CustomClients);
            }

            if (loader.ShouldLoad(CustomServicesCollectionMetadata))
            {
                _customServicesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.CustomServices);
            }

            // From here on, every collection except EspaceConfigurations is loaded with plain
            // LoadChildren and records no flag.
            if (loader.ShouldLoad(PreviousScreenCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.PreviousScreen);
            }

            if (loader.ShouldLoad(SentinelCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Sentinel);
            }

            if (loader.ShouldLoad(ScriptDependenciesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ScriptDependencies);
            }

            if (loader.ShouldLoad(EspaceConfigurationsCollectionMetadata))
            {
                // EspaceConfigurations goes through LoadCacheableChildren, and the returned value
                // is not assigned to any field in this method.
                loader.LoadCacheableChildren(this, CollectionIndex.EspaceConfigurations);
            }

            if (loader.ShouldLoad(FoldersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Folders);
            }

            if (loader.ShouldLoad(DatabaseViewsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.DatabaseViews);
            }

            // InitialMetadata is loaded before Metadata because of the fixed order of these
            // blocks, and both are the last collections restored.
            if (loader.ShouldLoad(InitialMetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InitialMetadata);
            }

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }

        }

        /// <summary>
        /// Adds the module's verification messages to the output, but only when the saver reports
        /// itself as a doc saver. For any other saver the method writes nothing.
        /// </summary>
        private void ExtraSaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            if (saver.IsDocSaver)
            {
                // Messages are sorted by the string form of their object identifier and then by
                // Id, so the saved order does not depend on the order Verify produces. The
                // comparison is on strings: an identifier that prints as "10" sorts before one
                // that prints as "9". Because LINQ's OrderBy is stable, messages that tie on both
                // keys keep their order from Verify. The query is deferred, so Verify's results
                // are sorted only when SaveMessages enumerates them.
                var sortedMessages = Verify().OrderBy(msg => msg.ObjectIdentifier.ToString()).ThenBy(msg => msg.Id);

                // The sorted messages are saved under the fixed name "HiddenWarnings".
                saver.SaveMessages("HiddenWarnings", sortedMessages);
            }
        }

        #endregion
    }
}
