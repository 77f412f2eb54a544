/*
 * Defines a closed set of message identifiers, each a shared object that holds one fixed string.
 * That string does three jobs. It is the key read from the "Messages" resource set through the
 * explicit MessageId members. It is the text Parse matches to hand back the shared object. It is
 * the basis for Equals and GetHashCode. Callers either use a field directly or turn a name string
 * back into an instance with Parse, which returns null for any name it does not list. Every
 * instance is created during type initialization and holds no other state, so adding an identifier
 * takes three matching edits: a field, a Parse case and a resource entry.
 */
namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Catalogue of message identifiers. Each instance pairs one fixed string with a resource entry
    /// that is read through the MessageId interface. Instances are immutable and shared: every name
    /// has exactly one object, created with the type, and Parse hands that same object back instead
    /// of building a new one.
    /// </summary>
    public sealed class PresenterMessageId : BridaNia.RuntimeCommon.MessageId
    {
        /// <summary>
        /// Set once in the constructor. This one value is the resource key, the equality key and
        /// the hash source, so altering a field's string changes all three together.
        /// </summary>
        private readonly string id;

        /* All identifiers below must follow the naming convention established here thus forming the error message resource name. */
        public static readonly PresenterMessageId EspaceModified_Save = new PresenterMessageId("EspaceModified_Save");
        /// <summary>
        /// This name is cased "ESpace" where its neighbours use "Espace". The string is a resource
        /// key and Parse matches it exactly, so any change to its casing has to be made in the
        /// field, the Parse case and the resource entry together.
        /// </summary>
        public static readonly PresenterMessageId ESpaceModified_CloseAll = new PresenterMessageId("ESpaceModified_CloseAll");
        /// <summary>
        /// Third of a trio with EspaceModified_Save and ESpaceModified_CloseAll. The three share a
        /// stem but are independent keys with nothing linking them. A caller asking for the upload
        /// wording must name this field, and Parse resolves "EspaceModified_Upload" only in this
        /// exact casing.
        /// </summary>
        public static readonly PresenterMessageId EspaceModified_Upload = new PresenterMessageId("EspaceModified_Upload");
        /// <summary>
        /// EspaceSaveAccessDenied and EspaceSaveAccessDeniedError are separate keys even though one
        /// name extends the other. Parse compares whole strings, so "EspaceSaveAccessDenied" never
        /// resolves to the Error variant, and the longer name never falls back to the shorter one.
        /// </summary>
        public static readonly PresenterMessageId EspaceSaveAccessDenied = new PresenterMessageId("EspaceSaveAccessDenied");
        public static readonly PresenterMessageId EspaceSaveAccessDeniedError = new PresenterMessageId("EspaceSaveAccessDeniedError");
        /// <summary>
        /// AutoRecoverEspace, AutoRecoverEspaceDismiss and AutoRecoverEspaceAccessDenied start with
        /// the same text, but each reads its own entry from the "Messages" set. This class stores
        /// no relation between them, so their wordings can be changed independently.
        /// </summary>
        public static readonly PresenterMessageId AutoRecoverEspace = new PresenterMessageId("AutoRecoverEspace");
        public static readonly PresenterMessageId AutoRecoverEspaceDismiss = new PresenterMessageId("AutoRecoverEspaceDismiss");
        public static readonly PresenterMessageId AutoRecoverEspaceAccessDenied = new PresenterMessageId("AutoRecoverEspaceAccessDenied");
        /// <summary>
        /// This key uses the "ESpace" casing, like ESpaceModified_CloseAll, while
        /// EspaceSaveAccessDenied uses "Espace". Both forms occur in this class, and Parse and the
        /// resource key are both case-sensitive. A name therefore has to be copied from its field
        /// rather than rebuilt from a pattern.
        /// </summary>
        public static readonly PresenterMessageId OpenReadOnlyESpace = new PresenterMessageId("OpenReadOnlyESpace");
        /// <summary>
        /// OpenTemplate, OpenScreenTemplatesBundleESpace and ScreenTemplatesBundle_List are three
        /// unrelated keys as far as this class is concerned. Only the caller decides which one fits
        /// which situation.
        /// </summary>
        public static readonly PresenterMessageId OpenTemplate = new PresenterMessageId("OpenTemplate");
        public static readonly PresenterMessageId OpenScreenTemplatesBundleESpace = new PresenterMessageId("OpenScreenTemplatesBundleESpace");
        public static readonly PresenterMessageId ScreenTemplatesBundle_List = new PresenterMessageId("ScreenTemplatesBundle_List");
        /// <summary>
        /// ConvertModule family of five keys, one for each result a caller may want to report. The
        /// class holds no mapping from a result to a key, so the choice happens entirely at the
        /// call site. A sixth result would need a new field, a new Parse case and a new entry.
        /// </summary>
        public static readonly PresenterMessageId ConvertModule_NotConvertible = new PresenterMessageId("ConvertModule_NotConvertible");
        public static readonly PresenterMessageId ConvertModule_Valid = new PresenterMessageId("ConvertModule_Valid");
        public static readonly PresenterMessageId ConvertModule_Converted = new PresenterMessageId("ConvertModule_Converted");
        /// <summary>
        /// Whole-string matching keeps this key apart from ConvertModule_Converted.
        /// Parse("ConvertModule_Converted_WithErrors") returns this field, while
        /// Parse("ConvertModule_Converted") returns the shorter one and never this.
        /// </summary>
        public static readonly PresenterMessageId ConvertModule_Converted_WithErrors = new PresenterMessageId("ConvertModule_Converted_WithErrors");
        public static readonly PresenterMessageId ConvertModule_Invalid = new PresenterMessageId("ConvertModule_Invalid");
        /// <summary>
        /// ConvertApplication_NotConvertible, _Confirm, _Converted and _Error share the stem
        /// "ConvertApplication", but ConvertApplicationToReactive_NotConvertible does not: its text
        /// before the first underscore is "ConvertApplicationToReactive". Code that groups these
        /// names by that leading text would split the five into two groups.
        /// </summary>
        public static readonly PresenterMessageId ConvertApplication_NotConvertible = new PresenterMessageId("ConvertApplication_NotConvertible");
        public static readonly PresenterMessageId ConvertApplicationToReactive_NotConvertible  = new PresenterMessageId("ConvertApplicationToReactive_NotConvertible");
        public static readonly PresenterMessageId ConvertApplication_Confirm  = new PresenterMessageId("ConvertApplication_Confirm");
        /// <summary>
        /// Confirm, Converted and Error each read a separate entry. The class offers no way to pick
        /// among them from a status value, so that mapping lives with the caller.
        /// </summary>
        public static readonly PresenterMessageId ConvertApplication_Converted  = new PresenterMessageId("ConvertApplication_Converted");
        public static readonly PresenterMessageId ConvertApplication_Error  = new PresenterMessageId("ConvertApplication_Error");
        /// <summary>
        /// Singular, plural, zero and with-autosave wordings are separate identifiers, each with
        /// its own resource entry. Nothing in this class looks at a count, so whoever requests the
        /// message picks the form.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorModelUnrecoverable = new PresenterMessageId("InternalServiceStudioErrorModelUnrecoverable");
        /// <summary>
        /// Plural form of the singular key just above. Its name is the singular name with "Plural"
        /// appended, and the resource key follows the same rule, so the pair differs only by that
        /// suffix.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorModelUnrecoverablePlural = new PresenterMessageId("InternalServiceStudioErrorModelUnrecoverablePlural");
        /// <summary>
        /// Autosave variants add "WithAutosave" before "Plural", which gives four keys from two
        /// choices: with or without autosave, and one or many. The suffix order is fixed, so
        /// Parse("InternalServiceStudioErrorModelUnrecoverablePluralWithAutosave") matches no case
        /// and returns null.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorModelUnrecoverableWithAutosave = new PresenterMessageId("InternalServiceStudioErrorModelUnrecoverableWithAutosave");
        public static readonly PresenterMessageId InternalServiceStudioErrorModelUnrecoverableWithAutosavePlural = new PresenterMessageId("InternalServiceStudioErrorModelUnrecoverableWithAutosavePlural");
        /// <summary>
        /// UI errors use a different stem from the model errors, "InternalServiceStudioErrorUI"
        /// instead of "InternalServiceStudioErrorModel". They split again into Recoverable and
        /// Unrecoverable, each with its own singular and plural keys.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorUIRecoverable = new PresenterMessageId("InternalServiceStudioErrorUIRecoverable");
        /// <summary>
        /// Zero is its own key, apart from singular and plural. A caller that only handles one and
        /// many will never show this wording.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorUIRecoverableZero = new PresenterMessageId("InternalServiceStudioErrorUIRecoverableZero");
        /// <summary>
        /// Together with the Zero key just above, the recoverable UI message has three forms:
        /// singular, Zero and Plural.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorUIRecoverablePlural = new PresenterMessageId("InternalServiceStudioErrorUIRecoverablePlural");
        /// <summary>
        /// The unrecoverable UI message has only singular and Plural forms. No field named
        /// InternalServiceStudioErrorUIUnrecoverableZero exists, so Parse returns null for that
        /// name, and a caller wanting a zero wording here has nothing to request.
        /// </summary>
        public static readonly PresenterMessageId InternalServiceStudioErrorUIUnrecoverable = new PresenterMessageId("InternalServiceStudioErrorUIUnrecoverable");
        public static readonly PresenterMessageId InternalServiceStudioErrorUIUnrecoverablePlural = new PresenterMessageId("InternalServiceStudioErrorUIUnrecoverablePlural");
        /// <summary>
        /// OpenError and OpenFileError are separate keys, and neither serves as a fallback for the
        /// other. Parse does not strip or add the word "File" when matching.
        /// </summary>
        public static readonly PresenterMessageId OpenError = new PresenterMessageId("OpenError");
        /// <summary>
        /// MissingFragmentError and LazyLoadError, like every other field, hold only their id
        /// string. Any detail a message needs, such as a name to insert, has to come from whoever
        /// builds the text, because this class carries no arguments for the message.
        /// </summary>
        public static readonly PresenterMessageId MissingFragmentError = new PresenterMessageId("MissingFragmentError");
        public static readonly PresenterMessageId LazyLoadError = new PresenterMessageId("LazyLoadError");
        public static readonly PresenterMessageId PublishSolutionError = new PresenterMessageId("PublishSolutionError");
        public static readonly PresenterMessageId OpenFileError = new PresenterMessageId("OpenFileError");
        /// <summary>
        /// The field name, the constructor string and the Parse label must all stay spelled
        /// identically to the resource entry. A change to any one alone makes the lookup or the
        /// round trip fail.
        /// </summary>
        public static readonly PresenterMessageId EmptyOAP = new PresenterMessageId("EmptyOAP");
        /// <summary>
        /// Second key of the pair that starts with EmptyOAP. Both names end in "OAP" and are
        /// matched as written. Parse does not fold case, so "MalformedOap" returns null.
        /// </summary>
        public static readonly PresenterMessageId MalformedOAP = new PresenterMessageId("MalformedOAP");
        /// <summary>
        /// NotImplementedInfo ends in "Info", yet the class records no severity. Whatever kind of
        /// dialog is shown for it is decided outside this class.
        /// </summary>
        public static readonly PresenterMessageId NotImplementedInfo = new PresenterMessageId("NotImplementedInfo");
        public static readonly PresenterMessageId O11InvalidESpace = new PresenterMessageId("O11InvalidESpace");
        /// <summary>
        /// CommandLineMode keys: a generic error and an invalid-arguments error, kept as two
        /// separate entries so each can have its own wording.
        /// </summary>
        public static readonly PresenterMessageId CommandLineModeGenericError = new PresenterMessageId("CommandLineModeGenericError");
        public static readonly PresenterMessageId CommandLineModeInvalidArguments = new PresenterMessageId("CommandLineModeInvalidArguments");
        /// <summary>
        /// ProtectedResources pair: one key for a rejected password and one for success. As with
        /// every field, the caller chooses the outcome, and the identifier itself carries no result
        /// flag.
        /// </summary>
        public static readonly PresenterMessageId ProtectedResourcesInvalidPassword = new PresenterMessageId("ProtectedResourcesInvalidPassword");
        public static readonly PresenterMessageId ProtectedResourcesAuthorizedSuccessfully = new PresenterMessageId("ProtectedResourcesAuthorizedSuccessfully");
        public static readonly PresenterMessageId RoleNotFound = new PresenterMessageId("RoleNotFound");
        public static readonly PresenterMessageId AllowProtectedInvalid = new PresenterMessageId("AllowProtectedInvalid");
        /// <summary>
        /// This name uses the "ESpace" casing, and its Parse case copies it exactly, so
        /// "ElementNotFoundInEspace" returns null.
        /// </summary>
        public static readonly PresenterMessageId ElementNotFoundInESpace = new PresenterMessageId("ElementNotFoundInESpace");
        public static readonly PresenterMessageId CommandNotAvailable = new PresenterMessageId("CommandNotAvailable");
        public static readonly PresenterMessageId CouldLogToOpenApp = new PresenterMessageId("CouldLogToOpenApp");
        /// <summary>
        /// OpenError family, running to OpenErrorUnsupportedModelFeaturesCreateModule. All share
        /// the stem "OpenError" except OpenWarningUpgrade and OpenWarningUnsupportedDevelopment,
        /// which start with "OpenWarning". The prefix is part of the key only; no field or method
        /// here turns it into a severity.
        /// </summary>
        public static readonly PresenterMessageId OpenErrorFileNotFound = new PresenterMessageId("OpenErrorFileNotFound");
        public static readonly PresenterMessageId OpenErrorFileLocked = new PresenterMessageId("OpenErrorFileLocked");
        public static readonly PresenterMessageId OpenErrorInvalidFileFormat = new PresenterMessageId("OpenErrorInvalidFileFormat");
        public static readonly PresenterMessageId OpenErrorCorruptFile = new PresenterMessageId("OpenErrorCorruptFile");
        public static readonly PresenterMessageId OpenErrorExtensionFileFormat = new PresenterMessageId("OpenErrorExtensionFileFormat");
        public static readonly PresenterMessageId OpenErrorProtectedESpace = new PresenterMessageId("OpenErrorProtectedESpace");
        /// <summary>
        /// Extends OpenErrorProtectedESpace with "RecentVersionRequired". Whole-string matching
        /// keeps the two apart in Parse.
        /// </summary>
        public static readonly PresenterMessageId OpenErrorProtectedESpaceRecentVersionRequired = new PresenterMessageId("OpenErrorProtectedESpaceRecentVersionRequired");
        public static readonly PresenterMessageId OpenWarningUpgrade = new PresenterMessageId("OpenWarningUpgrade");
        /// <summary>
        /// Newer, Older and Upgrade are three separate keys. There is no shared unsupported-version
        /// key for them to fall back to.
        /// </summary>
        public static readonly PresenterMessageId OpenErrorUnsupportedNewerVersion = new PresenterMessageId("OpenErrorUnsupportedNewerVersion");
        public static readonly PresenterMessageId OpenErrorUnsupportedOlderVersion = new PresenterMessageId("OpenErrorUnsupportedOlderVersion");
        public static readonly PresenterMessageId OpenErrorUnsupportedUpgrade = new PresenterMessageId("OpenErrorUnsupportedUpgrade");
        /// <summary>
        /// Like every field, this one holds only its id. The class keeps no reference to any
        /// exception, and the word in the key is just text.
        /// </summary>
        public static readonly PresenterMessageId OpenErrorNeedInformationFromServerException = new PresenterMessageId("OpenErrorNeedInformationFromServerException");
        /// <summary>
        /// Load, Merge and CreateModule variants of the same stem. Each reads its own entry, so
        /// changing one wording leaves the other two as they were.
        /// </summary>
        public static readonly PresenterMessageId OpenErrorUnsupportedModelFeaturesLoad = new PresenterMessageId("OpenErrorUnsupportedModelFeaturesLoad");
        public static readonly PresenterMessageId OpenErrorUnsupportedModelFeaturesMerge = new PresenterMessageId("OpenErrorUnsupportedModelFeaturesMerge");
        public static readonly PresenterMessageId OpenErrorUnsupportedModelFeaturesCreateModule = new PresenterMessageId("OpenErrorUnsupportedModelFeaturesCreateModule");
        public static readonly PresenterMessageId OpenWarningUnsupportedDevelopment = new PresenterMessageId("OpenWarningUnsupportedDevelopment");
        /// <summary>
        /// The IPPOpenError keys carry their own prefix, so they resolve to entries different from
        /// OpenErrorProtectedESpace. The _AfterConnect variant adds an underscore-separated suffix,
        /// and Parse("IPPOpenErrorProtectedESpaceAfterConnect"), without the underscore, returns
        /// null.
        /// </summary>
        public static readonly PresenterMessageId IPPOpenErrorProtectedESpace = new PresenterMessageId("IPPOpenErrorProtectedESpace");
        public static readonly PresenterMessageId IPPOpenErrorNotConnected = new PresenterMessageId("IPPOpenErrorNotConnected");
        public static readonly PresenterMessageId IPPOpenErrorProtectedESpace_AfterConnect = new PresenterMessageId("IPPOpenErrorProtectedESpace_AfterConnect");
        /// <summary>
        /// Despite the name, Clone is a message identifier and not a copying method.
        /// PresenterMessageId.Clone is the one shared instance, and no member of this class makes
        /// copies of identifiers.
        /// </summary>
        public static readonly PresenterMessageId Clone = new PresenterMessageId("Clone");
        public static readonly PresenterMessageId CloneToIndependentModules = new PresenterMessageId("CloneToIndependentModules");
        public static readonly PresenterMessageId FeedbackIsDisabled = new PresenterMessageId("FeedbackIsDisabled");
        /// <summary>
        /// Ends in "EventId" but is built and looked up exactly like every other field. Its id
        /// string is the resource key and nothing more.
        /// </summary>
        public static readonly PresenterMessageId SubmitFeedbackEventId = new PresenterMessageId("SubmitFeedbackEventId");
        public static readonly PresenterMessageId SubmitFeedbackErrorOpeningEmailApp = new PresenterMessageId("SubmitFeedbackErrorOpeningEmailApp");
        /// <summary>
        /// Like every field, this instance is created during type initialization, so reading it
        /// later builds no new identifier object.
        /// </summary>
        public static readonly PresenterMessageId OutOfMemoryError = new PresenterMessageId("OutOfMemoryError");
        /// <summary>
        /// Merge family of thirteen keys, running to Merge_ErrorOccurredDuringMerge, all under the
        /// "Merge_" prefix. Their order has no effect on Parse, which matches each name on its own.
        /// </summary>
        public static readonly PresenterMessageId Merge_EqualESpaces = new PresenterMessageId("Merge_EqualESpaces");
        public static readonly PresenterMessageId Merge_NoConflicts = new PresenterMessageId("Merge_NoConflicts");
        /// <summary>
        /// Merge_UnresolvedConflicts and Merge_UnresolvedGranularConflicts are distinct keys. Parse
        /// does not treat one as a shorter form of the other.
        /// </summary>
        public static readonly PresenterMessageId Merge_UnresolvedConflicts = new PresenterMessageId("Merge_UnresolvedConflicts");
        public static readonly PresenterMessageId Merge_UnselectedModifications = new PresenterMessageId("Merge_UnselectedModifications");
        public static readonly PresenterMessageId Merge_PublishMyVersion = new PresenterMessageId("Merge_PublishMyVersion");
        public static readonly PresenterMessageId Merge_OverrideWithThisVersion = new PresenterMessageId("Merge_OverrideWithThisVersion");
        public static readonly PresenterMessageId Merge_CloseWindow = new PresenterMessageId("Merge_CloseWindow");
        public static readonly PresenterMessageId Merge_MissingDependencies = new PresenterMessageId("Merge_MissingDependencies");
        public static readonly PresenterMessageId Merge_DifferentRuntimes = new PresenterMessageId("Merge_DifferentRuntimes");
        public static readonly PresenterMessageId Merge_RecoverPreviousMerge = new PresenterMessageId("Merge_RecoverPreviousMerge");
        public static readonly PresenterMessageId Merge_UnresolvedGranularConflicts = new PresenterMessageId("Merge_UnresolvedGranularConflicts");
        public static readonly PresenterMessageId Merge_AutomaticMerge = new PresenterMessageId("Merge_AutomaticMerge");
        public static readonly PresenterMessageId Merge_ErrorOccurredDuringMerge = new PresenterMessageId("Merge_ErrorOccurredDuringMerge");
        /// <summary>
        /// ARR family of twenty-seven keys, running to ARR_InternalPropertyChanged. Names ending in
        /// Ref and names ending in Elem are separate keys for each state. None of them is built
        /// from parts at run time.
        /// </summary>
        public static readonly PresenterMessageId ARR_MissingDependencies = new PresenterMessageId("ARR_MissingDependencies");
        public static readonly PresenterMessageId ARR_CheckBeforeCloseMsgBox = new PresenterMessageId("ARR_CheckBeforeCloseMsgBox");
        public static readonly PresenterMessageId ARR_AddRef = new PresenterMessageId("ARR_AddRef");
        public static readonly PresenterMessageId ARR_MissingRef = new PresenterMessageId("ARR_MissingRef");
        public static readonly PresenterMessageId ARR_NoSigRef = new PresenterMessageId("ARR_NoSigRef");
        public static readonly PresenterMessageId ARR_IncompatibleRef = new PresenterMessageId("ARR_IncompatibleRef");
        public static readonly PresenterMessageId ARR_ModifiedRef = new PresenterMessageId("ARR_ModifiedRef");
        public static readonly PresenterMessageId ARR_RefreshFullRef = new PresenterMessageId("ARR_RefreshFullRef");
        public static readonly PresenterMessageId ARR_RefreshRef = new PresenterMessageId("ARR_RefreshRef");
        /// <summary>
        /// The _Empty and _All pair shares the stem ARR_RemovedUnusedElements. A caller must choose
        /// one, because the class has no key for the bare stem and
        /// Parse("ARR_RemovedUnusedElements") returns null.
        /// </summary>
        public static readonly PresenterMessageId ARR_RemovedUnusedElements_Empty = new PresenterMessageId("ARR_RemovedUnusedElements_Empty");
        public static readonly PresenterMessageId ARR_RemovedUnusedElements_All = new PresenterMessageId("ARR_RemovedUnusedElements_All");
        public static readonly PresenterMessageId ARR_UnavailableRef = new PresenterMessageId("ARR_UnavailableRef");
        /// <summary>
        /// Missing, MissingRemoved, ModifiedRemoved, Incompatible, Modified and Refreshed each get
        /// their own Elem key, six in all, ending at ARR_RefreshedElem.
        /// </summary>
        public static readonly PresenterMessageId ARR_MissingElem = new PresenterMessageId("ARR_MissingElem");
        public static readonly PresenterMessageId ARR_MissingRemovedElem = new PresenterMessageId("ARR_MissingRemovedElem");
        public static readonly PresenterMessageId ARR_ModifiedRemovedElem = new PresenterMessageId("ARR_ModifiedRemovedElem");
        public static readonly PresenterMessageId ARR_IncompatibleElem = new PresenterMessageId("ARR_IncompatibleElem");
        public static readonly PresenterMessageId ARR_ModifiedElem = new PresenterMessageId("ARR_ModifiedElem");
        public static readonly PresenterMessageId ARR_RefreshedElem = new PresenterMessageId("ARR_RefreshedElem");
        public static readonly PresenterMessageId ARR_RefreshToUpdate = new PresenterMessageId("ARR_RefreshToUpdate");
        public static readonly PresenterMessageId ARR_NoDifference = new PresenterMessageId("ARR_NoDifference");
        /// <summary>
        /// Plain and WithDescription variants come in pairs, here and for ARR_RequiresLicense. The
        /// WithDescription key is a separate entry; this class does not append a description to the
        /// plain one.
        /// </summary>
        public static readonly PresenterMessageId ARR_NoDifferenceWithDescription = new PresenterMessageId("ARR_NoDifferenceWithDescription");
        public static readonly PresenterMessageId ARR_RequiresLicense = new PresenterMessageId("ARR_RequiresLicense");
        public static readonly PresenterMessageId ARR_RequiresLicenseWithDescription = new PresenterMessageId("ARR_RequiresLicenseWithDescription");
        /// <summary>
        /// Three AddDependency keys, one per reason: element not found, broken dependencies, and
        /// element not public.
        /// </summary>
        public static readonly PresenterMessageId ARR_AddDependencyElementNotFound = new PresenterMessageId("ARR_AddDependencyElementNotFound");
        public static readonly PresenterMessageId ARR_AddDependencyBrokenDependencies = new PresenterMessageId("ARR_AddDependencyBrokenDependencies");
        public static readonly PresenterMessageId ARR_AddDependencyNotPublicElement = new PresenterMessageId("ARR_AddDependencyNotPublicElement");
        public static readonly PresenterMessageId ARR_InternalPropertyChanged = new PresenterMessageId("ARR_InternalPropertyChanged");
        /// <summary>
        /// NoTenants appears under four prefixes: TestTenant_, TestQuery_, PreviewData_ and
        /// TestEspace_. Each is its own key, so the same condition can be worded differently per
        /// feature, and a rename has to be repeated in each place.
        /// </summary>
        public static readonly PresenterMessageId TestTenant_NoEspace = new PresenterMessageId("TestTenant_NoEspace");
        public static readonly PresenterMessageId TestTenant_NoTenants = new PresenterMessageId("TestTenant_NoTenants");
        public static readonly PresenterMessageId TestTenant_UProviderPublishRequired = new PresenterMessageId("TestTenant_UProviderPublishRequired");
        /// <summary>
        /// TestQuery family of fourteen keys, ending at TestQuery_NoTenants. Several share suffixes
        /// with the TestAction and PreviewData families, such as _NotDevMode and _PermissionDenied,
        /// but no key is shared across families.
        /// </summary>
        public static readonly PresenterMessageId TestQuery_DBError = new PresenterMessageId("TestQuery_DBError");
        public static readonly PresenterMessageId TestQuery_ValidationError = new PresenterMessageId("TestQuery_ValidationError");
        public static readonly PresenterMessageId TestQuery_CreatedObject = new PresenterMessageId("TestQuery_CreatedObject");
        public static readonly PresenterMessageId TestQuery_ReferencedObject = new PresenterMessageId("TestQuery_ReferencedObject");
        public static readonly PresenterMessageId TestQuery_ChangedObject = new PresenterMessageId("TestQuery_ChangedObject");
        public static readonly PresenterMessageId TestQuery_InternalError = new PresenterMessageId("TestQuery_InternalError");
        public static readonly PresenterMessageId TestQuery_OudatedDataModel = new PresenterMessageId("TestQuery_OudatedDataModel");
        /// <summary>
        /// Three PublishRequired variants: plain, UProvider and EspaceWithErrors. Each is looked up
        /// on its own, so the longer names never resolve to the plain key.
        /// </summary>
        public static readonly PresenterMessageId TestQuery_PublishRequired = new PresenterMessageId("TestQuery_PublishRequired");
        public static readonly PresenterMessageId TestQuery_UProviderPublishRequired = new PresenterMessageId("TestQuery_UProviderPublishRequired");
        public static readonly PresenterMessageId TestQuery_PublishRequiredEspaceWithErrors = new PresenterMessageId("TestQuery_PublishRequiredEspaceWithErrors");
        public static readonly PresenterMessageId TestQuery_NoRows = new PresenterMessageId("TestQuery_NoRows");
        /// <summary>
        /// _NotDevMode and _PermissionDenied recur under TestQuery_, PreviewData_ and TestAction_.
        /// _NoTenants recurs under the first two of these. Each family needs its own field and case
        /// for each suffix.
        /// </summary>
        public static readonly PresenterMessageId TestQuery_NotDevMode = new PresenterMessageId("TestQuery_NotDevMode");
        public static readonly PresenterMessageId TestQuery_PermissionDenied = new PresenterMessageId("TestQuery_PermissionDenied");
        public static readonly PresenterMessageId TestQuery_NoTenants = new PresenterMessageId("TestQuery_NoTenants");
        /// <summary>
        /// PreviewData family of nine keys. PreviewData_DefaultError is just another key; Parse
        /// never returns it in place of an unknown name, because unknown names end in the null
        /// return.
        /// </summary>
        public static readonly PresenterMessageId PreviewData_DefaultError = new PresenterMessageId("PreviewData_DefaultError");
        public static readonly PresenterMessageId PreviewData_PublishRequired = new PresenterMessageId("PreviewData_PublishRequired");
        public static readonly PresenterMessageId PreviewData_ConsumerPublishRequired = new PresenterMessageId("PreviewData_ConsumerPublishRequired");
        /// <summary>
        /// UProviderPublishRequired appears under TestTenant_, TestQuery_ and PreviewData_ as three
        /// separate keys.
        /// </summary>
        public static readonly PresenterMessageId PreviewData_UProviderPublishRequired = new PresenterMessageId("PreviewData_UProviderPublishRequired");
        public static readonly PresenterMessageId PreviewData_OutdatedDataModel = new PresenterMessageId("PreviewData_OutdatedDataModel");
        public static readonly PresenterMessageId PreviewData_NotDevMode = new PresenterMessageId("PreviewData_NotDevMode");
        public static readonly PresenterMessageId PreviewData_PermissionDenied = new PresenterMessageId("PreviewData_PermissionDenied");
        public static readonly PresenterMessageId PreviewData_NoTenants = new PresenterMessageId("PreviewData_NoTenants");
        public static readonly PresenterMessageId PreviewData_NoPreviewForClientSideDataSet = new PresenterMessageId("PreviewData_NoPreviewForClientSideDataSet");
        /// <summary>
        /// ConvertToAdvancedQuery family of five keys, from a plain error to a confirmation prompt.
        /// Confirmation and error texts live in the same resource set and differ only by key.
        /// </summary>
        public static readonly PresenterMessageId ConvertToAdvancedQuery_Error = new PresenterMessageId("ConvertToAdvancedQuery_Error");
        public static readonly PresenterMessageId ConvertToAdvancedQuery_InternalError = new PresenterMessageId("ConvertToAdvancedQuery_InternalError");
        public static readonly PresenterMessageId ConvertToAdvancedQuery_PermissionDenied = new PresenterMessageId("ConvertToAdvancedQuery_PermissionDenied");
        public static readonly PresenterMessageId ConvertToAdvancedQuery_Confirmation = new PresenterMessageId("ConvertToAdvancedQuery_Confirmation");
        public static readonly PresenterMessageId ConvertToAdvancedQuery_UnavailableOperation = new PresenterMessageId("ConvertToAdvancedQuery_UnavailableOperation");
        /// <summary>
        /// TestAction family of fourteen keys, ending at TestAction_NotInDebugMode. The Run family
        /// repeats several of these suffixes, such as _WrongSSVersion and _ConnectionError, as
        /// separate keys.
        /// </summary>
        public static readonly PresenterMessageId TestAction_Errors = new PresenterMessageId("TestAction_Errors");
        public static readonly PresenterMessageId TestAction_PublishRequired = new PresenterMessageId("TestAction_PublishRequired");
        public static readonly PresenterMessageId TestAction_InternalError = new PresenterMessageId("TestAction_InternalError");
        public static readonly PresenterMessageId TestAction_PermissionDenied = new PresenterMessageId("TestAction_PermissionDenied");
        public static readonly PresenterMessageId TestAction_NotDevMode = new PresenterMessageId("TestAction_NotDevMode");
        public static readonly PresenterMessageId TestAction_WrongSSVersion = new PresenterMessageId("TestAction_WrongSSVersion");
        /// <summary>
        /// The suffixes ChangedESpaceProperty, DeletedObject, CreatedObject and ChangedObject
        /// appear again in the Run family, as Run_ChangedESpaceProperty, Run_DeletedObject,
        /// Run_CreatedObject and Run_ChangedObject. Each is a separate key.
        /// </summary>
        public static readonly PresenterMessageId TestAction_ChangedESpaceProperty = new PresenterMessageId("TestAction_ChangedESpaceProperty");
        public static readonly PresenterMessageId TestAction_DeletedObject = new PresenterMessageId("TestAction_DeletedObject");
        public static readonly PresenterMessageId TestAction_CreatedObject = new PresenterMessageId("TestAction_CreatedObject");
        public static readonly PresenterMessageId TestAction_ChangedObject = new PresenterMessageId("TestAction_ChangedObject");
        public static readonly PresenterMessageId TestAction_ConnectionError = new PresenterMessageId("TestAction_ConnectionError");
        public static readonly PresenterMessageId TestAction_ActionError = new PresenterMessageId("TestAction_ActionError");
        public static readonly PresenterMessageId TestAction_ValidationError = new PresenterMessageId("TestAction_ValidationError");
        /// <summary>
        /// TestAction_NotInDebugMode and Tests_NotInDebugMode differ only in prefix. They are two
        /// keys with two entries.
        /// </summary>
        public static readonly PresenterMessageId TestAction_NotInDebugMode = new PresenterMessageId("TestAction_NotInDebugMode");
        public static readonly PresenterMessageId Tests_NotInDebugMode = new PresenterMessageId("Tests_NotInDebugMode");
        /// <summary>
        /// RunningTests and TestRunning use the same two words but are different strings, so they
        /// are different keys. Parse("TestsRunning") matches neither and returns null.
        /// </summary>
        public static readonly PresenterMessageId RunningTests = new PresenterMessageId("RunningTests");
        public static readonly PresenterMessageId TestRunning = new PresenterMessageId("TestRunning");
        public static readonly PresenterMessageId TestPassed = new PresenterMessageId("TestPassed");
        public static readonly PresenterMessageId TestFailed = new PresenterMessageId("TestFailed");
        /// <summary>
        /// The first key uses the singular "Operation" and the other two use the plural
        /// "Operations". Names must be typed exactly, so Parse("ServerOperationsStopped") returns
        /// null.
        /// </summary>
        public static readonly PresenterMessageId ServerOperationStopped = new PresenterMessageId("ServerOperationStopped");
        public static readonly PresenterMessageId ServerOperationsRunning = new PresenterMessageId("ServerOperationsRunning");
        public static readonly PresenterMessageId ServerOperationsRunningAskToClose = new PresenterMessageId("ServerOperationsRunningAskToClose");
        /// <summary>
        /// FileSave keys form a two-by-two grid: NotPossible or Errors, combined with 1CP or Run,
        /// giving four keys. A missing combination would make Parse return null rather than a
        /// nearby key.
        /// </summary>
        public static readonly PresenterMessageId FileSave_NotPossible_1CP = new PresenterMessageId("FileSave_NotPossible_1CP");
        public static readonly PresenterMessageId FileSave_NotPossible_Run = new PresenterMessageId("FileSave_NotPossible_Run");
        public static readonly PresenterMessageId FileSave_Errors_1CP = new PresenterMessageId("FileSave_Errors_1CP");
        public static readonly PresenterMessageId FileSave_Errors_Run = new PresenterMessageId("FileSave_Errors_Run");
        public static readonly PresenterMessageId Upload_OverwriteESpace = new PresenterMessageId("Upload_OverwriteESpace");
        public static readonly PresenterMessageId Upload_OverwriteESpaceFailed = new PresenterMessageId("Upload_OverwriteESpaceFailed");
        /// <summary>
        /// OneCP family: nine keys here, six more starting at OneCP_NoCatalogAvailable, and
        /// OneCP_ImportantWarnings. Splitting them across the list does not affect lookup.
        /// </summary>
        public static readonly PresenterMessageId OneCP_Save = new PresenterMessageId("OneCP_Save");
        public static readonly PresenterMessageId OneCP_Upload = new PresenterMessageId("OneCP_Upload");
        public static readonly PresenterMessageId OneCP_Compile = new PresenterMessageId("OneCP_Compile");
        public static readonly PresenterMessageId OneCP_NRCompile = new PresenterMessageId("OneCP_NRCompile");
        public static readonly PresenterMessageId OneCP_Publish = new PresenterMessageId("OneCP_Publish");
        /// <summary>
        /// The WithoutDeploy variants pair with OneCP_Publish and OneCP_FinishOk. Each pair is two
        /// separate keys rather than one key with an option.
        /// </summary>
        public static readonly PresenterMessageId OneCP_PublishWithoutDeploy = new PresenterMessageId("OneCP_PublishWithoutDeploy");
        public static readonly PresenterMessageId OneCP_FinishOk = new PresenterMessageId("OneCP_FinishOk");
        public static readonly PresenterMessageId OneCP_FinishOkWithoutDeploy = new PresenterMessageId("OneCP_FinishOkWithoutDeploy");
        public static readonly PresenterMessageId OneCP_UnsupportedAppType = new PresenterMessageId("OneCP_UnsupportedAppType");
        /// <summary>
        /// Run family, ending at Run_NoPermission. UnavailableOperation sits among these fields but
        /// has no "Run_" prefix, so it is looked up under that bare name.
        /// </summary>
        public static readonly PresenterMessageId Run_Save = new PresenterMessageId("Run_Save");
        public static readonly PresenterMessageId Run_UpdatePTA = new PresenterMessageId("Run_UpdatePTA");
        public static readonly PresenterMessageId Run_UpdateConsumerPTA = new PresenterMessageId("Run_UpdateConsumerPTA");
        public static readonly PresenterMessageId Run_FinishOk = new PresenterMessageId("Run_FinishOk");
        public static readonly PresenterMessageId Run_WrongSSVersion = new PresenterMessageId("Run_WrongSSVersion");
        public static readonly PresenterMessageId Run_DeletedObject = new PresenterMessageId("Run_DeletedObject");
        public static readonly PresenterMessageId Run_CreatedObject = new PresenterMessageId("Run_CreatedObject");
        public static readonly PresenterMessageId Run_ChangedObject = new PresenterMessageId("Run_ChangedObject");
        public static readonly PresenterMessageId Run_ChangedESpaceProperty = new PresenterMessageId("Run_ChangedESpaceProperty");
        public static readonly PresenterMessageId Run_NotPublished = new PresenterMessageId("Run_NotPublished");
        public static readonly PresenterMessageId Run_Error = new PresenterMessageId("Run_Error");
        public static readonly PresenterMessageId Run_ConnectionError = new PresenterMessageId("Run_ConnectionError");
        public static readonly PresenterMessageId Run_DevModeOnly = new PresenterMessageId("Run_DevModeOnly");
        /// <summary>
        /// Parse("Run_UnavailableOperation") returns null, and only the bare "UnavailableOperation"
        /// resolves. ConvertToAdvancedQuery_UnavailableOperation is a further, separate key.
        /// </summary>
        public static readonly PresenterMessageId UnavailableOperation = new PresenterMessageId("UnavailableOperation");
        public static readonly PresenterMessageId Run_NoPermission = new PresenterMessageId("Run_NoPermission");
        /// <summary>
        /// Compilation and Publishing variants of the same stem, each with its own entry.
        /// </summary>
        public static readonly PresenterMessageId UnknownCheckingCompilation = new PresenterMessageId("UnknownCheckingCompilation");
        public static readonly PresenterMessageId UnknownCheckingPublishing = new PresenterMessageId("UnknownCheckingPublishing");
        public static readonly PresenterMessageId Reference_IncompatibleOrMissingDetected = new PresenterMessageId("Reference_IncompatibleOrMissingDetected");
        public static readonly PresenterMessageId TestEspace_NoTenants = new PresenterMessageId("TestEspace_NoTenants");
        public static readonly PresenterMessageId OpenInBrowserError = new PresenterMessageId("OpenInBrowserError");
        /// <summary>
        /// Five download error keys: DownloadESpace_Error and four keys ending in "FromWeb_Error".
        /// Each resolves only under its full name.
        /// </summary>
        public static readonly PresenterMessageId DownloadESpace_Error = new PresenterMessageId("DownloadESpace_Error");
        public static readonly PresenterMessageId DownloadESpaceFromWeb_Error = new PresenterMessageId("DownloadESpaceFromWeb_Error");
        public static readonly PresenterMessageId DownloadSolutionFromWeb_Error = new PresenterMessageId("DownloadSolutionFromWeb_Error");
        public static readonly PresenterMessageId DownloadInstructionsFromWeb_Error = new PresenterMessageId("DownloadInstructionsFromWeb_Error");
        public static readonly PresenterMessageId DownloadApplicationFromWeb_Error = new PresenterMessageId("DownloadApplicationFromWeb_Error");
        /// <summary>
        /// Second OneCP group. OneCP_NoCatalogAvailable and Upload_NoCatalogAvailable share a
        /// suffix but are separate keys.
        /// </summary>
        public static readonly PresenterMessageId OneCP_NoCatalogAvailable = new PresenterMessageId("OneCP_NoCatalogAvailable");
        public static readonly PresenterMessageId OneCP_PublishAbortedNewBrokenReferencesAfterMaxRetries = new PresenterMessageId("OneCP_PublishAbortedNewBrokenReferencesAfterMaxRetries");
        public static readonly PresenterMessageId OneCP_ConcurrentPublishing = new PresenterMessageId("OneCP_ConcurrentPublishing");
        public static readonly PresenterMessageId OneCP_GenericStart1CPError = new PresenterMessageId("OneCP_GenericStart1CPError");
        public static readonly PresenterMessageId OneCP_PublishToProduction = new PresenterMessageId("OneCP_PublishToProduction");
        public static readonly PresenterMessageId OneCP_PublishWhileDebugging = new PresenterMessageId("OneCP_PublishWhileDebugging");
        /// <summary>
        /// SwitchEnvironmentWhileDebugging has no OneCP_ prefix, although it sits in that group and
        /// shares the WhileDebugging suffix with OneCP_PublishWhileDebugging. Each resolves only
        /// under its own name.
        /// </summary>
        public static readonly PresenterMessageId SwitchEnvironmentWhileDebugging = new PresenterMessageId("SwitchEnvironmentWhileDebugging");
        public static readonly PresenterMessageId Upload_NoCatalogAvailable = new PresenterMessageId("Upload_NoCatalogAvailable");
        public static readonly PresenterMessageId Solution_Needs_Configuration = new PresenterMessageId("Solution_Needs_Configuration");
        public static readonly PresenterMessageId NotPublished = new PresenterMessageId("NotPublished");
        /// <summary>
        /// Create and Publish variants of the not-connected message, each with its own key.
        /// </summary>
        public static readonly PresenterMessageId CannotCreateApplicationNotConnected = new PresenterMessageId("CannotCreateApplicationNotConnected");
        public static readonly PresenterMessageId CannotPublishApplicationNotConnected = new PresenterMessageId("CannotPublishApplicationNotConnected");
        public static readonly PresenterMessageId OneCP_ImportantWarnings = new PresenterMessageId("OneCP_ImportantWarnings");
        /// <summary>
        /// Find_NoMoreResults is the only key with the Find_ prefix; the Replace keys follow it.
        /// </summary>
        public static readonly PresenterMessageId Find_NoMoreResults = new PresenterMessageId("Find_NoMoreResults");
        public static readonly PresenterMessageId Replace_Warning = new PresenterMessageId("Replace_Warning");
        public static readonly PresenterMessageId Replace_TypeMismatch = new PresenterMessageId("Replace_TypeMismatch");
        /// <summary>
        /// Replace mismatch keys form a three-by-three grid: OutputParameters, InputParameters and
        /// Attributes, each with _Count, _Type and _NotFound, nine keys in all. A caller reporting
        /// an input type mismatch asks for Replace_InputParametersMismatch_Type directly, because
        /// nothing here composes the name from parts.
        /// </summary>
        public static readonly PresenterMessageId Replace_OutputParametersMismatch_Count = new PresenterMessageId("Replace_OutputParametersMismatch_Count");
        public static readonly PresenterMessageId Replace_OutputParametersMismatch_Type = new PresenterMessageId("Replace_OutputParametersMismatch_Type");
        public static readonly PresenterMessageId Replace_OutputParametersMismatch_NotFound = new PresenterMessageId("Replace_OutputParametersMismatch_NotFound");
        public static readonly PresenterMessageId Replace_InputParametersMismatch_Count = new PresenterMessageId("Replace_InputParametersMismatch_Count");
        public static readonly PresenterMessageId Replace_InputParametersMismatch_Type = new PresenterMessageId("Replace_InputParametersMismatch_Type");
        public static readonly PresenterMessageId Replace_InputParametersMismatch_NotFound = new PresenterMessageId("Replace_InputParametersMismatch_NotFound");
        public static readonly PresenterMessageId Replace_AttributesMismatch_Count = new PresenterMessageId("Replace_AttributesMismatch_Count");
        public static readonly PresenterMessageId Replace_AttributesMismatch_Type = new PresenterMessageId("Replace_AttributesMismatch_Type");
        public static readonly PresenterMessageId Replace_AttributesMismatch_NotFound = new PresenterMessageId("Replace_AttributesMismatch_NotFound");
        public static readonly PresenterMessageId Replace_ThereIsNoReplacementFor = new PresenterMessageId("Replace_ThereIsNoReplacementFor");
        /// <summary>
        /// ImportFromDB keys cover an existing-records notice, an error and an info message as
        /// three entries.
        /// </summary>
        public static readonly PresenterMessageId ImportFromDB_RecordsExisting = new PresenterMessageId("ImportFromDB_RecordsExisting");
        public static readonly PresenterMessageId ImportFromDB_Error = new PresenterMessageId("ImportFromDB_Error");
        public static readonly PresenterMessageId ImportFromDB_Info = new PresenterMessageId("ImportFromDB_Info");
        /// <summary>
        /// GenericInfo is an ordinary key. Parse does not return it as a default for unknown names.
        /// </summary>
        public static readonly PresenterMessageId GenericInfo = new PresenterMessageId("GenericInfo");
        public static readonly PresenterMessageId LangResource_ErrorMaxLengthSingleResource = new PresenterMessageId("LangResource_ErrorMaxLengthSingleResource");
        /// <summary>
        /// Tutorial_Close and GuidedTour_Close share a suffix but not a key, and
        /// AppUseCaseTutorial_CannotStart uses yet another prefix.
        /// </summary>
        public static readonly PresenterMessageId Tutorial_Close = new PresenterMessageId("Tutorial_Close");
        public static readonly PresenterMessageId Tutorial_NotFound = new PresenterMessageId("Tutorial_NotFound");
        public static readonly PresenterMessageId AppUseCaseTutorial_CannotStart = new PresenterMessageId("AppUseCaseTutorial_CannotStart");
        public static readonly PresenterMessageId GuidedTour_Close = new PresenterMessageId("GuidedTour_Close");
        /// <summary>
        /// CloudSetup pair: one communication error key and one invalid-password key.
        /// </summary>
        public static readonly PresenterMessageId CloudSetup_VerifyUserCommunicationError = new PresenterMessageId("CloudSetup_VerifyUserCommunicationError");
        public static readonly PresenterMessageId CloudSetup_InvalidPassword = new PresenterMessageId("CloudSetup_InvalidPassword");
        /// <summary>
        /// ServerPage family of eighteen keys, ending at
        /// ServerPage_MoveMobileModuleWithPublicScreenAndMobileReferences.
        /// </summary>
        public static readonly PresenterMessageId ServerPage_MobileAppCreationNotAllowed = new PresenterMessageId("ServerPage_MobileAppCreationNotAllowed");
        /// <summary>
        /// The two delete questions differ only by "AndDeps". Each resolves only under its full
        /// name, and Parse matches no shortened form.
        /// </summary>
        public static readonly PresenterMessageId ServerPage_DeleteAppWithModulesQuestion = new PresenterMessageId("ServerPage_DeleteAppWithModulesQuestion");
        public static readonly PresenterMessageId ServerPage_DeleteAppWithModulesAndDepsQuestion = new PresenterMessageId("ServerPage_DeleteAppWithModulesAndDepsQuestion");
        public static readonly PresenterMessageId ServerPage_ApplicationNotFound = new PresenterMessageId("ServerPage_ApplicationNotFound");
        public static readonly PresenterMessageId ServerPage_ApplicationPublishing = new PresenterMessageId("ServerPage_ApplicationPublishing");
        public static readonly PresenterMessageId ServerPage_InvalidLicense = new PresenterMessageId("ServerPage_InvalidLicense");
        public static readonly PresenterMessageId ServerPage_OpenSolution = new PresenterMessageId("ServerPage_OpenSolution");
        public static readonly PresenterMessageId ServerPage_InstallApplication = new PresenterMessageId("ServerPage_InstallApplication");
        public static readonly PresenterMessageId ServerPage_ApplicationRepublish = new PresenterMessageId("ServerPage_ApplicationRepublish");
        public static readonly PresenterMessageId ServerPage_DependantApplicationPublish = new PresenterMessageId("ServerPage_DependantApplicationPublish");
        public static readonly PresenterMessageId ServerPage_DeleteModule = new PresenterMessageId("ServerPage_DeleteModule");
        public static readonly PresenterMessageId ServerPage_ModuleAlreadyExists = new PresenterMessageId("ServerPage_ModuleAlreadyExists");
        public static readonly PresenterMessageId ServerPage_MissingDependencies = new PresenterMessageId("ServerPage_MissingDependencies");
        /// <summary>
        /// RepeatedNames and RepeatedKeys are two separate keys for two checks.
        /// </summary>
        public static readonly PresenterMessageId ServerPage_RepeatedNames = new PresenterMessageId("ServerPage_RepeatedNames");
        public static readonly PresenterMessageId ServerPage_RepeatedKeys = new PresenterMessageId("ServerPage_RepeatedKeys");
        public static readonly PresenterMessageId ServerPage_ChangeThemeColor = new PresenterMessageId("ServerPage_ChangeThemeColor");
        public static readonly PresenterMessageId ServerPage_ChangePWAMetadata = new PresenterMessageId("ServerPage_ChangePWAMetadata");
        public static readonly PresenterMessageId ServerPage_MoveMobileModuleWithPublicScreenAndMobileReferences = new PresenterMessageId("ServerPage_MoveMobileModuleWithPublicScreenAndMobileReferences");
        /// <summary>
        /// From here to ClientDebuggerLoadFailed the identifiers have mixed prefixes. Position in
        /// the list carries no grouping, and each one resolves only by its own exact string.
        /// </summary>
        public static readonly PresenterMessageId OpenTabs = new PresenterMessageId("OpenTabs");
        public static readonly PresenterMessageId NoConsumers = new PresenterMessageId("NoConsumers");
        public static readonly PresenterMessageId NoUsages = new PresenterMessageId("NoUsages");
        public static readonly PresenterMessageId UnableToRefreshAllConsumers = new PresenterMessageId("UnableToRefreshAllConsumers");
        public static readonly PresenterMessageId ChangingProtectedESpaceWithDefaultUser = new PresenterMessageId("ChangingProtectedESpaceWithDefaultUser");
        public static readonly PresenterMessageId InvalidApplicationIcon = new PresenterMessageId("InvalidApplicationIcon");
        public static readonly PresenterMessageId Apps_AppInViewIsGone = new PresenterMessageId("Apps_AppInViewIsGone");
        public static readonly PresenterMessageId Apps_ForeverAloneGoesAway = new PresenterMessageId("Apps_ForeverAloneGoesAway");
        public static readonly PresenterMessageId OpenErrorSystemApplication = new PresenterMessageId("OpenErrorSystemApplication");
        public static readonly PresenterMessageId PleaseUseIntegrationStudio = new PresenterMessageId("PleaseUseIntegrationStudio");
        public static readonly PresenterMessageId CantGenerateNativeBuild = new PresenterMessageId("CantGenerateNativeBuild");
        public static readonly PresenterMessageId NoPluginToCreateApplication = new PresenterMessageId("NoPluginToCreateApplication");
        public static readonly PresenterMessageId RaiseSolutionVersion_SelectSolution = new PresenterMessageId("RaiseSolutionVersion_SelectSolution");
        public static readonly PresenterMessageId InvalidScaffolding = new PresenterMessageId("InvalidScaffolding");
        public static readonly PresenterMessageId Debugger_AppException = new PresenterMessageId("Debugger_AppException");
        public static readonly PresenterMessageId NoDefaultScreen = new PresenterMessageId("NoDefaultScreen");
        /// <summary>
        /// ClientDebuggerNotAvailable and ClientDebuggerLoadFailed are two separate keys for the
        /// client debugger.
        /// </summary>
        public static readonly PresenterMessageId ClientDebuggerNotAvailable = new PresenterMessageId("ClientDebuggerNotAvailable");
        public static readonly PresenterMessageId ClientDebuggerLoadFailed = new PresenterMessageId("ClientDebuggerLoadFailed");
        /// <summary>
        /// Question, info, warning and error each get a separate resource key under the same
        /// prefix. Adding another kind means adding a field, a Parse case and a resource entry.
        /// </summary>
        public static readonly PresenterMessageId CustomObject_Question = new PresenterMessageId("CustomObject_Question");
        public static readonly PresenterMessageId CustomObject_Info = new PresenterMessageId("CustomObject_Info");
        public static readonly PresenterMessageId CustomObject_Warning = new PresenterMessageId("CustomObject_Warning");
        public static readonly PresenterMessageId CustomObject_Error = new PresenterMessageId("CustomObject_Error");
        /// <summary>
        /// VersionUpToDate starts another run of keys with mixed prefixes. As elsewhere,
        /// declaration order has no bearing on lookup.
        /// </summary>
        public static readonly PresenterMessageId VersionUpToDate = new PresenterMessageId("VersionUpToDate");
        /// <summary>
        /// ServerError and ErrorProcessinessServer are two separate entries. Passing one name to
        /// Parse never resolves the other.
        /// </summary>
        public static readonly PresenterMessageId ServerError = new PresenterMessageId("ServerError");
        public static readonly PresenterMessageId ErrorProcessinessServer = new PresenterMessageId("ErrorProcessinessServer");
        public static readonly PresenterMessageId NavigateToHiddenProperty = new PresenterMessageId("NavigateToHiddenProperty");
        /// <summary>
        /// Ends in "_Info" like CustomObject_Info, but the two share no key.
        /// </summary>
        public static readonly PresenterMessageId AjaxRefreshTargetSelector_Info = new PresenterMessageId("AjaxRefreshTargetSelector_Info");
        public static readonly PresenterMessageId ModelFeaturesUsages = new PresenterMessageId("ModelFeaturesUsages");
        public static readonly PresenterMessageId ShowReferers = new PresenterMessageId("ShowReferers");
        public static readonly PresenterMessageId RemoveModuleFromPTA = new PresenterMessageId("RemoveModuleFromPTA");
        public static readonly PresenterMessageId OpenModuleInPublicArea = new PresenterMessageId("OpenModuleInPublicArea");
        public static readonly PresenterMessageId PublishFromPTAtoPublic = new PresenterMessageId("PublishFromPTAtoPublic");
        public static readonly PresenterMessageId SystemRequirements = new PresenterMessageId("SystemRequirements");
        /// <summary>
        /// Connection errors exist under several prefixes: PWA_ and NAB_ here, and
        /// Run_ConnectionError and TestAction_ConnectionError elsewhere. Each is looked up on its
        /// own.
        /// </summary>
        public static readonly PresenterMessageId PWA_Error = new PresenterMessageId("PWA_Error");
        public static readonly PresenterMessageId PWA_NoPublishedError = new PresenterMessageId("PWA_NoPublishedError");
        public static readonly PresenterMessageId PWA_ConnectionError = new PresenterMessageId("PWA_ConnectionError");
        public static readonly PresenterMessageId NAB_ConnectionError = new PresenterMessageId("NAB_ConnectionError");
        public static readonly PresenterMessageId ShowSupportedApplications = new PresenterMessageId("ShowSupportedApplications");
        public static readonly PresenterMessageId InvalidUsernameForPersonalEnvironment = new PresenterMessageId("InvalidUsernameForPersonalEnvironment");
        /// <summary>
        /// PGESampleApp family of six keys. Unlike most families, these names have no underscore
        /// between the prefix and the rest, and Parse matches them exactly as written.
        /// </summary>
        public static readonly PresenterMessageId PGESampleAppFailedToContactEndpoint = new PresenterMessageId("PGESampleAppFailedToContactEndpoint");
        public static readonly PresenterMessageId PGESampleAppInstallationWentWrong = new PresenterMessageId("PGESampleAppInstallationWentWrong");
        public static readonly PresenterMessageId PGESampleAppInstallationAlreadyInProgress = new PresenterMessageId("PGESampleAppInstallationAlreadyInProgress");
        public static readonly PresenterMessageId PGESampleAppIncompatibleConsumerOrProducer = new PresenterMessageId("PGESampleAppIncompatibleConsumerOrProducer");
        public static readonly PresenterMessageId PGESampleAppIncompatibleSystem = new PresenterMessageId("PGESampleAppIncompatibleSystem");
        public static readonly PresenterMessageId PGESampleAppInstallationSuccessful = new PresenterMessageId("PGESampleAppInstallationSuccessful");
        /// <summary>
        /// ManageEnvironment family of five keys. ManageEnvironment_SuccessImportingExportingEnv is
        /// one key covering both import and export success, while each of the two errors has its
        /// own key.
        /// </summary>
        public static readonly PresenterMessageId ManageEnvironment_RemoveEnv = new PresenterMessageId("ManageEnvironment_RemoveEnv");
        public static readonly PresenterMessageId ManageEnvironment_NoNewEnvsToImport = new PresenterMessageId("ManageEnvironment_NoNewEnvsToImport");
        public static readonly PresenterMessageId ManageEnvironment_ErrorImportingEnv = new PresenterMessageId("ManageEnvironment_ErrorImportingEnv");
        public static readonly PresenterMessageId ManageEnvironment_ErrorExportingEnv = new PresenterMessageId("ManageEnvironment_ErrorExportingEnv");
        public static readonly PresenterMessageId ManageEnvironment_SuccessImportingExportingEnv = new PresenterMessageId("ManageEnvironment_SuccessImportingExportingEnv");
        /// <summary>
        /// EditData keys: an error dialog, a success dialog and a discard confirmation, three
        /// entries in the same set.
        /// </summary>
        public static readonly PresenterMessageId EditDataOperationErrorDialog = new PresenterMessageId("EditDataOperationErrorDialog");
        public static readonly PresenterMessageId EditDataOperationSuccessDialog = new PresenterMessageId("EditDataOperationSuccessDialog");
        public static readonly PresenterMessageId EditDataDiscardConfirmation = new PresenterMessageId("EditDataDiscardConfirmation");
        public static readonly PresenterMessageId Eula_CloseServiceStudio = new PresenterMessageId("Eula_CloseServiceStudio");
        public static readonly PresenterMessageId WalktorialRunning = new PresenterMessageId("WalktorialRunning");
        /// <summary>
        /// InvalidObjectKey and the two FindBy..._NotFound keys, one for a compound key and one for
        /// a single key.
        /// </summary>
        public static readonly PresenterMessageId InvalidObjectKey = new PresenterMessageId("InvalidObjectKey");
        public static readonly PresenterMessageId FindByCompoundKey_NotFound = new PresenterMessageId("FindByCompoundKey_NotFound");
        public static readonly PresenterMessageId FindByKey_NotFound = new PresenterMessageId("FindByKey_NotFound");
        public static readonly PresenterMessageId ChangingDataTypes = new PresenterMessageId("ChangingDataTypes");
        /// <summary>
        /// FeaturesOverrideValidator keys: Value and Kind errors here, with the Exception variant
        /// declared next.
        /// </summary>
        public static readonly PresenterMessageId FeaturesOverrideValidatorValueError = new PresenterMessageId("FeaturesOverrideValidatorValueError");
        public static readonly PresenterMessageId FeaturesOverrideValidatorKindError = new PresenterMessageId("FeaturesOverrideValidatorKindError");
        /// <summary>
        /// New identifiers are appended here and mirrored by a case at the end of Parse. The order
        /// of declaration has no effect on lookup, but keeping both lists in the same order makes a
        /// missing case easy to spot.
        /// </summary>
        public static readonly PresenterMessageId FeaturesOverrideValidatorException = new PresenterMessageId("FeaturesOverrideValidatorException");
        /// <summary>
        /// The keys after FeaturesOverrideValidatorException, declared in the same order as the
        /// last cases in Parse.
        /// </summary>
        public static readonly PresenterMessageId SystemRegistration_Completed = new PresenterMessageId("SystemRegistration_Completed");
        public static readonly PresenterMessageId RequestSSDownloadURL = new PresenterMessageId("RequestSSDownloadURL");
        public static readonly PresenterMessageId OutDated_And_Possibly_Broken_Consumer = new PresenterMessageId("OutDated_And_Possibly_Broken_Consumer");
        /// <summary>
        /// The "MsgTitle" suffix is part of the key only. This class makes no distinction between a
        /// title entry and a body entry; both are plain keys in "Messages".
        /// </summary>
        public static readonly PresenterMessageId OutDated_And_No_Consumers_MsgTitle = new PresenterMessageId("OutDated_And_No_Consumers_MsgTitle");
        public static readonly PresenterMessageId ModuleCurentlyEditedAffectedByUpgrade = new PresenterMessageId("ModuleCurentlyEditedAffectedByUpgrade");
        public static readonly PresenterMessageId DownloadUriFormatError = new PresenterMessageId("DownloadUriFormatError");
        /// <summary>
        /// BuildEnded trio: WithWarnings, Successfully and OnlyErrors, three keys for three
        /// outcomes that the caller chooses between.
        /// </summary>
        public static readonly PresenterMessageId BuildEnded_WithWarnings = new PresenterMessageId("BuildEnded_WithWarnings");
        public static readonly PresenterMessageId BuildEnded_Successfully = new PresenterMessageId("BuildEnded_Successfully");
        public static readonly PresenterMessageId BuildEnded_OnlyErrors = new PresenterMessageId("BuildEnded_OnlyErrors");
        /// <summary>
        /// Last field. It must stay in step with the last case in Parse, "AppNotAvailable", and a
        /// field added after it needs a case after that one.
        /// </summary>
        public static readonly PresenterMessageId AppNotAvailable = new PresenterMessageId("AppNotAvailable");

        /// <summary>
        /// Returns the same string that the resource lookup and Parse use, so Parse(Id) always
        /// yields this instance.
        /// </summary>
        public string Id
        {
            // Returns the stored reference without building a new string, so every read gives the
            // same text that was passed to the constructor.
            get { return id; }
        }

        /// <summary>
        /// With no access modifier the constructor is private, so the fields declared in this class
        /// are the only instances that can exist. That is what lets Equals and Parse treat the
        /// string as the whole identity.
        /// </summary>
        PresenterMessageId(string id)
        {
            // Stored without a null or empty check. Every call site in this class passes a
            // non-empty literal, and GetHashCode relies on the value being non-null.
            this.id = id;
        }

        /// <summary>
        /// Maps a name back to its shared instance, so Parse(x.Id) returns the very object x for
        /// every field declared above. The match is exact and case-sensitive:
        /// "ESpaceModified_CloseAll" resolves, but "EspaceModified_CloseAll" returns null. A new
        /// field needs its own case here too; without one, Parse returns null for that name even
        /// though the field and its resource entry exist.
        /// </summary>
        public static PresenterMessageId Parse(string messageId)
        {
            // A null messageId matches no case and falls through to the null return rather than
            // throwing. An empty string, an unknown name and a wrongly cased name are all treated
            // the same way.
            switch (messageId)
            {
                // Each case label must equal the string passed to the constructor of the field it
                // returns, not merely the field's name; a mismatch breaks the Parse(x.Id) round
                // trip. The switch cannot hold the same label twice, so each string resolves to at
                // most one field.
                case "EspaceModified_Save": return EspaceModified_Save;
                case "ESpaceModified_CloseAll": return ESpaceModified_CloseAll;
                case "EspaceModified_Upload": return EspaceModified_Upload;
                case "EspaceSaveAccessDenied": return EspaceSaveAccessDenied;
                case "EspaceSaveAccessDeniedError": return EspaceSaveAccessDeniedError;
                case "AutoRecoverEspace": return AutoRecoverEspace;
                case "AutoRecoverEspaceDismiss": return AutoRecoverEspaceDismiss;
                case "AutoRecoverEspaceAccessDenied": return AutoRecoverEspaceAccessDenied;
                case "OpenReadOnlyESpace": return OpenReadOnlyESpace;
                case "OpenTemplate": return OpenTemplate;
                case "OpenScreenTemplatesBundleESpace": return OpenScreenTemplatesBundleESpace;
                case "ScreenTemplatesBundle_List": return ScreenTemplatesBundle_List;
                case "ConvertModule_NotConvertible": return ConvertModule_NotConvertible;
                case "ConvertModule_Valid": return ConvertModule_Valid;
                case "ConvertModule_Converted": return ConvertModule_Converted;
                case "ConvertModule_Converted_WithErrors": return ConvertModule_Converted_WithErrors;
                case "ConvertModule_Invalid": return ConvertModule_Invalid;
                case "ConvertApplication_NotConvertible": return ConvertApplication_NotConvertible;
                case "ConvertApplicationToReactive_NotConvertible": return ConvertApplicationToReactive_NotConvertible;
                case "ConvertApplication_Confirm": return ConvertApplication_Confirm;
                case "ConvertApplication_Converted": return ConvertApplication_Converted;
                case "ConvertApplication_Error": return ConvertApplication_Error;
                // The InternalServiceStudioError cases follow the same order as their fields:
                // model before UI, singular before plural. Order aside, each label is compared
                // with the whole input string.
                case "InternalServiceStudioErrorModelUnrecoverable": return InternalServiceStudioErrorModelUnrecoverable;
                case "InternalServiceStudioErrorModelUnrecoverablePlural": return InternalServiceStudioErrorModelUnrecoverablePlural;
                case "InternalServiceStudioErrorModelUnrecoverableWithAutosave": return InternalServiceStudioErrorModelUnrecoverableWithAutosave;
                case "InternalServiceStudioErrorModelUnrecoverableWithAutosavePlural": return InternalServiceStudioErrorModelUnrecoverableWithAutosavePlural;
                case "InternalServiceStudioErrorUIRecoverable": return InternalServiceStudioErrorUIRecoverable;
                // Zero exists only for the recoverable UI message; the unrecoverable one has no
                // Zero case here to match.
                case "InternalServiceStudioErrorUIRecoverableZero": return InternalServiceStudioErrorUIRecoverableZero;
                case "InternalServiceStudioErrorUIRecoverablePlural": return InternalServiceStudioErrorUIRecoverablePlural;
                case "InternalServiceStudioErrorUIUnrecoverable": return InternalServiceStudioErrorUIUnrecoverable;
                case "InternalServiceStudioErrorUIUnrecoverablePlural": return InternalServiceStudioErrorUIUnrecoverablePlural;
                case "OpenError": return OpenError;
                case "MissingFragmentError": return MissingFragmentError;
                case "LazyLoadError": return LazyLoadError;
                case "PublishSolutionError": return PublishSolutionError;
                case "OpenFileError": return OpenFileError;
                // EmptyOAP and MalformedOAP resolve only with an upper-case "OAP". Any other
                // casing falls through to the null return.
                case "EmptyOAP": return EmptyOAP;
                case "MalformedOAP": return MalformedOAP;
                case "NotImplementedInfo": return NotImplementedInfo;
                case "O11InvalidESpace": return O11InvalidESpace;
                case "CommandLineModeGenericError": return CommandLineModeGenericError;
                case "CommandLineModeInvalidArguments": return CommandLineModeInvalidArguments;
                case "ProtectedResourcesInvalidPassword": return ProtectedResourcesInvalidPassword;
                case "ProtectedResourcesAuthorizedSuccessfully": return ProtectedResourcesAuthorizedSuccessfully;
                case "RoleNotFound": return RoleNotFound;
                case "AllowProtectedInvalid": return AllowProtectedInvalid;
                case "ElementNotFoundInESpace": return ElementNotFoundInESpace;
                case "CommandNotAvailable": return CommandNotAvailable;
                case "CouldLogToOpenApp": return CouldLogToOpenApp;
                case "OpenErrorFileNotFound": return OpenErrorFileNotFound;
                case "OpenErrorFileLocked": return OpenErrorFileLocked;
                case "OpenErrorInvalidFileFormat": return OpenErrorInvalidFileFormat;
                case "OpenErrorCorruptFile": return OpenErrorCorruptFile;
                case "OpenErrorExtensionFileFormat": return OpenErrorExtensionFileFormat;
                case "OpenErrorProtectedESpace": return OpenErrorProtectedESpace;
                case "OpenErrorProtectedESpaceRecentVersionRequired": return OpenErrorProtectedESpaceRecentVersionRequired;
                case "OpenWarningUpgrade": return OpenWarningUpgrade;
                case "OpenErrorUnsupportedNewerVersion": return OpenErrorUnsupportedNewerVersion;
                case "OpenErrorUnsupportedOlderVersion": return OpenErrorUnsupportedOlderVersion;
                case "OpenErrorUnsupportedUpgrade": return OpenErrorUnsupportedUpgrade;
                case "OpenErrorNeedInformationFromServerException": return OpenErrorNeedInformationFromServerException;
                case "OpenErrorUnsupportedModelFeaturesLoad": return OpenErrorUnsupportedModelFeaturesLoad;
                case "OpenErrorUnsupportedModelFeaturesMerge": return OpenErrorUnsupportedModelFeaturesMerge;
                case "OpenErrorUnsupportedModelFeaturesCreateModule": return OpenErrorUnsupportedModelFeaturesCreateModule;
                case "OpenWarningUnsupportedDevelopment": return OpenWarningUnsupportedDevelopment;
                case "IPPOpenErrorProtectedESpace": return IPPOpenErrorProtectedESpace;
                case "IPPOpenErrorNotConnected": return IPPOpenErrorNotConnected;
                case "IPPOpenErrorProtectedESpace_AfterConnect": return IPPOpenErrorProtectedESpace_AfterConnect;
                // Returns the shared Clone identifier itself. Calling Parse("Clone") twice gives
                // the same object both times, so reference comparison and Equals agree.
                case "Clone": return Clone;
                case "CloneToIndependentModules": return CloneToIndependentModules;
                case "FeedbackIsDisabled": return FeedbackIsDisabled;
                case "SubmitFeedbackEventId": return SubmitFeedbackEventId;
                case "SubmitFeedbackErrorOpeningEmailApp": return SubmitFeedbackErrorOpeningEmailApp;
                case "OutOfMemoryError": return OutOfMemoryError;
                // Thirteen Merge cases in a row, matching the thirteen Merge fields one for one.
                case "Merge_EqualESpaces": return Merge_EqualESpaces;
                case "Merge_NoConflicts": return Merge_NoConflicts;
                case "Merge_UnresolvedConflicts": return Merge_UnresolvedConflicts;
                case "Merge_UnselectedModifications": return Merge_UnselectedModifications;
                case "Merge_PublishMyVersion": return Merge_PublishMyVersion;
                case "Merge_OverrideWithThisVersion": return Merge_OverrideWithThisVersion;
                case "Merge_CloseWindow": return Merge_CloseWindow;
                case "Merge_MissingDependencies": return Merge_MissingDependencies;
                case "Merge_DifferentRuntimes": return Merge_DifferentRuntimes;
                case "Merge_RecoverPreviousMerge": return Merge_RecoverPreviousMerge;
                case "Merge_UnresolvedGranularConflicts": return Merge_UnresolvedGranularConflicts;
                case "Merge_AutomaticMerge": return Merge_AutomaticMerge;
                case "Merge_ErrorOccurredDuringMerge": return Merge_ErrorOccurredDuringMerge;
                // Twenty-seven ARR cases in a row, one for each ARR field.
                case "ARR_MissingDependencies": return ARR_MissingDependencies;
                case "ARR_CheckBeforeCloseMsgBox": return ARR_CheckBeforeCloseMsgBox;
                case "ARR_AddRef": return ARR_AddRef;
                case "ARR_MissingRef": return ARR_MissingRef;
                case "ARR_NoSigRef": return ARR_NoSigRef;
                case "ARR_IncompatibleRef": return ARR_IncompatibleRef;
                case "ARR_ModifiedRef": return ARR_ModifiedRef;
                case "ARR_RefreshFullRef": return ARR_RefreshFullRef;
                case "ARR_RefreshRef": return ARR_RefreshRef;
                case "ARR_RemovedUnusedElements_Empty": return ARR_RemovedUnusedElements_Empty;
                case "ARR_RemovedUnusedElements_All": return ARR_RemovedUnusedElements_All;
                case "ARR_UnavailableRef": return ARR_UnavailableRef;
                case "ARR_MissingElem": return ARR_MissingElem;
                case "ARR_MissingRemovedElem": return ARR_MissingRemovedElem;
                case "ARR_ModifiedRemovedElem": return ARR_ModifiedRemovedElem;
                case "ARR_IncompatibleElem": return ARR_IncompatibleElem;
                case "ARR_ModifiedElem": return ARR_ModifiedElem;
                case "ARR_RefreshedElem": return ARR_RefreshedElem;
                case "ARR_RefreshToUpdate": return ARR_RefreshToUpdate;
                case "ARR_NoDifference": return ARR_NoDifference;
                case "ARR_NoDifferenceWithDescription": return ARR_NoDifferenceWithDescription;
                case "ARR_RequiresLicense": return ARR_RequiresLicense;
                case "ARR_RequiresLicenseWithDescription": return ARR_RequiresLicenseWithDescription;
                case "ARR_AddDependencyElementNotFound": return ARR_AddDependencyElementNotFound;
                case "ARR_AddDependencyBrokenDependencies": return ARR_AddDependencyBrokenDependencies;
                case "ARR_AddDependencyNotPublicElement": return ARR_AddDependencyNotPublicElement;
                case "ARR_InternalPropertyChanged": return ARR_InternalPropertyChanged;
                case "TestTenant_NoEspace": return TestTenant_NoEspace;
                case "TestTenant_NoTenants": return TestTenant_NoTenants;
                case "TestTenant_UProviderPublishRequired": return TestTenant_UProviderPublishRequired;
                // TestQuery cases mirror the fourteen TestQuery fields. TestQuery_NoTenants here
                // and TestTenant_NoTenants map to different fields.
                case "TestQuery_DBError": return TestQuery_DBError;
                case "TestQuery_ValidationError": return TestQuery_ValidationError;
                case "TestQuery_CreatedObject": return TestQuery_CreatedObject;
                case "TestQuery_ReferencedObject": return TestQuery_ReferencedObject;
                case "TestQuery_ChangedObject": return TestQuery_ChangedObject;
                case "TestQuery_InternalError": return TestQuery_InternalError;
                case "TestQuery_OudatedDataModel": return TestQuery_OudatedDataModel;
                case "TestQuery_PublishRequired": return TestQuery_PublishRequired;
                case "TestQuery_UProviderPublishRequired": return TestQuery_UProviderPublishRequired;
                case "TestQuery_PublishRequiredEspaceWithErrors": return TestQuery_PublishRequiredEspaceWithErrors;
                case "TestQuery_NoRows": return TestQuery_NoRows;
                case "TestQuery_NotDevMode": return TestQuery_NotDevMode;
                case "TestQuery_PermissionDenied": return TestQuery_PermissionDenied;
                case "TestQuery_NoTenants": return TestQuery_NoTenants;
                // PreviewData cases. None of them is used for names that fail to match, which
                // still end in the null return.
                case "PreviewData_DefaultError": return PreviewData_DefaultError;
                case "PreviewData_PublishRequired": return PreviewData_PublishRequired;
                case "PreviewData_ConsumerPublishRequired": return PreviewData_ConsumerPublishRequired;
                case "PreviewData_UProviderPublishRequired": return PreviewData_UProviderPublishRequired;
                case "PreviewData_OutdatedDataModel": return PreviewData_OutdatedDataModel;
                case "PreviewData_NotDevMode": return PreviewData_NotDevMode;
                case "PreviewData_PermissionDenied": return PreviewData_PermissionDenied;
                case "PreviewData_NoTenants": return PreviewData_NoTenants;
                case "PreviewData_NoPreviewForClientSideDataSet": return PreviewData_NoPreviewForClientSideDataSet;
                case "ConvertToAdvancedQuery_Error": return ConvertToAdvancedQuery_Error;
                case "ConvertToAdvancedQuery_InternalError": return ConvertToAdvancedQuery_InternalError;
                case "ConvertToAdvancedQuery_PermissionDenied": return ConvertToAdvancedQuery_PermissionDenied;
                case "ConvertToAdvancedQuery_Confirmation": return ConvertToAdvancedQuery_Confirmation;
                case "ConvertToAdvancedQuery_UnavailableOperation": return ConvertToAdvancedQuery_UnavailableOperation;
                // TestAction cases. Parse("TestAction_NotInDebugMode") and
                // Parse("Tests_NotInDebugMode") return two different fields.
                case "TestAction_Errors": return TestAction_Errors;
                case "TestAction_PublishRequired": return TestAction_PublishRequired;
                case "TestAction_InternalError": return TestAction_InternalError;
                case "TestAction_PermissionDenied": return TestAction_PermissionDenied;
                case "TestAction_NotDevMode": return TestAction_NotDevMode;
                case "TestAction_WrongSSVersion": return TestAction_WrongSSVersion;
                case "TestAction_ChangedESpaceProperty": return TestAction_ChangedESpaceProperty;
                case "TestAction_DeletedObject": return TestAction_DeletedObject;
                case "TestAction_CreatedObject": return TestAction_CreatedObject;
                case "TestAction_ChangedObject": return TestAction_ChangedObject;
                case "TestAction_ConnectionError": return TestAction_ConnectionError;
                case "TestAction_ActionError": return TestAction_ActionError;
                case "TestAction_ValidationError": return TestAction_ValidationError;
                case "TestAction_NotInDebugMode": return TestAction_NotInDebugMode;
                case "Tests_NotInDebugMode": return Tests_NotInDebugMode;
                case "RunningTests": return RunningTests;
                case "TestRunning": return TestRunning;
                case "TestPassed": return TestPassed;
                case "TestFailed": return TestFailed;
                case "ServerOperationStopped": return ServerOperationStopped;
                case "ServerOperationsRunning": return ServerOperationsRunning;
                case "ServerOperationsRunningAskToClose": return ServerOperationsRunningAskToClose;
                // The four FileSave cases cover all four combinations of the grid.
                case "FileSave_NotPossible_1CP": return FileSave_NotPossible_1CP;
                case "FileSave_NotPossible_Run": return FileSave_NotPossible_Run;
                case "FileSave_Errors_1CP": return FileSave_Errors_1CP;
                case "FileSave_Errors_Run": return FileSave_Errors_Run;
                case "Upload_OverwriteESpace": return Upload_OverwriteESpace;
                case "Upload_OverwriteESpaceFailed": return Upload_OverwriteESpaceFailed;
                // OneCP cases appear here and again further on, following the same split as the
                // field list.
                case "OneCP_Save": return OneCP_Save;
                case "OneCP_Upload": return OneCP_Upload;
                case "OneCP_Compile": return OneCP_Compile;
                case "OneCP_NRCompile": return OneCP_NRCompile;
                case "OneCP_Publish": return OneCP_Publish;
                case "OneCP_PublishWithoutDeploy": return OneCP_PublishWithoutDeploy;
                case "OneCP_FinishOk": return OneCP_FinishOk;
                case "OneCP_FinishOkWithoutDeploy": return OneCP_FinishOkWithoutDeploy;
                case "OneCP_UnsupportedAppType": return OneCP_UnsupportedAppType;
                // Run cases. The label "UnavailableOperation" sits among them without a Run_
                // prefix, exactly as its field does.
                case "Run_Save": return Run_Save;
                case "Run_UpdatePTA": return Run_UpdatePTA;
                case "Run_UpdateConsumerPTA": return Run_UpdateConsumerPTA;
                case "Run_FinishOk": return Run_FinishOk;
                case "Run_WrongSSVersion": return Run_WrongSSVersion;
                case "Run_DeletedObject": return Run_DeletedObject;
                case "Run_CreatedObject": return Run_CreatedObject;
                case "Run_ChangedObject": return Run_ChangedObject;
                case "Run_ChangedESpaceProperty": return Run_ChangedESpaceProperty;
                case "Run_NotPublished": return Run_NotPublished;
                case "Run_Error": return Run_Error;
                case "Run_ConnectionError": return Run_ConnectionError;
                case "Run_DevModeOnly": return Run_DevModeOnly;
                case "UnavailableOperation": return UnavailableOperation;
                case "Run_NoPermission": return Run_NoPermission;
                case "UnknownCheckingCompilation": return UnknownCheckingCompilation;
                case "UnknownCheckingPublishing": return UnknownCheckingPublishing;
                case "Reference_IncompatibleOrMissingDetected": return Reference_IncompatibleOrMissingDetected;
                case "TestEspace_NoTenants": return TestEspace_NoTenants;
                case "OpenInBrowserError": return OpenInBrowserError;
                // Download error cases. Each label ends in "_Error", and the text before that
                // suffix picks the field.
                case "DownloadESpace_Error": return DownloadESpace_Error;
                case "DownloadESpaceFromWeb_Error": return DownloadESpaceFromWeb_Error;
                case "DownloadSolutionFromWeb_Error": return DownloadSolutionFromWeb_Error;
                case "DownloadInstructionsFromWeb_Error": return DownloadInstructionsFromWeb_Error;
                case "DownloadApplicationFromWeb_Error": return DownloadApplicationFromWeb_Error;
                case "OneCP_NoCatalogAvailable": return OneCP_NoCatalogAvailable;
                case "OneCP_PublishAbortedNewBrokenReferencesAfterMaxRetries": return OneCP_PublishAbortedNewBrokenReferencesAfterMaxRetries;
                case "OneCP_ConcurrentPublishing": return OneCP_ConcurrentPublishing;
                case "OneCP_GenericStart1CPError": return OneCP_GenericStart1CPError;
                case "OneCP_PublishToProduction": return OneCP_PublishToProduction;
                case "OneCP_PublishWhileDebugging": return OneCP_PublishWhileDebugging;
                case "SwitchEnvironmentWhileDebugging": return SwitchEnvironmentWhileDebugging;
                case "Upload_NoCatalogAvailable": return Upload_NoCatalogAvailable;
                case "Solution_Needs_Configuration": return Solution_Needs_Configuration;
                case "NotPublished": return NotPublished;
                case "CannotCreateApplicationNotConnected": return CannotCreateApplicationNotConnected;
                case "CannotPublishApplicationNotConnected": return CannotPublishApplicationNotConnected;
                case "OneCP_ImportantWarnings": return OneCP_ImportantWarnings;
                case "Find_NoMoreResults": return Find_NoMoreResults;
                case "Replace_Warning": return Replace_Warning;
                case "Replace_TypeMismatch": return Replace_TypeMismatch;
                // Nine Replace mismatch cases: three kinds combined with three checks.
                case "Replace_OutputParametersMismatch_Count": return Replace_OutputParametersMismatch_Count;
                case "Replace_OutputParametersMismatch_Type": return Replace_OutputParametersMismatch_Type;
                case "Replace_OutputParametersMismatch_NotFound": return Replace_OutputParametersMismatch_NotFound;
                case "Replace_InputParametersMismatch_Count": return Replace_InputParametersMismatch_Count;
                case "Replace_InputParametersMismatch_Type": return Replace_InputParametersMismatch_Type;
                case "Replace_InputParametersMismatch_NotFound": return Replace_InputParametersMismatch_NotFound;
                case "Replace_AttributesMismatch_Count": return Replace_AttributesMismatch_Count;
                case "Replace_AttributesMismatch_Type": return Replace_AttributesMismatch_Type;
                case "Replace_AttributesMismatch_NotFound": return Replace_AttributesMismatch_NotFound;
                case "Replace_ThereIsNoReplacementFor": return Replace_ThereIsNoReplacementFor;
                case "ImportFromDB_RecordsExisting": return ImportFromDB_RecordsExisting;
                case "ImportFromDB_Error": return ImportFromDB_Error;
                case "ImportFromDB_Info": return ImportFromDB_Info;
                case "GenericInfo": return GenericInfo;
                case "LangResource_ErrorMaxLengthSingleResource": return LangResource_ErrorMaxLengthSingleResource;
                case "Tutorial_Close": return Tutorial_Close;
                case "Tutorial_NotFound": return Tutorial_NotFound;
                case "AppUseCaseTutorial_CannotStart": return AppUseCaseTutorial_CannotStart;
                case "GuidedTour_Close": return GuidedTour_Close;
                case "CloudSetup_VerifyUserCommunicationError": return CloudSetup_VerifyUserCommunicationError;
                case "CloudSetup_InvalidPassword": return CloudSetup_InvalidPassword;
                // Eighteen ServerPage cases, one for each ServerPage field.
                case "ServerPage_MobileAppCreationNotAllowed": return ServerPage_MobileAppCreationNotAllowed;
                case "ServerPage_DeleteAppWithModulesQuestion": return ServerPage_DeleteAppWithModulesQuestion;
                case "ServerPage_DeleteAppWithModulesAndDepsQuestion": return ServerPage_DeleteAppWithModulesAndDepsQuestion;
                case "ServerPage_ApplicationNotFound": return ServerPage_ApplicationNotFound;
                case "ServerPage_ApplicationPublishing": return ServerPage_ApplicationPublishing;
                case "ServerPage_InvalidLicense": return ServerPage_InvalidLicense;
                case "ServerPage_OpenSolution": return ServerPage_OpenSolution;
                case "ServerPage_InstallApplication": return ServerPage_InstallApplication;
                case "ServerPage_ApplicationRepublish": return ServerPage_ApplicationRepublish;
                case "ServerPage_DependantApplicationPublish": return ServerPage_DependantApplicationPublish;
                case "ServerPage_DeleteModule": return ServerPage_DeleteModule;
                case "ServerPage_ModuleAlreadyExists": return ServerPage_ModuleAlreadyExists;
                case "ServerPage_MissingDependencies": return ServerPage_MissingDependencies;
                case "ServerPage_RepeatedNames": return ServerPage_RepeatedNames;
                case "ServerPage_RepeatedKeys": return ServerPage_RepeatedKeys;
                case "ServerPage_ChangeThemeColor": return ServerPage_ChangeThemeColor;
                case "ServerPage_ChangePWAMetadata": return ServerPage_ChangePWAMetadata;
                case "ServerPage_MoveMobileModuleWithPublicScreenAndMobileReferences": return ServerPage_MoveMobileModuleWithPublicScreenAndMobileReferences;
                case "OpenTabs": return OpenTabs;
                case "NoConsumers": return NoConsumers;
                case "NoUsages": return NoUsages;
                case "UnableToRefreshAllConsumers": return UnableToRefreshAllConsumers;
                case "ChangingProtectedESpaceWithDefaultUser": return ChangingProtectedESpaceWithDefaultUser;
                case "InvalidApplicationIcon": return InvalidApplicationIcon;
                case "Apps_AppInViewIsGone": return Apps_AppInViewIsGone;
                case "Apps_ForeverAloneGoesAway": return Apps_ForeverAloneGoesAway;
                case "OpenErrorSystemApplication": return OpenErrorSystemApplication;
                case "PleaseUseIntegrationStudio": return PleaseUseIntegrationStudio;
                case "CantGenerateNativeBuild": return CantGenerateNativeBuild;
                case "NoPluginToCreateApplication": return NoPluginToCreateApplication;
                case "RaiseSolutionVersion_SelectSolution": return RaiseSolutionVersion_SelectSolution;
                case "InvalidScaffolding": return InvalidScaffolding;
                case "Debugger_AppException": return Debugger_AppException;
                case "NoDefaultScreen": return NoDefaultScreen;
                case "ClientDebuggerNotAvailable": return ClientDebuggerNotAvailable;
                case "ClientDebuggerLoadFailed": return ClientDebuggerLoadFailed;
                // CustomObject cases, one per kind. Any kind not listed here, such as
                // "CustomObject_Debug", returns null.
                case "CustomObject_Question": return CustomObject_Question;
                case "CustomObject_Info": return CustomObject_Info;
                case "CustomObject_Warning": return CustomObject_Warning;
                case "CustomObject_Error": return CustomObject_Error;
                case "VersionUpToDate": return VersionUpToDate;
                case "ServerError": return ServerError;
                case "ErrorProcessinessServer": return ErrorProcessinessServer;
                case "NavigateToHiddenProperty": return NavigateToHiddenProperty;
                case "AjaxRefreshTargetSelector_Info": return AjaxRefreshTargetSelector_Info;
                case "ModelFeaturesUsages": return ModelFeaturesUsages;
                case "ShowReferers": return ShowReferers;
                case "RemoveModuleFromPTA": return RemoveModuleFromPTA;
                case "OpenModuleInPublicArea": return OpenModuleInPublicArea;
                case "PublishFromPTAtoPublic": return PublishFromPTAtoPublic;
                case "SystemRequirements": return SystemRequirements;
                case "PWA_Error": return PWA_Error;
                case "PWA_NoPublishedError": return PWA_NoPublishedError;
                case "PWA_ConnectionError": return PWA_ConnectionError;
                case "NAB_ConnectionError": return NAB_ConnectionError;
                case "ShowSupportedApplications": return ShowSupportedApplications;
                case "InvalidUsernameForPersonalEnvironment": return InvalidUsernameForPersonalEnvironment;
                // PGESampleApp cases. With no underscore after the prefix, each label must match
                // the full run-together name.
                case "PGESampleAppFailedToContactEndpoint": return PGESampleAppFailedToContactEndpoint;
                case "PGESampleAppInstallationWentWrong": return PGESampleAppInstallationWentWrong;
                case "PGESampleAppInstallationAlreadyInProgress": return PGESampleAppInstallationAlreadyInProgress;
                case "PGESampleAppIncompatibleConsumerOrProducer": return PGESampleAppIncompatibleConsumerOrProducer;
                case "PGESampleAppIncompatibleSystem": return PGESampleAppIncompatibleSystem;
                case "PGESampleAppInstallationSuccessful": return PGESampleAppInstallationSuccessful;
                case "ManageEnvironment_RemoveEnv": return ManageEnvironment_RemoveEnv;
                case "ManageEnvironment_NoNewEnvsToImport": return ManageEnvironment_NoNewEnvsToImport;
                case "ManageEnvironment_ErrorImportingEnv": return ManageEnvironment_ErrorImportingEnv;
                case "ManageEnvironment_ErrorExportingEnv": return ManageEnvironment_ErrorExportingEnv;
                case "ManageEnvironment_SuccessImportingExportingEnv": return ManageEnvironment_SuccessImportingExportingEnv;
                case "EditDataOperationErrorDialog": return EditDataOperationErrorDialog;
                case "EditDataOperationSuccessDialog": return EditDataOperationSuccessDialog;
                case "EditDataDiscardConfirmation": return EditDataDiscardConfirmation;
                case "Eula_CloseServiceStudio": return Eula_CloseServiceStudio;
                case "WalktorialRunning": return WalktorialRunning;
                case "InvalidObjectKey": return InvalidObjectKey;
                case "FindByCompoundKey_NotFound": return FindByCompoundKey_NotFound;
                case "FindByKey_NotFound": return FindByKey_NotFound;
                case "ChangingDataTypes": return ChangingDataTypes;
                case "FeaturesOverrideValidatorValueError": return FeaturesOverrideValidatorValueError;
                case "FeaturesOverrideValidatorKindError": return FeaturesOverrideValidatorKindError;
                // Last case. It has to stay in step with the field list above; any field without a
                // matching case here returns null from Parse.
                case "FeaturesOverrideValidatorException": return FeaturesOverrideValidatorException;
                // The cases after FeaturesOverrideValidatorException follow the field order from
                // SystemRegistration_Completed to AppNotAvailable.
                case "SystemRegistration_Completed": return SystemRegistration_Completed;
                case "RequestSSDownloadURL": return RequestSSDownloadURL;
                case "OutDated_And_Possibly_Broken_Consumer": return OutDated_And_Possibly_Broken_Consumer;
                case "OutDated_And_No_Consumers_MsgTitle": return OutDated_And_No_Consumers_MsgTitle;
                case "ModuleCurentlyEditedAffectedByUpgrade": return ModuleCurentlyEditedAffectedByUpgrade;
                case "DownloadUriFormatError": return DownloadUriFormatError;
                case "BuildEnded_WithWarnings": return BuildEnded_WithWarnings;
                case "BuildEnded_Successfully": return BuildEnded_Successfully;
                case "BuildEnded_OnlyErrors": return BuildEnded_OnlyErrors;
                // Last case, matching the last field.
                case "AppNotAvailable": return AppNotAvailable;
            }
            // Null is the only signal of an unrecognised name, and nothing here throws, so callers
            // must check for null before using the result.
            return null;
        }

        /// <summary>
        /// Explicit interface members are reachable only through a MessageId reference, not through
        /// a PresenterMessageId variable. The public Id property exposes the same string for direct
        /// use.
        /// </summary>
        string BridaNia.RuntimeCommon.MessageId.IdInResourceBaseName
        {
            // The resource key is the bare id, with no prefix. For example, OpenError looks up the
            // entry "OpenError" within "Messages", while its ToString gives "presenter:OpenError".
            get { return id; }
        }

        /// <summary>
        /// Every identifier in this class reads from the same resource set, "Messages"; only the
        /// key within that set varies from instance to instance.
        /// </summary>
        string BridaNia.RuntimeCommon.MessageId.ResourcesBaseName
        {
            // Changing this string would point every identifier at a different resource set at
            // once.
            get { return "Messages"; }
        }

        /// <summary>
        /// Prefixed form meant for display and diagnostics: OpenError prints "presenter:OpenError".
        /// It is not the resource key and does not round-trip, so Parse("presenter:OpenError")
        /// returns null.
        /// </summary>
        public override string ToString()
        {
            // Builds a new string on each call by joining the ten-character prefix "presenter:" to
            // the id. To get back a name Parse accepts, drop those ten characters:
            // "presenter:OpenError" is 19 characters long, and its last 9 are "OpenError". Reading
            // Id directly avoids that step.
            return "presenter:" + id;
        }

        /// <summary>
        /// Hashes the same string that Equals compares, so equal instances share a hash code and
        /// can serve as dictionary or set keys. The id is never null, because every construction
        /// passes a literal; a null id would make this call throw.
        /// </summary>
        public override int GetHashCode()
        {
            // String hash codes are not guaranteed to stay the same across processes or runtime
            // versions. This value suits in-memory collections within one run and should not be
            // stored.
            return id.GetHashCode();
        }

        /// <summary>
        /// Compares by id text only. The constructor is private and every instance is one of the
        /// fields above, so two instances are equal exactly when they were built from the same
        /// string. In practice this matches reference equality, because Parse returns the shared
        /// objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null both for a null argument and for an object of any other
            // type, so both cases return false. The class is sealed, so no subclass can make this
            // comparison asymmetric.
            PresenterMessageId other = obj as PresenterMessageId;
            // String equality here is ordinal and case-sensitive, the same rule Parse uses. An
            // instance therefore equals exactly what Parse would resolve from its Id.
            if (other != null)
                return id == other.id;

            // A plain string never equals an identifier. Calling Equals("OpenError") on the
            // OpenError field returns false, because the as cast yields null for a string, so
            // compare against Id or Parse the string first. The class does not overload ==, so ==
            // compares references; for the shared instances this class hands out, that agrees with
            // Equals as long as no two fields are built from the same string.
            return false;
        }
    }
}
