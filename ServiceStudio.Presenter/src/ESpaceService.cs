/*
 * Runs model operations on an eSpace outside an interactive session: refreshing and removing
 * references, finding unused elements, copying objects through the clipboard format, checking
 * whether an OML may be opened or cloned, and exporting or importing text resources. Most commands
 * go through RunCommandSignature, which prepares the eSpace and wraps it in a
 * MockAggregatorPresenter and MockPresenter for the length of one callback. StandaloneInitialize
 * records the presenter assembly that SupportsServicesPublishing later inspects by reflection.
 * When it has not run, that check falls back to the process entry assembly. RefreshReferences
 * supplies its own reference and application lookups, built only from the module signatures passed
 * in, in place of live server queries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using BridaNia.ObjectKeys;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Commands.Localization;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using Constants = BridaNia.RuntimeCommon.Constants;
using IObject = BridaNia.Model.IObject;
using ServicesProvider = BridaNia.Model.ServicesProvider;
using IModuleSignature = BridaNia.Model.Applications.IModuleSignature;

internal class ESpaceService : BridaNia.Model.Service, BridaNia.Model.ICommandServices
{
    private static readonly ESpaceService singletonPresenter = new ESpaceService();

    /// <summary>
    /// The token the program's presenter assembly must hold in its AuthenticationToken.Token field
    /// for services publishing to be offered.
    /// </summary>
    private static class AuthorizationToken
    {
        /// <summary>
        /// SupportsServicesPublishing compares this with object Equals, so the reflected field must
        /// hold a string with exactly these characters.
        /// </summary>
        internal static readonly string Token = "3F2C8A10-6B7E-4D15-9C0A-2E5B7D41A9F6"; // chosen: the tree holds no value for this
    }
    /// <summary>
    /// Null until StandaloneInitialize runs. SupportsServicesPublishing then uses
    /// Assembly.GetEntryAssembly instead.
    /// </summary>
    private Assembly _BridaNiaModelPresenterAssembly;

    public override void StandaloneInitialize(Assembly entryAssembly)
    {
        base.StandaloneInitialize(entryAssembly);

        _BridaNiaModelPresenterAssembly = entryAssembly;
        // Registers a factory so that a server communications provider built for a publisher
        // aggregator presenter is a WebServicesServerCommunicationsProvider.
        ServerCommunicationsProvider.SetConstructor((publisherAggregatorPresenter) =>
            new WebServicesServerCommunicationsProvider(publisherAggregatorPresenter)
        );
    }

    /// <summary>
    /// Adapter that lets Action callbacks use the Func overload. The null it returns is discarded.
    /// </summary>
    private void RunCommandSignature(ESpace espace, Action<IPresenter> action, ESpace eSpaceThatTriggeredTheTask = null)
    {
        RunCommandSignature(espace, (presenter) =>
        {
            action(presenter);
            return null;
        }, eSpaceThatTriggeredTheTask);
    }

    /// <summary>
    /// The mock aggregator is disposed as soon as func returns, so neither func nor its result
    /// should keep the presenter for later use.
    /// </summary>
    private CommandResult RunCommandSignature(ESpace espace, Func<IPresenter, CommandResult> func, ESpace eSpaceThatTriggeredTheTask = null)
    {
        var eSpaceService = ServicesProvider.Instance.GetService<IESpaceServices>();
        eSpaceService.PrepareForCommandExecution(espace);

        bool startFromAppUseCase = FeaturesProvider.Values.PGE_StartFromAppUseCase;

        // Runs only when the feature flag is on and a triggering eSpace is given. An activation
        // code the eSpace already has is never overwritten.
        if (startFromAppUseCase && eSpaceThatTriggeredTheTask != null)
        {
            // Try populate the activation code from the app presenter the user started from.
            if (eSpaceThatTriggeredTheTask.ActivationCode.IsNullOrEmpty())
            {
                if (Runtime.Instance.GetAggregator(eSpaceThatTriggeredTheTask) is IBaseAggregatorPresenter appAggregatorPresenter)
                {
                    // Both casts are explicit, so an aggregator that is not a top-level presenter,
                    // or a provider of another type, throws InvalidCastException.
                    string ActivationCode = ((WebServicesServerCommunicationsProvider)((IBaseTopLevelPresenter)appAggregatorPresenter).ServerCommunicationsProvider).ActivationCode;
                    eSpaceThatTriggeredTheTask.ActivationCode = ActivationCode;
                }
            }
        }

        IServerCommunicationsProvider serverCommunicationsProvider = null;
        // GetAggregator can return null, and casting null succeeds, so an eSpace without an
        // aggregator leaves the provider null.
        var topLevelPresenter = (IBaseTopLevelPresenter)Runtime.Instance.GetAggregator(espace);
        if (topLevelPresenter != null)
        {
            serverCommunicationsProvider = topLevelPresenter.ServerCommunicationsProvider;
        }

        // The as cast yields null for any provider that is not a ServerCommunicationsProvider, and
        // the mock aggregator then receives null.
        var WebServicesProvider = serverCommunicationsProvider as ServerCommunicationsProvider;

        using (var aggregator = new MockAggregatorPresenter(espace, WebServicesProvider))
        {
            var presenter = new MockPresenter(aggregator);
            return func(presenter);
        }
    }

    /// <summary>
    /// The owner application key is serialized and parsed back into an ObjectKey. Without an owner
    /// key, no application information service is passed to the refresh.
    /// </summary>
    public bool RefreshReferences(IESpace eSpace, IEnumerable<IModuleSignature> producerModuleSignatures, IKey ownerApplicationKey, string ownerDatabaseName)
    {
        ESpace espace = (ESpace)eSpace;
        var refreshReferenceCacheService = new ReferencesService(producerModuleSignatures);
        IApplicationInformationService applicationInformationService = null;

        if (ownerApplicationKey != null)
        {
            applicationInformationService = new ModuleApplicationInfo(producerModuleSignatures, ((AbstractObject)espace).Key, BridaNia.ObjectKeys.ObjectKey.Parse(ownerApplicationKey.SerializeToString(true)), ownerDatabaseName);
        }

        // The predicate handed to RefreshAllReferences is true only for references whose key is
        // not among these producer module keys.
        var modulesKeys = producerModuleSignatures.Select(m => BridaNia.ObjectKeys.ObjectKey.Parse(m.ModuleKey)).LegacyToHashSet();
        // Captured before the refresh and written back only when something changed. If the eSpace
        // was last changed by user X, it still shows X after the refresh edits it.
        var refreshedBy = espace.LastChangedBy;
        ServiceStudio.UserSettings.Settings.Instance.DisableReferenceCache = true;
        // Set inside the callback. RunCommandSignature invokes the callback synchronously, so the
        // value is final by the return.
        bool hasChanges = false;
        RunCommandSignature(espace, (presenter) =>
        {
            hasChanges = ReferencesManager.RefreshAllReferences(presenter.Aggregator(), espace, refreshReferenceCacheService, applicationInformationService, reference => !modulesKeys.Contains(reference.ReferenceKey));

            if (hasChanges)
            {
                espace.LastChangedBy = refreshedBy;
            }
        });

        return hasChanges;
    }

    public void RemoveUnusedReferences(IESpace eSpace)
    {
        RunCommandSignature((ESpace)eSpace, (presenter) => AddRemoveReferencesCommands.RemoveUnusedElements(((ESpace)eSpace).References, presenter));
    }

    /// <summary>
    /// If the element is already in unusedElements, the search is skipped and it counts as unused.
    /// Otherwise it is unused when the search finds nothing, or when every usage lies inside a
    /// top-level element already in the set. Example: an action used only by two screens that are
    /// both in the set returns (true, 2). Any other usage returns (false, 0).
    /// </summary>
    public (bool Success, int Count) FindUnusedElements(IObjectSignature element, ISet<IObjectSignature> unusedElements = null)
    {
        var findResultsHolder = new FindResultsCollector();
        if (unusedElements == null || !unusedElements.Contains((AbstractObject)element))
        {
            RunCommandSignature((ESpace)element.GetESpace(), (presenter) => FindCommands.FindInObject(presenter.Aggregator(), (AbstractObject)element, findResultsHolder, true, true, CancellationToken.None));
        }

        if (!((IFindResultsHolder)findResultsHolder).HasResults)
        {
            return (true, findResultsHolder.Results.Count);
        }

        if (unusedElements != null && ((IEnumerable<FindResult>)findResultsHolder.Results).All(result => unusedElements.Contains((IObjectSignature)result.Object.FindParentOrSelf<ITopLevelReferenceElement>())))
        {
            return (true, findResultsHolder.Results.Count);
        }

        return (false, 0);
    }

    public byte[] Serialize(IEnumerable<IObjectSignature> objects)
    {
        var srcObjects = objects.Cast<AbstractObject>();
        // The owner eSpaces are reduced to a single distinct value, and MustBeSet guards the
        // result. Empty input or objects from several eSpaces leave nothing to serialize against.
        var espace = srcObjects.Select(x => x.OwnerESpace).Distinct().FirstIfSingleOrDefault();
        DebugExtensions.MustBeSet(espace, StringResources.LookupString(196830));
        IPresenter presenter = new MockPresenter(new MockAggregatorPresenter(espace));
        return ClipboardManager.Serialize(srcObjects, presenter);
    }

    public IEnumerable<IObjectSignature> DeserializeInto(byte[] bytes, IObjectSignature target)
    {
        var targetESpace = (ESpace)target.GetESpace();
        IPresenter presenter = new MockPresenter(new MockAggregatorPresenter(targetESpace));
        // The target must implement IPasteTarget, because the explicit cast throws otherwise.
        return ClipboardManager.DeserializeInto(bytes, (IPasteTarget)target, targetESpace, presenter).Cast<IObjectSignature>();
    }

    /// <summary>
    /// Copies objects by serializing them and pasting the bytes into target. Empty input returns at
    /// once. Objects from more than one owner eSpace throw ArgumentException before anything is
    /// serialized.
    /// </summary>
    public IEnumerable<IObjectSignature> Duplicate(IEnumerable<IObjectSignature> objects, IObject target)
    {
        if (!objects.Any())
        {
            return Enumerable.Empty<IObjectSignature>();
        }

        var srcObjects = objects.Cast<AbstractObject>();
        if (srcObjects.Select(x => x.OwnerESpace).Distinct().Count() > 1)
        {
            throw new ArgumentException(StringResources.LookupString(197380));
        }

        return DeserializeInto(Serialize(srcObjects), target);
    }

    /// <summary>
    /// Every lookup step returns false when it finds nothing. Because only static non-public fields
    /// are searched, a public Token field is not found.
    /// </summary>
    private bool SupportsServicesPublishing()
    {
        var presenterAssembly = _BridaNiaModelPresenterAssembly ?? Assembly.GetEntryAssembly();
        if (presenterAssembly == null)
        {
            return false;
        }

        var authTokenType = presenterAssembly.GetType("BridaNia.Presenter.AuthenticationToken");
        if (authTokenType == null)
        {
            return false;
        }

        var authenticationTokenField = authTokenType.GetField("Token", BindingFlags.Static | BindingFlags.NonPublic);
        if (authenticationTokenField == null)
        {
            return false;
        }

        var authenticationTokenValue = authenticationTokenField.GetValue(null);
        return AuthorizationToken.Token.Equals(authenticationTokenValue);
    }

    /// <summary>
    /// Does nothing unless the runtime is standalone. Each failed check calls CheckPermissions,
    /// which throws unless it is overridden, so the first check that throws ends the method.
    /// Cloning needs the Clone permission and opening needs Deploy, and content or protected
    /// eSpaces are checked either way.
    /// </summary>
    public void CheckOpenPermissions(byte[] oml, string secretKey, string productKey, bool isForCloning)
    {
        if (!ServiceStudio.Runtime.Instance.IsStandalone)
        {
            return;
        }

        var omlHeader = new Oml(oml, productKey).Header;
        ObjectKey eSpaceKey = omlHeader.Key;

        if (isForCloning)
        {
            if (!omlHeader.IsAllowed(ModuleOperations.Clone, secretKey))
            {
                CheckPermissions(StringResources.LookupString(197496), eSpaceKey);
            }
        }
        else if (!omlHeader.IsAllowed(ModuleOperations.Deploy, secretKey))
        {
            CheckPermissions(StringResources.LookupString(197522), eSpaceKey);
        }

        // Prevent Opening/Cloning of protected and content ESpaces
        if (Constants.IsContentESpace(eSpaceKey) || Constants.IsProtectedESpace(eSpaceKey))
        {
            CheckPermissions(StringResources.LookupString(197557), eSpaceKey);
        }


        // The read-only check applies only to opening. Cloning a read-only eSpace passes this
        // point.
        if (!Constants.IsReadonlyESpace(eSpaceKey))
        {
            return;
        }

        if (isForCloning)
        {
            return;
        }

        CheckPermissions(StringResources.LookupString(197588), eSpaceKey);
    }

    /// <summary>
    /// The failure message is thrown only when services publishing is unsupported and the user
    /// settings do not allow this eSpace key.
    /// </summary>
    private void CheckPermissions(String permissionFailedMessage, ObjectKey eSpaceKey)
    {
        if (SupportsServicesPublishing())
        {
            return;
        }
        if (ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(eSpaceKey))
        {
            return;
        }
        throw new InvalidOperationException(permissionFailedMessage);
    }

    public void SaveTextResources(IESpace eSpace, string outputFolder, TextResourcesFileFormat format)
    {
        ITextResourcesHandler textResourcesHandler;
        // Only Excel and ResX are mapped to handlers. Any other format throws before the eSpace is
        // read.
        switch (format)
        {
            case TextResourcesFileFormat.Excel:
                textResourcesHandler = AutoRegistryType<ExcelHandler>.Instance;
                break;
            case TextResourcesFileFormat.ResX:
                textResourcesHandler = AutoRegistryType<ResXHandler>.Instance;
                break;
            default:
                throw new InvalidOperationException($"Unsupported text resources file format ({format}).");
        }

        var espace = (ESpace)eSpace;
        // Locales are sorted by culture name, so an eSpace with pt-PT and en-US exports en-US
        // first. An eSpace without locales passes an empty array.
        var locales = espace.Locales.IsEmpty() ? EmptyArray<CultureInfo>.Instance : espace.Locales.Select(x => x.Culture).OrderBy(x => x.Name).ToArray();
        textResourcesHandler.Export(null, espace, locales, outputFolder);
    }

    public void LoadTextResources(IESpace eSpace, string filePath)
    {
        // The handler is chosen from the file path. MustBeSet guards the case where no handler
        // matches.
        ITextResourcesHandler textResourcesHandler = TextResourcesHandler.GetHandler(filePath);
        DebugExtensions.MustBeSet(textResourcesHandler, nameof(textResourcesHandler));
        textResourcesHandler.Import(null, (ESpace)eSpace, filePath);
    }

    /// <summary>
    /// Serves references built only from the given module signatures. ListReferenceable ignores its
    /// key arguments and returns all of them.
    /// </summary>
    private class ReferencesService : IReferencesService
    {
        private readonly IDictionary<ObjectKey, ReferenceInfo> references;
        private readonly bool listReferenceableMigratedToServerApi;
        private readonly bool supportsDetailRefresh;

        internal ReferencesService(IEnumerable<IModuleSignature> moduleSignatures)
        {
            // ToDictionary throws ArgumentException when two signatures parse to the same module
            // key.
            references = moduleSignatures.Select(CreateReferenceInfo).ToDictionary(info => info.Key, info => info);
        }

        /// <summary>
        /// Each field is copied from the signature. Keys are parsed into ObjectKeys and Is_System
        /// is always 0.
        /// </summary>
        private static ReferenceInfo CreateReferenceInfo(IModuleSignature signature)
        {
            return new ReferenceInfo
            {
                Key = ObjectKey.Parse(signature.ModuleKey),
                Name = signature.Name,
                Kind = signature.ModuleKind.ToString(),
                Description = signature.Description,
                SignatureHash = signature.SignatureHash,
                SignatureBinary = signature.SignatureBinary,
                Is_System = 0,
                JQueryVersion = signature.JQueryVersion.ToString(),
                Icon = signature.Icon,
                RuntimeKind = signature.ModuleType,
                ExtensibilityConfiguration = signature.ExtensibilityConfigurations,
                AppKey = ObjectKey.Parse(signature.ApplicationKey)
            };
        }

        public bool ListReferenceableMigratedToServerApi => listReferenceableMigratedToServerApi;

        public bool SupportsDetailRefresh => supportsDetailRefresh;

        /// <summary>
        /// A new DefaultExtendedLoginInfo is created on each read.
        /// </summary>
        public IExtendedLoginInfo LoginInfo => new DefaultExtendedLoginInfo();

        public IEnumerable<ReferenceInfo> ListReferenceable(ObjectKey espaceKey, ObjectKey appKey, CancellationToken cancellationToken)
        {
            return references.Values;
        }

        public ReferenceInfo RefreshReferenceDetails(string referenceKey, string referenceKind, CancellationToken cancellationToken)
        {
            // A key not among the producer signatures yields an empty info whose operation status
            // is not ok; only keys handed in at construction can be refreshed.
            bool found = references.TryGetValue(ObjectKey.Parse(referenceKey), out var referenceInfo);
            referenceInfo = referenceInfo ?? new ReferenceInfo();
            // For a found key this flag is set on the stored dictionary instance itself, not on a
            // copy.
            referenceInfo.IsOperationStatusOk = found;
            return referenceInfo;
        }
    }

    /// <summary>
    /// Holds two lookups: module key to application key, and application key to database name.
    /// </summary>
    private class ModuleApplicationInfo : IApplicationInformationService
    {
        private readonly IDictionary<ObjectKey, ObjectKey> applicationKeysByModule = new Dictionary<ObjectKey, ObjectKey>();
        private readonly IDictionary<ObjectKey, string> databaseNamesByApplication = new Dictionary<ObjectKey, string>();

        /// <summary>
        /// The owner module is recorded first, then each signature. A signature with the owner's
        /// module key overwrites the owner's application entry, and a later signature overwrites
        /// the database name of a shared application.
        /// </summary>
        public ModuleApplicationInfo(IEnumerable<IModuleSignature> moduleSignatures, ObjectKey moduleKey, ObjectKey applicationKey, string databaseName)
        {
            applicationKeysByModule[moduleKey] = applicationKey;
            databaseNamesByApplication[applicationKey] = databaseName;
            foreach (var signature in moduleSignatures)
            {
                var signatureModuleKey = ObjectKey.Parse(signature.ModuleKey);
                var signatureApplicationKey = ObjectKey.Parse(signature.ApplicationKey);
                applicationKeysByModule[signatureModuleKey] = signatureApplicationKey;
                databaseNamesByApplication[signatureApplicationKey] = signature.DatabaseName;
            }
        }

        /// <summary>
        /// A pending application key on the eSpace takes precedence over the lookup. A reference
        /// whose module is not in the lookup yields null and is not from the same app.
        /// </summary>
        public bool AreFromSameApp(ESpace espace, Reference reference)
        {
            var espaceApplicationKey = espace.PendingApplicationKey ?? applicationKeysByModule.GetValueOrDefault(((AbstractObject)espace).Key);
            if (espaceApplicationKey == null)
            {
                return false;
            }

            var referenceApplicationKey = applicationKeysByModule.GetValueOrDefault(reference.ReferenceKey);
            return espaceApplicationKey.Equals(referenceApplicationKey);
        }

        public ObjectKey GetModuleApplicationKey(ESpace espace)
        {
            return espace.PendingApplicationKey ?? applicationKeysByModule.GetValueOrDefault(((AbstractObject)espace).Key);
        }

        /// <summary>
        /// Falls back to the system database name when the module is unknown or its application has
        /// no database name recorded.
        /// </summary>
        public string GetModuleDatabaseName(ObjectKey key)
        {
            var applicationKey = applicationKeysByModule.GetValueOrDefault(key);
            if (applicationKey == null)
            {
                return Constants.SystemDatabaseName;
            }

            return databaseNamesByApplication.GetValueOrDefault(applicationKey) ?? Constants.SystemDatabaseName;
        }
    }
}
