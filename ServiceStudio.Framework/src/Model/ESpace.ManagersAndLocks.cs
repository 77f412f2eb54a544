/*
 * Holds the module's model-wide managers and resolves the reader-writer locks that guard its
 * model. The manager fields are filled by CommonInit, except the cycle visitor and the model
 * features manager, which are built on first read and cached. Each lock property resolves its lock
 * on first access through GetOrCreateLock and stores it in its own backing field. When
 * NewModelConcurrencyMechanism is on, the property reuses one of the module's ModelLock instances.
 * Otherwise it asks readerWriterLockManager for a lock tied to a named feature toggle. Version
 * queries are forwarded to versionsManager, which therefore must already be set.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.XPath;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Web;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Data;
using System.Collections;
using static ServiceStudio.Model.Entity;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Types;

using Enumerable = System.Linq.Enumerable;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents an entire Service Studio module (eSpace).
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName,
        IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet, IReferer, IObjectWithCustomizableIcon,
        IObjectWithTopLevelJsController,
        IObjectWithJsController,
        IObjectWithJsModule,
        IObjectWithTopLevelJsModel,
        IObjectWithJsModel, IObjectWithServerSideController, BridaNia.Model.Applications.IModule, IObjectWithScriptDependencies,
        IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        /// <summary>
        /// Supplies the per-toggle locks handed out by GetOrCreateLock when the new model
        /// concurrency mechanism is off; each module instance has its own manager.
        /// </summary>
        private readonly ServiceStudio.Common.Concurrency.ReaderWriterLockManager readerWriterLockManager = new ServiceStudio.Common.Concurrency.ReaderWriterLockManager();
        // The module's file, and the managers of its model-wide state, set up by CommonInit.
        private BridaNia.Model.Implementation.Oml.Oml oml;
        /// <summary>
        /// Unlike referersManager, which maps IReferer to AbstractObject, this one maps
        /// AbstractObject to AbstractObject, so the two keep separate referer data.
        /// </summary>
        private ReferersManager<IReferer, AbstractObject> referersManager;
        private ReferersManager<AbstractObject, AbstractObject> referersForCompilerManager;
        private SignatureManager signatureManager;
        private RebindManager rebindManager;
        private LostTranslationsManager lostTranslationsManager;
        private VersionsManager versionsManager;
        private CompilationUnitsManager compilationUnitsManager;
        private SoftwareUnitsManager softwareUnitsManager;
        private ModelFeatures.IModelFeaturesManager modelFeaturesManager;
        /// <summary>
        /// Stays null until HasRecordCycleVisitor is first read.
        /// </summary>
        private GlobalHasRecordCycleVisitor hasRecordCycleVisitor;

        // Created disabled; InitializeModelLock enables them once a registered module is loaded.
        private readonly IModelLock modelLock = new ModelLock(false);
        private readonly IModelLock verifyCacheLock = new ModelLock(false);
        private readonly IModelLock scopeModelCollectionIterationLock = new ModelLock(false);

        /// <summary>
        /// Backing fields for the lock properties below; each is filled by its property on first
        /// access and reused after that.
        /// </summary>
        private IModelLock _endCommandCleanupReaderWriterLock;
        private IModelLock _verifyCachesReaderWriterLock;
        private IModelLock _scopeModelCollectionIterationLock;
        private IModelLock _signatureManagerWriterLock;
        private IModelLock _commmandReaderWriterLock;
        internal GlobalHasRecordCycleVisitor HasRecordCycleVisitor
        {
            // Built on first use with this module and cached, so later callers share one visitor
            // instead of creating one per call.
            get { return this.hasRecordCycleVisitor ?? (this.hasRecordCycleVisitor = new GlobalHasRecordCycleVisitor(this)); }
        }

        AbstractStyleSheet IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet
        {
            get { return InvisibleStyleSheet; }
        }

        IEnumerable<AbstractScriptDependency> IObjectWithScriptDependencies.ScriptDependencies
        {
            // Exposes the concrete ScriptDependencies collection under the interface's
            // AbstractScriptDependency element type.
            get { return ScriptDependencies.Cast<AbstractScriptDependency>(); }
        }

        bool IObjectWithScriptDependencies.CanHaveNewDependencies
        {
            // New dependencies are allowed only when the module runs on the new runtime.
            get { return IsNewRuntime; }
        }


        public IEnumerable<AbstractNamedRecord> AllNamedRecords
        {
            // Gathers the module's children of type AbstractNamedRecord through
            // GetAllChildrenOfType.
            get { return this.GetAllChildrenOfType<AbstractNamedRecord>(); }
        }

        /// <summary>
        /// Enable tracing for the serialziation process. This is a static method, and so it applies to all modules that will be loaded.
        /// Warning: performance will be negatively affected.
        /// </summary>
        public static void EnableSerializationTraceSwitches()
        {
            loaderTraceSwitch.Level = TraceLevel.Verbose;
            saverTraceSwitch.Level = TraceLevel.Verbose;
        }

        internal Hash HashBeforeUpgrades
        {
            // Reads and writes go straight to the DirectUpgradeFrom field of the loaded file's
            // header, so oml must be set before either is used.
            get { return this.oml.Header.DirectUpgradeFrom; }
            set
            {
                this.oml.Header.DirectUpgradeFrom = value;
            }
        }

        internal ModelFeatures.IModelFeaturesManager ModelFeaturesManager
        {
            // Created with this module on first read and then reused.
            get { return this.modelFeaturesManager ?? (this.modelFeaturesManager = new ModelFeatures.ModelFeaturesManager(this)); }
        }

        public Hash ContentHash
        {
            get { return oml.Header.ContentHash; }
        }

        internal VersionsManager VersionManager
        {
            get { return this.versionsManager; }
        }

        /// <summary>
        /// The key of the application the module is to be published into, while that publication
        /// is pending (set and cleared by the presenter); null otherwise.
        /// </summary>
        public BridaNia.ObjectKeys.ObjectKey PendingApplicationKey { get; set; }

        public IEnumerable<Guid> CommonVersion(ESpace foreign)
        {
            // Delegates to versionsManager; unlike the feature manager, that field is not created
            // on demand, so CommonInit must have run first.
            return this.versionsManager.GetCommonVersions(foreign);
        }

        public bool ContainsVersion(Guid hash)
        {
            return this.versionsManager.ContainsVersion(hash);
        }
        
        internal IModelLock VerifyCachesReaderWriterLock
        {
            get {
                // Under the new mechanism this resolves to verifyCacheLock, wrapped with tracking
                // labelled "VerifyCaches:" plus the module key. Otherwise the manager supplies the
                // lock for the ThreadSafeVerifyCaches toggle. Either way the result is kept in
                // _verifyCachesReaderWriterLock.
                return GetOrCreateLock(ref _verifyCachesReaderWriterLock, FeaturesProvider.Values.ThreadSafeVerifyCaches,
                    "ThreadSafeVerifyCaches", verifyCacheLock.WithTracking($"VerifyCaches:{this.Key}"));
            }
        }
        
        private IModelLock EndCommandCleanupReaderWriterLock
        {
            get
            {
                // Under the new mechanism this lock and SignatureManagerReaderWriterLock both
                // resolve to the same modelLock, so the two share one lock. Under the old
                // mechanism each gets the lock of its own toggle.
                return GetOrCreateLock(ref _endCommandCleanupReaderWriterLock, FeaturesProvider.Values.ThreadSafeEndCommandCleanup,
                    "ThreadSafeEndCommandCleanup", this.modelLock); 
            }
        }

        private IModelLock SignatureManagerReaderWriterLock
        {
            get
            {
                return GetOrCreateLock(ref _signatureManagerWriterLock, FeaturesProvider.Values.ThreadSafeSignaturesManager,
                    "ThreadSafeSignaturesManager", this.modelLock);
            }
        }

        public IModelLock CommandReaderWriterLock
        {
            get
            {
                // Passes null as the new-mechanism lock. With NewModelConcurrencyMechanism on,
                // this property therefore returns null, and because the field stays null the check
                // is repeated on every read.
                return GetOrCreateLock(ref this._commmandReaderWriterLock, FeaturesProvider.Values.ThreadSafeCommand,
                    "ThreadSafeCommand", null);
            }
        }
        
        internal IModelLock ScopeModelCollectionIterationLock
        {
            get
            {
                // Unlike the other lock properties, this ignores the feature toggles and always
                // wraps the scopeModelCollectionIterationLock field, tagged with the module key.
                this._scopeModelCollectionIterationLock = this._scopeModelCollectionIterationLock
                                                            ?? scopeModelCollectionIterationLock.WithTracking($"ScopeModelCollectionIteration:{this.Key}");
                
                return this._scopeModelCollectionIterationLock;
            }
        }

        /// <summary>
        /// Resolves a lock once and stores it through the ref backing field. With the new mechanism
        /// on, actualModelLock is stored as given, and enabled and featureToggleName go unused.
        /// With it off, the manager's lock for the toggle is wrapped with tracking labelled
        /// "&lt;toggle&gt;:&lt;key&gt;", for example "ThreadSafeCommand:" plus the module key for
        /// CommandReaderWriterLock.
        /// </summary>
        private IModelLock GetOrCreateLock(ref IModelLock readerWriterLock, bool enabled,  string featureToggleName, IModelLock actualModelLock)
        {
            if (readerWriterLock == null)
            {
                // The feature is checked only while the field is still null, so a later change to
                // it does not affect a lock that has already been resolved.
                if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
                {
                    readerWriterLock = actualModelLock;
                }
                else
                {
                    readerWriterLock = readerWriterLockManager.GetLock(enabled, featureToggleName).WithTracking($"{featureToggleName}:{this.Key}");    
                }
            }
            
            return readerWriterLock;
        }
    }
}
