/*
 * Supplies the ESpace module's kind metadata, its lazy-load error type and the name-lookup caches
 * used when resolving identifiers inside a module. Kind lists the property descriptor and metadata
 * pairs and the child collection metadata, attaches import additional data, and loads its icon
 * once. LazyLoadException carries a message naming the failed collection index, the parent's
 * compound key and the module display name. ESpaceScopeCache fills a module scope with grouped
 * entries such as Session, Entities and Site, then with action signatures, reference actions, web
 * reference methods and builtin functions. InsideScriptActionFlowsScopeCache is a module-owned
 * scope whose GetParent returns null.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using global::ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using global::BridaNia.ObjectKeys;
using global::ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Applications;



namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable,
                            BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
                            ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
                            ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
                            ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
                            ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject,
                            ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable,
                            ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
                            ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget,
                            ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget,
                            ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
                            ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
                            ServiceStudio.Model.Interfaces.IObjectWithDescription,
                            ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
                            ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
                            IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
                            ServiceStudio.Model.Interfaces.IObjectWithJsModule,
                            ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
                            ServiceStudio.Model.Interfaces.IObjectWithJsModel,
                            IObjectWithServerSideController,
                            ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
                            ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
                            ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
                            IObjectWithWritableName, IObjectWithEntities
    {
		public sealed partial class Kind : AbstractObjectKind<ESpace.Kind>
		{
			/// <summary>
			/// Yields 44 descriptor and metadata pairs in the fixed order written, starting with
			/// Name and Description. The getter is an iterator, so every enumeration runs it again
			/// from the first pair instead of reading a stored list.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DBMSPropertyDescriptor, DBMSPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsUserProviderPropertyDescriptor, IsUserProviderPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserProviderESpaceNamePropertyDescriptor, UserProviderESpaceNamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserProviderESpaceKeyPropertyDescriptor, UserProviderESpaceKeyPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UsesLicensedCachePropertyDescriptor, UsesLicensedCachePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultThemePropertyDescriptor, DefaultThemePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultThemeNewRuntimePropertyDescriptor, DefaultThemeNewRuntimePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(JQueryVersionPropertyDescriptor, JQueryVersionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultScreenPropertyDescriptor, DefaultScreenPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SplashScreenPropertyDescriptor, SplashScreenPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GlobalErrorHandlerPropertyDescriptor, GlobalErrorHandlerPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseThemeErrorHandlerPropertyDescriptor, UseThemeErrorHandlerPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultTransitionPropertyDescriptor, DefaultTransitionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MandatoryValidatorMsgPropertyDescriptor, MandatoryValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IntegerValidatorMsgPropertyDescriptor, IntegerValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DecimalValidatorMsgPropertyDescriptor, DecimalValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CurrencyValidatorMsgPropertyDescriptor, CurrencyValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DateValidatorMsgPropertyDescriptor, DateValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TimeValidatorMsgPropertyDescriptor, TimeValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DateTimeValidatorMsgPropertyDescriptor, DateTimeValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TextValidatorMsgPropertyDescriptor, TextValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PhoneNumberValidatorMsgPropertyDescriptor, PhoneNumberValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NumericPasswordValidatorMsgPropertyDescriptor, NumericPasswordValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailValidatorMsgPropertyDescriptor, EmailValidatorMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeCompleteMsgPropertyDescriptor, UpgradeCompleteMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeFailedMsgPropertyDescriptor, UpgradeFailedMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeFailedOnResourcesMsgPropertyDescriptor, UpgradeFailedOnResourcesMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeFailedOnDataModelMsgPropertyDescriptor, UpgradeFailedOnDataModelMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeRequiredMsgPropertyDescriptor, UpgradeRequiredMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpgradeRequiredDataLossMsgPropertyDescriptor, UpgradeRequiredDataLossMsgPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultSMSEncodingPropertyDescriptor, DefaultSMSEncodingPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultSMSSlotPropertyDescriptor, DefaultSMSSlotPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultDeliveryReportPropertyDescriptor, DefaultDeliveryReportPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseCookiesPropertyDescriptor, UseCookiesPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebScreenRenderingModePropertyDescriptor, WebScreenRenderingModePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebServicesNamespacePropertyDescriptor, WebServicesNamespacePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsInIsolatedPropertyDescriptor, IsInIsolatedPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsSUFreePropertyDescriptor, IsSUFreePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByToolPropertyDescriptor, CreatedByToolPropertyMetadata);
				}
			}

			/// <summary>
			/// An ESpace declares no runtime properties, so this returns an empty sequence rather
			/// than null, and callers can enumerate it without a null check.
			/// </summary>
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
			{
				get
				{
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
			/// <summary>
			/// Yields the metadata of the 52 child collections in the order written, from
			/// JavaScript to Metadata. Like Properties, this is an iterator that restarts on each
			/// enumeration.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return JavaScriptCollectionMetadata;
					yield return InvisibleStyleSheetCollectionMetadata;
					yield return ProcessesCollectionMetadata;
					yield return WebFlowsCollectionMetadata;
					yield return NRWebFlowsCollectionMetadata;
					yield return SMSFlowsCollectionMetadata;
					yield return UserActionsCollectionMetadata;
					yield return ServiceAPIMethodsCollectionMetadata;
					yield return ClientActionFlowsCollectionMetadata;
					yield return SystemActionsCollectionMetadata;
					yield return SystemClientActionsCollectionMetadata;
					yield return WebServicesCollectionMetadata;
					yield return WebReferencesCollectionMetadata;
					yield return EntitiesCollectionMetadata;
					yield return StructuresCollectionMetadata;
					yield return ClientVariablesCollectionMetadata;
					yield return SessionVariablesCollectionMetadata;
					yield return SitePropertiesCollectionMetadata;
					yield return TimersCollectionMetadata;
					yield return RolesCollectionMetadata;
					yield return SystemRolesCollectionMetadata;
					yield return UserExceptionsCollectionMetadata;
					yield return RoleExceptionsCollectionMetadata;
					yield return ImagesCollectionMetadata;
					yield return LocalesCollectionMetadata;
					yield return ResourcesCollectionMetadata;
					yield return ScriptsCollectionMetadata;
					yield return ReferencesCollectionMetadata;
					yield return AnonymousStructuresCollectionMetadata;
					yield return ListTypesCollectionMetadata;
					yield return EntityDiagramsCollectionMetadata;
					yield return UserScriptActionsCollectionMetadata;
					yield return BuiltinScriptActionsCollectionMetadata;
					yield return MetaEntitiesCollectionMetadata;
					yield return TutorialsCollectionMetadata;
					yield return TutorialBlocksCollectionMetadata;
					yield return ContextualTutorialsCollectionMetadata;
					yield return ThemesCollectionMetadata;
					yield return NRThemesCollectionMetadata;
					yield return TestCasesCollectionMetadata;
					yield return TestCaseFoldersCollectionMetadata;
					yield return TestStubsCollectionMetadata;
					yield return CustomClientsCollectionMetadata;
					yield return CustomServicesCollectionMetadata;
					yield return PreviousScreenCollectionMetadata;
					yield return SentinelCollectionMetadata;
					yield return ScriptDependenciesCollectionMetadata;
					yield return EspaceConfigurationsCollectionMetadata;
					yield return FoldersCollectionMetadata;
					yield return DatabaseViewsCollectionMetadata;
					yield return InitialMetadataCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}
		
			/// <summary>
			/// Wraps the module in a new ESpaceAdditionalData and hands it to the setter exactly
			/// once. The forReference flag is accepted but not read here.
			/// </summary>
			private void SetAdditionalData(ESpace eSpace, Action<IImportAdditionalData> additionalDataSetter,
										   bool forReference)
			{
				additionalDataSetter(new ESpaceAdditionalData(eSpace));
			}

			/// <summary>
			/// Runs three steps in order: the base kind's data first, then this kind's
			/// ESpaceAdditionalData, then the module instance's own SetAdditionalData. The setter
			/// can therefore be called several times for one object, with the base data always
			/// arriving before the ESpace-specific data.
			/// </summary>
			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
			{
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				SetAdditionalData((ESpace)self, additionalDataSetter, forReference);
				((ESpace)self).SetAdditionalData(additionalDataSetter, forReference);
			}
			/// <summary>
			/// A static constructor runs once, before the first use of Kind, so the icon path is
			/// converted by ToIcon a single time and shared by all ESpace kinds.
			/// </summary>
			static Kind()
			{
				ESpace.Kind._icon = "ServiceStudio.Framework/Images/BridaNia.ico".ToIcon();
			}
		}

		[Serializable]
		public partial class LazyLoadException : Exception
		{
			/// <summary>
			/// Holds the module's DisplayName as it was when the exception was built, so a later
			/// rename does not change the reported name.
			/// </summary>
			public string ESpaceName { get; }

			/// <summary>
			/// Builds the message with StringUtils.F, filling the placeholders in order with the
			/// collection index, parent.Id.CompoundKey and eSpace.DisplayName, for example "Error
			/// lazy loading X of Y in eSpace 'Z'". Both parent and eSpace are dereferenced while
			/// the message is built, and the original failure is kept as the inner exception.
			/// </summary>
			public LazyLoadException(ESpace eSpace, AbstractObject parent, BridaNia.Model.Implementation.CollectionIndex collectionIndex, Exception innerException) : base(StringUtils.F("Error lazy loading {0} of {1} in eSpace '{2}'", collectionIndex, parent.Id.CompoundKey, eSpace.DisplayName), innerException)
			{
				ESpaceName = eSpace.DisplayName;
			}
		}

        private partial class ESpaceScopeCache : AbstractObjectScopeCache
        {
			/// <summary>
			/// Calls the base first and then adds named grouping entries, each passing
			/// Owner.IsIgnoringDuplicateScopeEntries as the duplicate flag. Entities, Site, Timers
			/// and Resources are always added. Session, Client, Roles and Scripts are added only
			/// when their kind is allowed in the owner's runtime kind, and Images only when the
			/// module is neither web nor service.
			/// </summary>
			protected override void AddExtraEntries()
			{
				base.AddExtraEntries();
				// The session variable kind decides whether "Session" is available, so a module
				// whose runtime kind disallows session variables has no Session name in scope.
				if (Variables.AbstractGlobalVariableKind<Variables.SessionVariable.Kind>.Instance.IsAllowedInRuntimeKind(Owner))
				{
					Add("Session", ScopeLookupKind.NotFunction, AggregatorScopeEntry.SessionVariables(), Owner.IsIgnoringDuplicateScopeEntries);
				}

				// The client variable kind is checked on its own, separately from sessions, so a
				// module can expose Client, Session, both or neither.
				if (Variables.AbstractGlobalClientVariableKind<Variables.ClientVariable.Kind>.Instance.IsAllowedInRuntimeKind(Owner))
				{
					Add("Client", ScopeLookupKind.NotFunction, AggregatorScopeEntry.ClientVariables(), Owner.IsIgnoringDuplicateScopeEntries);
				}

				Add("Entities", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Entities(), Owner.IsIgnoringDuplicateScopeEntries);
				Add("Site", ScopeLookupKind.NotFunction, AggregatorScopeEntry.SiteProperties(), Owner.IsIgnoringDuplicateScopeEntries);
				Add("Timers", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Timers(), Owner.IsIgnoringDuplicateScopeEntries);
				// Roles are added only when the role kind is allowed in this runtime kind. System
				// roles are not added here by name.
				if (AbstractRoleKind<Role.Kind>.Instance.IsAllowedInRuntimeKind(Owner))
				{
					Add("Roles", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Roles(), Owner.IsIgnoringDuplicateScopeEntries);
				}
				Add("Resources", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Resources(), Owner.IsIgnoringDuplicateScopeEntries);
				// The script kind controls the "Scripts" entry in the same way as roles.
				if (AbstractScriptKind<Script.Kind>.Instance.IsAllowedInRuntimeKind(Owner))
				{
					Add("Scripts", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Scripts(), Owner.IsIgnoringDuplicateScopeEntries);
				}

				// Images are skipped when the module is a web module or a service module. A module
				// that is both is skipped as well.
				if (!Owner.IsWebEspace && !Owner.IsServiceEspace)
				{
					Add("Images", ScopeLookupKind.NotFunction, AggregatorScopeEntry.Images(), Owner.IsIgnoringDuplicateScopeEntries);
				}

				(from obj in Owner.GetAllChildrenOfType<AbstractElementActionSignature>() where !obj.IsMetaObject select obj).Apply(obj => Add(obj));
				// Together with the line before, every non-meta action signature, every reference
				// action and every web reference method found among the owner's descendants is
				// added through the single-argument Add, which takes the entry's name from the
				// object itself.
				Owner.GetAllChildrenOfType<AbstractReferenceAction>().Apply(obj => Add(obj));
				Owner.GetAllChildrenOfType<WebReferenceMethod>().Apply(obj => Add(obj));
				// Each builtin function is registered under its Name with its Constructor.
				// Functions visible on the client side get NotFunctionClient and all others get
				// NotFunction, so client-side lookups can tell the two apart.
				BuiltinFunctions.Functions.Apply(fn => Add(fn.Name, fn.IsVisibleInClientSide ? ScopeLookupKind.NotFunctionClient : ScopeLookupKind.NotFunction, fn.Constructor, Owner.IsIgnoringDuplicateScopeEntries));
			}

			/// <summary>
			/// Casts the base owner to ESpace on every access. The constructor only accepts an
			/// ESpace, which keeps this cast consistent with what was passed to the base.
			/// </summary>
			private ESpace Owner
            {
                get
                {
                    return (ESpace)owner;
                }
            }


            /// <summary>
            /// Passes the module to the base cache, which Owner later reads back through the owner
            /// field.
            /// </summary>
            public ESpaceScopeCache(ESpace owner) : base(owner)
            {
            }

			/// <summary>
			/// Calls the base first, then adds user actions, service API methods and client action
			/// flows one by one. Each collection is skipped entirely when AvoidEntry returns true
			/// for that collection's metadata.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
				// AvoidEntry is checked before any enumeration, so a skipped collection is never
				// iterated.
				if (!this.AvoidEntry(ESpace.UserActionsCollectionMetadata))
				{
					this.Owner.UserActions.Apply(delegate(Flows.UserAction obj)
					{
						this.Add(obj);
					});
				}
				if (!this.AvoidEntry(ESpace.ServiceAPIMethodsCollectionMetadata))
				{
					this.Owner.ServiceAPIMethods.Apply(delegate(Flows.ServiceAPIMethod obj)
					{
						this.Add(obj);
					});
				}
				if (!this.AvoidEntry(ESpace.ClientActionFlowsCollectionMetadata))
				{
					this.Owner.ClientActionFlows.Apply(delegate(NRFlows.ClientActionFlow obj)
					{
						this.Add(obj);
					});
				}
			}
		}

		private sealed partial class InsideScriptActionFlowsScopeCache : ScopeCache
		{
			/// <summary>
			/// Keeps a typed copy of the owner so that OwnerESpace can return it without a cast.
			/// </summary>
			internal ESpace owner;
			/// <summary>
			/// Stores the owner both in the base cache and in the field above. Both must refer to
			/// the same module for OwnerESpace to match the base owner.
			/// </summary>
			public InsideScriptActionFlowsScopeCache(ESpace owner) : base(owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Returns the stored module directly rather than deriving it from the base owner.
			/// </summary>
			protected override ESpace OwnerESpace
			{
				get
				{
					return this.owner;
				}
			}

			/// <summary>
			/// Returns null regardless of context or property, so this cache reports no enclosing
			/// scope and names resolved through it come only from its own entries.
			/// </summary>
			public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
			{
				return null;
			}
		}
    }
}
