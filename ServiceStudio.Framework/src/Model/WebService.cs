/*
 * Models a SOAP web service element that sits directly under an ESpace. It holds scalar properties
 * (name, description, HTTP security mode, two access flags, created, modified and merged audit
 * fields, and an optional folder reference) and two child collections: web service methods and
 * metadata. Every property setter follows one pattern: normalize the value, compare it with the
 * field, take the write lock, record an undoable change through Operations.CreateChangeField,
 * assign, then raise OnPropertyUpdate. The same fields travel through parallel paths (binary undo
 * serialization, XML attribute load and save, merge from a matched foreign object, and the
 * descriptor lists used by the editor), so a new field has to appear in each of them to
 * round-trip. Licensing for HTTP security and integrated authentication is registered or removed
 * on the owning ESpace during RefreshState, not in the setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Links;
using ServiceStudio.Model;
using BridaNia.Model.Implementation.Enumerations;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Flows;
using BridaNia.Model.Types;
using BridaNia.Model.Implementation.Oml;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model {
    public sealed partial class WebService : AbstractObject, IObjectWithWritableName, IObjectWithChangeTracking, IObjectWithDescription, IObjectWithModelFolder, IReferer, IParent<WebServiceMethod>, IParent<AbstractMetadata> {
        /// <summary>
        /// Backing field for Name. Outside the load paths and the _nameSetter delegate, it is
        /// written only inside SetName, so that normalization, the clash check, undo recording and
        /// notifications all run.
        /// </summary>
        private string _name;
        private string _description;
        /// <summary>
        /// Transport security mode. RefreshState maps TwoWay and ADFSSupport to licensed features,
        /// and OnAfterInit switches new-runtime ESpaces to TwoWay when the object is created.
        /// </summary>
        private HTTPSecurityWithCertificates _httpSecurity;
        private bool _integratedAuthentication;
        private bool _internalAccess;
        /// <summary>
        /// Audit strings are normalized the same way as Name but get no clash check. Their
        /// descriptors below pass false for design-time editing, and merge copies them from the
        /// foreign object.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Optional folder reference. SetFolder keeps the folder's referer list in step with this
        /// field. ReplaceReferences and CleanupReferences update the field when the folder is
        /// swapped or removed.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Starts as a shared empty placeholder. A real per-object collection replaces it in one of
        /// two ways: through Initialize when the first child is added in AddChild, or in
        /// InitializeCollectionDuringLoad when loading allocates room for children.
        /// </summary>
        private ISSCollection<WebServiceMethod> _webServiceMethods = Collections.EmptyCollection<WebServiceMethod>();
        /// <summary>
        /// Same placeholder scheme as the methods collection, but ordered. Removal, order merging
        /// and saving rely on positions in this sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Records whether the cacheable methods collection has been materialized.
        /// EnsureCacheableCollectionIsLoaded reads and updates it through a ref parameter.
        /// InnerLoadChildren sets it, and AddChild sets it when the SetModelFieldIsLoadedOnAdd flag
        /// is on.
        /// </summary>
        private bool _webServiceMethodsIsLoaded;
        /// <summary>
        /// Per-instance cache for the Properties getter. It is built on the first read and never
        /// rebuilt afterwards, so descriptors added to the base later are not picked up by an
        /// instance that has already been read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every WebService instance. Each is filled on first use and then
        /// reused; PropertyCollection builds its two lists inside a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Returns the singleton of the nested Kind class, which supplies type-level facts such as
        /// the tag name, icon, allowed parent kind and the loader factories.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        #region Auto-generated code
        #region Name: string
        /// <summary>
        /// The getter and setter delegates read and write the raw field. They are handed to
        /// Operations.CreateChangeField so that change records can capture and restore _name
        /// without calling SetName again, which means no normalization, clash check or notification
        /// on that path.
        /// </summary>
        public static readonly Func<WebService, String> _nameGetter = obj => obj._name;
        public static readonly Action<WebService, String> _nameSetter = (obj, val) => obj._name = val;

        /// <summary>
        /// The reason argument decides whether a name clash is resolved. Only PropertyChanged (user
        /// edits and the constructor) runs NameClash. Merge and other reasons store the incoming
        /// name as given. For example, with PropertyChanged, "Orders" plus a line break is first
        /// stripped of the line break and then passed through NameClash, and whatever NameClash
        /// returns is what gets compared and stored.
        /// </summary>
        private void SetName(String value, SetReason reason) {
            // Normalization happens before the equality check. A value that differs only by what
            // this normalization removes therefore counts as unchanged and produces no undo
            // record.
            value = value.FixEmptyStringAndRemoveNewLines();

            if (reason == SetReason.PropertyChanged) {
                value = NameClash(this, value);
            }

            // Exiting early when the value is unchanged avoids taking the lock, creating an undo
            // entry and raising a notification that carries no change.
            if (_name != value) {
                this.EnterWriteLock();
                try {
                    // The ESpace can suppress this callback through SkipOnBeforeNameChange. When
                    // it runs, Name still returns the old value, so the callback sees both the old
                    // and the new name.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);

                    // Runs before _name is overwritten, so the ESpace receives the previous name
                    // together with the new one. On a freshly constructed object the previous name
                    // is null.
                    OwnerESpace.ChangeSpecialInputForWebService(_name, value);

                    // The change record is created before the assignment, so the getter it
                    // receives can still observe the old value for undo.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    _name = value;
                    // Raised after the assignment. NamePropertyMetadata has changesHashCalculation
                    // set, and InvalidateDependentsOnPropertyOrCollectionChange invalidates the
                    // hashes of child methods when it runs for this metadata.
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    // Released in finally so that an exception from the before-change callback or
                    // from the ESpace call does not leave the write lock held. NameClash runs
                    // before the lock is taken.
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only at the language level. Writes go through SetName, so the PropertyChanged
        /// handling applies to every public rename.
        /// </summary>
        public sealed override String Name { get { return _name; } }
        /// <summary>
        /// Public entry point used by the constructor and by NamePropertyDescriptor. It treats
        /// every call as a user edit, so clash resolution runs.
        /// </summary>
        public void SetName(String value) {
            SetName(value, SetReason.PropertyChanged);
        }
        #endregion

        #region Description: Advanced Description
        public static readonly Func<WebService, String> _descriptionGetter = obj => obj._description;
        public static readonly Action<WebService, String> _descriptionSetter = (obj, val) => obj._description = val;

        /// <summary>
        /// Descriptions keep their line breaks: FixEmptyStringAndNormalizeNewLines is used here
        /// instead of the remove-newlines variant used for names and audit strings. There is no
        /// clash check.
        /// </summary>
        private void SetDescription(String value, SetReason reason) {
            value = value.FixEmptyStringAndNormalizeNewLines();

            if (_description != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public String Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region HTTPSecurity: HTTPSecurityWithCertificates enumeration
        public static readonly Func<WebService, HTTPSecurityWithCertificates> _httpSecurityGetter = obj => obj._httpSecurity;
        public static readonly Action<WebService, HTTPSecurityWithCertificates> _httpSecuritySetter = (obj, val) => obj._httpSecurity = val;

        /// <summary>
        /// An enum value needs no normalization. The licensing consequences of the new value are
        /// not handled here; RefreshState applies them later for properties that wasSet reports.
        /// </summary>
        private void SetHTTPSecurity(HTTPSecurityWithCertificates value, SetReason reason) {
            if (_httpSecurity != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _httpSecurityGetter, _httpSecuritySetter, HTTPSecurityPropertyDescriptor.PropertyCSharpType);

                    _httpSecurity = value;
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public HTTPSecurityWithCertificates HTTPSecurity {
            get { return _httpSecurity; }
            set { SetHTTPSecurity(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region IntegratedAuthentication: Advanced Integrated Authentication
        public static readonly Func<WebService, bool> _integratedAuthenticationGetter = obj => obj._integratedAuthentication;
        public static readonly Action<WebService, bool> _integratedAuthenticationSetter = (obj, val) => obj._integratedAuthentication = val;

        /// <summary>
        /// Same change-tracked pattern as the other setters. Whether the integrated authentication
        /// license is registered depends on this stored value when RefreshState later runs.
        /// </summary>
        private void SetIntegratedAuthentication(bool value, SetReason reason) {
            if (_integratedAuthentication != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _integratedAuthenticationGetter, _integratedAuthenticationSetter, IntegratedAuthenticationPropertyDescriptor.PropertyCSharpType);

                    _integratedAuthentication = value;
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public bool IntegratedAuthentication {
            get { return _integratedAuthentication; }
            set { SetIntegratedAuthentication(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region InternalAccess: Advanced Internal Access Only
        public static readonly Func<WebService, bool> _internalAccessGetter = obj => obj._internalAccess;
        public static readonly Action<WebService, bool> _internalAccessSetter = (obj, val) => obj._internalAccess = val;

        /// <summary>
        /// Plain change-tracked flag. Nothing else in this type reads it besides the serialization,
        /// merge and descriptor paths.
        /// </summary>
        private void SetInternalAccess(bool value, SetReason reason) {
            if (_internalAccess != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _internalAccessGetter, _internalAccessSetter, InternalAccessPropertyDescriptor.PropertyCSharpType);

                    _internalAccess = value;
                    OnPropertyUpdate(InternalAccessPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public bool InternalAccess {
            get { return _internalAccess; }
            set { SetInternalAccess(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region CreatedBy: string
        public static readonly Func<WebService, String> _createdByGetter = obj => obj._createdBy;
        public static readonly Action<WebService, String> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// Merge writes this field with SetReason.Merge, copying the foreign object's creator. The
        /// reason does not change the behaviour of this setter, which only normalizes and compares.
        /// </summary>
        private void SetCreatedBy(String value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_createdBy != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public String CreatedBy {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region LastModifiedBy: string
        public static readonly Func<WebService, String> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        public static readonly Action<WebService, String> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        private void SetLastModifiedBy(String value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public String LastModifiedBy {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region LastModifiedDate: DateTime
        public static readonly Func<WebService, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        public static readonly Action<WebService, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        /// <summary>
        /// DateTime inequality compares ticks only. Two dates with the same ticks but a different
        /// Kind are therefore treated as equal, and the new value is not stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public DateTime LastModifiedDate {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region LastMergedBy: string
        public static readonly Func<WebService, String> _lastMergedByGetter = obj => obj._lastMergedBy;
        public static readonly Action<WebService, String> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        private void SetLastMergedBy(String value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public String LastMergedBy {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region LastMergedDate: DateTime
        public static readonly Func<WebService, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        public static readonly Action<WebService, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        /// <summary>
        /// Same tick-based comparison as LastModifiedDate. A merge that brings an identical
        /// timestamp records nothing.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                this.EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public DateTime LastMergedDate {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region Folder: ModelFolder
        public static readonly Func<WebService, AbstractModelFolder> _folderGetter = obj => obj._folder;
        public static readonly Action<WebService, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

        /// <summary>
        /// Besides storing the value, this setter keeps folder back-references consistent: the new
        /// folder gains this object as a referer and the previous folder loses it.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason) {
            if (_folder != value) {
                this.EnterWriteLock();
                try {
                    // Only user edits are validated. Merge and ReferenceReplaced skip
                    // ValidateFolderChange. Because value is passed by ref, the validation can
                    // replace the folder that is finally stored, and the later code uses that
                    // replaced value.
                    if (reason == SetReason.PropertyChanged) {
                        this.ValidateFolderChange(ref value);
                    }

                    // The old folder is captured before the field is overwritten, so it can be
                    // detached after the new folder has been attached.
                    var previousValue = _folder;
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                    _folder = value;
                    // The new folder is attached before the old one is detached. A null folder on
                    // either side simply skips its referer update.
                    if (_folder != null) { _folder.AddReferer(this); }
                    if (previousValue != null) { previousValue.RemoveReferer(this); }

                    OnPropertyUpdate(FolderPropertyMetadata);
                } finally {
                    this.ExitWriteLock();
                }
            }
        }

        public AbstractModelFolder Folder {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }
        #endregion
        #endregion

        #region Override members
        public override bool IsStackElement { get { return true; } }

        public override bool SupportsFind { get { return false; } }

        /// <summary>
        /// The cast is consistent with Kind.IsAllowedInKind, which accepts only the ESpace kind as
        /// parent. A parent of any other non-null type would make this cast throw
        /// InvalidCastException.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent(); } }
        #endregion Override members

        #region Visitor Pattern

        /// <summary>
        /// The action receives the ESpace parent together with this object, so parent-dependent
        /// work runs against the owning ESpace.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch: each override passes this concrete type to the visitor, so the
        /// visitor's WebService overload is selected at compile time.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
        #endregion Visitor pattern

        #region Properties
        /// <summary>
        /// Positional flags. The inline markers show that the name changes the IDE and the hash
        /// calculation, which is why a rename invalidates the hashes of child methods further down.
        /// </summary>
        private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true/*changesIDE*/, false, false, false, false, false, true/*changesHashCalculation*/, false, false, null/*Metadata*/);
        private static readonly NamePropertyDescriptor<WebService> NamePropertyDescriptor = 
            new NamePropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, (_ => (Object) null), null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));

        /// <summary>
        /// Marked as designable. ValidateProperties adds a maximum-length check of 2000 for this
        /// property on top of the base validation.
        /// </summary>
        private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, true/*isDesignable*/, false, false, false, false, false, false, false, false, false, null/*Metadata*/);
        private static readonly DescriptionPropertyDescriptor<WebService> DescriptionPropertyDescriptor = 
            new DescriptionPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (_ => null), null), //design-time
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);

        private static readonly PropertyMetadata HTTPSecurityPropertyMetadata = new PropertyMetadata("HTTPSecurity", "HTTPSecurity", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null/*Metadata*/);
        /// <summary>
        /// The default-value lambda reads HTTPSecurityDefaultValue from the instance, which returns
        /// None. The descriptor files the property under the Advanced category.
        /// </summary>
        private static readonly EnumPropertyDescriptor<WebService,HTTPSecurityWithCertificates> HTTPSecurityPropertyDescriptor = 
            new EnumPropertyDescriptor<WebService,HTTPSecurityWithCertificates>(
                new PropertyDescriptorInfo(PropertyType.HTTPSecurity, "HTTPSecurity", "HTTP Security", null, "Advanced", false, false, false, true, true, false, false, (obj => ((WebService)obj).HTTPSecurityDefaultValue), null),
                o => HTTPSecurityPropertyMetadata,
                obj => obj.HTTPSecurity,
                (obj, val) => obj.HTTPSecurity = val);

        private static readonly PropertyMetadata IntegratedAuthenticationPropertyMetadata = new PropertyMetadata("IntegratedAuthentication", "IntegratedAuthentication", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null/*Metadata*/);
        /// <summary>
        /// The default is false. Changes made through this descriptor go through the property
        /// setter, so RefreshState can later register or remove the licensed feature.
        /// </summary>
        private static readonly BooleanPropertyDescriptor<WebService> IntegratedAuthenticationPropertyDescriptor = 
            new BooleanPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "IntegratedAuthentication", "Integrated Authentication", null, "Advanced", false, false, false, true, true, false, false, (_ => false), null),
                o => IntegratedAuthenticationPropertyMetadata,
                obj => obj.IntegratedAuthentication,
                (obj, val) => obj.IntegratedAuthentication = val);

        private static readonly PropertyMetadata InternalAccessPropertyMetadata = new PropertyMetadata("InternalAccess", "InternalAccessOnly", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null/*Metadata*/);
        private static readonly BooleanPropertyDescriptor<WebService> InternalAccessPropertyDescriptor = 
            new BooleanPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "InternalAccess", "Internal Access Only", null, "Advanced", false, false, false, true, true, false, false, (_ => false), null),
                o => InternalAccessPropertyMetadata,
                obj => obj.InternalAccess,
                (obj, val) => obj.InternalAccess = val);

        /// <summary>
        /// The audit metadata entries share one flag pattern. CreatedBy differs from the others
        /// only in its third argument, which is false here and true for the modified and merged
        /// fields.
        /// </summary>
        private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true/*isDesignable*/, false, true, false, true, false, false, false, false, true, null/*Metadata*/);
        private static readonly StringPropertyDescriptor<WebService> CreatedByPropertyDescriptor = 
            new StringPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (_ => null), null), //design-time
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val, false); // Doesn't set last modified information

        private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true/*isDesignable*/, false, true, false, true, false, false, false, false, true, null/*Metadata*/);
        private static readonly StringPropertyDescriptor<WebService> LastModifiedByPropertyDescriptor = 
            new StringPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (_ => null), null), //design-time
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val, false); // Doesn't set last modified information

        private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true/*isDesignable*/, false, true, false, true, false, false, false, false, true, null/*Metadata*/);
        private static readonly DateTimePropertyDescriptor<WebService> LastModifiedDatePropertyDescriptor = 
            new DateTimePropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (_ => new DateTime()), null), //design-time
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);

        private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true/*isDesignable*/, false, true, false, true, false, false, false, false, true, null/*Metadata*/);
        private static readonly StringPropertyDescriptor<WebService> LastMergedByPropertyDescriptor = 
            new StringPropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (_ => null), null), //design-time
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val, false); // Doesn't set last modified information

        private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true/*isDesignable*/, false, true, false, true, false, false, false, false, true, null/*Metadata*/);
        private static readonly DateTimePropertyDescriptor<WebService> LastMergedDatePropertyDescriptor = 
            new DateTimePropertyDescriptor<WebService>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (_ => new DateTime()), null), //design-time
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);

        /// <summary>
        /// Folder metadata is the only entry here with the last boolean set and none of the audit
        /// flags. FolderPropertyDescriptor is also the descriptor that InnerRefreshState coerces
        /// after import or merge.
        /// </summary>
        private static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null/*Metadata*/);
        private static readonly ModelObjectPropertyDescriptor<WebService,AbstractModelFolder> FolderPropertyDescriptor = 
            new ModelObjectPropertyDescriptor<WebService,AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (_ => null), null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);

        /// <summary>
        /// Built once per instance by appending this type's eleven descriptors to the base list.
        /// ToArray materializes the Concat, so later reads return the same array instead of
        /// enumerating again.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, HTTPSecurityPropertyDescriptor, IntegratedAuthenticationPropertyDescriptor, InternalAccessPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, FolderPropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Base validation runs first. The description check then reports through the same
        /// addMessage callback when the text exceeds 2000.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        #endregion

        #region Collections

        #region WebServiceMethods
        public static readonly Func<WebService, ISSCollection<WebServiceMethod>> _webServiceMethodsGetter = obj => obj._webServiceMethods;
        public static readonly Action<WebService, ISSCollection<WebServiceMethod>> _webServiceMethodsSetter = (obj, val) => obj._webServiceMethods = val;

        /// <summary>
        /// CollectionIndex.WebServiceMethods ties this metadata to the switch branches below. The
        /// child kind is WebServiceMethod.Kind.
        /// </summary>
        private static readonly CollectionMetadata WebServiceMethodsCollectionMetadata = new CollectionMetadata(CollectionIndex.WebServiceMethods, "WebServiceMethods", true, true, false, false, true, true, false, null, "All", false, typeof(WebServiceMethod.Kind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Every read first runs EnsureCacheableCollectionIsLoaded, so callers of this property
        /// always see the loaded methods. TryGetChildCollection with skipUnloadedObjects set is the
        /// path that avoids loading.
        /// </summary>
        public ISSCollection<WebServiceMethod> WebServiceMethods {
            get {
                this.EnsureCacheableCollectionIsLoaded(() => _webServiceMethods, CollectionIndex.WebServiceMethods, ref _webServiceMethodsIsLoaded);
                return _webServiceMethods;
            }
            // The private setter records a cacheable-collection change for undo before swapping
            // the instance. In this type only AddChild assigns through it.
            private set {
                if (_webServiceMethods != value) {
                    Operations.CreateChangeCacheableCollectionField(this, _webServiceMethodsGetter, _webServiceMethodsSetter, CollectionIndex.WebServiceMethods);
                    _webServiceMethods = value;
                }
            }
        }
        #endregion

        #region Metadata
        public static readonly Func<WebService, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        public static readonly Action<WebService, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Metadata entries live in an ordered sequence with no lazy-loading flag, unlike the
        /// methods collection.
        /// </summary>
        private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Unlike WebServiceMethods, this getter returns the field directly, with no load step.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (_metadata != value) {
                    // Uses the plain CreateChangeField without a descriptor type, because the
                    // whole sequence instance is what changes.
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the ordered Metadata sequence takes part in order merging; the unordered methods
        /// collection is left alone. If aligning with the foreign object's order moved anything, a
        /// ChildMoved notification is raised.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            WebService foreign = (WebService)Match.ForeignObject;
            if ((!Match.SkipProperty(CollectionIndex.Metadata)) && (Metadata != null))
                if (Metadata.MergeOrderWith(foreign.Metadata))
                    OnCollectionUpdate(WebService.MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }

        /// <summary>
        /// Three collections in a fixed order: text resources, then methods, then metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections { get {
            yield return TextResourcesCollectionMetadata;
            yield return WebServiceMethodsCollectionMetadata;
            yield return MetadataCollectionMetadata;
        } }

        /// <summary>
        /// The methods collection accepts exactly the WebServiceMethod kind singleton (compared by
        /// reference). Metadata accepts any AbstractMetadataKind. Both also require the child
        /// kind's own IsAllowedIn check against this object. Any other index is passed to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.WebServiceMethods:
                    return childKind == ServiceStudio.Model.Flows.AbstractStandaloneActionFlowKind<WebServiceMethod.Kind>.Instance
                        && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind
                        && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// With skipUnloadedObjects set, the field is returned as is. That can still be the empty
        /// placeholder when the methods were never loaded, so callers can inspect the collection
        /// without forcing a load.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case (CollectionIndex.WebServiceMethods):
                    if (!skipUnloadedObjects)
                        this.EnsureCacheableCollectionIsLoaded(() => _webServiceMethods, CollectionIndex.WebServiceMethods, ref _webServiceMethodsIsLoaded);
                    return _webServiceMethods;
                case CollectionIndex.Metadata: return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares a writable collection sized for incoming children. Existing items must all be
        /// system-structure objects, and they are carried over into the new collection. For
        /// example, 3 existing system methods and a capacity of 5 give a new collection of capacity
        /// 8 that already holds those 3 methods.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity) {
            switch (collectionIndex) {
                case CollectionIndex.WebServiceMethods:
                    // With the feature flag off, the current collection must be read-only, as the
                    // placeholder is. With the flag on, a writable collection is also accepted
                    // when ModelExtensions.MayContainSystemObjects allows it for this index.
                    // MustBeTrue enforces each check.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _webServiceMethods.IsReadOnly.MustBeTrue();
                    else
                        (_webServiceMethods.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    // An empty collection is simply replaced by a fresh one of the requested
                    // capacity, so nothing needs to be copied.
                    if (_webServiceMethods.IsEmpty()) {
                        _webServiceMethods = Collections.CreateSSCollection<WebServiceMethod>(this, WebService.WebServiceMethodsCollectionMetadata, capacity);
                    } else {
                        // Only system-structure objects may already be present when loading
                        // starts. They are kept by adding them to the replacement collection,
                        // whose capacity is raised by their count.
                        _webServiceMethods.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<WebServiceMethod> previous = _webServiceMethods;                        
                        _webServiceMethods = Collections.CreateSSCollection<WebServiceMethod>(this, WebService.WebServiceMethodsCollectionMetadata, capacity + previous.Count);
                        _webServiceMethods.AddAll(previous);
                    }
                    break;
                case CollectionIndex.Metadata:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _metadata.IsReadOnly.MustBeTrue();
                    else
                        (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    // Same logic as the methods branch, but for the ordered metadata sequence.
                    // AddAll keeps the previous items ahead of the children still to be loaded.
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, WebService.MetadataCollectionMetadata, capacity);
                    } else {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> previous = _metadata;                        
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, WebService.MetadataCollectionMetadata, capacity + previous.Count);
                        _metadata.AddAll(previous);
                    }
                    break;
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }

        /// <summary>
        /// For methods this asks CacheableCollectionHasChildren instead of reading the
        /// WebServiceMethods getter, whose read always runs EnsureCacheableCollectionIsLoaded.
        /// Metadata has no load step, so its property is read directly.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch(collectionIndex) {
                case CollectionIndex.WebServiceMethods: return !this.CacheableCollectionHasChildren(() => _webServiceMethods, CollectionIndex.WebServiceMethods);
                case CollectionIndex.Metadata: return this.Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// The collection is mutated inside DoModelChangeAffectingScopeCaches, which receives
        /// isLazyLoading. The notifications are raised only after that call returns:
        /// OnAfterChildAdded first, then the ChildCreated collection update.
        /// </summary>
        void IParent<WebServiceMethod>.AddChild(WebServiceMethod child, Boolean isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize's result is assigned through the private setter. When it returns a
                // new instance in place of the placeholder, that swap is itself recorded as an
                // undoable change.
                this.WebServiceMethods = this.WebServiceMethods.Initialize(this, WebServiceMethodsCollectionMetadata);
                // With this flag on, adding a child marks the methods as loaded. The ref flag
                // checked by EnsureCacheableCollectionIsLoaded then reports that loading is done.
                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                    _webServiceMethodsIsLoaded = true;
                }
                // AndCheckResult verifies the Add result, so adding a child that cannot be added
                // is caught here.
                WebServiceMethods.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(WebServiceMethodsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removal raises the collection update before OnAfterChildRemoved, the reverse of the
        /// order used in AddChild.
        /// </summary>
        void IParent<WebServiceMethod>.RemoveChild(WebServiceMethod child) {
            const Int32 indexInParent = -1; // Irrelevant for unordered collection
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { WebServiceMethods.Remove(child).AndCheckResult(); });
            OnCollectionUpdate(WebServiceMethodsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change bubbles up as a ChildUpdated collection update that carries the
        /// original change metadata and its owner, so listeners can tell which nested property
        /// changed.
        /// </summary>
        void IParent<WebServiceMethod>.OnChildUpdate(WebServiceMethod child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
            OnCollectionUpdate(WebServiceMethodsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<WebServiceMethod>.GetChildCollectionMetadata(WebServiceMethod child) {
            return WebServiceMethodsCollectionMetadata;
        }

        ISSCollection<WebServiceMethod> IParent<WebServiceMethod>.GetChildCollection(WebServiceMethod child) {
            return WebServiceMethods;
        }

        /// <summary>
        /// Same flow as the methods AddChild but without the loaded flag, since the metadata
        /// sequence is not cacheable.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // Metadata is ordered, so the child's index is looked up first and checked with
            // AndCheckResult. Removal is then by position, and the same index is reported to
            // OnAfterChildRemoved.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { Metadata.RemoveAt(indexInParent); });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }
        
        /// <summary>
        /// Mirrors AcceptsKindInCollection for choosing a collection but skips the IsAllowedIn
        /// check. A kind that matches neither collection is passed to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == ServiceStudio.Model.Flows.AbstractStandaloneActionFlowKind<WebServiceMethod.Kind>.Instance) return WebServiceMethodsCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        /// <summary>
        /// Lookup table answering which child collections may contain an object of the requested
        /// type at any depth. Most listed types map to the methods collection, and
        /// IIntermediateObject also maps to metadata. A type that is not listed yields no
        /// collections.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Argument)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Assignment)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.DataSource)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Filter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Flows.WebServiceMethod)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            // This is the only entry that yields two collections: metadata first, then methods.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {yield return MetadataCollectionMetadata;yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter)) {yield return WebServiceMethodsCollectionMetadata; yield break;}

            // Reached only when no branch matched. After this call returns normally, the
            // enumeration ends empty.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Variant that covers only direct children. It lists WebServiceMethod and the interface
        /// types matched against the methods collection, plus IIntermediateObject for metadata.
        /// Unlisted types go to the same check as the deep lookup.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(ServiceStudio.Model.Flows.WebServiceMethod)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            // Here IIntermediateObject maps only to metadata, whereas the deep lookup returns
            // metadata and also methods for this type.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {yield return MetadataCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {yield return WebServiceMethodsCollectionMetadata; yield break;}

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Constructors
        /// <summary>
        /// User-facing constructor. Under the write lock it sets the name as a user edit so clash
        /// resolution runs, then applies defaults, then runs OnAfterInit, and the lock is released
        /// even if one of these steps throws.
        /// </summary>
        public WebService(IParent<WebService> parent, string name) : base(parent.AsAbstractObject)
        {
            _webServiceMethods = Collections.EmptyCollection<WebServiceMethod>(); _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // SetName runs with PropertyChanged, so the before-change callback and the ESpace
                // update both fire, with null as the previous name.
                SetName(name);
                // Runs before OnAfterInit, so on a new-runtime ESpace the final security value is
                // TwoWay whatever InitializeDefaultValues left.
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Bare constructor used by Kind's loader and merge factories. Only the key and the empty
        /// placeholders are set; the properties arrive later through attribute loading or merging.
        /// </summary>
        private WebService(BridaNia.ObjectKeys.ObjectKey key) : base(key) { _webServiceMethods = Collections.EmptyCollection<WebServiceMethod>(); _metadata = Collections.EmptySequence<AbstractMetadata>(); }

        public WebService(ESpace parent, string name)
            : this((IParent<WebService>)parent, name) {}
        #endregion

        #region Loading
        /// <summary>
        /// Reads the fields in the same order Serialize writes them. Reordering one side without
        /// the other would misread every field that follows.
        /// </summary>
        public WebService(IUndoDeserializer reader) : base(reader) {
            _webServiceMethods = Collections.EmptyCollection<WebServiceMethod>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read<HTTPSecurityWithCertificates>(out _httpSecurity);
            reader.Read(out _integratedAuthentication);
            reader.Read(out _internalAccess);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read<AbstractModelFolder>(out _folder);
            reader.Read(out _webServiceMethods);
            // A null collection read back is replaced by the placeholder, so the getters and Count
            // calls in this type do not receive null.
            if (_webServiceMethods == null) {
                _webServiceMethods = Collections.EmptyCollection<WebServiceMethod>();
            }
            reader.Read(out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Each field is written only when the writer selects its metadata. The methods collection
        /// is written through the WebServiceMethods property, which loads the collection first if
        /// needed.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description);
            if (writer.ShouldSerialize(HTTPSecurityPropertyMetadata)) writer.Write(_httpSecurity);
            if (writer.ShouldSerialize(IntegratedAuthenticationPropertyMetadata)) writer.Write(_integratedAuthentication);
            if (writer.ShouldSerialize(InternalAccessPropertyMetadata)) writer.Write(_internalAccess);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(FolderPropertyMetadata)) writer.Write(_folder);
            if (writer.ShouldSerialize(WebServiceMethodsCollectionMetadata)) writer.Write(WebServiceMethods);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(this.Metadata);
        }
        #endregion

        #region Saving
        /// <summary>
        /// Assigns the fields directly, bypassing the setters. No normalization, clash check, undo
        /// record or notification runs, and SetFolder's referer bookkeeping is not run here.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _httpSecurity = loader.GetEnum<HTTPSecurityWithCertificates>(HTTPSecurityPropertyMetadata);
            _integratedAuthentication = loader.GetBoolean(IntegratedAuthenticationPropertyMetadata);
            _internalAccess = loader.GetBoolean(InternalAccessPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Writes each attribute the saver selects. The folder is stored through SaveReference as a
        /// reference to another object rather than as a value.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, HTTPSecurityPropertyMetadata)) saver.AddAttribute(HTTPSecurityPropertyMetadata, _httpSecurity);
            if (saver.ShouldSave(this, IntegratedAuthenticationPropertyMetadata)) saver.AddAttribute(IntegratedAuthenticationPropertyMetadata, _integratedAuthentication);
            if (saver.ShouldSave(this, InternalAccessPropertyMetadata)) saver.AddAttribute(InternalAccessPropertyMetadata, _internalAccess);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            if (saver.ShouldSave(this, FolderPropertyMetadata)) saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
        }

        /// <summary>
        /// Stores the result of LoadCacheableChildren in the loaded flag, so the WebServiceMethods
        /// getter knows whether it still has to load. Metadata is loaded whenever the loader
        /// selects it.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(WebServiceMethodsCollectionMetadata)) { _webServiceMethodsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.WebServiceMethods); }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Metadata); }
        }

        /// <summary>
        /// Methods are saved sorted by Key, so the unordered collection produces the same output
        /// order on every save. Metadata keeps its sequence order.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, WebServiceMethodsCollectionMetadata)) {
                saver.SaveCacheableChildren(this, WebServiceMethodsCollectionMetadata, WebServiceMethods.OrderBy(o => o.Key), WebServiceMethods.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }
        #endregion Saving

        #region ReferedObjects

        /// <summary>
        /// When the referenced folder is replaced, the change goes through SetFolder with
        /// ReferenceReplaced, so referer lists and undo are updated but ValidateFolderChange is
        /// skipped. A newObject that is not a folder becomes null through the as cast.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            
            if (_folder != null && previousObject == _folder) {
                AbstractModelFolder newValue = newObject as AbstractModelFolder;
                SetFolder(newValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the folder field directly, with no undo record, notification or referer update.
        /// MustBeFalse requires change tracking to be off on the owning ESpace when this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            this.OwnerESpace.TrackChanges.MustBeFalse();
            if (_folder != null && previousObject == _folder) {
                _folder = null;
            }
        }

        /// <summary>
        /// The folder is the only reference this type adds to those of the base, and it is yielded
        /// only when it is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (var obj in base.ReferedObjects) {
                    yield return obj;
                }
                
                if (_folder != null) yield return _folder;
            }
        }
        #endregion //ReferedObjects

        #region Inplace editing
        
        /// <summary>
        /// After a merge, raises one notification for each property the wasSet predicate reports,
        /// in the same order as the fields are declared.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata,bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(HTTPSecurityPropertyMetadata)) OnPropertyUpdate(HTTPSecurityPropertyMetadata);
            if (wasSet(IntegratedAuthenticationPropertyMetadata)) OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
            if (wasSet(InternalAccessPropertyMetadata)) OnPropertyUpdate(InternalAccessPropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
        }
        #endregion Inplace editing

        #region Merge
		/// <summary>
		/// Copies each property from the matched foreign WebService through its setter with
		/// SetReason.Merge, or adds it to skippedProperties when the match skips it. With the Merge
		/// reason, SetName skips NameClash and SetFolder skips validation, but undo records and
		/// notifications still occur.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            
            WebService foreign = (WebService)Match.ForeignObject;


            if (Match.SkipProperty(NamePropertyMetadata)) {skippedProperties.Add(NamePropertyMetadata);}
            else {SetName(foreign.Name, SetReason.Merge);}


            if (Match.SkipProperty(DescriptionPropertyMetadata)) {skippedProperties.Add(DescriptionPropertyMetadata);}
            else {SetDescription(foreign.Description, SetReason.Merge);}


            if (Match.SkipProperty(HTTPSecurityPropertyMetadata)) {skippedProperties.Add(HTTPSecurityPropertyMetadata);}
            else {SetHTTPSecurity(foreign.HTTPSecurity, SetReason.Merge);}


            if (Match.SkipProperty(IntegratedAuthenticationPropertyMetadata)) {skippedProperties.Add(IntegratedAuthenticationPropertyMetadata);}
            else {SetIntegratedAuthentication(foreign.IntegratedAuthentication, SetReason.Merge);}


            if (Match.SkipProperty(InternalAccessPropertyMetadata)) {skippedProperties.Add(InternalAccessPropertyMetadata);}
            else {SetInternalAccess(foreign.InternalAccess, SetReason.Merge);}


            if (Match.SkipProperty(CreatedByPropertyMetadata)) {skippedProperties.Add(CreatedByPropertyMetadata);}
            else {SetCreatedBy(foreign.CreatedBy, SetReason.Merge);}


            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {skippedProperties.Add(LastModifiedByPropertyMetadata);}
            else {SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);}


            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {skippedProperties.Add(LastModifiedDatePropertyMetadata);}
            else {SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);}


            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {skippedProperties.Add(LastMergedByPropertyMetadata);}
            else {SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);}


            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {skippedProperties.Add(LastMergedDatePropertyMetadata);}
            else {SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);}

            // The foreign folder is mapped to its local counterpart through the match tree. A null
            // foreign folder, or a local match that is a zombie, leaves this service with no
            // folder. For example, if the foreign folder's local match was deleted, Folder becomes
            // null.
            if (Match.SkipProperty(FolderPropertyMetadata)) { skippedProperties.Add(FolderPropertyMetadata); } else {
                AbstractModelFolder foreignValue = foreign.Folder;
                AbstractModelFolder targetFolder = foreignValue == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue);
                if (targetFolder != null && targetFolder.IsZombie) {
                    targetFolder = null;
                }
                SetFolder(targetFolder, SetReason.Merge);
            }
        }
        #endregion

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new WebServiceScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The top-level scope cache contributes only the base entries, because AddEntries adds
        /// nothing beyond base.AddEntries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new WebServiceScopeCache(this);
        }

        private class WebServiceScopeCache : AbstractObjectScopeCache {
            private WebService Owner { get { return (WebService)owner; } }

            public WebServiceScopeCache(WebService owner) : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class WebServiceScopeEntry : AbstractObjectScopeEntry {
            private WebService Owner { get { return (WebService)OwnerObject; } }

            public WebServiceScopeEntry(ScopeEntry parent, AbstractObject context, WebService owner) : base(parent, context, owner) {
            }
        }

        /// <summary>
        /// Only for imported or merged objects, the folder descriptor coerces the current folder
        /// after the base refresh, keeping the previous value where the coercion allows it.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        #region IObjectWithWritableName Members
        /// <summary>
        /// A web service must always have a name; the name is never optional.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
        #endregion //IObjectWithWritableName Members

        #region Support for GetDisplayNameUsedInReference

        global::BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

        /// <summary>
        /// Custom views place the web service under its folder, and the result is null when no
        /// folder is set.
        /// </summary>
        public override AbstractObject CustomViewParent {
            get { return Folder; }
        }

        /// <summary>
        /// For example, a folder whose display name is "Integrations" and a base reference name
        /// "Orders" give "Integrations\Orders". Without a folder, only the base name is returned.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer) {
            return this.Folder != null ? this.Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer) : base.GetDisplayNameUsedInReference(referer);
        }

        #endregion // Support for GetDisplayNameUsedInReference

        #region IObjectWithDescription Members
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
        /// <summary>
        /// The complete description is the plain Description; nothing is added to it.
        /// </summary>
        String IObjectWithDescription.CompleteDescription { get { return this.Description; } }
        #endregion

        #region SpecificProperties
        /// <summary>
        /// Static list built once: the eleven property descriptors followed by two children
        /// wrappers, one for the methods collection and one for metadata.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection { get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, DescriptionPropertyDescriptor, HTTPSecurityPropertyDescriptor, IntegratedAuthenticationPropertyDescriptor, InternalAccessPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, FolderPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.WebServiceMethods, "WebServiceMethods"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") }); } }

        /// <summary>
        /// Combines all the properties - both inherited and specific (from this instance).
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Locking on the type object serializes the first build across threads.
                // inheritedProperties is only ever given an empty list here, so the combined list
                // is the specific properties after CustomizePropertiesOrder.
                lock (typeof(WebService)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Compares the requested name against this type's eleven descriptors in order and falls
        /// back to the base on no match. Comparison uses ordinal string equality.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
            if (name == HTTPSecurityPropertyDescriptor.Name) return HTTPSecurityPropertyDescriptor;
            if (name == IntegratedAuthenticationPropertyDescriptor.Name) return IntegratedAuthenticationPropertyDescriptor;
            if (name == InternalAccessPropertyDescriptor.Name) return InternalAccessPropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// A rename invalidates the compilation and debugger hashes of each direct WebServiceMethod
        /// child, in line with the name metadata's changesHashCalculation flag.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            if (metadata == NamePropertyMetadata) {
                this.GetDirectChildrenOfType<WebServiceMethod>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
            }
        }

        #endregion

        #region AddModelFeaturesUsages

        /// <summary>
        /// Reports ElementsMetadata when any metadata child's kind has no model feature or a
        /// feature other than ElementsMetadata. An empty sequence reports nothing. For example, a
        /// single child whose kind feature is ElementsMetadata reports nothing, while a child with
        /// a null feature triggers the report.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// ExposeSOAP usage is reported before the base usages unless the ESpace's
        /// MustBePublishedOnO12EvenWithPreCDModelFeatures returns true.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            if (!OwnerESpace.MustBePublishedOnO12EvenWithPreCDModelFeatures()) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ExposeSOAP, null);
            }
            base.AddModelFeaturesUsages(addUsage);
        }

        /// <summary>
        /// HTTP Security is hidden from users only in new-runtime ESpaces. Every other property,
        /// and every property in other ESpaces, stays visible.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop) {
            return !this.OwnerESpace.IsNewRuntime || prop != HTTPSecurityPropertyDescriptor;
        }

        public HTTPSecurityWithCertificates HTTPSecurityDefaultValue {
            get { return HTTPSecurityWithCertificates.None; }
        }

        /// <summary>
        /// New-runtime ESpaces switch to TwoWay through the property setter, so the change is
        /// undo-tracked and notified. RefreshState then registers the HTTPS license for it.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();

            if (this.OwnerESpace.IsNewRuntime) {
                this.HTTPSecurity = HTTPSecurityWithCertificates.TwoWay;
            }
        }

        private void InitializeDefaultValues() {
            if (this.HTTPSecurity == HTTPSecurityWithCertificates.None)
                this.HTTPSecurity = this.HTTPSecurityDefaultValue;
        }

        #endregion

        #region Verification
        /// <summary>
        /// A web service with no methods produces a verification message that carries its name.
        /// Reading WebServiceMethods here loads the collection before checking it.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);

            if (WebServiceMethods.IsEmpty()) {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidWebService_NoWebMethod, new string[] { this.Name }));
            }
        }

        #endregion

        #region RefreshState

        /// <summary>
        /// Skipped for zombie objects and imports, and handles only the properties wasSet reports.
        /// TwoWay registers HTTPS and removes AdaptiveConnections, ADFSSupport registers both, and
        /// any other value removes both. For example, changing from ADFSSupport to None unregisters
        /// both features. The base refresh runs last in every case.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            if (IsZombie == false && reason != RefreshReason.ImportedObject) {

                if (wasSet(IntegratedAuthenticationPropertyMetadata)) {
                    if (IntegratedAuthentication) {
                        OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                    } else {
                        OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.IntegratedAuthentication, this);
                    }
                }

                if (wasSet(HTTPSecurityPropertyMetadata)) {
                    if (HTTPSecurity == HTTPSecurityWithCertificates.TwoWay) {
                        OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                        OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.AdaptiveConnections, this);
                    } else if (HTTPSecurity == HTTPSecurityWithCertificates.ADFSSupport) {
                        OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                        OwnerESpace.RegisterLicensedFeature(LicensedFeatureClass.AdaptiveConnections, this);
                    } else {
                        OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.HTTPS, this);
                        OwnerESpace.UnregisterLicensedFeature(LicensedFeatureClass.AdaptiveConnections, this);
                    }
                }
            }

            base.RefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #region Kind Inner Class
        public sealed partial class Kind : AbstractObjectKind<WebService.Kind> {
            /// <summary>
            /// Loaded once in the static constructor and shared by every kind lookup.
            /// </summary>
            private static readonly Icon _icon;
            static Kind() {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebService.ico");
            }

            #region Protected interface

            /// <summary>
            /// Lists the two collections declared in this type, methods first.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return WebService.WebServiceMethodsCollectionMetadata;
                    yield return WebService.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Pairs each descriptor with its metadata in the same order used by the Properties and
            /// SpecificPropertyCollection lists.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)HTTPSecurityPropertyDescriptor, HTTPSecurityPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IntegratedAuthenticationPropertyDescriptor, IntegratedAuthenticationPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)InternalAccessPropertyDescriptor, InternalAccessPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override string TagName { get { return "WebService"; } }
            public override string DisplayName{ get { return "SOAP Web Service"; } }
            public override Icon Icon { get { return _icon; } }
            #endregion

            #region AbstractObject Factory Methods
            /// <summary>
            /// Both the loader and merge factories use the key-only constructor, so neither runs
            /// SetName or the default initialization.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new WebService(key); }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new WebService(key); }
            #endregion

            #region Structure Tree

            /// <summary>
            /// The tree places web services in the "SOAP" folder of the "Logic" tab, and
            /// GetESpaceTreeTabForObject returns that tab for every object.
            /// </summary>
            protected override string ESpaceTreeFolder { get { return "SOAP"; } }
            public override string ESpaceTreeTab { get { return "Logic"; } }

            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ESpaceTreeTab;
            }

            /// <summary>
            /// Allowed only when the base checks pass and the parent kind is exactly the ESpace
            /// kind singleton.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }
            
            public override Boolean IsShownInESpaceTree { get { return true; } }
            #endregion

            #region Miscellaneous
            public override RuntimeKind RuntimeKind { get { return unchecked((RuntimeKind)(-113L)); } }
            /// <summary>
            /// Create operations for this kind are labelled "Expose" instead of the default label.
            /// </summary>
            public override string LabelOverrideForCreateOperation { get { return "Expose"; } }
            /// <summary>
            /// Each web service counts as its own compilation unit and as a licensed feature.
            /// </summary>
            public override bool IsCompilationUnit { get { return true; } }
            public override string DefaultName { get { return "WebService"; } }
            public override Int32 PropertyHelpId { get { return 11001; } }
            public override Int32 HelpId { get { return 17124; } }
            public override bool IsLicensedFeature { get { return true; } }

            #endregion

            #region Doc Generation

            public override string DocName { get { return "WebService"; } }
            public override bool DocSummary { get { return true; } }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.WebService; }
            }

            #endregion
        }
		#endregion
    }
}
