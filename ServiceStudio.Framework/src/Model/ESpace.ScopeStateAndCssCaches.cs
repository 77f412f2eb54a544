/*
 * Holds the per-module caches and state reactions of ESpace: resolving name clashes across all
 * objects, re-aligning arguments, per-aggregator generation counters, a lazily built
 * script-action-flow scope cache, reactions to property changes, module-level verification, and
 * two URL-keyed CSS object dictionaries. Caches are created on first read and reused until an
 * invalidation method clears them or bumps their counter. The aggregator-generation and CSS
 * invalidations first hand Operations.CreateInvalidateCache a lambda that repeats the same
 * invalidation, then change local state. RefreshState reacts to each property reported as changed
 * by re-verifying, refreshing views or clearing related properties, and always ends by marking the
 * module modified.
 */
#pragma warning disable 282 // there is no defined ordering between fields in multiple declarations of partial class or struct
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.Components;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using DragDrop = ServiceStudio.DragDrop;



namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, IModule, IDisposable
	{
		/// <summary>
		/// ViewGeneration at the moment referenceableCssObjectsDictionaryCache was last built;
		/// InvalidateCssObjectsDictionaryCache sets it to -1.
		/// </summary>
		private long referenceableCssObjectsDictionaryGeneration;
		// Built on demand by GetCssObjectsDictionary / GetReferenceableCssObjectsDictionary; null when invalidated.
		private Dictionary<string, ByteArrayValueHolder> cssObjectsDictionaryCache;
		private Dictionary<string, IObjectReferredInLightweightExpressions> referenceableCssObjectsDictionaryCache;
		// Set while CreateSystemStructures runs; validation and verify caching are skipped meanwhile.
		internal bool IsCreatingSystemStructures { get; private set; }
		// The state of a merge in progress, kept so the merge can be restored (MatchTree); null when none.
		internal ServiceStudio.Framework.Merge.MergeIntermediateStatus CurrentMergeStatus { get; set; }
		/// <summary>
		/// Created on first read of TopLevelScopeEntriesForAbstractScriptActionFlowsCache and set
		/// back to null by InvalidateExtraTopLevelScopeEntriesCaches.
		/// </summary>
		private InsideScriptActionFlowsScopeCache topLevelScopeEntriesForAbstractScriptActionFlowsCache;
		/// <summary>
		/// True only while NameClashAllObjects runs; its finally block resets it, so an exception
		/// still leaves it false.
		/// </summary>
		internal bool inNameClashAllObjects;
		/// <summary>
		/// Created on the first call of GetImportTargetRestrictedToReferences and reused after
		/// that.
		/// </summary>
		private ImportTargetRestrictedToReferences importTargetRestrictedToReferences;
		private Icon icon; // cached effective icon (see GetEffectiveIcon)

		/// <summary>
		/// Renames hidden reference entities, then every object with a pending name clash. When
		/// forFirstTimeInUpgrader is set, each old/new name pair goes to AddNameToList;
		/// clashedNames is replaced at the start, so it only holds pairs from this run.
		/// </summary>
		public void NameClashAllObjects(bool forFirstTimeInUpgrader)
		{
			this.inNameClashAllObjects = true;
			try
			{
				this.clashedNames = new Dictionary<string, HashSet<string>>();

				// Each hidden reference entity is renamed through AbstractObject.NameClash on its
				// current name before any of the module's own objects are processed.
				this.References
					.SelectMany(reference => reference.ReferenceEntities)
					.Where(refEnt => refEnt.Hidden)
					.Apply(refEnt =>
					{
						string originalName = refEnt.Name;
						string newName = AbstractObject.NameClash(refEnt, refEnt.Name);
						refEnt.SetName(newName);
						if (forFirstTimeInUpgrader) AddNameToList(originalName, newName);
					});

				//The order here is important. First remove cache, then verify for clashes in name, otherwise
				//the call to the default implementation of GetObjectByName might get the object by the cache instead of
				//looking for it in the Object collection.
				this.DoForSelfAndAllChildren(obj =>
				{
					// Zombie objects are skipped here and in the clash pass below.
					if (!obj.IsZombie) obj.RemoveFromScopeUntilNextRefreshState();
				});

				this.DoForSelfAndAllChildren(obj =>
				{
					// Calling RefreshState with a predicate that reports only the name property as
					// changed runs the clash resolution for that object; reading Name before and
					// after captures any rename.
					if (obj.NameClashPending && !obj.IsZombie)
					{
						var originalName = obj.Name;
						//Make a cache refresh to get all referencia dependencies invalidated (like other clashes, verifies, etc)
						obj.RefreshState(RefreshReason.ChangedProperty, (prop) => prop.IsNameProperty, _ => null);
						var newName = obj.Name;
						if (forFirstTimeInUpgrader && !StringUtils.IsEmpty(originalName)) AddNameToList(originalName, newName); //The name may have been already set to empty
					}
				});
			}
			finally
			{
				this.inNameClashAllObjects = false;
			}
		}

		/// <summary>
		/// Two passes: descendants consuming input parameters, then those consuming reference
		/// parameters. Each is matched with SynchronizeArguments for its own parameter kind.
		/// </summary>
		public void SynchronizeAllArguments()
		{
			this.GetAllChildrenOfType<IInputParametersConsumer>().Apply(parametersConsumer => ArgumentUtils.SynchronizeArguments<IInputParameter>(parametersConsumer));
			this.GetAllChildrenOfType<IReferenceParametersConsumer>().Apply(parametersConsumer => ArgumentUtils.SynchronizeArguments<IReferenceParameter>(parametersConsumer));
		}

		/// <summary>
		/// Each web block instance in the module synchronizes its own arguments.
		/// </summary>
		public void SynchronizeAllPlaceholderArguments()
		{
			this.GetAllChildrenOfType<IWebBlockInstanceWidget>().Apply(webBlockInstance => webBlockInstance.SynchronizeArguments());
		}

		#region Aggregator Scope Entries Children Generation Cache

		//We need to keep track of the generation of the children of each AggregatorScopeEntry
		//to avoid repeated requests of ScopeEntries (when using the Saved Scope) and improve
		//performance. This is only needed when we change the children of the AggregatorScopeEntry,
		//since there are no other changes that impact the Saved Scope.
		//This means that in other cases e.g. when renaming an AggregatorScopeEntry, we don't invalidate
		//this cache and saved scope Entries can be returned with the old name of the AggregatorScopeEntry.
		
		private readonly Dictionary<string, long> aggregatorScopeEntriesChildrenGeneration = new Dictionary<string, long>();

		/// <summary>
		/// Two reads return the same value unless InvalidateAggregatorScopeEntryChildrenGeneration
		/// ran for that name in between.
		/// </summary>
		internal long GetAggregatorScopeEntryChildrenGeneration(string aggregatorScopeEntryName)
		{
			// A name that was never invalidated is at generation 0.
			return this.aggregatorScopeEntriesChildrenGeneration.GetValueOrDefault(aggregatorScopeEntryName);
		}

		/// <summary>
		/// Registers a cache-invalidation operation whose lambda repeats this call, then raises the
		/// counter stored for the name.
		/// </summary>
		internal void InvalidateAggregatorScopeEntryChildrenGeneration(string aggregatorScopeEntryName)
		{
			Operations.CreateInvalidateCache(this, Operations.CacheType.AggregatorScopeEntryChildrenGeneration, obj => obj.InvalidateAggregatorScopeEntryChildrenGeneration(aggregatorScopeEntryName));
			// Reading through GetAggregatorScopeEntryChildrenGeneration makes an unseen name count
			// from 0, so its first invalidation stores 1 and a second stores 2.
			this.aggregatorScopeEntriesChildrenGeneration[aggregatorScopeEntryName] = GetAggregatorScopeEntryChildrenGeneration(aggregatorScopeEntryName) + 1;
			return;
		}

		#endregion

		#region Scope Support

		/// <summary>
		/// Returned as the base ScopeCache type; it is rebuilt on the next read after
		/// InvalidateExtraTopLevelScopeEntriesCaches.
		/// </summary>
		public ScopeCache TopLevelScopeEntriesForAbstractScriptActionFlowsCache
		{
			get
			{
				if (this.topLevelScopeEntriesForAbstractScriptActionFlowsCache == null)
				{
					this.topLevelScopeEntriesForAbstractScriptActionFlowsCache = new InsideScriptActionFlowsScopeCache(this);
				}
				return this.topLevelScopeEntriesForAbstractScriptActionFlowsCache;
			}
		}

		/// <summary>
		/// Keeps the base invalidation and also drops the script-action-flow cache, so both are
		/// rebuilt together.
		/// </summary>
		protected override void InvalidateExtraTopLevelScopeEntriesCaches()
		{
			base.InvalidateExtraTopLevelScopeEntriesCaches();

			this.topLevelScopeEntriesForAbstractScriptActionFlowsCache = null;
		}

		#endregion

		#region State and cache Support

		/// <summary>
		/// Runs the base refresh first, then handles each property that wasSet reports as changed.
		/// Several branches can fire in one call, and they run in the order shown.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);
			// A DBMS change re-parses every SQL expression in the module.
			if (wasSet(DBMSPropertyMetadata)) ReparseAllSQLExpressions();

			//When changing an eSpace from non-UserProvider to UserProvider, we want the eSpace reference to be cleared.
			if (wasSet(IsUserProviderPropertyMetadata) && IsUserProvider)
			{
				// Becoming a user provider clears the key and name of any other provider module,
				// which PropertyIsReadOnly also locks while IsUserProvider holds.
				this.UserProviderESpaceKey = null;
				this.UserProviderESpaceName = null;
			}

			if (wasSet(IsUserProviderPropertyMetadata) || wasSet(UserProviderESpaceKeyPropertyMetadata))
			{
				//Invalidate verification to eSpaces that use the Login or Login Password entity actions from this user provider.
				var serviceCenterReference = this.References.FirstOrDefault(reference => reference.IsServiceCenterReference);
				// Without a Service Center reference, no verify cache is invalidated here.
				if (serviceCenterReference != null)
				{
					foreach (var referenceAction in serviceCenterReference.ReferenceActions
													.Where(act => act.OriginalKey.Equals(FixedKeys.Login) || act.OriginalKey.Equals(FixedKeys.LoginPassword)))
					{
						// Every referer of the Login or LoginPassword reference action gets its
						// verify cache invalidated for this module.
						foreach (var ent in referenceAction.Referers)
							ent.VerifyCache.Invalidate(this);
					}
				}
			}
			
			if (wasSet(DefaultThemePropertyMetadata))
			{
				// Only flows with no theme of their own (Theme == null) are notified, since they
				// follow the default theme.
				this.WebFlows.Where(webFlow => webFlow.Theme==null).Apply(webFlow => webFlow.OnThemeChanged());
			}
			
			if (wasSet(DefaultThemeNewRuntimePropertyMetadata))
			{
				// Same rule for new-runtime flows and the new-runtime default theme.
				this.NRWebFlows.Where(webFlow => webFlow.Theme == null).Apply(webFlow => webFlow.OnThemeChanged());
			}

			if (wasSet(IsMultitenantPropertyMetadata))
			{
				// Only entities whose multitenancy is Inherited follow the module. Each gets a
				// fresh dependents set passed to OnTopLevelReferenceableElementChanged, and then
				// its diagram entities are redrawn.
				this.Entities.Where(entity => entity.IsMultitenant == BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance.Inherited).Apply(entity =>
				{
					var dependentElements = new HashSet<ITopLevelReferenceableElement>();
					OnTopLevelReferenceableElementChanged(entity, dependentElements);
					//Refresh the Diagram Entities to update display.
					entity.ReferersOfType<global::ServiceStudio.Model.Nodes.DiagramEntity>().Apply(de => de.ForceViewRefresh());
				});
			}

			// invalidate cache of references when the JQuery version changes
			if (wasSet(JQueryVersionPropertyMetadata))
			{
				References.Apply(r => r.InvalidateSelfVerifyCache());
			}

			if (wasSet(DefaultScreenPropertyMetadata))
			{
				// Every new-runtime web screen in every flow is refreshed, not only the old and
				// new default screens; the splash-screen branch below does the same.
				NRWebFlows.Apply(wf => wf.Nodes.Where(n => n is NRNodes.WebScreen).Apply(s => s.ForceViewRefresh()));
			}

			if (wasSet(SplashScreenPropertyMetadata))
			{
				NRWebFlows.Apply(wf => wf.Nodes.Where(n => n is NRNodes.WebScreen).Apply(s => s.ForceViewRefresh()));
			}

			if (wasSet(GlobalErrorHandlerPropertyMetadata))
			{
				// A handler and the theme handler exclude each other: setting a handler turns
				// UseThemeErrorHandler off, and the next branch clears the handler when the theme
				// handler is turned on.
				if(GlobalErrorHandler != null)
				{
					UseThemeErrorHandler = false;
				}

				// Only flows containing at least one web screen are re-verified, both new-runtime
				// and classic.
				NRWebFlows.Where(wf => !wf.Nodes.Where(n => n is NRNodes.WebScreen).IsEmpty()).Apply(wf => wf.InvalidateSelfVerifyCache());
				WebFlows.Where(wf => !wf.Nodes.Where(n => n is Nodes.WebScreen).IsEmpty()).Apply(wf => wf.InvalidateSelfVerifyCache());
			}

			if (wasSet(UseThemeErrorHandlerPropertyMetadata))
			{
				if (UseThemeErrorHandler)
				{
					GlobalErrorHandler = null;
				}

				// Only classic WebFlows are re-verified here, not NRWebFlows.
				WebFlows.Where(wf => !wf.Nodes.Where(n => n is Nodes.WebScreen).IsEmpty()).Apply(wf => wf.InvalidateSelfVerifyCache());
			}

			if (wasSet(NamePropertyMetadata))
			{
				// A module rename invalidates the cached runtime paths of its own images, scripts
				// and resources and of those brought in by every reference.
				Images
					.Apply(img => img.InvalidateRuntimePath());
				References
					.Apply(e => e.ReferenceImages.Apply(img => img.InvalidateRuntimePath()));
				Scripts
					.Apply(s => s.InvalidateRuntimePath());
				References
					.Apply(e => e.ReferenceScripts.Apply(s => s.InvalidateRuntimePath()));
				Resources
					.Apply(r => r.InvalidateRuntimePath());
				References
					.Apply(e => e.ReferenceResources.Apply(r => r.InvalidateRuntimePath()));
			}
			if (wasSet(IsInIsolatedPropertyMetadata))
			{
				// Walks the module and all descendants and re-verifies each parsed expression;
				// other objects are skipped by the null-conditional cast.
				this.DoForSelfAndAllChildren(obj =>
				{
					(obj as Expressions.ParsedExpression)?.InvalidateSelfVerifyCache();
				});
			}
			// Runs on every call, even when no branch above applied.
			this.SetModified();
		}

		/// <summary>
		/// The user provider name is read-only while the module is itself a user provider.
		/// </summary>
		internal override bool PropertyIsReadOnly(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
		{
			return base.PropertyIsReadOnly(prop) || 
					(prop is UserProviderESpaceNamePropertyDescriptor && IsUserProvider);
		}

		#endregion

		#region Icons Support

		public override Icon Icon
		{
			// GetEffectiveIcon gets the cached field by ref. InnerOnPropertyUpdate resets it to
			// Icon.Empty when the image property changes.
			get { return this.GetEffectiveIcon(base.Icon, ref this.icon); }
		}

		protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
		{
			base.InnerOnPropertyUpdate(metadata);

			if (metadata == ImagePropertyMetadata)
			{
				// Resetting the cache makes the next Icon read compute the effective icon again
				// from the new image.
				this.icon = ServiceStudio.Model.Icon.Empty;
			}

			// A change of the default screen re-verifies only the new default screen, and only if
			// it is a new-runtime web screen.
			if (metadata == DefaultScreenPropertyMetadata)
			{
				(this.DefaultScreen as NRNodes.WebScreen)?.InvalidateSelfVerifyCache();
			}
		}

		#endregion

		#region Verification Support

		/// <summary>
		/// Adds module-level messages after the base checks: jQuery version, default/splash screen,
		/// error handler, isolation and user-provider rules, then duplicate checks.
		/// </summary>
		internal override void InnerVerify(Action<VerifyMessage> addMessage)
		{
			base.InnerVerify(addMessage);

			// One message per reference whose jQuery version mismatches and is newer than this
			// module's.
			foreach (var reference in References.Where(r => r.HaveJQueryVersionMismatch && this.JQueryVersion.IsOlder(r.JQueryVersion)))
				addMessage(new VerifyMessage(this, JQueryVersionPropertyDescriptor, VerifyMessageId.JQueryVersion_ProducerUsingNewer, reference.DisplayName, reference.JQueryVersion.DisplayName()));

			// Version 1.7.2 gets its own deprecation message.
			if (JQueryVersion == BridaNia.RuntimeCommon.JQueryVersion.V1_7_2)
				addMessage(new VerifyMessage(this, JQueryVersionPropertyDescriptor, VerifyMessageId.JQueryVersion_DeprecatedVersion, JQueryVersion.DisplayName()));

			// A default screen that is also the splash screen is reported; two null screens are
			// not.
			if (this.DefaultScreen != null && this.DefaultScreen == this.SplashScreen)
				addMessage(new VerifyMessage(this, DefaultScreenPropertyDescriptor, VerifyMessageId.InvalidDefaultScreen_Property));

			if (this.UseThemeErrorHandler)
				addMessage(new VerifyMessage(this, GlobalErrorHandlerPropertyDescriptor, VerifyMessageId.DeprecatedThemeErrorHandler));

			// In an isolated module, a user-provider module is reported first; otherwise any
			// provider other than the Users module is. Multitenancy only gives a
			// backward-compatibility warning.
			if (this.IsInIsolated)
			{
				if (this.IsUserProvider)
					addMessage(new VerifyMessage(this, IsUserProviderPropertyDescriptor, VerifyMessageId.IsolatedModuleCannotBeUserProvider));
				else if (this.UserProviderESpaceKey != Constants.UsersESpaceKey)
					addMessage(new VerifyMessage(this, UserProviderESpaceNamePropertyDescriptor, VerifyMessageId.IsolatedModuleUserProviderMustBeUsers));

				if (this.IsMultitenant)
					addMessage(new VerifyMessage(this, IsMultitenantPropertyDescriptor, VerifyMessageId.IsolatedModuleCannotUseMultitenant, IsMultitenantPropertyDescriptor.DisplayName, IsMultitenantPropertyDescriptor.GetStringRepresentation(this, this.IsMultitenant, false))); //Backward compatibility warning
			}

			// A module that is not a provider and names no provider is reported as its own
			// implicit user provider.
			if (IsUserProvider == false && UserProviderESpaceKey == null)
				addMessage(new VerifyMessage(this, UserProviderESpaceNamePropertyDescriptor, VerifyMessageId.ImplicitSelfUserProvider));

			this.ValidateDuplicates(addMessage);
		}


		#endregion

		/// <summary>
		/// Single throws unless exactly one reference is a Service Center reference, so zero or
		/// several both fail.
		/// </summary>
		public Reference ServiceCenterReference => this.References.Single(reference => reference.IsServiceCenterReference);

		//Returns whether an eSpace is a Service Center or one of its subelements.
		public bool IsServiceCenter => Constants.IsEspaceContainingRuntimeDefinitions(this.Key);

		//Returns whether an eSpace is the Service Studio eSpace that contains service studio external UI implementations or one of its subelements.
		public bool IsSystemComponent => SystemComponentKeyCollection.IsSystemComponent(this.Key);

		/// <summary>
		/// Created once per module and returned on every later call.
		/// </summary>
		public IImportTarget GetImportTargetRestrictedToReferences()
		{
			if (this.importTargetRestrictedToReferences == null)
			{
				this.importTargetRestrictedToReferences = new ImportTargetRestrictedToReferences(this);
			}
			return this.importTargetRestrictedToReferences;
		}

		// Assumes the culture exists
		public Locale GetOrCreateLocale(CultureInfo culture)
		{
			// Looks for an existing locale whose culture is equal; otherwise constructs a new
			// Locale for this module with that culture set.
			Locale locale = this.Locales.FirstOrDefault(l => l.Culture.Equals(culture));
			if (locale == null)
			{
				locale = new Locale(this) { Culture = culture };
			}
			return locale;
		}

		#region Reference Object Mapping

		/// <summary>
		/// When the reference points at this module's own key, it is mapped to this module itself
		/// before the overload adds the remaining pairs.
		/// </summary>
		public Dictionary<AbstractObject, AbstractObject> MapReferenceToNonReferenceObjects(Reference reference)
		{
			Dictionary<AbstractObject, AbstractObject> mapping = new Dictionary<AbstractObject, AbstractObject>();

			if (reference.ReferenceKey == this.Key)
			{
				mapping.Add(reference, this);
			}

			this.MapReferenceToNonReferenceObjects(mapping, reference);
			return mapping;
		}

		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Explicit disposal closes the module through Close.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Close();
		}

		#endregion

		#region Merge support

		protected override Hashes.MergeId InnerGetMergeId()
		{
			// The merge identity uses the fixed label "eSpace".
			return new ServiceStudio.Hashes.MergeId(this, "eSpace");
		}

		#endregion

		#region Css Strings And Objects Cache

		/// <summary>
		/// Computed once on the first read of IsCssObjectCacheAvailable and reused after that;
		/// nothing here clears it.
		/// </summary>
		bool? isCssObjectCacheAvailable;

		public bool IsCssObjectCacheAvailable
		{
			get
			{
				if (!this.isCssObjectCacheAvailable.HasValue)
				{
					// Resources join the CSS dictionaries only in a non-web module that has the
					// theme-editor fonts feature on and can use the font-resource model feature.
					this.isCssObjectCacheAvailable =
						!IsWebEspace
						&& FeaturesProvider.Values.ThemeEditorFontsAsLocalResource
						&& ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditorFontResource, this);
				}

				// The value is always set by this point, so GetValueOrDefault only unwraps it.
				return this.isCssObjectCacheAvailable.GetValueOrDefault();
			}
		}


		public long ReferenceableCssObjectsDictionaryGeneration => referenceableCssObjectsDictionaryGeneration;

		//This method should be used when creating Css Resources and Files. The value returned is a possible value for an element that should be unique.
		internal IDictionary<string, ByteArrayValueHolder> GetCssObjectsDictionary()
		{
			// Keys ignore case, so "Logo.png" and "logo.png" share one entry. Every valid URL of
			// every image maps to that image's binary holder; resources are added after, so a
			// resource URL equal to an image URL overwrites the image entry.
			if (this.cssObjectsDictionaryCache == null)
			{
				this.cssObjectsDictionaryCache = new Dictionary<string, ByteArrayValueHolder>(StringComparer.OrdinalIgnoreCase);
				foreach (var image in this.GetAllChildrenOfType<AbstractImage>())
				{
					foreach (string url in image.GetValidUrls())
					{
						this.cssObjectsDictionaryCache[url] = image.BinaryValueHolder;
					}
				}

				if (IsCssObjectCacheAvailable)
				{
					foreach (var resource in this.GetAllChildrenOfType<AbstractResource>())
					{
						foreach (string url in resource.GetValidUrls())
						{
							this.cssObjectsDictionaryCache[url] = resource.BinaryValueHolder;
						}
					}
				}
			}
			return this.cssObjectsDictionaryCache;
		}

		//This method should be used when only checking for the existence of object.
		public IDictionary<string, IObjectReferredInLightweightExpressions> GetReferenceableCssObjectsDictionary()
		{
			// Same sources as GetCssObjectsDictionary, but each object gives one referenceable URL
			// and maps to the object itself; resources added after images win on equal keys.
			if (this.referenceableCssObjectsDictionaryCache == null)
			{
				this.referenceableCssObjectsDictionaryCache = new Dictionary<string, IObjectReferredInLightweightExpressions>(StringComparer.OrdinalIgnoreCase);
				foreach (var image in this.GetAllChildrenOfType<AbstractImage>())
				{
					this.referenceableCssObjectsDictionaryCache[image.GetReferenceableUrl()] = image;
				}

				if (IsCssObjectCacheAvailable)
				{
					foreach (var resource in this.GetAllChildrenOfType<AbstractResource>())
					{
						this.referenceableCssObjectsDictionaryCache[resource.GetReferenceableUrl()] = resource;
					}
				}

				// Stamps the build with the current ViewGeneration, which
				// ReferenceableCssObjectsDictionaryGeneration exposes.
				referenceableCssObjectsDictionaryGeneration = ViewGeneration;
			}
			return this.referenceableCssObjectsDictionaryCache;
		}

		internal void InvalidateCssObjectsDictionaryCache()
		{
			// Registers an invalidation operation that repeats this call, then drops both
			// dictionaries so each rebuilds on its next read, and resets the generation to -1.
			Operations.CreateInvalidateCache(this, Operations.CacheType.CssObjectsDictionary, eSpace => eSpace.InvalidateCssObjectsDictionaryCache());
			this.cssObjectsDictionaryCache = null;
			this.referenceableCssObjectsDictionaryCache = null;
			this.referenceableCssObjectsDictionaryGeneration = -1;
			return;
		}

		#endregion

		/// <summary>
		/// Hides the base Clone and passes every argument on to InnerClone, adding a final false.
		/// </summary>
		public new static ESpace Clone(MemoryStream stream, string initialLastSavePath, IInformationForESpaceUpgrade informationForESpaceUpgrade, string productKey, bool forceModifiedFlag, Action<ESpace> extraAction, ObjectKey newKey = null, bool isUnregisteredESpace = false, bool isIsolated = false)
		{
			return InnerClone(stream, initialLastSavePath, informationForESpaceUpgrade, productKey, forceModifiedFlag, extraAction, newKey, isUnregisteredESpace, isIsolated, false);
		}
	}
}
