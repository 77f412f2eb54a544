/*
 * Keeps the child collections of an ESpace and the steps run while loading, cloning and saving it.
 * Each AddX passes its collection through Collections.Initialize with this ESpace and that
 * collection's metadata before adding, and many also mark the collection loaded when the
 * SetModelFieldIsLoadedOnAdd feature is on; RemoveX removes either by reference or by position.
 * Static helpers build the loading ESpace, decide whether loading is an upgrade, and finish single
 * load steps by telling oml they are done and marking the ESpace modified. Nested managers write
 * signature XML, order software-unit rows and rewrite expressions during upgrade.
 */
#region Using Directives
using C5;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using BridaNia.Internal.Db;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Plugins;
using BridaNia.Model.Applications;

using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;

using BridaNia.SOAP.Introspection;

using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.CrashAPI;
using BridaNia.ServiceStudio.FeatureManagement;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

using DisplayNames = BridaNia.Model.Implementation.Enumerations.DisplayNames;

using ESpaceProvideApiParameterData = ServiceStudio.PluginAPI.GlobalData.IGlobalDataEventArgs<
    ServiceStudio.PluginAPI.GlobalData.ProvideApiParameterData>;
using ESpaceProvideApiParameterDataCallback = ServiceStudio.PluginAPI.GlobalData.IGlobalDataCallback<
    ServiceStudio.PluginAPI.GlobalData.ProvideApiParameterData>;
using ESpaceProvideApiParameterDataCallbackDelegate = ServiceStudio.PluginAPI.GlobalData.IGlobalDataCallbackDelegate<
    ServiceStudio.PluginAPI.GlobalData.ProvideApiParameterData>;
using ESpaceGetAttributeHandlerSelectorCallback = ServiceStudio.PluginAPI.GlobalData.IGlobalDataCallback<
    ServiceStudio.PluginAPI.GlobalData.GetAttributeHandlerSelectorData>;
using ESpaceGetAttributeHandlerSelectorCallbackDelegate = ServiceStudio.PluginAPI.GlobalData.IGlobalDataCallbackDelegate<
    ServiceStudio.PluginAPI.GlobalData.GetAttributeHandlerSelectorData>;
using ServiceStudio.Model.NewRuntime;

