/*
 * Implements the plugin-facing module interface and builds cached strings that describe the
 * installed plugins: per-plugin property hashes and per-plugin display names, both read from
 * PluginProvider. Decides which module properties are shown, and in which group, from the module's
 * kind and from model-feature availability on the server. Keeps a queue of delayed actions and a
 * per-command state dictionary. EndCommandCleanup runs at the end of every command. It loops over
 * cache refresh, anonymous-type removal, pending rebinds and optional removal of empty references
 * until the model settles, and throws if it does not settle within 20 passes.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.Components;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using Pair = BridaNia.RuntimeCommon.Pair;
using ServiceStudio.ExpressionParser;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.UserSettings;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Model.PropertyDescriptors;
using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.ServerCommunications;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.Communication.Identity;
using IWebFlow = ServiceStudio.Model.Interfaces.IWebFlow;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Class for Espaces
	/// </summary>
	public sealed partial class ESpace: AbstractObject, IModule, IEspace, IObjectWithEntities
    {
        /// <summary>
        /// Actions queued by AddDelayedAction and run by ExecuteDelayedActions. The list is also
        /// the lock object, so adding and running actions cannot interleave across threads.
        /// </summary>
        private readonly List<Action> delayedActions = new List<Action>();
        /// <summary>
        /// Scratch objects for the current command, keyed by id. GetOrCreateAuxCommandState creates
        /// them on demand, and EndCommandCleanup empties the dictionary when a command ends
        /// normally, so nothing carries over into the next command.
        /// </summary>
        private readonly Dictionary<string, object> commandState = new Dictionary<string, object>();
        /// <summary>
        /// Static, so it is shared by every module instance. Null means "not built yet";
        /// ClearExistingPluginHashesCache puts it back to null.
        /// </summary>
        static string? existingPluginHashesCache = null;
        internal static bool HasAnyElementWithInvalidCacheProperties = false;

        ////////
        // plugin API

        IType IEspace.GetAnonymousType(IEnumerable<IType> fields) {
			// Each field becomes a pair of its abstract type's Name and that type, and the
			// sequence of pairs is handed to GetAnonymousStructure.
			return GetAnonymousStructure(fields.Select(f => Pair.Create(f.AsAbstractType().Name, f.AsAbstractType())));
		}

		IImage IEspace.AddImage(string name, byte[] content)
		{
            // The module is passed as the image's owner. Note that Create takes the content before
            // the name, the reverse of this method's parameters.
            return global::ServiceStudio.Model.Image.Create(this, content, name);
		}

        IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IWebFlow> IEspace.Flows
        {
            get
            {
                // New runtime flows come first, then classic web flows. Concat is deferred, so the
                // result reflects both collections at the time it is enumerated.
                return NRWebFlows.Concat<global::ServiceStudio.PluginAPI.Model.UI.IWebFlow>(WebFlows);
            }
        }

		ServiceStudio.PluginAPI.Model.UI.ITheme IEspace.Theme
		{
			get
			{
				// The cast goes through object because the model theme type is not statically
				// convertible to the plugin ITheme. A null theme passes through as null.
				return (ServiceStudio.PluginAPI.Model.UI.ITheme)(object)EffectiveDefaultTheme;
			}
		}

        /// <summary>
        /// Builds one "guid:hash;" entry for each plugin implementation that declares properties.
        /// Implementations are ordered by GUID, so the same plugin set gives the same string
        /// whatever order they registered in. The hash is the Base64 form of an MD5-derived Guid
        /// computed from all property names joined with no separator. For example, properties "A"
        /// and "B" hash the text "AB".
        /// </summary>
        static string ExistingPluginHashes
        {
            get
            {
                if (existingPluginHashesCache == null)
                {
                    var builder = new StringBuilder();
                    foreach (var customPropDescriptor in PluginProvider.Implementations.OrderBy(i => i.GetGuid()))
                    {
                        // Implementations without properties add nothing, so installing or
                        // removing one leaves the string unchanged.
                        if (!customPropDescriptor.Properties.IsEmpty())
                        {
                            builder.Append(customPropDescriptor.GetGuid().ToString().ToLowerInvariant());
                            builder.Append(":");
                            var propertyNameConcatenation = new StringBuilder();
                            foreach (var property in customPropDescriptor.Properties)
                            {
                                propertyNameConcatenation.Append(property.Name);
                            }
                            builder.Append(Base64.ToBase64(MD5GuidHelper.ToGuidUsingDefaultEncoding(propertyNameConcatenation.ToString())));
                            builder.Append(";");
                        }
                    }
                    existingPluginHashesCache = builder.ToString();
                }
                return existingPluginHashesCache;
            }
        }

        /// <summary>
        /// Fills the given map, or a new one when null is passed, from the lowercase GUID of each
        /// implementation to its owner plugin's display name. Existing entries for the same GUID
        /// are overwritten and all other entries are kept. The same dictionary instance is
        /// returned. Implementations with no owner plugin, or whose plugin name is null or empty,
        /// are skipped.
        /// </summary>
        static Dictionary<string, string> BuildPluginsNames(Dictionary<string, string>? currentPluginsNames)
        {
            if (currentPluginsNames == null)
            {
                currentPluginsNames = new Dictionary<string, string>();
            }

            foreach (var customDescriptor in PluginProvider.Implementations.OrderBy(i => i.GetGuid())) {
                if (customDescriptor.OwnerPlugin != null && !string.IsNullOrEmpty(customDescriptor.OwnerPlugin.GetName())) {
                    var minimumRequiredVersion = customDescriptor.GetMinimumRequiredVersion();
                    // Example: a plugin named "Charts" gives "Charts" when it has no minimum
                    // version. With a minimum version it gives "Charts, version " followed by that
                    // version's ToString.
                    string condition = (minimumRequiredVersion == null) ? "" : ", version " + minimumRequiredVersion.ToString();

                    // The key is lowercased with the invariant culture, the same form
                    // ExistingPluginHashes writes.
                    currentPluginsNames[customDescriptor.GetGuid().ToString().ToLower(CultureInfo.InvariantCulture)] = $"{customDescriptor.OwnerPlugin.GetName()}{condition}";
                }
            }

            return currentPluginsNames;
        }

        /// <summary>
        /// After this call, the next read of ExistingPluginHashes rebuilds the string from the
        /// current PluginProvider implementations.
        /// </summary>
        [DoNotObfuscate]
        internal static void ClearExistingPluginHashesCache()
        {
            existingPluginHashesCache = null;
        }

        public void ExecuteDelayedActions()
        {
            lock (delayedActions)
            {
                // Actions run in the order they were added. If one throws, Clear is never reached,
                // so every queued action, including those already run, stays in the list.
                delayedActions.Apply(a => a());
                delayedActions.Clear();
            }
        }

        internal void AddDelayedAction(Action action)
        {
            lock (delayedActions)
            {
                // Uses the same lock as ExecuteDelayedActions, so an add never lands in the middle
                // of a run.
                delayedActions.Add(action);
            }
        }

        // Overrides property visibility according to the kind of eSpace.
        IDictionary<PropertyDescriptor, bool?>? _userVisiblePropertiesOverride;
        /// <summary>
        /// Built on first access and then kept. The module-kind flags are therefore read only once,
        /// at that moment. True forces a property visible and false hides it. Properties not listed
        /// here get null from GetValueOrDefault and fall back to the base rule. Example: a web
        /// library module shows the default theme but hides the cookies setting.
        /// </summary>
        IDictionary<PropertyDescriptor, bool?> UserVisiblePropertiesOverride
        {
			get
			{
                if (_userVisiblePropertiesOverride == null)
                {
                    _userVisiblePropertiesOverride = new Dictionary<PropertyDescriptor, bool?>
                    {
                        //WEB
                        { DefaultThemePropertyDescriptor, IsWebEspace },
                        { JQueryVersionPropertyDescriptor, IsWebEspace },
                        { UseCookiesPropertyDescriptor, IsWebEspace && !IsLibraryEspace },
                        { WebScreenRenderingModePropertyDescriptor, IsWebEspace && !IsLibraryEspace },
                        //NEW RUNTIME
                        { DefaultThemeNewRuntimePropertyDescriptor, IsNewRuntime },
                        { DefaultTransitionPropertyDescriptor, IsNewRuntime },
                        { TimeoutPropertyDescriptor, IsNewRuntime },
                        { DefaultScreenPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { SplashScreenPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeCompleteMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeFailedMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeFailedOnResourcesMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeFailedOnDataModelMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeRequiredMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { UpgradeRequiredDataLossMsgPropertyDescriptor, IsNewRuntime && !IsLibraryEspace },
                        { MandatoryValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { IntegerValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { DecimalValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { CurrencyValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { DateValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { TimeValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { DateTimeValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { TextValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { PhoneNumberValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { NumericPasswordValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { EmailValidatorMsgPropertyDescriptor, !IsServiceEspace },
                        { GlobalErrorHandlerPropertyDescriptor, !IsServiceEspace },
                        { IsUserProviderPropertyDescriptor, !IsLibraryEspace },
                        { UserProviderESpaceNamePropertyDescriptor, !IsLibraryEspace },
                        { DBMSPropertyDescriptor, !IsLibraryEspace },
                        { IsMultitenantPropertyDescriptor, !IsLibraryEspace },
                        { WebServicesNamespacePropertyDescriptor, !IsLibraryEspace }
                    };
                }
                // The same dictionary instance is returned on every later call.
                return _userVisiblePropertiesOverride;
			}
		}

        /// <returns>True any environment of this module already supports PWAs or False otherwise.
        /// The module may not support PWAs if no PWA exists or if the runtime is not up-to-date. </returns>
        public bool ServerAlreadySupportsPWA()
        {
            var env = Runtime.Instance.GetServerCommunicationsProvider(this);
            // A missing provider, missing server properties or a missing key all give null, and
            // null returns false.
            string? supportsPWA = env?.ServerProperties?.GetValueOrDefault("SupportsPWA");
            // The comparison ignores case, so "True" and "TRUE" also count; any other value gives
            // false.
            return supportsPWA != null && StringUtils.EqualsIgnoreCase(supportsPWA, "true");
        }

        /// <summary>
        /// A null descriptor is never visible. The four feature-gated properties are hidden
        /// whenever their model feature cannot be used on the server, before the override map is
        /// consulted. Only properties not listed in the map reach the base rule.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor? prop)
        {
            if (prop == null)
            {
                return false;
            }

            ModelFeature? modelFeature = null;
            bool isSystemModule = SystemComponentKeyCollection.IsSystemESpace(OwnerESpace.Key);
            // The two user-provider properties are gated only for non-system modules. DBMS and
            // multitenancy are gated for every module.
            if (!isSystemModule && prop == IsUserProviderPropertyDescriptor)
            {
                modelFeature = ModelFeatures.ModelFeatures.IsUserProviderPropertyHide;
            }
            else if (!isSystemModule && prop == UserProviderESpaceNamePropertyDescriptor)
            {
                modelFeature = ModelFeatures.ModelFeatures.UserProviderESpaceNamePropertyHide;
            }
            else if (prop == DBMSPropertyDescriptor)
            {
                modelFeature = ModelFeatures.ModelFeatures.DBMSPropertyHide;
            }
            else if (prop == IsMultitenantPropertyDescriptor)
            {
                modelFeature = ModelFeatures.ModelFeatures.MultiTenant;
            }

            if (modelFeature != null && !ModelFeatures.ModelFeatures.CanBeUsedInServer(modelFeature, this))
            {
                return false;
            }

			// The override wins over the base rule whenever it is non-null, whether it is true or
			// false.
			bool? overrideValue = UserVisiblePropertiesOverride.GetValueOrDefault(prop);
			return overrideValue ?? base.PropertyIsUserVisible(prop);
        }

        // The module defaults that only new runtime modules show (the NEW RUNTIME entries of
        // UserVisiblePropertiesOverride other than the upgrade messages, which have a group of their
        // own), and the group they are shown in.
        private static IEnumerable<PropertyDescriptor> NRDefaultProps => new PropertyDescriptor[] {
            DefaultThemeNewRuntimePropertyDescriptor, DefaultTransitionPropertyDescriptor, TimeoutPropertyDescriptor,
            DefaultScreenPropertyDescriptor, SplashScreenPropertyDescriptor };
        private const string NRDefaultsPropertyGroup = "Defaults"; // chosen: the tree holds no value for this

        /// <summary>
        /// Matching is by Name rather than by reference, so any descriptor sharing a name with one
        /// of the five defaults is also placed in that group. Modules that are not new runtime
        /// always use the base grouping.
        /// </summary>
        internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
        {
            // New Runtime Defaults properties group
            if (IsNewRuntime && NRDefaultProps.Any(p => p.Name == prop.Name))
            {
                return NRDefaultsPropertyGroup;
            }
            // Let the descriptor or the default group handle it
            return base.GetPropertyGroupOverride(prop);
        }

        /// <summary>
        /// This returns the default (Web or IPhone) theme for this eSpace, according to its type, 
        /// or NULL if it has not one.
        /// </summary>
        public ServiceStudio.Model.Interfaces.ITheme? EffectiveDefaultTheme
        {
            get
            {
                // New runtime modules read their own theme property. All other modules read the
                // classic one.
                return IsNewRuntime ? DefaultThemeNewRuntime : DefaultTheme;
            }
            set
            {
                if (IsNewRuntime)
                {
                    // The "as" cast means a theme of the other runtime's class stores null here
                    // instead of throwing.
                    DefaultThemeNewRuntime = value as ServiceStudio.Model.NewRuntime.AbstractTheme;
                }
                else
                {
                    // Likewise, a new runtime theme assigned to a classic module stores null.
                    DefaultTheme = value as AbstractTheme;
                }
            }
        }

        /// <summary>
        /// Gets all themes which this eSpace has, either native or external.
        /// </summary>
        public IEnumerable<ServiceStudio.Model.Interfaces.ITheme?> AllThemes
        {
            get
            {
                // Classic themes come first, then new runtime themes. Enumeration is deferred, as
                // with the flows.
                return Themes.Cast<ServiceStudio.Model.Interfaces.ITheme?>().Concat(NRThemes);
            }
        }

        public bool IsValidDestination(IDestination? destination)
        {
            // A null destination, or a destination with no owner module, gives null here.
            ESpace? OwnerESpaceOfDestination = destination?.AsAbstractObject.OwnerESpace;
            // Only destinations that belong to another module are rejected.
            return OwnerESpaceOfDestination == null || OwnerESpaceOfDestination == this;
        }

        public bool IsDisconnected(IDestination destination)
        {
            // Gives false for any destination.
            return false;
        }

        /// <summary>
        /// The default screen property serves as the module's destination property.
        /// </summary>
        public IDestinationPropertyDescriptor? DestinationProperty => DefaultScreenPropertyDescriptor;

        internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
        {
            if (!base.PropertyIsVisibleInProperties(prop))
            {
                return false;
            }

            // In new runtime modules this message stays out of the properties panel, even though
            // the override map shows it for every module that is not a service.
            if (prop == NumericPasswordValidatorMsgPropertyDescriptor && IsNewRuntime)
            {
                return false;
            }

            return true;
        }

        internal IEnumerable<Pair<Guid, string>> GetFragmentsInfo()
        {
            // Drops any fragment whose second element is listed in
            // baseFilesToSkipForRunAndTestQuery.
            return oml.GetFragmentsInfo().Where(f => !baseFilesToSkipForRunAndTestQuery.Contains(f.Second) );
        }

        // Note that this also returns collections located in base (built-in) objects, 
        // which may not be accessible in the client (if they're private in its original ESpace)
        private IEnumerable<Pair<ObjectKey, CollectionIndex>> GetAllCacheableCollections()
        {
            // Walks the object tree depth-first from the module with an explicit stack, so deep
            // trees cause no recursion. It yields the key and collection index of each cacheable,
            // non-empty child collection. As an iterator it runs lazily, while the caller consumes
            // it.
            Stack<AbstractObject> objStack = new Stack<AbstractObject>();
            objStack.Push(this);

            while (objStack.Any())
            {
                AbstractObject obj = objStack.Pop();

                foreach (CollectionMetadata collMD in obj.ChildCollections)
                {
                    if (collMD.IsCacheable && !Collections.IsEmpty(collMD.GetCollection(obj)))
                    {
                        yield return Pair.Create(obj.Key, collMD.Index);
                    }
                }

                // Children are pushed after their parent's collections have been checked. They are
                // popped in reverse order, so later siblings are visited first.
                obj.DirectChildren.Apply(child => objStack.Push(child));
             }
        }

        internal IEnumerable<string> GetUnusedFragments()
        {            
            // The storage layer decides which fragments are unused, given the module key and the
            // collections currently in use.
            return oml.GetUnusedFragments(Key, GetAllCacheableCollections());
        }

        internal void RemoveUnusedFragments()
        {
            // Each fragment name that GetUnusedFragments reports is deleted from the storage
            // layer.
            GetUnusedFragments().Apply(f => oml.DeleteFragment(f));
        }

        public override bool IsValidPredefinedValueForProperty(PropertyDescriptor descriptor, AbstractObject? value)
        {
            if (descriptor == SplashScreenPropertyDescriptor)
            {
                // The splash screen may not be the current default screen, an external site or a
                // reference web screen. Example: if the default screen is X, offering X as the
                // splash screen gives false.
                return (DefaultScreen != value) && (!(value is NRNodes.WebExternalSite)) && (!(value is ServiceStudio.Model.NewRuntime.ReferenceWebScreen));
            }
            else
            {
                // The default screen has the mirror rule against the splash screen. Every other
                // descriptor accepts any value.
                return (descriptor != DefaultScreenPropertyDescriptor) || ((SplashScreen != value) && (!(value is NRNodes.WebExternalSite)) && (!(value is ServiceStudio.Model.NewRuntime.ReferenceWebScreen)));
            }
        }

        /////////
        // Espace dependencies

        public AbstractScriptDependency AddNewDependency()
        {
            // The new dependency is created with this module as its owner.
            return new ScriptDependency(this);
        }

        #region Constants
        public string ScriptDependenciesGroupName => "Required Scripts";
        #endregion

        /// <summary>
        /// HTTPS is enforced exactly for new runtime modules.
        /// </summary>
        public bool EnforceHTTPS => IsNewRuntime;

        ///////////////
        // our property overrides

        // the default name of an eSpace should never rebind, since it's actually the module's name
        public override bool HasDefaultName()
        {
            // These two names count as default even when the base check says they are not.
            return base.HasDefaultName() || Name.IsOneOf("Application", "MobileApplication");
        }

        /// <summary>
        /// Set by InvalidateTreeElementWithTypeHierarchyRoot and consumed, then reset, at the end
        /// of a successful EndCommandCleanup.
        /// </summary>
        bool needsInvalidateTreeElementWithTypeHierarchyRoot = false;
        internal void InvalidateTreeElementWithTypeHierarchyRoot()
        {
            // During an upgrade, a load or import, for an unregistered module, or when changes are
            // not tracked, the call does nothing.
            if (!IsUpgrading && !IsLoadingOrImporting && !ESpaceInstances.IsUnregisteredESpace(this) && TrackChanges)
            {
                needsInvalidateTreeElementWithTypeHierarchyRoot = true;
            }
        }

        internal void EndCommandCleanup(bool wasRolledBack = false)
        {
            // Everything below runs under the module's write lock. The finally block releases it
            // even when the cleanup throws.
            EnterWriteLock();
            try
            {
                if (wasRolledBack)
                {
                    // Everyone who had their cache invalidated during a rollback has already been
                    // properly dealt with by the undo/redo processor
                    objectsWithOutdatedCacheProperties.All(obj => obj.IsZombie || !obj.HasInvalidCacheProperties);
                    // The rollback path only clears the list; no refresh loop runs.
                    objectsWithOutdatedCacheProperties.Clear();
                }
                else
                {
                    // In most cases, we should need one iteration only. 
                    // The only time we need more than one is when a reference has
                    // a nameclash AND has rebinds pending on it.
                    const int maxIterations = 20;
                    int currIteration = 0;
                    bool done = false;

                    // Holds a snapshot before the first pass, with a null set of references, and
                    // then one more after each pass that did not finish. Twenty failed passes
                    // therefore give 21 entries, attached as Step0 to Step20.
                    List<CleanupInfo> cleanupInfo = new List<CleanupInfo>();

                    EndCommandCleanupReaderWriterLock.DoWriteOperation(() =>
                    {
                        cleanupInfo.Add(new CleanupInfo(this, null));
                        do
                        {
                            ++currIteration;
                            // A new set each pass means only the references rebound in this pass
                            // get their name clash forced.
                            HashSet<AbstractObject> processedRefs = new HashSet<AbstractObject>();
                            RefreshAllOutdatedCacheProperties();
                            //pam and execution values go to the invalid anonymous types, so we make sure they aren't removed
                            RemoveInvalidAnonymousTypes(false);
                            RunPendingRebinds(processedRefs);
                            if (FeaturesProvider.Values.AutomaticRemoveEmptyReferences)
                                RemoveEmptyReferences();

                            if (processedRefs.Any())
                            {
                                // Forcing a name clash can queue further rebinds, so a pass that
                                // rebound anything always runs again.
                                processedRefs.Apply(obj => obj.ForceNameClash(RefreshReason.ChangedProperty, true));
                                done = false;
                            }
                            else
                            {
                                // Otherwise the loop ends only when no cache properties are
                                // outdated and no expressions are waiting for a rebind.
                                done = !HasOutdatedCacheProperties && !HasNonUserStateExpressionsWithPendingRebind;
                            }

                            if (! done && HasReferenceElementsWithDummyKey)
                            {
                                done = true; // Ignore not yet updated @RefKeys (will possibly be resolved on next command end cleanup)
                            }

                            if (!done)
                            {
                                cleanupInfo.Add(new CleanupInfo(this, processedRefs));
                            }
                        }
                        while (!done && currIteration < maxIterations);
                    });

                    if (!done)
                    {
                        // The message uses the latest snapshot, which shows what was still
                        // unresolved when the pass limit was reached.
                        CleanupInfo last = cleanupInfo.Last();
                        InvalidOperationException e = new InvalidOperationException(
                            $"There are still outdated cache properties ({last.ObjectsWithOutdatedCacheProperties}), expressions pending rebind ({last.ExpressionsPendingRebind}), or objects pending nameclash ({last.ObjectsBlockingRebind})");

                        for (int i = 0; i < cleanupInfo.Count; ++i)
                        {
                            e.AddExtraInfo($"Cleanup.Step{i}", cleanupInfo[i]);
                        }

                        // Throwing here skips the view invalidation, the toolbar sort and the
                        // clearing of commandState. Only the finally block still runs.
                        throw e;
                    }
                    
                    if (needsInvalidateTreeElementWithTypeHierarchyRoot)
                    {
                        // Only elements whose type is compound have their views invalidated.
                        var typeHierarchyRootTypes = this.GetAllChildrenOfType<ITreeElementWithTypeHierarchyRoot>().Where(elem => elem.Type.IsCompoundType());
                        typeHierarchyRootTypes.Apply(elem =>
                        {
                            AbstractObject content = elem.AsAbstractObject;
                            content.IncreaseChildCollectionsViewGeneration();
                            content.IncreaseScopeEntryChildrenGeneration();
                            content.ForceViewRefresh();
                        });
                        needsInvalidateTreeElementWithTypeHierarchyRoot = false;
                    }
                    
                    // The toolbar is re-sorted after every successful cleanup, not only after some
                    // commands.
                    WidgetsToolbarCache.SortObjectsInToolbar();
                }

                // Reached after a rollback or a settled cleanup. Clearing here drops every object
                // created through GetOrCreateAuxCommandState.
                commandState.Clear();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Within one command, the same id always returns the same instance. If the id was first
        /// stored with a different type, the cast throws InvalidCastException.
        /// </summary>
        internal T GetOrCreateAuxCommandState<T>(string id)
            where T : class, new()
        {
            object state;
            if (!commandState.TryGetValue(id, out state))
            {
                state = new T();
                commandState[id] = state;
            }

            return (T)state;
        }

        internal void InvalidateDisabledTypesCache()
        {
            ListTypes.Apply(t => t.InvalidateIsDisabled());
            AnonymousStructures.Apply(t => t.InvalidateIsDisabled());
            // Removing the stored entry makes the next request for DisabledTypesCacheId build a
            // fresh object.
            commandState.Remove(DisabledTypesCacheId);
        }

        void RemoveEmptyReferences()
        {
            // ToArray takes a snapshot, because deleting a reference changes the References
            // collection during the loop.
            foreach (var reference in References.ToArray())
            {
                var emptyFlows = reference.EmptyFlows();
                // References with no empty flows are left alone, even if they are otherwise empty.
                if (emptyFlows.Any())
                {
                    // The flows are snapshotted for the same reason: deleting them changes what
                    // EmptyFlows returns.
                    foreach (var emptyFlow in emptyFlows.ToArray())
                    {
                        emptyFlow.Delete();
                    }
                    // The reference itself is deleted only if it is empty once its empty flows are
                    // gone.
                    if (reference.IsEmptyReference())
                    {
                        reference.Delete();
                    }
                    // One telemetry event is sent for each reference that had empty flows, whether
                    // or not the reference itself was deleted.
                    Runtime.Instance.LogToTelemetry(nameof(RemoveEmptyReferences), new Dictionary<string, string> { { nameof(RemoveEmptyReferences), "RemoveEmptyReferences Triggered" } });
                }
            }
        }
    }
}
