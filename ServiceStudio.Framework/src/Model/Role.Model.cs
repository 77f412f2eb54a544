/*
 * Adapts Role to the BridaNia IRole and IRoleSignature interfaces through explicit members that
 * forward to the role's own properties, and holds the private audit fields and Public flag with
 * their setters. Each SetX normalizes strings, compares against the stored field and, only on a
 * real change, takes the write lock, records an undo entry through the static getter and setter
 * pair, writes the field and raises a property update. The public properties call SetX with
 * SetReason.PropertyChanged, while merge calls the same methods with SetReason.Merge, so both
 * paths share the comparison, undo and event steps. IRoleSignature exposes a mostly read-only
 * view, including lookups of the check, grant and revoke role actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;

using DateTime = System.DateTime;

namespace ServiceStudio.Model
{
    // Element
    public partial class Role :
        BridaNia.Model.Logic.IRole
    {
        /// <summary>
        /// Setting through IRole goes through the public setter, so the value is normalized,
        /// recorded for undo and announced like a direct edit.
        /// </summary>
        string BridaNia.Model.Logic.IRole.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
            set
            {
                CreatedBy = value;
            }
        }

        string BridaNia.Model.Logic.IRole.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        BridaNia.Model.IFolder BridaNia.Model.Logic.IRole.Folder
        {
            get
            {
                // The getter casts Folder to IFolder; the setter converts the incoming folder with
                // TryCast to AbstractModelFolder, passing the interface property's name.
                return (BridaNia.Model.IFolder)Folder;
            }
            set
            {
                Folder = this.TryCast<AbstractModelFolder>(value, nameof(BridaNia.Model.Logic.IRole.Folder));
            }
        }

        bool BridaNia.Model.Logic.IRole.IsPersistent
        {
            get
            {
                return IsPersistent;
            }
            set
            {
                IsPersistent = value;
            }
        }

        string BridaNia.Model.Logic.IRole.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
            set
            {
                LastMergedBy = value;
            }
        }

        DateTime BridaNia.Model.Logic.IRole.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
            set
            {
                LastMergedDate = value;
            }
        }

        string BridaNia.Model.Logic.IRole.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
            set
            {
                LastModifiedBy = value;
            }
        }

        DateTime BridaNia.Model.Logic.IRole.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
            set
            {
                LastModifiedDate = value;
            }
        }

        bool BridaNia.Model.Logic.IRole.Public
        {
            get
            {
                return Public;
            }
            set
            {
                Public = value;
            }
        }

        /// <summary>
        /// Both IRole text-resource members are read-only; ids come from GetTextResourcesIds.
        /// </summary>
        IEnumerable<string> BridaNia.Model.Logic.IRole.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.IRole.Metadata
        {
            get
            {
                // Passes a delegate returning Metadata and an identity conversion from
                // AbstractMetadata to IMetadata, rather than the sequence itself.
                return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => Metadata, (ServiceStudio.Model.AbstractMetadata c) => c);
            }
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.IRole.TextResources
        {
            get
            {
                // Returns an empty sequence when TextResources is null or when its Resources is
                // null.
                return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        T BridaNia.Model.Logic.IRole.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates a metadata child of type T with this role as the first argument, null as the
            // second, and the given name and managedBy.
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void BridaNia.Model.Logic.IRole.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the BridaNia Culture value to a CultureInfo before calling the role's own
            // translation method.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.Logic.IRole.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
    }
    public partial class Role :
        BridaNia.Model.Logic.IRoleSignature
    {
        string BridaNia.Model.Logic.IRoleSignature.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
        }

        string BridaNia.Model.Logic.IRoleSignature.Description
        {
            get
            {
                return Description;
            }
        }

        BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IRoleSignature.Folder
        {
            get
            {
                // Returns Folder without a cast, unlike IRole.Folder, which casts to IFolder.
                return Folder;
            }
        }

        bool BridaNia.Model.Logic.IRoleSignature.IsPersistent
        {
            get
            {
                return IsPersistent;
            }
        }

        string BridaNia.Model.Logic.IRoleSignature.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
        }

        DateTime BridaNia.Model.Logic.IRoleSignature.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
        }

        string BridaNia.Model.Logic.IRoleSignature.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
        }

        DateTime BridaNia.Model.Logic.IRoleSignature.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
        }

        string BridaNia.Model.Logic.IRoleSignature.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // The signature's Name is writable and goes through SetName.
                SetName(value);
            }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.CheckRoleAction
        {
            get
            {
                // Picks the first role action of type CheckRole, or null if there is none; the
                // grant and revoke lookups below work the same way.
                return RoleActions.OfType<RoleActions.CheckRole>().FirstOrDefault();
            }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.GrantRoleAction
        {
            get
            {
                return RoleActions.OfType<RoleActions.GrantRole>().FirstOrDefault();
            }
        }

        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.RevokeRoleAction
        {
            get
            {
                return RoleActions.OfType<RoleActions.RevokeRole>().FirstOrDefault();
            }
        }
    }
    public partial class Role :
        AbstractRole
    {
        /// <summary>
        /// Until loading, merge or a setter fills them, the strings are null, the dates hold
        /// DateTime.MinValue and Public is false.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private bool _public;
        #region -Identifiers-
        /// <inheritdoc/>
        public sealed override AbstractRoleKind AbstractRoleKind
        {
            // Returns the shared instance of this role kind.
            get { return AbstractRoleKind<Kind>.Instance; }
        }
        #endregion

        #region Properties

        #region CreatedBy
        /// <summary>
        /// Text is normalized before comparing, so values that differ only in newlines or in how
        /// empty is written do not count as a change and record no undo step.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // A null value is passed straight to the normalizing extension.
            value = value.FixEmptyStringAndRemoveNewLines();

            // String != compares values ordinally, so assigning the same text again makes no undo
            // record and raises no event.
            if (_createdBy != value)
            {
                // The undo record is created before the field changes, so it captures the old
                // value; the lock keeps the record, the write and the notification together.
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastModifiedBy
        /// <summary>
        /// Same pattern as SetCreatedBy: normalize, compare, then record undo, write and notify
        /// under the write lock.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastModifiedDate
        /// <summary>
        /// DateTime != compares ticks only, so two values with the same ticks but a different Kind
        /// count as unchanged and are not written.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastMergedBy
        /// <summary>
        /// Same normalize, compare, undo, write and notify sequence as the other string setters.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastMergedDate
        /// <summary>
        /// Same ticks-only comparison as SetLastModifiedDate.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Public
        private void SetPublic(bool value, SetReason reason)
        {
            // No normalizing is needed for a bool; only a real change is recorded and announced.
            if (_public != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion
        /// <summary>
        /// The getter returns the stored field as is, so it can be null if the value was never set
        /// or loaded; the setter goes through SetCreatedBy.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        
        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        
        public System.DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        
        public string LastMergedBy
        {
            get
            {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        
        public System.DateTime LastMergedDate
        {
            get
            {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        
        public bool Public
        {
            get
            {
                return _public;
            }
            set
            {
                SetPublic(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region code1CP*PAPIS
        /// <inheritdoc/>
        public override bool Requires1CP
        {
            // A role reports Requires1CP as true.
            get { return true; }
        }
        #endregion
    }
}