using Screen = ServiceStudio.Model.Nodes.Screen;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Framework.Model;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
#endregion

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICompoundDataTypeProvider, IObjectWithWritableName, IObjectWithDestinationProperty, IObjectWithEntities, IObjectWithClientEntities, ITopLevelReferenceableElementParent, IObjectWithScriptDependencies, IObjectWithPropertiesReferedByName, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithJsController, IObjectWithTopLevelJsController, IObjectWithJsModule, IObjectWithClientVariables, IObjectWithServerSideController, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon
    {
        /// <summary>
        /// GetRunTelemetryParameters reports it twice: its own ToString() as versionHash and its
        /// Value's ToString() as versionUUID.
        /// </summary>
        private Version version;
        /// <summary>
        /// Set to true only by AddNRThemes, and only while SetModelFieldIsLoadedOnAdd is on.
        /// </summary>
        private bool _nrThemesIsLoaded;
        /// <summary>
        /// Collections.Initialize receives the current collection, this ESpace and
        /// ContextualTutorialsCollectionMetadata, and its result is stored back before the add, so
        /// the add always works on the collection Initialize returned.
        /// </summary>
        public void AddContextualTutorials(ScriptFlows.ContextualTutorial child)
        {
            this.ContextualTutorials = global::ServiceStudio.Model.Collections.Initialize<ScriptFlows.ContextualTutorial>(this.ContextualTutorials, this, ESpace.ContextualTutorialsCollectionMetadata);
            // With the feature off the loaded flag keeps its value; with it on, adding a child
            // also marks the collection loaded.
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._contextualTutorialsIsLoaded = true;
            }
            // The result of Add goes through AndCheckResult instead of being dropped.
            this.ContextualTutorials.Add(child).AndCheckResult();
        }
        /// <summary>
        /// indexInParent is ignored: the child is appended at the end through
        /// AddContextualTutorials, with the same initialization and flag handling.
        /// </summary>
        public override void InsertContextualTutorials(ScriptFlows.ContextualTutorial child, int indexInParent)
        {
            this.AddContextualTutorials(child);
        }
        /// <summary>
        /// Removal is by position, not by reference: child is ignored, so indexInParent must be the
        /// child's current position, or a different tutorial is removed.
        /// </summary>
        public override void RemoveContextualTutorials(ScriptFlows.ContextualTutorial child, int indexInParent)
        {
            this.ContextualTutorials.RemoveAt(indexInParent);
        }
        /// <summary>
        /// Same pattern as AddContextualTutorials, with ThemesCollectionMetadata and the
        /// _themesIsLoaded flag.
        /// </summary>
        public void AddThemes(Theme child)
        {
            this.Themes = global::ServiceStudio.Model.Collections.Initialize<Theme>(this.Themes, this, ESpace.ThemesCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._themesIsLoaded = true;
            }
            this.Themes.Add(child).AndCheckResult();
        }
        /// <summary>
        /// Unlike RemoveContextualTutorials, this removes by reference and ignores indexInParent,
        /// so the position need not be right.
        /// </summary>
        public override void RemoveThemes(Theme child, int indexInParent)
        {
            this.Themes.Remove(child).AndCheckResult();
        }
        /// <summary>
        /// New-runtime themes live in NRThemes, apart from Themes, with their own metadata and
        /// loaded flag.
        /// </summary>
        public void AddNRThemes(ServiceStudio.Model.NewRuntime.Theme child)
        {
            this.NRThemes = global::ServiceStudio.Model.Collections.Initialize<ServiceStudio.Model.NewRuntime.Theme>(this.NRThemes, this, ESpace.NRThemesCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._nrThemesIsLoaded = true;
            }
            this.NRThemes.Add(child).AndCheckResult();
        }
        public override void RemoveNRThemes(ServiceStudio.Model.NewRuntime.Theme child, int indexInParent)
        {
            this.NRThemes.Remove(child).AndCheckResult();
        }
        public void AddTestCases(TestFlows.TestCase child)
        {
            this.TestCases = global::ServiceStudio.Model.Collections.Initialize<TestFlows.TestCase>(this.TestCases, this, ESpace.TestCasesCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._testCasesIsLoaded = true;
            }
            this.TestCases.Add(child).AndCheckResult();
        }
        public override void RemoveTestCases(TestFlows.TestCase child, int indexInParent)
        {
            this.TestCases.Remove(child).AndCheckResult();
        }
        /// <summary>
        /// No loaded flag is set here whatever the feature value; the same holds for Folders,
        /// DatabaseViews, ScriptDependencies, InitialMetadata and Metadata.
        /// </summary>
        public void AddTestCaseFolders(TestCaseFolder child)
        {
            this.TestCaseFolders = global::ServiceStudio.Model.Collections.Initialize<TestCaseFolder>(this.TestCaseFolders, this, ESpace.TestCaseFoldersCollectionMetadata);
            this.TestCaseFolders.Add(child).AndCheckResult();
        }
        public override void RemoveTestCaseFolders(TestCaseFolder child, int indexInParent)
        {
            this.TestCaseFolders.Remove(child).AndCheckResult();
        }
        public void AddTestStubs(TestFlows.TestStub child)
        {
            this.TestStubs = global::ServiceStudio.Model.Collections.Initialize<TestFlows.TestStub>(this.TestStubs, this, ESpace.TestStubsCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._testStubsIsLoaded = true;
            }
            this.TestStubs.Add(child).AndCheckResult();
        }
        public override void RemoveTestStubs(TestFlows.TestStub child, int indexInParent)
        {
            this.TestStubs.Remove(child).AndCheckResult();
        }
        public void AddCustomClients(CustomClient child)
        {
            this.CustomClients = global::ServiceStudio.Model.Collections.Initialize<CustomClient>(this.CustomClients, this, ESpace.CustomClientsCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._customClientsIsLoaded = true;
            }
            this.CustomClients.Add(child).AndCheckResult();
        }
        public override void RemoveCustomClients(CustomClient child, int indexInParent)
        {
            this.CustomClients.Remove(child).AndCheckResult();
        }
        public void AddCustomServices(CustomService child)
        {
            this.CustomServices = global::ServiceStudio.Model.Collections.Initialize<CustomService>(this.CustomServices, this, ESpace.CustomServicesCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                this._customServicesIsLoaded = true;
            }
            this.CustomServices.Add(child).AndCheckResult();
        }
        public override void RemoveCustomServices(CustomService child, int indexInParent)
        {
            this.CustomServices.Remove(child).AndCheckResult();
        }
        /// <summary>
        /// Sentinel holds one value: DebugExtensions.MustNotBeSet checks the current value before
        /// it is overwritten, so a second sentinel is caught by that check.
        /// </summary>
        public void AddSentinel(ESpaceSentinel child)
        {
            DebugExtensions.MustNotBeSet(this.Sentinel);
            this.Sentinel = child;
        }
        public void AddScreens(Screen child)
        {
            DebugExtensions.MustNotBeSet(this.Sentinel);
            this.Sentinel = child;
        }
        public void AddScriptDependencies(ScriptDependency child)
        {
            this.ScriptDependencies = global::ServiceStudio.Model.Collections.Initialize<ScriptDependency>(this.ScriptDependencies, this, ESpace.ScriptDependenciesCollectionMetadata);
            this.ScriptDependencies.Add(child).AndCheckResult();
        }
        /// <summary>
        /// As with the tutorials, the index is ignored and the dependency is appended.
        /// </summary>
        public override void InsertScriptDependencies(ScriptDependency child, int indexInParent)
        {
            this.AddScriptDependencies(child);
        }
        /// <summary>
        /// Removes by position; child is not consulted.
        /// </summary>
        public override void RemoveScriptDependencies(ScriptDependency child, int indexInParent)
        {
            this.ScriptDependencies.RemoveAt(indexInParent);
        }
        /// <summary>
        /// A single configuration, not a collection, so the same MustNotBeSet check as for Sentinel
        /// applies.
        /// </summary>
        public void AddEspaceConfigurations(PluginAPI.Model.IEspaceConfiguration child)
        {
            DebugExtensions.MustNotBeSet(this.EspaceConfigurations);
            this.EspaceConfigurations = child;
        }
        public void AddFolders(ModelFolder child)
        {
            this.Folders = global::ServiceStudio.Model.Collections.Initialize<ModelFolder>(this.Folders, this, ESpace.FoldersCollectionMetadata);
            this.Folders.Add(child).AndCheckResult();
        }
        public override void RemoveFolders(ModelFolder child, int indexInParent)
        {
            this.Folders.Remove(child).AndCheckResult();
        }
        public void AddDatabaseViews(AbstractReferenceableDatabaseView child)
        {
            this.DatabaseViews = global::ServiceStudio.Model.Collections.Initialize<AbstractReferenceableDatabaseView>(this.DatabaseViews, this, ESpace.DatabaseViewsCollectionMetadata);
            this.DatabaseViews.Add(child).AndCheckResult();
        }
        public override void RemoveDatabaseViews(AbstractReferenceableDatabaseView child, int indexInParent)
        {
            this.DatabaseViews.Remove(child).AndCheckResult();
        }
        public void AddInitialMetadata(InitialMetadata child)
        {
            this.InitialMetadata = global::ServiceStudio.Model.Collections.Initialize<InitialMetadata>(this.InitialMetadata, this, ESpace.InitialMetadataCollectionMetadata);
            this.InitialMetadata.Add(child).AndCheckResult();
        }
        /// <summary>
        /// Appends; indexInParent is ignored.
        /// </summary>
        public override void InsertInitialMetadata(InitialMetadata child, int indexInParent)
        {
            this.AddInitialMetadata(child);
        }
        /// <summary>
        /// Removes by position only.
        /// </summary>
        public override void RemoveInitialMetadata(InitialMetadata child, int indexInParent)
        {
            this.InitialMetadata.RemoveAt(indexInParent);
        }
        public void AddMetadata(AbstractMetadata child)
        {
            this.Metadata = global::ServiceStudio.Model.Collections.Initialize<AbstractMetadata>(this.Metadata, this, ESpace.MetadataCollectionMetadata);
            this.Metadata.Add(child).AndCheckResult();
        }
        /// <summary>
        /// Insert and Remove for Metadata follow the InitialMetadata pair: insert appends and
        /// ignores the index, remove goes by position.
        /// </summary>
        public override void InsertMetadata(AbstractMetadata child, int indexInParent)
        {
            this.AddMetadata(child);
        }
        public override void RemoveMetadata(AbstractMetadata child, int indexInParent)
        {
            this.Metadata.RemoveAt(indexInParent);
        }

        /// <summary>
        /// At most the first 15 entries of Versions.Values, in that collection's enumeration order,
        /// are serialized with System.Text.Json into one array string under "versions"; with 20
        /// versions only the first 15 are sent, with 3 all 3 are.
        /// </summary>
        public override ServiceStudio.Telemetry.Data.TelemetryParameters GetSaveTelemetryParameters()
        {
            return new ServiceStudio.Telemetry.Data.TelemetryParameters
{
    { 
        "versions",
        System.Text.Json.JsonSerializer.Serialize(Versions.Values.Take(15))}};
        }

        /// <summary>
        /// modifiedDate is formatted with the invariant culture, so the reported string does not
        /// depend on the user's locale.
        /// </summary>
        public override ServiceStudio.Telemetry.Data.TelemetryParameters GetRunTelemetryParameters()
        {
            return new ServiceStudio.Telemetry.Data.TelemetryParameters
{
    { 
        "versionHash",
        version.ToString()},
    { 
        "versionUUID",
        version.Value.ToString()},
    { 
        "modifiedDate",
        modifiedDate.ToString(CultureInfo.InvariantCulture)}};
        }

        /// <summary>
        /// The name is set before the description and both before afterCreateAction, so the
        /// callback sees both final values; a null callback is skipped.
        /// </summary>
        private static void InitializeCreatedESpace(ESpace eSpace, string moduleName, string moduleDescription, Action<ESpace> afterCreateAction)
        {
            eSpace.SetName(moduleName);
            eSpace.Description = moduleDescription;
            afterCreateAction?.Invoke(eSpace);
        }

        /// <summary>
        /// obj is cast to ESpace, so any other AbstractObject throws InvalidCastException.
        /// </summary>
        private static void RegisterInstance(AbstractObject obj, bool isUnregisteredESpace)
        {
            ESpaceInstances.AddEspace((ESpace)obj, isUnregisteredESpace);
        }

        /// <summary>
        /// The loader's lazy load of one collection of parent runs inside DoWithoutTrackingChanges
        /// on this ESpace.
        /// </summary>
        private void LoadCollectionLazily(AbstractObject parent, CollectionIndex collectionIndex)
        {
            this.DoWithoutTrackingChanges(() => this.loader.LazyLoadCollection(parent, collectionIndex));
        }

        /// <summary>
        /// When oml reports that the regeneration flag was set after signatures were loaded, the
        /// loaded signatures are reverted first; acknowledging all top-level referenceable elements
        /// then runs in both cases.
        /// </summary>
        private static void AcknowledgeSignaturesAfterLoad(ESpace eSpace)
        {
            if (eSpace.oml.NeedsSignatureRegenerationWasSetAfterLoadingSignatures)
            {
                eSpace.signatureManager.RevertLoad();
            }
            eSpace.signatureManager.AcknowledgeAllTopLevelReferenceableElements();
        }

        /// <summary>
        /// The reparse is one visitor walk over the whole ESpace, run through
        /// RunCancellableOperation with a label, the caller's token, the loader trace switch and
        /// oml.ExpressionsReparseDone as its last argument.
        /// </summary>
        private static void ReparseAllExpressions(ESpace eSpace, CancellationToken cancellationToken)
        {
            ServiceStudio.Framework.Model.ESpaceUtils.RunCancellableOperation(
                "Reparsing all expressions",
                () => eSpace.Accept(ExpressionsReparserVisitor.Instance),
                cancellationToken,
                ESpace.loaderTraceSwitch,
                eSpace.oml.ExpressionsReparseDone);
        }

        /// <summary>
        /// Each web block has its notify-widget state invalidated before its cached properties are
        /// refreshed, so the refresh works from invalidated state.
        /// </summary>
        private static void RefreshWebBlocks(ESpace eSpace)
        {
            eSpace.GetAllChildrenOfType<Nodes.WebBlock>().Apply(webBlock =>
            {
                webBlock.InvalidateCallsNotifyWidget();
                webBlock.RefreshCacheProperties();
            });
        }

        /// <summary>
        /// The children are copied with ToArray first because Delete changes the tree being walked.
        /// An argument is deleted only when it is unused and has no previous parameter value; an
        /// unused argument that still has one is kept.
        /// </summary>
        private static void DeleteUnusedArguments(ESpace eSpace)
        {
            eSpace.GetAllChildrenOfType<Argument>().ToArray().Apply(arg =>
            {
                if (arg.IsUnused && arg.PreviousParameterValue == null)
                {
                    arg.Delete();
                }
            });
        }

        /// <summary>
        /// Order matters: pending rebinds run after oml is told clashing is done, then every parsed
        /// expression under the ESpace is fixed against clashedNames, and only after that walk is
        /// clashedNames cleared; clearing first would hand null to each FixNameClashedElements
        /// call.
        /// </summary>
        private static void FinishGlobalNameClashing(ESpace eSpace)
        {
            eSpace.oml.GlobalNameClashingDone();
            eSpace.RunPendingRebinds(null);
            eSpace.DoForSelfAndAllChildren(obj =>
            {
                if (obj is ParsedExpression parsedExpression)
                {
                    parsedExpression.FixNameClashedElements(eSpace.clashedNames);
                }
            });
            eSpace.clashedNames = null;
        }

        /// <summary>
        /// force is passed unchanged to each custom object's synchronization.
        /// </summary>
        private static void SynchronizeAllCustomProperties(ESpace eSpace, bool force)
        {
            eSpace.GetAllChildrenOfType<ICustomObject>().Apply(obj => CustomObjectExtensions.SynchronizeCustomProperties(obj, force));
        }

        /// <summary>
        /// Each object with type conversions refreshes them, always with true.
        /// </summary>
        private static void RefreshAllTypeConversions(ESpace eSpace)
        {
            foreach (IObjectWithTypeConversions objectWithTypeConversions in eSpace.GetAllChildrenOfType<IObjectWithTypeConversions>())
            {
                objectWithTypeConversions.RefreshTypeConversions(true);
            }
        }

        /// <summary>
        /// Each Finish step tells oml its step is done and then marks the ESpace modified, so the
        /// step's result counts as an unsaved change.
        /// </summary>
        private static void FinishTypeConversionRefresh(ESpace eSpace)
        {
            eSpace.oml.TypeConversionRefreshDone();
            eSpace.SetModified();
        }

        /// <summary>
        /// Same pattern for signature regeneration.
        /// </summary>
        private static void FinishSignatureRegeneration(ESpace eSpace)
        {
            eSpace.oml.SignatureRegenerationDone();
            eSpace.SetModified();
        }

        /// <summary>
        /// Same pattern for full verify.
        /// </summary>
        private static void FinishFullVerify(ESpace eSpace)
        {
            eSpace.oml.FullVerifyDone();
            eSpace.SetModified();
        }

        /// <summary>
        /// Loading counts as an upgrade if any of four checks hits: the header lacks features
        /// (judged with FlexibleUpgraders.IsDisabled), its version differs from the running tool's,
        /// its last upgrade version is not the LUV, or its hash algorithm version differs from
        /// ModelConstants. A file with the same tool version but an older hash algorithm version
        /// still gives isUpgrade true. The new ESpace is returned with IsLoading set, holding the
        /// loader, the upgrade flag and the initial save path.
        /// </summary>
        private static ESpace CreateLoadingESpace(
            ESpace.OmlLoader loader,
            BridaNia.Model.Implementation.Oml.Oml oml,
            ObjectKey key,
            bool isUnregisteredESpace,
            bool isAvailable,
            bool needsDeterministicKeys,
            string initialLastSavePath,
            out bool isUpgrade
        )
        {
            ESpace eSpace = new ESpace(oml, key, isUnregisteredESpace, isAvailable, needsDeterministicKeys, default(BridaNia.MetaModel.Enumerations.PlatformServerVersion));
            isUpgrade = oml.Header.HasMissingFeatures(FlexibleUpgraders.IsDisabled)
                || eSpace.oml.Header.Version != ServiceStudio.Common.Versioning.Version
                || !LUVUtils.IsEqualToLUV(eSpace.oml.Header.LastUpgradeVersion)
                || !(eSpace.oml.Header.HashAlgorithmVersion == ModelConstants.HashAlgorithmVersion);
            eSpace.IsLoading = true;
            eSpace.loader = loader;
            eSpace.IsUpgrading = isUpgrade;
            eSpace.LastSavePath = initialLastSavePath;
            return eSpace;
        }

        /// <summary>
        /// Allocates Length bytes and fills them from the current position, so the stream must be
        /// seekable and at its start; with fewer bytes left, ReadExactly throws
        /// EndOfStreamException.
        /// </summary>
        private static byte[] ReadAllBytes(Stream s)
        {
            byte[] lastFullSaveBytes = new byte[s.Length];
            s.ReadExactly(lastFullSaveBytes);
            return lastFullSaveBytes;
        }

        /// <summary>
        /// Writes the whole array at the stream's current position.
        /// </summary>
        private static void WriteBytes(Stream s, byte[] file)
        {
            s.Write(file, 0, file.Length);
        }

        /// <summary>
        /// A null collection means no file is on the server.
        /// </summary>
        private static bool IsFileInServer(System.Collections.Generic.ICollection<Guid> filesInServer, Guid guid)
        {
            return filesInServer != null && filesInServer.Contains(guid);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a file is skipped when it is already on the server,
        /// or when the mode is Run and its name is in either skip set. A file not on the server and
        /// named in additionalFilesToSkipForRun is skipped in Run mode but not in any other mode.
        /// filesInServer is not null-checked here, unlike in IsFileInServer.
        /// </summary>
        private static bool IsFileToSkip(System.Collections.Generic.ICollection<Guid> filesInServer, ESpace.SaveMode saveMode, string filename, Guid guid)
        {
            return filesInServer.Contains(guid)
                || saveMode == ESpace.SaveMode.Run && (ESpace.filesToSkipForRun.Contains(filename) || ESpace.additionalFilesToSkipForRun.Contains(filename));
        }

        /// <summary>
        /// Matches only when the underlying kind is typeKind and the type is not an
        /// AbstractGenericType.
        /// </summary>
        private static bool IsNonGenericTypeOfKind(AbstractType type, global::BridaNia.RuntimeCommon.TypeKind typeKind)
        {
            return type.UnderlyingType == typeKind && !(type is AbstractGenericType);
        }

        /// <summary>
        /// A cache is always created and returned, but it is registered in verifyCaches under its
        /// ObjectKey only when oml does not need a full verify. Registration happens under the
        /// ESpace lock, and the finally releases the lock even if the add throws.
        /// </summary>
        private VerifyCache CreateVerifyCache(IObjectAttributeReader loader)
        {
            VerifyCache verifyCache = new VerifyCache(loader, this.VerifyCachesReaderWriterLock);
            if (!this.Oml.NeedsFullVerify)
            {
                this.EnterLockESpace();
                try
                {
                    this.verifyCaches.Add(verifyCache.ObjectKey, verifyCache);
                }
                finally
                {
                    this.ExitLockESpace();
                }
            }
            return verifyCache;
        }

        /// <summary>
        /// A list type with no element type never matches; elementType's Key is read only when lt
        /// has an element type.
        /// </summary>
        private static bool IsListTypeOfElementType(ListType lt, AbstractType elementType)
        {
            return lt.ElementType != null && lt.ElementType.Key == elementType.Key;
        }

        /// <summary>
        /// One attribute with no type makes the structure incomplete; a structure with no
        /// attributes counts as complete when its UniqueId matches.
        /// </summary>
        private static bool IsCompleteAnonymousStructure(AnonymousStructure anonStruct, string anonStructUniqueId)
        {
            return !anonStruct.Attributes.Any(attr => attr.AttributeType == null) && anonStruct.UniqueId == anonStructUniqueId;
        }

        private static bool IsSameListType(ListType lt, ListType listT)
        {
            return lt == listT;
        }

        private static bool IsSameAnonymousStructure(AnonymousStructure anonStruct, AnonymousStructure rec)
        {
            return anonStruct == rec;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so excludeFromSearch is called for
        /// every candidate; the last check casts to IImportTarget, which must hold for every T
        /// passed.
        /// </summary>
        private static bool IsMatchingAnonymousType<T>(T anonType, Func<T, bool> excludeFromSearch, string uniqueId)
            where T : class, IAnonymousType
        {
            return !excludeFromSearch(anonType)
                && !anonType.IsBeingReplaced
                && anonType.UniqueId == uniqueId
                && !((IImportTarget)anonType).Object.IsZombie;
        }

        /// <summary>
        /// The entity is renamed through NameClash; the old-to-new pair is recorded only on the
        /// upgrader's first pass, even when the name comes back unchanged.
        /// </summary>
        private void NameClashReferenceEntity(ReferenceEntity refEnt, bool forFirstTimeInUpgrader)
        {
            string oldName = refEnt.Name;
            string newName = AbstractObject.NameClash(refEnt, refEnt.Name);
            refEnt.SetName(newName);
            if (forFirstTimeInUpgrader)
            {
                this.AddNameToList(oldName, newName);
            }
        }

        /// <summary>
        /// Only objects with a pending clash that are not zombies are refreshed, and RefreshState
        /// is limited to name properties. The pair of names is recorded on the upgrader's first
        /// pass only when the old name was not empty, so an empty old name leaves no entry.
        /// </summary>
        private void RefreshPendingNameClash(AbstractObject obj, bool forFirstTimeInUpgrader)
        {
            if (obj.NameClashPending && !obj.IsZombie)
            {
                string oldName = obj.Name;
                obj.RefreshState(RefreshReason.ChangedProperty, prop => prop.IsNameProperty, _ => null);
                string newName = obj.Name;
                if (forFirstTimeInUpgrader && !StringUtils.IsEmpty(oldName))
                {
                    this.AddNameToList(oldName, newName);
                }
            }
        }

        private static void InvalidateAggregatorScopeEntry(ESpace obj, string aggregatorScopeEntryName)
        {
            obj.InvalidateAggregatorScopeEntryChildrenGeneration(aggregatorScopeEntryName);
        }

        private static bool HasCulture(Locale l, CultureInfo culture)
        {
            return l.Culture.Equals(culture);
        }

        /// <summary>
        /// extraAction, when given, runs first. Then the modified state is either forced on or
        /// cleared; cleanup of the clone, an empty LastChangedBy and removal of change tracking
        /// follow in both cases.
        /// </summary>
        private static void FinishClone(ESpace eSpace, Action<ESpace> extraAction, bool forceModifiedFlag)
        {
            extraAction?.Invoke(eSpace);
            if (forceModifiedFlag)
            {
                eSpace.SetModified();
            }
            else
            {
                eSpace.WasModifiedSinceLastSave = false;
            }
            eSpace.CleanClonedESpace();
            eSpace.LastChangedBy = string.Empty;
            eSpace.RemoveChangeTracking();
        }

        /// <summary>
        /// Unlike FinishClone, extraAction is called without a null check, so it must be given.
        /// Turning a system ESpace into a user one uses the source's key.
        /// </summary>
        private static void AfterCloneFrom(ESpace eSpace, ESpace source, Action<ESpace> extraAction, bool transformSystemESpaceIntoUserESpace)
        {
            extraAction(eSpace);
            if (transformSystemESpaceIntoUserESpace)
            {
                eSpace.TransformSystemESpaceIntoUserESpace(source.Key);
            }
        }

        /// <summary>
        /// Two overloads with the same forwarding call, one per type, since CustomClient and
        /// CustomService each declare OnBeforeEspaceNamePropertyChange.
        /// </summary>
        private static void NotifyBeforeEspaceNameChange(CustomClient obj, string oldName, string newName)
        {
            obj.OnBeforeEspaceNamePropertyChange(oldName, newName);
        }

        private static void NotifyBeforeEspaceNameChange(CustomService obj, string oldName, string newName)
        {
            obj.OnBeforeEspaceNamePropertyChange(oldName, newName);
        }

        /// <summary>
        /// Exact, case-sensitive match on the concatenation: oldName "Orders" with suffix "_2"
        /// matches only the name "Orders_2".
        /// </summary>
        private static bool HasSuffixedOldName<T>(T ed, string oldName, string suffix)
            where T : AbstractObject, IObjectWithWritableName
        {
            return ed.Name == string.Concat(oldName, suffix);
        }

        /// <summary>
        /// Runs action and returns false; an exception from action propagates instead.
        /// </summary>
        private static bool RunAndContinue(Action action)
        {
            action();
            return false;
        }

        private static bool IsSystemExceptionWithKey(AbstractSystemException e, ObjectKey key)
        {
            return e.Key == key;
        }

        /// <summary>
        /// Anonymous structures are handled before list types, each ordered by ascending
        /// SerialNumber, so within a kind lower serial numbers reach RemoveDuplicateTypes first.
        /// </summary>
        private void RemoveDuplicateAnonymousTypes(bool duringCloneOrImport)
        {
            this.RemoveDuplicateTypes(this.AnonymousStructures.OrderBy(s => s.SerialNumber).Cast<IAnonymousType>(), duringCloneOrImport);
            this.RemoveDuplicateTypes(this.ListTypes.OrderBy(l => l.SerialNumber).Cast<IAnonymousType>(), duringCloneOrImport);
        }

        /// <summary>
        /// The display name that DisplayNames gives for the folder's ESpaceTreeFolder must equal
        /// folderName exactly.
        /// </summary>
        private static bool IsFolderNamed(ModelFolder f, string folderName)
        {
            return DisplayNames.DisplayName(f.ESpaceTreeFolder) == folderName;
        }

        private static bool IsEntityOfKindWithoutFolder(Entity e, bool isForClientEntities)
        {
            return e.IsClientEntity == isForClientEntities && e.Folder == null;
        }

        /// <summary>
        /// Same result as IsEntityOfKindWithoutFolder; here the folder test short-circuits first.
        /// </summary>
        private static bool IsEntityWithoutFolderOfKind(Entity e, bool isForClientEntities)
        {
            return e.Folder == null && e.IsClientEntity == isForClientEntities;
        }

        // Moved from ESpace.OperationInversesAndEnumerators.cs: the GetInverse form of undo (nothing calls GetInverse; the built
        // operations undo through Undo/Redo) with constructors that exist nowhere.
        private sealed partial class SignatureManager
        {
            private sealed partial class AddSignatureOperation : Operation
            {
                /// <summary>
                /// The inverse removes by the element's compound key, so undoing an add needs only
                /// that key.
                /// </summary>
                public override Operation GetInverse() => new RemoveSignatureOperation(eSpace, referenceableElement.CompoundKey);
            }

            private sealed partial class RemoveSignatureOperation : Operation
            {
                /// <summary>
                /// The inverse adds back by the same stored compound key.
                /// </summary>
                public override Operation GetInverse() => new AddSignatureOperation(eSpace, referenceableElementCompoundKey);
            }

            private sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation
            {
                /// <summary>
                /// The inverse of an invalidation invalidates the same element again.
                /// </summary>
                public override InvalidateCacheOperation GetInverse() => new InvalidateSignatureOperation(eSpace, topLevelReferenceableElement);
            }
        }

        private sealed partial class CompilationUnitsManager
        {
            private partial class AddCompilationUnitOperation : Operation
            {
                /// <summary>
                /// Adding and removing a compilation unit are each other's inverses over the same
                /// manager and unit.
                /// </summary>
                public override Operation GetInverse() => new RemoveCompilationUnitOperation(compilationUnitManager, compUnit);
            }

            private partial class RemoveCompilationUnitOperation : Operation
            {
                public override Operation GetInverse() => new AddCompilationUnitOperation(compilationUnitManager, compUnit);
            }
        }

        // Moved from ESpace.ExpressionSUVisitorCallFunction.cs: an XDocument-based signature save (Oml.Writer() and SaveToDocument,
        // SignatureInfo.Id/RefersToElementSignature, which exist nowhere) and software-unit table rows
        // (BaseSoftwareUnitsTableManager, E2eTestsSoftwareUnitsManager, Id, IDExtensions, SoftwareUnitsTableRowBuilder,
        // which exist nowhere); nothing calls them.
        private sealed partial class SignatureManager {
            /// <summary>
            /// Elements are written in this order: three header attributes, an optional hash, an
            /// empty AnonymousTypesNames, ElementSignatures, then ServiceStudioData; every list
            /// inside is sorted, so the output does not depend on collection order.
            /// </summary>
            public XDocument Save() {
                Oml.Writer writer = new Oml.Writer();
                writer.StartElement("Signature");
                writer.AddAttribute("ElementsOrderVersion", ModelConstants.CurrentElementsOrderVersion.ToString());
                writer.AddAttribute("CreatedByTool", owner.CreatedByTool.ToString());
                writer.AddAttribute("ESpaceType", owner.ESpaceType.ToString());

                // Ids are joined with "|" in OriginalKey order; with ids a and b the hash input is
                // the ESpaceType, then "|a|b". With no valid signatures the string is empty and no
                // CompatibilitySignatureHash is written.
                String signatureValues = ValidSignatureValues.OrderBy(i => i.OriginalKey).Select(i => i.Id).StrCat("|");
                if (!signatureValues.IsEmpty()) {
                    Guid compatibilitySignatureHash = MD5GuidHelper.ToGuidUsingDefaultEncoding(owner.ESpaceType + "|" + signatureValues);
                    writer.AddAttribute("CompatibilitySignatureHash", compatibilitySignatureHash.ToBase64());
                }

                // This element is always written and always empty.
                writer.StartElement("AnonymousTypesNames");
                writer.EndElement();

                writer.StartElement("ElementSignatures");
                // Output the signatures sorted by OriginalKey
                ValidSignatureValues.Select(i => i.RefersToElementSignature)
                                    .Where(e => e != null)
                                    .OrderBy(e => e.OriginalKey)
                                    .Apply(sig => writer.AddElement(sig.Save()));

                // Type-reference signatures follow the element signatures with the same null
                // filter and OriginalKey order; anonymous types come last, ordered by UniqueId.
                ValidSignatureValues.Select(i => i.AnonymousAndPrimitiveTypeReferenceSignature)
                                    .Where(e => e != null)
                                    .OrderBy(e => e.OriginalKey)
                                    .Apply(sig => writer.AddElement(sig.Save()));

                AnonymousTypes
                    .OrderBy(t => t.UniqueId)
                    .Select(t => GetSignature(t))
                    .Apply(sig => writer.AddElement(sig.Save()));

                writer.EndElement(); // </ElementSignatures>

                writer.StartElement("ServiceStudioData");

                writer.StartElement("ReferedAnonymousTypesByObject");
                // Signatures with no referred anonymous types get no element; each written element
                // lists its types as built anonymous-type keys separated by spaces.
                foreach (SignatureInfo info in ValidSignatureValues.OrderBy(i => i.OriginalKey)) {
                    IEnumerable<Pair<CTypeKind, Guid>> referedAnonymousTypes = info.ReferedAnonymousTypes;
                    if (referedAnonymousTypes.IsEmpty()) {
                        continue;
                    }
                    writer.StartElement("ReferedAnonymousTypes");
                    writer.AddAttribute("OriginalKey", info.OriginalKey.ToString());
                    writer.AddAttribute("Types", referedAnonymousTypes.Select(p => p.BuildAnonymousTypeKey()).StrCat(" "));
                    writer.EndElement();
                }
                writer.EndElement();

                writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                // Compound keys are sorted by their string form with the default string comparer.
                foreach (string compoundKey in InvalidSignatureCompoundKeys.Select(k => k.ToString()).OrderBy(s => s)) {
                    writer.StartElement("TopLevelReferenceableElementWithInvalidSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();

                // Written the same way as the invalid-signature list.
                writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                foreach (string compoundKey in NotNeededSignaturesCompoundKeys.Select(k => k.ToString()).OrderBy(s => s)) {
                    writer.StartElement("TopLevelReferenceableElementThatDoesntNeedSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();

                writer.EndElement(); // </ServiceStudioData>

                writer.EndElement(); // </Signature>

                return writer.SaveToDocument();
            }
        }

        private sealed partial class SoftwareUnitsManager {
            /// <summary>
            /// Id and IsExternal are passed as strings, together with the referer class, name and
            /// parent.
            /// </summary>
            public string FillRow(SoftwareUnitClass refererClass, string name, string parent) {
                return BaseSoftwareUnitsTableManager.FillRow(Id, refererClass.ToString(), name, parent, IsExternal.ToString());
            }

            /// <summary>
            /// Only classes with a non-zero reference count are listed, as strings.
            /// </summary>
            private List<string> GetUnitClassesFromReferences() {
                return softwareElemsReferences.
                        Where(e => e.Value != 0).
                        Select(e => { return e.Key; }).
                        Select<SoftwareUnitClass, string>(s => { return s.ToString(); }).ToList();
            }

            /// <summary>
            /// The end-to-end list comes first and the local classes are appended; Distinct keeps
            /// each first occurrence, so order follows that combined list.
            /// </summary>
            public List<string> GetClassesFromReferences() {
                List<string> classesRef = E2eTestsSoftwareUnitsManager.GetClassesFromReferences();
                List<string> idsRefs = GetUnitClassesFromReferences();
                classesRef.AddRange(idsRefs);

                return classesRef.Distinct().ToList();
            }

            /// <summary>
            /// Class names are ordered with an ordinal comparer, so "A" comes before "b" by code
            /// point. Within each class the ids are sorted and turned into rows; a class that
            /// throws InvalidCastException is left out and the remaining classes still run.
            /// </summary>
            public IEnumerable<string> GetOrderedClassesFromReferences() {
                Dictionary<string, List<Id>> unitClasses = E2eTestsSoftwareUnitsManager.GetOrderedClassesFromReferences();
                var keys = new SortedDictionary<string, List<Id>>(unitClasses, Comparer<string>.Create(StringComparer.Ordinal.Compare));
                var unsortedClasses = new List<string>();
                foreach (var kvp in keys) {
                    try {
                        kvp.Value.Sort(
                            (a, b) => {
                                // special cases: a or b = null/empty (this is the case we generate SUs with className = "..." and id = 0)
                                if (IDExtensions.Compare(a, null) == 0) {
                                    return -1;
                                }
                                if (IDExtensions.Compare(b, null) == 0) {
                                    return 1;
                                }
                                
                                return IDExtensions.Compare(a, b);
                            });
                        unsortedClasses.AddRange(kvp.Value.Select(_ => CreateSUStringFromClassAndId(kvp.Key, _)));
                    } catch (InvalidCastException) {
                        continue;
                    }
                }

                return unsortedClasses;
            }

            /// <summary>
            /// Each row carries SoftwareUnitClass.None as referer class and Id.NULL as parent.
            /// </summary>
            private string CreateSUStringFromClassAndId(String unitClass, Id unitId) {

                return new SoftwareUnitsTableRowBuilder {
                    UnitId = unitId.ToString(),
                    ObjectName = unitClass,
                    RefererClass = SoftwareUnitClass.None.ToString(),
                    Parent = Id.NULL.ToString(),
                    IsExternal = IsExternal.ToString()
                }.ToRow();
            }

            /// <summary>
            /// Reference counts per software-unit class; a class with count 0 is left out by
            /// GetUnitClassesFromReferences.
            /// </summary>
            private Dictionary<SoftwareUnitClass, int> softwareElemsReferences = new Dictionary<SoftwareUnitClass, int>();
        }

        // Moved from ESpace.ManagersAndUpgrader.cs: the signature's excluded collections named through nested Properties
        // classes that exist nowhere; the built set is SignatureManager.dontSerialize's initializer in ESpace.SignaturesSoftwareUnitsAndToolbarCache.cs.
        private sealed partial class SignatureManager
        {
            /// <summary>
            /// Runs once, before SignatureManager is first used, and fills dontSerialize with six
            /// collection indices.
            /// </summary>
            static SignatureManager()
            {
                dontSerialize = new HashSet<BridaNia.Model.Implementation.CollectionIndex>{
                    global::ServiceStudio.Model.AbstractObject.Properties.SignatureSet,
                    global::ServiceStudio.Model.AbstractObject.Properties.Reference,
                    ESpace.Properties.SignatureGeneration,
                    ESpace.Properties.ObsoleteSignatureGeneration,
                    WebWidgets.Widget.Properties.ParsedDataSource,
                    BridaNia.Model.Implementation.SoftwareUnitClass.Properties.SUType
                };
            }
        }

        // Moved from ESpace.SoftwareUnitsManager.ExpressionSUVisitor.cs: software-unit counting over OwnerEspace.Actions into Development/Production
        // dictionaries, and a DeltaMode toolbar setter (Actions, DevelopmentUnits, ProductionUnits, DeltaMode and
        // ClearAllToolbarObjects exist nowhere); nothing calls them. The built counting is CollectSoftwareUnits (ESpace.SignaturesSoftwareUnitsAndToolbarCache.cs).
        private sealed partial class SoftwareUnitsManager
        {
            /// <summary>
            /// Walks OwnerEspace.Actions once: software-unit objects are gathered, and each parsed
            /// expression that has a root element is visited by an ExpressionSUVisitor created for
            /// this manager.
            /// </summary>
            public void ComputeSoftwareUnits(Dictionary<SoftwareUnitClass, int> DevelopmentUnits, Dictionary<SoftwareUnitClass, int> ProductionUnits)
            {
                List<AbstractObject> AllReferencingElements = new List<AbstractObject>();

                ExpressionSUVisitor exprVisitor = new ExpressionSUVisitor(this);
                OwnerEspace.Actions.Apply(obj =>
                    {
                        if (obj.IsSoftwareUnit)
                            AllReferencingElements.Add(obj);
                        ServiceStudio.Expressions.ParsedExpression expr = obj as ServiceStudio.Expressions.ParsedExpression;
                        if (expr != null)
                            expr.RootExpressionElement?.Accept(exprVisitor);
                    });
            }

            /// <summary>
            /// Uses the manager's own DevelopmentUnits and ProductionUnits.
            /// </summary>
            public void ComputeSoftwareUnits()
            {
                ComputeSoftwareUnits(DevelopmentUnits, ProductionUnits);
            }
        }

        public partial class ToolbarCache<DesiredType> where DesiredType : class, ServiceStudio.Model.Interfaces.IObject
        {
            /// <summary>
            /// In DeltaMode the toolbar objects are cleared before obj is marked; obj itself is
            /// returned for chaining.
            /// </summary>
            public DesiredType SetWidgetToolbarObject(DesiredType obj)
            {
                if (DeltaMode)
                    ClearAllToolbarObjects();
                obj.AsAbstractObject.IsToolbarObject = true;

                return obj;
            }
        }

        // Moved from ESpace.NestedTypeDeclarations.cs: upgrader steps of another design that nothing calls (GetNonObsoleteObjectsOfType,
        // ParsedExpression.ExpressionElementsFlat, AbstractNode.LinksIn, EspaceGlobals, Session, FindReferenceableElement
        // exist nowhere). The built session upgrader is SessionException.Upgrader.cs.
        private static partial class Upgrader
        {
            private static partial class SecureInfo {

                #region internal static bool ReplaceEncryptForEncryptPassword(ESpace eSpace)
                /// <summary>
                /// For each non-null parsed expression, every call to Encrypt that is not a by-name
                /// reference is pointed at the reference from
                /// GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash, and its arguments shown as t
                /// are renamed PlainTextPassword. An expression with two such calls has both
                /// changed but is rebound once. The result is true when any expression changed.
                /// </summary>
                internal static bool ReplaceEncryptForEncryptPassword(ESpace eSpace)
                {
                    var wereExpressionsChanged = false;

                    bool Predicate(ParsedExpression p) => p != null;

                    // By-name references are left alone.
                    bool FunctionPred(CallFunction cf) =>
                        cf.Reference.Type != ExpressionElementReferenceType.ByName &&
                        cf.Reference.DisplayValue == "Encrypt";

                    foreach (var expression in eSpace.GetNonObsoleteObjectsOfType<ParsedExpression>(Predicate, true))
                    {
                        var wasExpressionChanged = false;
                        foreach (var item in expression.ExpressionElements.OfType<CallFunction>()
                            .Where(FunctionPred))
                        {
                            wasExpressionChanged = true;
                            var runtimePlatFormUtilsMD5Hash =
                                GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash(eSpace);
                            item.Reference = new ObjectElementReference(runtimePlatFormUtilsMD5Hash, false);
                            item.Arguments.Where(x => x.Reference.DisplayValue == "t")
                                .Apply(x => x.Reference = new ExpressionElementReferenceByName("PlainTextPassword", false));
                        }

                        // Rebind runs once per changed expression, after all of its calls are
                        // updated.
                        if (wasExpressionChanged)
                        {
                            expression.Rebind(null);
                            wereExpressionsChanged = true;
                        }
                    }

                    return wereExpressionsChanged;
                    #endregion
                }

            }

            private static partial class SessionVariableExceptionMessage
            {
                #region internal static void ReplaceSessionExceptionMessageForErrorHandlerStructureIdentifier(ref bool changedExpressions, IEnumerable<AbstractObject> allObjects)
                /// <summary>
                /// Handles Session.ExceptionMessage in two ways. Expressions in allObjects that
                /// read it through a compound identifier inside a node with an error-handler
                /// ancestor are pointed by name at that handler. Then, for each referer in an
                /// action flow with such an ancestor, a backward search over incoming links looks
                /// for that handler; when found, the variable is removed from the main ESpace's
                /// session. changedExpressions is only ever set to true here.
                /// </summary>
                internal static void ReplaceSessionExceptionMessageForErrorHandlerStructureIdentifier(ref bool changedExpressions,
                                                                                                      IEnumerable<AbstractObject> allObjects)
                {
                    // Matches the variable by object key, not by name.
                    bool FindSessionInSessionNameSpace(Variables.SessionVariable sessionVar) => sessionVar.Key == FixedKeys.Session_ExceptionMessage;

                    var session =
                        EspaceGlobals.CoreModule.FindReferenceableElement(ExpressionElementReferenceByName.GenerateSystemNamespaceReference(Session.RuntimeName))
                            as Session;

                    var sessionVarsWithSameRuntimeName = session.Variables
                                                                .Where(FindSessionInSessionNameSpace);

                    // ToList fixes these pairs before any expression is rewritten below.
                    var refsInFlow = sessionVarsWithSameRuntimeName
                                        .SelectMany(x => x.GetRefererList()
                                                          .Where(referer =>
                                                                 {
                                                                     var ancestor = referer.FindParentOrSelf<AbstractNode>();
                                                                     return ancestor != null && ancestor.FindParent<Flows.AbstractActionFlow>() != null;
                                                                 }))
                                        .Select(referer =>
                                                {
                                                    var errorHandlerAncestor =
                                                        GetErrorHandlerAncestor(referer.FindParentOrSelf<AbstractNode>(),
                                                                                new HashSet<AbstractNode>());
                                                    return Pair.Create(referer, errorHandlerAncestor);
                                                }).Where(pair =>
                                                        pair.Second != null)
                                                .ToList();

                    // Only expressions holding at least one Session.ExceptionMessage identifier
                    // are rewritten.
                    foreach (var expr in allObjects.OfType<ParsedExpression>())
                    {
                        var compoundIds = expr.ExpressionElementsFlat
                                              .Where(elem => elem is CompoundIdentifier compoundId &&
                                                             compoundId.Reference.DisplayValue == "Session" &&
                                                             compoundId.Rest.Reference.DisplayValue == "ExceptionMessage")
                                              .Cast<CompoundIdentifier>()
                                              .ToList();

                        // If this is empty, there are no Session.ExceptionMessage expressions to fix, continue search
                        if (!compoundIds.Any())
                            continue;

                        // For identifiers, we may have to travel the expression tree until we find the parent node to its expression

                        // Start with base expr
                        AbstractObject obj = expr;
                        AbstractNode parentNode = null;
                        // The loop moves up before testing, so the search starts at expr's parent;
                        // it stops at the first AbstractNode or at the root, where parentNode
                        // stays null.
                        while (parentNode == null && obj.GetParent() != null)
                        {
                            // Move up the tree
                            obj = obj.GetParent();
                            parentNode = obj as AbstractNode;
                        }

                        if (parentNode == null)
                            continue;

                        var errorHandlerNode =
                            GetErrorHandlerAncestor(parentNode, new HashSet<AbstractNode>());
                        if (errorHandlerNode == null)
                            continue;

                        // Every matching identifier in the expression points to the same handler
                        // name.
                        compoundIds.Apply(compoundId =>
                            compoundId.Reference = new ExpressionElementReferenceByName(errorHandlerNode.Name, false));
                        changedExpressions = true;
                    }

                    // Verify caches are invalidated for every referer of the variable, rewritten
                    // or not; sessionVarsWithSameRuntimeName is a lazy query, so it is evaluated
                    // again here.
                    sessionVarsWithSameRuntimeName.SelectMany(x => x.GetRefererList())
                                                  .Apply(referer => referer.InvalidateSelfVerifyCache());

                    if (!refsInFlow.Any())
                        return;

                    // Set as soon as one pair exists, whether or not any search reaches its
                    // handler.
                    changedExpressions = true;
                    foreach (var pair in refsInFlow)
                    {
                        var initialNode = pair.First.FindParentOrSelf<AbstractNode>();

                        var targetNode = pair.Second;

                        // Queue with the steps that lead to the step using the session variable
                        var queue = new Queue<AbstractNode>(initialNode.LinksIn.Select(link => link.SourceNode));

                        // Steps that were already visited
                        var visited = new HashSet<AbstractNode>();

                        // Breadth-first over incoming links, starting at the node's direct
                        // predecessors: for a chain H→A→B→C where C reads the variable, the queue
                        // yields B, then A, then H, which matches the target.
                        while (queue.Any())
                        {
                            var workingStep = queue.Dequeue();

                            // visited keeps loops in the flow from being walked twice.
                            if (!visited.Add(workingStep))
                            {
                                continue;
                            }

                            if (workingStep == targetNode) // If the step is the error handler
                            {
                                // The variable is removed from the main ESpace's session, which
                                // can differ from the core module session read at the start.
                                var project = EspaceGlobals.MainEspace as ESpace;
                                var mainSession = project.FindReferenceableElement(
                                        ExpressionElementReferenceByName.GenerateSystemNamespaceReference(
                                            Session.RuntimeName)) as Session;

                                var sessionVar = mainSession.Variables.Find(FindSessionInSessionNameSpace);

                                mainSession.Variables.Remove(sessionVar);
                                // Ends the search for this pair only; the next pair searches again
                                // from its own node.
                                break;
                            }

                            // Add each source to queue
                            workingStep.LinksIn.ForEach(n => queue.Enqueue(n.SourceNode));
                        }
                    }
                }
                #endregion
            }
        }

        // Moved from ESpace.SignatureManager.AnonymousTypes.cs: a signature save of another design (SignatureInfo.OriginalSignature,
        // FullSignature.SignaturesInducingSignatures/CompoundKey exist nowhere); nothing calls SaveSignatures.
        private sealed partial class SignatureManager
        {
            /// <summary>
            /// Writes the same layout as Save into the caller's writer, with two differences: the
            /// hash is built from OriginalSignature values, and ElementSignatures lists first the
            /// full signatures with a non-empty SignaturesInducingSignatures, then those with none,
            /// each ordered by CompoundKey, before the anonymous types.
            /// </summary>
            public void SaveSignatures(Oml.Writer writer)
            {
                writer.StartElement("Signature");
                writer.AddAttribute("ElementsOrderVersion", ModelConstants.CurrentElementsOrderVersion.ToString());
                writer.AddAttribute("CreatedByTool", owner.CreatedByTool.ToString());
                writer.AddAttribute("ESpaceType", owner.ESpaceType.ToString());
                String validSignaturesString = ValidSignatureValues.OrderBy(s => s.OriginalKey).Select(sig => sig.OriginalSignature).StrCat("|");
                if (!StringUtils.IsEmpty(validSignaturesString))
                {
                    // save previous signature - it's used in the upgrade mechanism - don't delete this attribute.
                    Guid compatibilitySignature = MD5GuidHelper.ToGuidUsingDefaultEncoding(owner.ESpaceType.ToString() + "|" + validSignaturesString);
                    writer.AddAttribute("CompatibilitySignatureHash", Base64.ToBase64(compatibilitySignature));
                }

                // DONT DELETE THIS CODE - it will be removed in upcomming raps, just need to update the files out of inestable and service studio can't save signature element anymore, so it needs to be deleted
                writer.StartElement("AnonymousTypesNames");
                writer.EndElement();

                writer.StartElement("ElementSignatures");
                // order signatures by compound key
                ValidSignatureValues.Select(sig => sig.FullSignature).Where(sig => !sig.SignaturesInducingSignatures.IsEmpty()).OrderBy(sig => sig.CompoundKey).Apply(sig => writer.AddElement(sig.Save()));
                ValidSignatureValues.Select(sig => sig.FullSignature).Where(sig => sig.SignaturesInducingSignatures.IsEmpty()).OrderBy(sig => sig.CompoundKey).Apply(sig => writer.AddElement(sig.Save()));
                AnonymousTypes.OrderBy(t => t.UniqueId).Select(t => GetSignature(t)).Apply(sig => writer.AddElement(sig.Save()));
                writer.EndElement();

                writer.StartElement("ServiceStudioData");

                // <ReferedAnonymousTypesByObject><ReferedAnonymousTypes OriginalKey="1" Types="<type1><uniqueId1> <type2><uniqueId2>"/></ReferedAnonymousTypesByObject>
                writer.StartElement("ReferedAnonymousTypesByObject");
                foreach (SignatureInfo signatureInfo in ValidSignatureValues.OrderBy(s => s.OriginalKey))
                {
                    IEnumerable<Pair<CompoundTypeKind, Guid>> objReferedAnonymousTypesSignature = signatureInfo.ReferedAnonymousTypes;
                    if (!objReferedAnonymousTypesSignature.IsEmpty())
                    {
                        writer.StartElement("ReferedAnonymousTypes");
                        writer.AddAttribute("OriginalKey", signatureInfo.OriginalKey.ToString());
                        // Each type entry is its kind's string followed directly by the Guid's
                        // string, with entries separated by spaces.
                        writer.AddAttribute("Types", objReferedAnonymousTypesSignature.Select((ReferedElement) => ReferedElement.First.ToString() + ReferedElement.Second.ToString()).StrCat(" "));
                        writer.EndElement();
                    }
                }
                writer.EndElement();
                writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                foreach (String compoundKey in InvalidSignatureCompoundKeys.Select(key => key.ToString()).OrderBy(s => s))
                {
                    writer.StartElement("TopLevelReferenceableElementWithInvalidSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();
                writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                foreach (String compoundKey in NotNeededSignaturesCompoundKeys.Select(key => key.ToString()).OrderBy(s => s))
                {
                    writer.StartElement("TopLevelReferenceableElementThatDoesntNeedSignature");
                    writer.AddAttribute("CompoundKey", compoundKey);
                    writer.EndElement();
                }
                writer.EndElement();
                // These two close ServiceStudioData and then Signature; each start call must stay
                // paired with its end call in this order.
                writer.EndElement();
                writer.EndElement();
            }
        }
    }
}
