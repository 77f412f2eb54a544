/*
 * Lets the ESpace act as the parent of its timers, roles, system roles, user and role exceptions,
 * images, locales, resources, scripts, references, anonymous structures, list types, entity
 * diagrams and user script actions, each through explicit IParent implementations tied to one
 * backing collection and its metadata. Adds run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, passing the collection through
 * Collections.Initialize before adding, then call OnAfterChildAdded and raise a ChildCreated
 * collection update. Removes run the same wrapper with false as the lazy-loading flag, raise
 * ChildDeleted, and only then call OnAfterChildRemoved, so the two notifications come in opposite
 * order for adds and removes. Child updates become ChildUpdated collection updates carrying the
 * original change metadata, its owner and the tracking flag, followed by OnAfterChildUpdated. The
 * collection and metadata lookups ignore their argument and give the same answer for every child
 * of a type.
 */
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Keys;
using System;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using System.Xml;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Primitives;
using System.Windows;
using C5;
using System.Drawing;
using Communication = BridaNia.Communication;
using Flows = ServiceStudio.Model.Flows;
using System.Collections.Immutable;
using Formatting = Newtonsoft.Json.Formatting;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using ServiceStudio.ServerCommunications;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common.FeatureManagement;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, IObjectSignature, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities, IParent<AnonymousStructure>, IParent<Flows.EntityDiagram>, IParent<Image>, IParent<ListType>, IParent<Locale>, IParent<Reference>, IParent<Resource>, IParent<Role>, IParent<RoleException>, IParent<Script>, IParent<ScriptFlows.UserScriptAction>, IParent<SystemRole>, IParent<Timer>, IParent<UserException>
	{
		/// <summary>
		/// Removes a timer from Timers and notifies listeners, following the same remove sequence
		/// as every other child type here.
		/// </summary>
		void IParent<Timer>.RemoveChild(Timer child)
		{
			// The index is never recomputed, so OnAfterChildRemoved gets -1 here rather than the
			// timer's former position in Timers.
			int index = -1;

			// Removal always passes false as the lazy-loading flag, unlike adds, which forward the
			// caller's flag to the wrapper.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				// Only the removal itself sits inside the scope-cache wrapper; the notifications
				// below run after the wrapper has returned.
				DebugExtensions.AndCheckResult(Timers.Remove(child));
			});

			// The collection update is raised before OnAfterChildRemoved, which is the reverse of
			// the add path, where the after-hook comes first.
			OnCollectionUpdate(TimersCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Forwards a change inside a timer to the Timers collection. The original metadata, its
		/// owner and the ignoreChangeTracking flag pass through unchanged, so the update still
		/// points at the property that actually changed.
		/// </summary>
		void IParent<Timer>.OnChildUpdate(Timer child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(TimersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// The child argument is not read; any timer maps to the single Timers collection metadata.
		/// </summary>
		CollectionMetadata IParent<Timer>.GetChildCollectionMetadata(Timer child)
		{
			return TimersCollectionMetadata;
		}

		/// <summary>
		/// Returns the whole Timers collection, whichever timer is passed in.
		/// </summary>
		ISSCollection<Timer> IParent<Timer>.GetChildCollection(Timer child)
		{
			return Timers;
		}

		/// <summary>
		/// Adds a role. Collections.Initialize must run before Add because the Add call uses the
		/// field that Initialize reassigns. With the feature flag on, the roles-loaded field is set
		/// in the same step.
		/// </summary>
		void IParent<Role>.AddChild(Role child, bool isLazyLoading)
		{

			// The caller's isLazyLoading value reaches the wrapper unchanged, so an add made while
			// loading is told apart from an edit.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				// Roles is replaced by whatever Collections.Initialize returns for the current
				// value, this owner and the roles metadata. The add below therefore targets the
				// returned collection, not the earlier reference.
				Roles = Collections.Initialize(Roles, this, RolesCollectionMetadata);
				// Only when SetModelFieldIsLoadedOnAdd is on does an add mark the roles field as
				// loaded. With it off, _rolesIsLoaded is not touched here.
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					_rolesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(Roles.Add(child));
			});
			// OnAfterChildAdded runs after the wrapper has finished, so the child is already in
			// Roles when the hook sees it.
			OnAfterChildAdded(child);

			// ChildCreated is raised last, after the after-add hook, against the roles collection
			// metadata.
			OnCollectionUpdate(RolesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Role>.RemoveChild(Role child)
		{
			// As with timers, -1 is passed on as the removal index for roles.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(Roles.Remove(child));
			});

			// Listeners learn of the deletion before OnAfterChildRemoved runs for the role.
			OnCollectionUpdate(RolesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Routes a role's internal change up as a ChildUpdated update on the roles collection,
		/// then runs the per-child hook.
		/// </summary>
		void IParent<Role>.OnChildUpdate(Role child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(RolesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// Same metadata for every role, since the argument is not used.
		/// </summary>
		CollectionMetadata IParent<Role>.GetChildCollectionMetadata(Role child)
		{
			return RolesCollectionMetadata;
		}

		ISSCollection<Role> IParent<Role>.GetChildCollection(Role child)
		{
			return Roles;
		}

		/// <summary>
		/// Adds a system role. Unlike the other add methods here, it sets no loaded field, whatever
		/// SetModelFieldIsLoadedOnAdd is.
		/// </summary>
		void IParent<SystemRole>.AddChild(SystemRole child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				// SystemRoles is reassigned from Collections.Initialize before the add, in the
				// same way as the other collections.
				SystemRoles = Collections.Initialize(SystemRoles, this, SystemRolesCollectionMetadata);
				DebugExtensions.AndCheckResult(SystemRoles.Add(child));
			});
			OnAfterChildAdded(child);

			// ChildCreated is reported on the system roles metadata after OnAfterChildAdded.
			OnCollectionUpdate(SystemRolesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<SystemRole>.RemoveChild(SystemRole child)
		{
			// The index stays -1 for system roles as well.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(SystemRoles.Remove(child));
			});

			OnCollectionUpdate(SystemRolesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Change metadata and tracking flag from the system role pass through to the collection
		/// update untouched.
		/// </summary>
		void IParent<SystemRole>.OnChildUpdate(SystemRole child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(SystemRolesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<SystemRole>.GetChildCollectionMetadata(SystemRole child)
		{
			return SystemRolesCollectionMetadata;
		}

		/// <summary>
		/// Gives back the shared SystemRoles collection, whatever child is passed.
		/// </summary>
		ISSCollection<SystemRole> IParent<SystemRole>.GetChildCollection(SystemRole child)
		{
			return SystemRoles;
		}

		/// <summary>
		/// Adds a user exception with the same sequence: initialize, optionally mark loaded, add,
		/// after-add hook, ChildCreated.
		/// </summary>
		void IParent<UserException>.AddChild(UserException child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				UserExceptions = Collections.Initialize(UserExceptions, this, UserExceptionsCollectionMetadata);
				// The flag check happens inside the wrapper, so the loaded field changes together
				// with the collection.
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					_userExceptionsIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(UserExceptions.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(UserExceptionsCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<UserException>.RemoveChild(UserException child)
		{
			// Removal index is fixed at -1 for user exceptions.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(UserExceptions.Remove(child));
			});

			// Deletion notice goes out before the after-remove hook.
			OnCollectionUpdate(UserExceptionsCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Propagates a user exception's change as ChildUpdated on the user exceptions collection.
		/// </summary>
		void IParent<UserException>.OnChildUpdate(UserException child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(UserExceptionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<UserException>.GetChildCollectionMetadata(UserException child)
		{
			return UserExceptionsCollectionMetadata;
		}

		ISSCollection<UserException> IParent<UserException>.GetChildCollection(UserException child)
		{
			return UserExceptions;
		}

		/// <summary>
		/// Adds a role exception; the steps match the role add path, differing only in the
		/// collection, metadata and loaded field.
		/// </summary>
		void IParent<RoleException>.AddChild(RoleException child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				RoleExceptions = Collections.Initialize(RoleExceptions, this, RoleExceptionsCollectionMetadata);
				// Sets _roleExceptionsIsLoaded only under the SetModelFieldIsLoadedOnAdd feature.
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					_roleExceptionsIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(RoleExceptions.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(RoleExceptionsCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<RoleException>.RemoveChild(RoleException child)
		{
			// -1 again stands in the removal index argument.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(RoleExceptions.Remove(child));
			});

			OnCollectionUpdate(RoleExceptionsCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Forwards the role exception update with its original metadata and owner, then calls
		/// OnAfterChildUpdated.
		/// </summary>
		void IParent<RoleException>.OnChildUpdate(RoleException child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(RoleExceptionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<RoleException>.GetChildCollectionMetadata(RoleException child)
		{
			return RoleExceptionsCollectionMetadata;
		}

		ISSCollection<RoleException> IParent<RoleException>.GetChildCollection(RoleException child)
		{
			return RoleExceptions;
		}

		/// <summary>
		/// Adds an image under the same scope-cache wrapper used for every other child kind.
		/// </summary>
		void IParent<Image>.AddChild(Image child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				// Images is refreshed through Collections.Initialize so that the add below lands
				// in the collection this owner holds.
				Images = Collections.Initialize(Images, this, ImagesCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// _imagesIsLoaded is set only when the feature value is on.
					_imagesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(Images.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(ImagesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Image>.RemoveChild(Image child)
		{
			// Images are removed with -1 as the reported index.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(Images.Remove(child));
			});

			// ChildDeleted on the images metadata comes before OnAfterChildRemoved.
			OnCollectionUpdate(ImagesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Image changes reach listeners as ChildUpdated on the images collection.
		/// </summary>
		void IParent<Image>.OnChildUpdate(Image child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(ImagesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Image>.GetChildCollectionMetadata(Image child)
		{
			return ImagesCollectionMetadata;
		}

		ISSCollection<Image> IParent<Image>.GetChildCollection(Image child)
		{
			return Images;
		}

		/// <summary>
		/// Adds a locale: the collection is initialized and the loaded field may be set, then the
		/// add happens inside the wrapper and the notifications follow outside it.
		/// </summary>
		void IParent<Locale>.AddChild(Locale child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Locales = Collections.Initialize(Locales, this, LocalesCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// Marks locales as loaded only under the feature flag.
					_localesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(Locales.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(LocalesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Locale>.RemoveChild(Locale child)
		{
			// Locale removal also reports -1 as the index.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(Locales.Remove(child));
			});

			OnCollectionUpdate(LocalesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Routes a locale's change to the locales collection update, keeping the caller's
		/// ignoreChangeTracking value.
		/// </summary>
		void IParent<Locale>.OnChildUpdate(Locale child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(LocalesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Locale>.GetChildCollectionMetadata(Locale child)
		{
			return LocalesCollectionMetadata;
		}

		ISSCollection<Locale> IParent<Locale>.GetChildCollection(Locale child)
		{
			return Locales;
		}

		/// <summary>
		/// Adds a resource following the shared add sequence.
		/// </summary>
		void IParent<Resource>.AddChild(Resource child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Resources = Collections.Initialize(Resources, this, ResourcesCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// _resourcesIsLoaded follows the feature flag, the same as the other loaded
					// fields.
					_resourcesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(Resources.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(ResourcesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Resource>.RemoveChild(Resource child)
		{
			// Resources are removed with the index left at -1.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(Resources.Remove(child));
			});

			OnCollectionUpdate(ResourcesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// A resource update becomes ChildUpdated on ResourcesCollectionMetadata, then
		/// OnAfterChildUpdated runs.
		/// </summary>
		void IParent<Resource>.OnChildUpdate(Resource child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(ResourcesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Resource>.GetChildCollectionMetadata(Resource child)
		{
			return ResourcesCollectionMetadata;
		}

		ISSCollection<Resource> IParent<Resource>.GetChildCollection(Resource child)
		{
			return Resources;
		}

		/// <summary>
		/// Adds a script; the optional loaded flag and the add both happen inside the wrapper.
		/// </summary>
		void IParent<Script>.AddChild(Script child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Scripts = Collections.Initialize(Scripts, this, ScriptsCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// With the feature on, adding a script marks the scripts field as loaded.
					_scriptsIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(Scripts.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(ScriptsCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Script>.RemoveChild(Script child)
		{
			// Script removal passes -1 to OnAfterChildRemoved.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(Scripts.Remove(child));
			});

			OnCollectionUpdate(ScriptsCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Script changes travel up as ChildUpdated on the scripts collection with the original
		/// change details.
		/// </summary>
		void IParent<Script>.OnChildUpdate(Script child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(ScriptsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Script>.GetChildCollectionMetadata(Script child)
		{
			return ScriptsCollectionMetadata;
		}

		ISSCollection<Script> IParent<Script>.GetChildCollection(Script child)
		{
			return Scripts;
		}

		/// <summary>
		/// Adds a reference under the same wrapper, forwarding the caller's lazy-loading flag.
		/// </summary>
		void IParent<Reference>.AddChild(Reference child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				References = Collections.Initialize(References, this, ReferencesCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// Sets _referencesIsLoaded when SetModelFieldIsLoadedOnAdd is on.
					_referencesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(References.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(ReferencesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Reference>.RemoveChild(Reference child)
		{
			// The removal index for references stays -1.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(References.Remove(child));
			});

			// Listeners on the references collection hear of the deletion before the after-remove
			// hook runs.
			OnCollectionUpdate(ReferencesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		void IParent<Reference>.OnChildUpdate(Reference child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(ReferencesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Reference>.GetChildCollectionMetadata(Reference child)
		{
			return ReferencesCollectionMetadata;
		}

		ISSCollection<Reference> IParent<Reference>.GetChildCollection(Reference child)
		{
			return References;
		}

		/// <summary>
		/// Adds an anonymous structure with the same initialize-then-add order.
		/// </summary>
		void IParent<AnonymousStructure>.AddChild(AnonymousStructure child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				AnonymousStructures = Collections.Initialize(AnonymousStructures, this, AnonymousStructuresCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// The anonymous structures loaded field changes only under the feature flag.
					_anonymousStructuresIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(AnonymousStructures.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(AnonymousStructuresCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AnonymousStructure>.RemoveChild(AnonymousStructure child)
		{
			// Removing an anonymous structure reports -1 as the index.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(AnonymousStructures.Remove(child));
			});

			OnCollectionUpdate(AnonymousStructuresCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Anonymous structure changes are forwarded as ChildUpdated with the original metadata and
		/// owner.
		/// </summary>
		void IParent<AnonymousStructure>.OnChildUpdate(AnonymousStructure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(AnonymousStructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AnonymousStructure>.GetChildCollectionMetadata(AnonymousStructure child)
		{
			return AnonymousStructuresCollectionMetadata;
		}

		ISSCollection<AnonymousStructure> IParent<AnonymousStructure>.GetChildCollection(AnonymousStructure child)
		{
			return AnonymousStructures;
		}

		/// <summary>
		/// Adds a list type; OnAfterChildAdded runs before the ChildCreated update.
		/// </summary>
		void IParent<ListType>.AddChild(ListType child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				ListTypes = Collections.Initialize(ListTypes, this, ListTypesCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// Marks list types as loaded under the feature flag only.
					_listTypesIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(ListTypes.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(ListTypesCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<ListType>.RemoveChild(ListType child)
		{
			// -1 is the index given for a removed list type.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(ListTypes.Remove(child));
			});

			OnCollectionUpdate(ListTypesCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// A list type update becomes ChildUpdated on the list types collection.
		/// </summary>
		void IParent<ListType>.OnChildUpdate(ListType child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(ListTypesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<ListType>.GetChildCollectionMetadata(ListType child)
		{
			return ListTypesCollectionMetadata;
		}

		ISSCollection<ListType> IParent<ListType>.GetChildCollection(ListType child)
		{
			return ListTypes;
		}

		/// <summary>
		/// Adds an entity diagram through the same wrapped initialize-and-add step.
		/// </summary>
		void IParent<Flows.EntityDiagram>.AddChild(Flows.EntityDiagram child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				EntityDiagrams = Collections.Initialize(EntityDiagrams, this, EntityDiagramsCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// _entityDiagramsIsLoaded is set only when the feature value is on.
					_entityDiagramsIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(EntityDiagrams.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(EntityDiagramsCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<Flows.EntityDiagram>.RemoveChild(Flows.EntityDiagram child)
		{
			// Entity diagram removal uses -1 as the index.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(EntityDiagrams.Remove(child));
			});

			OnCollectionUpdate(EntityDiagramsCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Entity diagram changes surface as ChildUpdated on EntityDiagramsCollectionMetadata.
		/// </summary>
		void IParent<Flows.EntityDiagram>.OnChildUpdate(Flows.EntityDiagram child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(EntityDiagramsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Flows.EntityDiagram>.GetChildCollectionMetadata(Flows.EntityDiagram child)
		{
			return EntityDiagramsCollectionMetadata;
		}

		ISSCollection<Flows.EntityDiagram> IParent<Flows.EntityDiagram>.GetChildCollection(Flows.EntityDiagram child)
		{
			return EntityDiagrams;
		}

		/// <summary>
		/// Adds a user script action following the shared add sequence.
		/// </summary>
		void IParent<ScriptFlows.UserScriptAction>.AddChild(ScriptFlows.UserScriptAction child, bool isLazyLoading)
		{

			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				UserScriptActions = Collections.Initialize(UserScriptActions, this, UserScriptActionsCollectionMetadata);
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// The user script actions loaded field follows the SetModelFieldIsLoadedOnAdd
					// flag.
					_userScriptActionsIsLoaded = true;
				}
				DebugExtensions.AndCheckResult(UserScriptActions.Add(child));
			});
			OnAfterChildAdded(child);

			OnCollectionUpdate(UserScriptActionsCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<ScriptFlows.UserScriptAction>.RemoveChild(ScriptFlows.UserScriptAction child)
		{
			// User script action removal reports -1 as the index.
			int index = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				DebugExtensions.AndCheckResult(UserScriptActions.Remove(child));
			});

			// ChildDeleted is raised before OnAfterChildRemoved, as for every other type here.
			OnCollectionUpdate(UserScriptActionsCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, index);
		}

		/// <summary>
		/// Forwards a user script action's change with its original metadata, owner and tracking
		/// flag.
		/// </summary>
		void IParent<ScriptFlows.UserScriptAction>.OnChildUpdate(ScriptFlows.UserScriptAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(UserScriptActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// Returns the same metadata for every user script action, since the argument is not read.
		/// </summary>
		CollectionMetadata IParent<ScriptFlows.UserScriptAction>.GetChildCollectionMetadata(ScriptFlows.UserScriptAction child)
		{
			return UserScriptActionsCollectionMetadata;
		}
	}
}
