/*
 * Defines the shared base for role objects in an eSpace model. A role holds a name, a description,
 * an IsPersistent flag, an optional model folder and a child collection of role actions. Every
 * property setter follows the same steps: exit early if the value is unchanged, take the write
 * lock, record an undo entry, assign the field, then raise an update notification. Lifecycle hooks
 * for init, signature deserialization and import or merge refresh make sure the role has its
 * CheckRole, GrantRole and RevokeRole actions and a RoleException, and that permission nodes get
 * an entry for it. Binary and XML serializers read and write the fields in matching order, and a
 * nested scope cache exposes the role actions to scope lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    #region Abstract Role
    public abstract class AbstractRole : AbstractObject, IReferedInScope, IReferedByName, IWatchable, IObjectWithExtendedActions, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer, IParent<AbstractRoleAction>
    {
        #region RoleActions
        /// <summary>
        /// Returns the first role action of the requested subtype, or null when there is none. The
        /// result is only used to test whether that kind of action already exists.
        /// </summary>
        private ActionType GetRoleAction<ActionType>() where ActionType : AbstractRoleAction
        {
            return RoleActions.OfType<ActionType>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the constructor only when no action of that type exists, so repeated migration or
        /// import passes do not add duplicates. The constructed object is discarded here, so any
        /// attaching to this role has to happen inside the constructor call.
        /// </summary>
        private void CreateRoleActionIfNeeded<ActionType>(Func<ActionType> constructor) where ActionType : AbstractRoleAction
        {
            if (GetRoleAction<ActionType>() == null)
                constructor();
        }
        #endregion

        /// <summary>
        /// Invalidation works at eSpace level, not per referer: every top-level scope-entry cache
        /// of the owning eSpace is invalidated, whoever actually refers to this role.
        /// </summary>
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }
        #region IReferedByName
        /// <summary>
        /// For a role named "Manager", a RoleException or Permission referer gets "Manager". Any
        /// other referer, including null, gets "Roles.Manager".
        /// </summary>
        public override string GetNameUsedInReference(AbstractObject referer)
        {
            if ((referer != null) && ((referer is RoleException) || (referer is Permission)))
                return Name;
            else
                return "Roles." + Name;
        }
        #endregion
        #region IWatchable

        public bool IsIndeedWatchable
        {
            get
            {
                return true;
            }
        }
        #endregion
        #region OnAfterInit
        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // Every role gets a CheckRole action, system roles included. Grant, revoke and the
            // RoleException below are created only for roles that are not SystemRole.
            new RoleActions.CheckRole(this);
            if (!(this is SystemRole))
            {
                new RoleActions.GrantRole(this);
                new RoleActions.RevokeRole(this);
                new RoleException(OwnerESpace, this);
            }

            // Runs after the actions exist, so each new role also gets a Permission on nodes that
            // already grant the registered role.
            RefreshPermissions();
        }
        /// <summary>
        /// Creates each of the three actions only when it is missing, and the RoleException only
        /// when none is found. There is no SystemRole test on this path, so every role that passes
        /// through it is handled the same way.
        /// </summary>
        public override void OnAfterSignatureDeserialization()
        {
            base.OnAfterSignatureDeserialization();
            // Handle migration from old versions (this is already in OnAfterInit, but OnAfterInit is not called when the role is being created in the server)
            CreateRoleActionIfNeeded(() => new RoleActions.CheckRole(this));
            CreateRoleActionIfNeeded(() => new RoleActions.GrantRole(this));
            CreateRoleActionIfNeeded(() => new RoleActions.RevokeRole(this));

            if(AssociatedException == null)
                new RoleException(OwnerESpace, this);
        }
        #endregion
        #region RefreshState
        /// <summary>
        /// Only ImportedObject and MergedObject reasons do extra work. Missing GrantRole and
        /// RevokeRole actions and a missing exception are added, and then permissions are
        /// refreshed. CheckRole is not created on this path. Every other reason only runs the base
        /// refresh.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if(reason is RefreshReason.ImportedObject or RefreshReason.MergedObject)
            {
                // Asserts that the imported or merged object is not a SystemRole before any
                // actions are created for it.
                this.MustNotBe<SystemRole>();

                CreateRoleActionIfNeeded(() => new RoleActions.GrantRole(this));
                CreateRoleActionIfNeeded(() => new RoleActions.RevokeRole(this));

                if (AssociatedException == null)
                    new RoleException(OwnerESpace, this);
            }

            if (reason is RefreshReason.ImportedObject or RefreshReason.MergedObject)
            {
                RefreshPermissions();
            }
        }

        /// <summary>
        /// Walks every INodeWithPermissions in the eSpace. A node gets a new Permission for this
        /// role only if one of its permissions is for the Registered role and none is for this
        /// role. Examples: a node granting Registered gains an entry for a new role "Manager"; a
        /// node granting only Anonymous is left alone; a node that already lists this role is
        /// skipped, so there are no duplicates.
        /// </summary>
        private void RefreshPermissions()
        {
            OwnerESpace.GetAllChildrenOfType<INodeWithPermissions>().Where(node => node.Permissions.Any(perm => perm.Role.IsRegistered) && !node.Permissions.Any(perm => perm.Role == this)).Apply(node => new Permission((IParent<Permission>)node, this));
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Identity comes from the object key compared with FixedKeys.Registered, not from the
        /// name, so renaming does not change it.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                return this.Key == FixedKeys.Registered;
            }
        }

        public bool IsAnonymous
        {
            get
            {
                return this.Key == FixedKeys.Anonymous;
            }
        }
        #endregion
        /// <summary>
        /// Linear search of the eSpace's RoleExceptions for the first one whose Role is this role.
        /// It returns null when none is found and, unlike RoleException below, it does not react to
        /// duplicates.
        /// </summary>
        public RoleException AssociatedException
        {
            get
            {
                return OwnerESpace.RoleExceptions.FirstOrDefault(exc => exc.Role == this);
            }
        }

        /// <summary>
        /// Roles are hidden from scope when the context is inside a screen or a client-side
        /// context. Otherwise the base decision applies.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor prop)
        {
            return (context != null && context.IsInsideScreenOrClientSideContext()) || base.ExcludeFromScope(context, prop);
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // IsPersistent is locked exactly when this is a new-runtime object. Every other
            // property falls through to the base rule.
            if (prop == IsPersistentPropertyDescriptor)
                return this.IsNewRuntimeObject();

            return base.PropertyIsReadOnly(prop);
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // In a new-runtime eSpace a role must be persistent. The message carries the role's
            // display name and its parent's display name.
            if ((OwnerESpace.IsNewRuntime) && (!IsPersistent))
                addMessage(new VerifyMessage(this, VerifyMessageId.ReferenceRole_IsPersistent, new[] { DisplayName, GetParent().DisplayName }));
        }

        /// <summary>
        /// SystemRole always yields null. Otherwise the eSpace exceptions for this role are
        /// collected: zero matches gives null, one gives that exception, and more than one throws a
        /// RecoverableException whose recovery action removes the extras.
        /// </summary>
        public RoleException RoleException
        {
            get
            {
                if (this is SystemRole)
                    return null;

                var matches = OwnerESpace.RoleExceptions.Where(pe => pe.Role == this).ToList();

                switch (matches.Count)
                {
                    case 0:
                        return null;
                    case 1:
                        return matches[0];
                    default:
                        throw new RecoverableException("Duplicate Role Exception found. This exception will remove all duplicates.", null, () =>
                        {
                            // Recovery keeps the first match and deletes the rest, redirecting
                            // their references to the kept one. For matches [A, B, C], A stays,
                            // and B and C are deleted with A as their replacement.
                            var exceptionToKeep = matches[0];
                            matches.RemoveAt(0);
                            matches.ForEach(re => re.DeleteAndSetReplacement(exceptionToKeep));
                        });
                }
            }
        }


        #region //--- Base Implementation ---
        #pragma warning disable S3218
        /// <summary>
        /// Each concrete role supplies its kind. The sealed AbstractObjectKind below returns it, so
        /// base-class code always sees the role-specific kind.
        /// </summary>
        public abstract AbstractRoleKind AbstractRoleKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractRoleKind;
            }
        }
        #endregion //--- Base Implementation ---
        #pragma warning restore S3218

        #region //--- Name Property ---
        #region Fields
        /// <summary>
        /// Backing field for Name. Outside SetName it is written directly only by the undo setter,
        /// the binary constructor and LoadPropertyAttributes, and those paths skip name-clash
        /// handling and notifications.
        /// </summary>
        private string _name;

        /// <summary>
        /// The getter and setter delegates are handed to Undo.Operations.CreateChangeField, so the
        /// undo record works on the raw field rather than through SetName.
        /// </summary>
        public static readonly Func<AbstractRole, string> _nameGetter = (obj => obj._name);

        public static readonly Action<AbstractRole, string> _nameSetter = ((obj, val) => obj._name = val);
        #endregion //--- Fields ---

        #region Metadata
        #pragma warning disable IDE0060

        /// <summary>
        /// This metadata object is the key for the Name property in serialization checks, merge
        /// skip decisions and OnPropertyUpdate notifications.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", nameof(Name), true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);
        #pragma warning restore IDE0060
        #endregion //--- Metadata ---

        #region Descriptor
        /// <summary>
        /// The descriptor's setter routes through the public SetName, so edits from property
        /// tooling get name-clash resolution. buildMetadata simply returns the static
        /// NamePropertyMetadata.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractRole> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractRole>(
          new PropertyDescriptorInfo
          (
            /* type */        PropertyType.BridaNiaName,
            /* name */        "Name",
            /* caption */     "Name",
            /* description */ null,
            /* categorty */   null,

            false,
            false,
            false,
            true,
            true,

            false,
            false,

            /* getMasterValue */  (obj => { return null; }),
            null
          ),
          /* buildMetadata */   (o => NamePropertyMetadata), /* needed for static initializations on the Metadata
  property, to be bypassed before the expression above is called */

          /* getter */ (obj => obj.Name),
          /* setter */ ((obj, val) => obj.SetName(val)));
        #endregion //--- Descriptor ---

        #region Indexers
        public sealed override string Name
        {
            get
            {
                return _name;
            }
        }
        #endregion  //--- Indexers ---

        #region Setter
        /// <summary>
        /// The public entry point always uses PropertyChanged, so callers, including the
        /// constructors, get clash resolution.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        #pragma warning disable S4201
        /// <summary>
        /// The value is first normalized: empty strings are fixed up and newlines removed. Clash
        /// resolution applies only to PropertyChanged, so a merge keeps the foreign name as given.
        /// An unchanged value does nothing at all: no lock, no undo, no notification.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            // avoid name conflicts
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback gets the old and the new name, and the eSpace can
                    // suppress it through SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(_name, value, reason);

                    // The undo record is created before the assignment so that it captures the old
                    // name.
                    Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;

                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #pragma warning restore S4201
        #endregion  //--- Setter ---
        #endregion //--- Name Property ---

        #region //--- Description Property ---
        #region Fields
        /// <summary>
        /// Backing field for Description. It is normalized on set and limited to 2000 characters by
        /// ValidateProperties.
        /// </summary>
        private string _description;

        public static readonly Func<AbstractRole, string> _descriptionGetter = (obj => obj._description);

        public static readonly Action<AbstractRole, string> _descriptionSetter = ((obj, val) => obj._description = val);
        #endregion //--- Fields ---

        #region Metadata

        /// <summary>
        /// Metadata key for Description, used by the serializers, merge and change notifications.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", nameof(Description), true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        #endregion //--- Metadata ---

        #region Descriptor
        /// <summary>
        /// The setter goes through the Description property, so tool edits take the lock, undo and
        /// notify path. The master value is always null.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<AbstractRole> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractRole>(
          new PropertyDescriptorInfo
          (
            /* type */        PropertyType.Text,
            /* name */        "Description",
            /* caption */     "Description",
            /* description */ null,
            /* categorty */   null,

            false,
            false,
            false,
            true,
            true,

            true,
            false,

            /* getMasterValue */  (obj => { return null; }),
            null
          ),
          /* buildMetadata */   (o => DescriptionPropertyMetadata), /* needed for static initializations on the Metadata
  property, to be bypassed before the expression above is called */

          /* getter */ (obj => obj.Description),
          /* setter */ ((obj, val) => obj.Description = val));
        #endregion //--- Descriptor ---

        #region Setter

        /// <summary>
        /// Normalizes newlines instead of removing them, so a description can span several lines,
        /// unlike a name. There is no clash check. An equal value is a no-op; otherwise the undo
        /// entry is recorded before the assignment, under the write lock.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
          value = value.FixEmptyStringAndNormalizeNewLines();

          if (_description != value)
          {
              EnterWriteLock();
              try
              {
                  Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                  _description = value;

                  OnPropertyUpdate(DescriptionPropertyMetadata);
              }
              finally
              {
                  ExitWriteLock();
              }
          }
        }
        #endregion  //--- Setter ---

        #region Getter

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
              SetDescription(value, SetReason.PropertyChanged);
            }
        }
        #endregion  //--- Getter ---
        #endregion //--- Description Property ---

        #region //--- IsPersistent Property ---
        #region Fields
        /// <summary>
        /// Backing field for IsPersistent. New roles have it forced to true by
        /// InitializeDefaultValues.
        /// </summary>
        private bool _isPersistent;

        public static readonly Func<AbstractRole, bool> _isPersistentGetter = (obj => obj._isPersistent);

        public static readonly Action<AbstractRole, bool> _isPersistentSetter = ((obj, val) => obj._isPersistent = val);
        #endregion //--- Fields ---

        #region Metadata

        /// <summary>
        /// Metadata key for IsPersistent, used by the serializers, merge and notifications.
        /// </summary>
        public static readonly PropertyMetadata IsPersistentPropertyMetadata = new PropertyMetadata("IsPersistent", nameof(IsPersistent), false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        #endregion //--- Metadata ---

        #region Descriptor
        /// <summary>
        /// Shown under the "Advanced" category. Its master value comes from
        /// IsPersistentDefaultValue, which is always true.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<AbstractRole> IsPersistentPropertyDescriptor = new BooleanPropertyDescriptor<AbstractRole>(
          new PropertyDescriptorInfo
          (
            /* type */        PropertyType.Boolean,
            /* name */        "IsPersistent",
            /* caption */     "Is Persistent",
            /* description */ null,
            /* categorty */   "Advanced",

            false,
            false,
            false,
            true,
            true,

            false,
            false,

            /* getMasterValue */  (obj => { return ((AbstractRole)obj).IsPersistentDefaultValue; }),
            null
          ),
          /* buildMetadata */   (o => IsPersistentPropertyMetadata), /* needed for static initializations on the Metadata
  property, to be bypassed before the expression above is called */

          /* getter */ (obj => obj.IsPersistent),
          /* setter */ ((obj, val) => obj.IsPersistent = val));
        #endregion //--- Descriptor ---

        #region Setter

          /// <summary>
          /// Same lock, undo and notify sequence as the other setters, with no normalization.
          /// Writing the current value changes nothing.
          /// </summary>
          private void SetIsPersistent(bool value, SetReason reason)
          {
              if (_isPersistent != value)
              {
                  EnterWriteLock();
                  try
                  {
                      Undo.Operations.CreateChangeField(this, _isPersistentGetter, _isPersistentSetter, IsPersistentPropertyDescriptor.PropertyCSharpType);
                      _isPersistent = value;

                      OnPropertyUpdate(IsPersistentPropertyMetadata);
                  }
                  finally
                  {
                      ExitWriteLock();
                  }
              }
          }
        #endregion  //--- Setter ---

        #region Getter
        public bool IsPersistent
        {
            get
            {
                return _isPersistent;
            }
            set
            {
              SetIsPersistent(value, SetReason.PropertyChanged);
            }
        }
        #endregion  //--- Getter ---
        #endregion //--- IsPersistent Property ---

        #region //--- Folder Property ---
        #region Fields
        /// <summary>
        /// Specifies the folder in which a service studios element is stored.
        /// </summary>
        private AbstractModelFolder _folder;

        /// <summary>
        /// Raw-field accessors for the folder, given to the undo system so undo restores the field
        /// without running SetFolder.
        /// </summary>
        public static readonly Func<AbstractRole, AbstractModelFolder> _folderGetter = (obj => obj._folder);

        public static readonly Action<AbstractRole, AbstractModelFolder> _folderSetter = ((obj, val) => obj._folder = val);
        #endregion //--- Fields ---

        #region Metadata
        /// <summary>
        /// Metadata key for Folder, used by the serializers, merge skip decisions, notifications
        /// and IObjectWithModelFolder.
        /// </summary>
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", nameof(Folder), true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
        #endregion //--- Metadata ---

        #region Descriptor
        /// <summary>
        /// Model-object descriptor for the folder. Its setter goes through Folder, so tool edits
        /// pass through folder validation.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractRole, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractRole, AbstractModelFolder>(
          new PropertyDescriptorInfo
          (
            /* type */        PropertyType.ModelFolder,
            /* name */        "Folder",
            /* caption */     "Folder",
            /* description */ null,
            /* categorty */   null,

            false,
            false,
            false,
            false,
            false,

            true,
            false,

            /* getMasterValue */  (obj => { return null; }),
            null
          ),
          /* buildMetadata */   (o => FolderPropertyMetadata), /* needed for static initializations on the Metadata
  property, to be bypassed before the expression above is called */

          /* getter */ (obj => obj.Folder),
          /* setter */ ((obj, val) => obj.Folder = val));
        #endregion //--- Descriptor ---

        #region Setter

        /// <summary>
        /// Only a PropertyChanged reason runs ValidateFolderChange, which can replace the value
        /// through ref. Merge and reference replacement skip it. After the undo entry and the
        /// assignment, the new folder registers this role as a referer and the previous one
        /// unregisters it, which keeps folder referer lists in line with _folder.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);

                    // The old folder is captured before the field is overwritten, so its referer
                    // entry can still be removed afterwards.
                    var previousFolder = _folder;
                    Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }
                    if (previousFolder != null)
                    {
                        previousFolder.RemoveReferer(this);
                    }

                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion  //--- Setter ---

        #region Getter

        public AbstractModelFolder Folder
        {
            get
            {
                return _folder;
            }
            set
            {
                SetFolder(value, SetReason.PropertyChanged);
            }
        }
        #endregion  //--- Getter ---
        #endregion //--- Folder Property ---

        #region //--- Properties ---
        /// <summary>
        /// Static cache shared by all roles and subclasses. It is built lazily on first read from
        /// base.Properties plus the four role descriptors, and reused afterwards.
        /// </summary>
        private static PropertyDescriptor[] properties = null;

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, IsPersistentPropertyDescriptor, FolderPropertyDescriptor }).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// Resolves the four role property names locally. Any other name is delegated to the base
        /// class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name)
                return DescriptionPropertyDescriptor;
            if (name == IsPersistentPropertyDescriptor.Name)
                return IsPersistentPropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Descriptions longer than 2000 characters produce a verify message through
            // addMessage.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }
        #endregion //--- Properties ---

        #region //--- RoleActions Children ---
        #region Definition
        /// <summary>
        /// Starts as an empty placeholder. AddChild or InitializeCollectionDuringLoad replace it
        /// with a real collection owned by this role.
        /// </summary>
        private ISSCollection<AbstractRoleAction> _roleActions = Collections.EmptyCollection<AbstractRoleAction>();

        public static readonly Func<AbstractRole, ISSCollection<AbstractRoleAction>> _roleActionsGetter = (obj => obj._roleActions);

        public static readonly Action<AbstractRole, ISSCollection<AbstractRoleAction>> _roleActionsSetter = ((obj, val) => obj._roleActions = val);

        public ISSCollection<AbstractRoleAction> RoleActions
        {
            get
            {
                return _roleActions;
            }
            // The setter is private and records an undo change before swapping the collection
            // instance, so an undo can restore the placeholder.
            private set
            {
                if (_roleActions != value)
                {
                    Undo.Operations.CreateChangeField(this, _roleActionsGetter, _roleActionsSetter);
                    _roleActions = value;
                }
            }
        }
        #endregion //--- Definition ---

        #region Metadata

        /// <summary>
        /// Describes the RoleActions child collection; it is referenced by loading, saving, scope
        /// caching and collection-update notifications.
        /// </summary>
        public static readonly CollectionMetadata RoleActionsCollectionMetadata =
        new CollectionMetadata
        (CollectionIndex.RoleActions, "RoleActions", false, false, false, false, true, true, false, null, "All", false,
        typeof(AbstractRoleActionKind), false, false, false, false, false, false, false, false, false, false);
        #endregion //--- Metadata ---

        #region Collection Methods

        /// <summary>
        /// For the RoleActions index, only role-action kinds that report IsAllowedIn for this role
        /// are accepted. Other indexes are delegated.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.RoleActions)
            {
                return childKind is AbstractRoleActionKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.RoleActions)
            {
                return _roleActions;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// During load, the collection must already be read-only or, with the feature flag, allowed
        /// to hold system objects. If it is empty, a new collection sized to capacity is created.
        /// If not, every existing entry must come from the system structure, and they are carried
        /// into a larger collection. Example: 2 attached system actions and capacity 3 give a
        /// collection sized 5 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.RoleActions)
            {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    (_roleActions.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                else
                {
                    _roleActions.IsReadOnly.MustBeTrue();
                }
                #pragma warning disable S2589 // Boolean expressions should not be gratuitous
                if (_roleActions.IsEmpty())
                {
                    _roleActions = Collections.CreateSSCollection<AbstractRoleAction>(this, RoleActionsCollectionMetadata, capacity);
                }
                #pragma warning restore S2589 // Boolean expressions should not be gratuitous
                else
                {
                    _roleActions.All(x => x.FromSystemStructure).MustBeTrue();
                    var attachedRoleActions = _roleActions;
                    _roleActions = Collections.CreateSSCollection<AbstractRoleAction>(this, RoleActionsCollectionMetadata, capacity + attachedRoleActions.Count);
                    _roleActions.AddAll(attachedRoleActions);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.RoleActions)
            {
                return this.RoleActions.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion //--- Collection Methods ---

        #region Add, Remove, Update and other few methods related with the children inside this collection.
        /// <summary>
        /// Inside the eSpace's scope-cache-affecting change, Initialize turns the placeholder into
        /// a real collection through the undo-recorded setter, and the child is added with its
        /// result checked. The child-added hook then runs before the ChildCreated collection
        /// notification.
        /// </summary>
        void IParent<AbstractRoleAction>.AddChild(AbstractRoleAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                RoleActions = RoleActions.Initialize(this, RoleActionsCollectionMetadata);
                RoleActions.Add(child).AndCheckResult();
            });


            OnAfterChildAdded(child);

            OnCollectionUpdate(RoleActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The removal runs inside the scope-cache wrapper with lazy loading off. Here the
        /// ChildDeleted notification is raised before OnAfterChildRemoved, the reverse of the order
        /// in AddChild.
        /// </summary>
        void IParent<AbstractRoleAction>.RemoveChild(AbstractRoleAction child)
        {
            int _RoleActionsIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                RoleActions.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(RoleActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, _RoleActionsIndex);
        }

        /// <summary>
        /// A child change is forwarded as a ChildUpdated collection notification, passing along the
        /// original metadata, its owner and the change-tracking flag, and then the child-updated
        /// hook runs.
        /// </summary>
        void IParent<AbstractRoleAction>.OnChildUpdate(AbstractRoleAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(RoleActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractRoleAction>.GetChildCollectionMetadata(AbstractRoleAction child)
        {
            return RoleActionsCollectionMetadata;
        }

        ISSCollection<AbstractRoleAction> IParent<AbstractRoleAction>.GetChildCollection(AbstractRoleAction child)
        {
            return this.RoleActions;
        }

        /// <summary>
        /// Any role-action kind maps to the RoleActions collection. Other kinds are resolved by the
        /// base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractRoleActionKind)
            {
                return RoleActionsCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion //--- Add, Remove, Update and other few methods related with the children inside this collection. ---
        #endregion //--- RoleActions Children ---

        /// <summary>
        /// Always true. It is both the descriptor's master value and the value new roles are given.
        /// </summary>
        public bool IsPersistentDefaultValue
        {
            get
            {
                return true;
            }
        }

        #region Object Constructors, Serialization, Text Serialization, Cut/Copy&Paste 
        #region Constructors 
        /// <summary>
        /// Sets IsPersistent through the public setter, so the default is recorded for undo and
        /// notified. A flag that is already true is left alone.
        /// </summary>
        private void InitializeDefaultValues()
        {
            if (!IsPersistent)
                IsPersistent = IsPersistentDefaultValue;
        }

        /// <summary>
        /// Name and defaults are set under one write lock. SetName uses PropertyChanged here, so a
        /// new role's name is already clash-resolved.
        /// </summary>
        protected AbstractRole(AbstractObject parent, string name)
        : base(parent)
        {
            this._roleActions = Collections.EmptyCollection<AbstractRoleAction>();
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction sets no name and no defaults; the fields are expected to be filled
        /// later by a loader.
        /// </summary>
        protected AbstractRole(ObjectKey key)
        : base(key)
        {
            this._roleActions = Collections.EmptyCollection<AbstractRoleAction>();
        }

        protected internal AbstractRole(AbstractObject parent, ObjectKey key, string name)
        : base(parent, key)
        {
            this._roleActions = Collections.EmptyCollection<AbstractRoleAction>();
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        #endregion //--- Constructors ---

        #region Binary Serialization
        /// <summary>
        /// Field read order here must match the write order in Serialize: name, description,
        /// IsPersistent, folder, actions. A null action collection is replaced by the empty
        /// placeholder.
        /// </summary>
        protected AbstractRole(IUndoDeserializer reader)
        : base(reader)
        {
            this._roleActions = Collections.EmptyCollection<AbstractRoleAction>();
            reader.Read(out this._name);
            reader.Read(out this._description);
            reader.Read(out this._isPersistent);
            reader.Read(out this._folder);
            reader.Read(out this._roleActions);
            if(this._roleActions == null)
                this._roleActions = Collections.EmptyCollection<AbstractRoleAction>();
        }

        /// <summary>
        /// Each value is written only when the writer asks for that metadata, in the same order the
        /// deserializing constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(IsPersistentPropertyMetadata))
                writer.Write(_isPersistent);
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write(_folder);
            if (writer.ShouldSerialize(RoleActionsCollectionMetadata))
                writer.Write(this.RoleActions);
        }
        #endregion  //--- Serialization ---

        #region //--- Text Serialization & Cut-and-Paste ---

        /// <summary>
        /// Fields are assigned directly, bypassing setters, so loading does no clash resolution, no
        /// undo recording, no notification and no folder referer registration.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _isPersistent = loader.GetBoolean(IsPersistentPropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // A signature serializer writes the original name when there is one, rather than the
            // current name.
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, IsPersistentPropertyMetadata))
                saver.AddAttribute(IsPersistentPropertyMetadata, _isPersistent);
            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder != null ? _folder : null);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(RoleActionsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.RoleActions);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, RoleActionsCollectionMetadata))
            {
                // Children are written sorted by key, so the saved order does not depend on
                // insertion order.
                saver.SaveChildren(this, RoleActionsCollectionMetadata, this.RoleActions.OrderBy(o => o.Key), this.RoleActions.Count);
            }
        }
        #endregion //--- Text Serialization & Cut-and-Paste ---
        #endregion //--- Object Constructors, Serialization, Text Serialization, Cut/Copy&Paste ---

        #region References
        /// <summary>
        /// Only a replacement of the current folder matters. SetFolder with ReferenceReplaced skips
        /// validation but still records undo and moves referer registration. If the new object is
        /// not a folder, the cast yields null and the folder is cleared.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_folder != null && previousObject == _folder)
            {
                var realObject = newObject as AbstractModelFolder;

                #pragma warning disable S4201
                SetFolder(realObject, SetReason.ReferenceReplaced);
                #pragma warning restore S4201
            }
        }

        /// <summary>
        /// Asserts that change tracking is off, then clears the folder field directly, with no undo
        /// entry and no referer bookkeeping.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_folder != null && previousObject == _folder)
                _folder = null;
        }

        /// <summary>
        /// Yields the base referenced objects first, then the folder when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var child in base.ReferedObjects)
                    yield return child;

                if (_folder != null)
                    yield return _folder;

            }
        }
        #endregion //--- References ---

        #region Proper Event Handlers
        /// <summary>
        /// Raises update notifications only for the properties the merge reports as set, after the
        /// base class handles its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);

            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);

            if (wasSet(IsPersistentPropertyMetadata))
                OnPropertyUpdate(IsPersistentPropertyMetadata);

            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }

        /// <summary>
        /// Each property is either added to skippedProperties or copied from the foreign role with
        /// SetReason.Merge, which skips name-clash and folder validation. The foreign folder is
        /// mapped to its local counterpart, and a local match that is a zombie counts as no folder.
        /// For example, a foreign folder whose local match was deleted leaves the role with no
        /// folder.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignRole = (AbstractRole)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); } else { SetName(foreignRole.Name, SetReason.Merge); }
            if (Match.SkipProperty(DescriptionPropertyMetadata)) { skippedProperties.Add(DescriptionPropertyMetadata); } else { SetDescription(foreignRole.Description, SetReason.Merge); }
            if (Match.SkipProperty(IsPersistentPropertyMetadata)) { skippedProperties.Add(IsPersistentPropertyMetadata); } else { SetIsPersistent(foreignRole.IsPersistent, SetReason.Merge); }
            if (Match.SkipProperty(FolderPropertyMetadata)) 
            { 
                skippedProperties.Add(FolderPropertyMetadata); 
            } 
            else 
            { 
                var roleFolder = foreignRole.Folder;
                AbstractModelFolder matchedFolder = roleFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(roleFolder);
                if (matchedFolder != null && matchedFolder.IsZombie)
                    matchedFolder = null;
                SetFolder(matchedFolder, SetReason.Merge); 
            }
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After import or merge the folder value is coerced through its descriptor, which
                // may adjust a folder carried over from the other model.
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion //--- Proper Event Handlers ---

        #region IObjectWithWritableName
        /// <summary>
        /// A role name is never optional for writable-name handling.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                return false;
            }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }
        #endregion //--- IObjectWithWritableName ---

        #region IObjectWithModelFolder
        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get
            {
                return FolderPropertyMetadata;
            }
        }

        /// <summary>
        /// The folder acts as the parent in custom views. Without a folder this is null.
        /// </summary>
        public override AbstractObject CustomViewParent
        {
            get { return this.Folder; }
        }

        /// <summary>
        /// With folder "Admin" and base display name "Manager", the result is "Admin\Manager".
        /// Without a folder the base name is returned unchanged.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (this.Folder != null)
                return this.Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);

            return base.GetDisplayNameUsedInReference(referer);
        }
        #endregion //--- IObjectWithModelFolder ---

        #region IObjectWithDescription
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }

        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                // The complete description is just the Description property, with nothing
                // appended.
                return Description;
            }
        }
        #endregion //--- IObjectWithDescription ---

        #region DependantNameEvents
        /// <summary>
        /// Each role action is passed to the callback before the base class visits its own
        /// name-dependent children. An empty collection is skipped.
        /// </summary>
        protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
        {
            if (!this.RoleActions.IsEmpty())
            {
                foreach (var c in this.RoleActions)
                {
                    AbstractObject o = c;
                    action(o);
                }
            }
            base.ForEachNameDependentChildren(action);
        }
        #endregion //--- DependantNameEvents ---

        #region dPropertiesCollections
        /// <summary>
        /// Static, lazily built list: the four role descriptors plus a wrapper that exposes the
        /// RoleActions children as a property.
        /// </summary>
        static List<IPropertyDescriptor> specificProperties = null;

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if(specificProperties == null)
                {
                  specificProperties = new List<IPropertyDescriptor> {
                    NamePropertyDescriptor,
                      DescriptionPropertyDescriptor,
                      IsPersistentPropertyDescriptor,
                      FolderPropertyDescriptor,
                      new ChildrenWrapperPropertyDescriptor(CollectionIndex.RoleActions, "RoleActions")
                  };
                }
                return specificProperties;
            }
        }

        static List<IPropertyDescriptor> inheritedProperties = null;

        static List<IPropertyDescriptor> propertyCollection = null;

        #pragma warning disable S2696 // Classes that implement INotifyPropertyChanged should not do static property validation
        /// <summary>
        /// Built once under a lock on typeof(AbstractRole). inheritedProperties is an empty list
        /// here, so the result is this class's specific descriptors reordered by
        /// CustomizePropertiesOrder. Because the cache is static, it is shared by every role
        /// subclass.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractRole))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #pragma warning restore S2696 // Classes that implement INotifyPropertyChanged should not do static property validation
        #endregion //--- dPropertiesCollections ---

        #region InvalidateDependentsOnPropertyOrCollectionChange
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A rename invalidates the compilation-interface hashes of RoleExceptions referring to
            // this role and of its direct action signatures. The return means no other metadata is
            // handled here.
            if (metadata == NamePropertyMetadata)
            {
                this.ReferersOfType<RoleException>().Where(e => e.Role == this).Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
                return;
            }
        }
        #endregion //--- InvalidateDependentsOnPropertyOrCollectionChange ---

        #region AbstractRoleScopeEntry
        /// <summary>
        /// Scope entry for a role. Its type is the RoleId constant type resolved in the owner's
        /// eSpace, and it is read-only.
        /// </summary>
        protected class AbstractRoleScopeEntry : AbstractObjectScopeEntry
        {
            public override AbstractType Type
            {
                get
                {
                    return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.RoleId, Owner.OwnerESpace);
                }
            }

            public override bool IsReadOnly => true;

            private AbstractRole Owner => (AbstractRole)OwnerObject;

            public AbstractRoleScopeEntry(ScopeEntry parent, AbstractObject context, AbstractRole owner) : base(parent, context, owner) { }
        }
        #endregion //--- AbstractRoleScopeEntry ---

        #region AbstractRoleScopeCache
        /// <summary>
        /// Scope cache for a role. After the base entries it adds each role action, unless
        /// AvoidEntry rules out the RoleActions collection.
        /// </summary>
        protected class AbstractRoleScopeCache : AbstractObjectScopeCache
        {
            private AbstractRole Owner => (AbstractRole)owner;

            public AbstractRoleScopeCache(AbstractRole owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
                if (!AvoidEntry(AbstractRole.RoleActionsCollectionMetadata))
                {
                    Owner.RoleActions.Apply(obj => Add(obj));
                }
            }
        }
        #endregion //--- AbstractRoleScopeCache ---
    }
    #endregion //--- Abstract Role ---
}
