/*
 * Defines the Role model element, which may sit only directly under a module (ESpace), holds audit
 * text and date fields plus a Public flag, and owns a Metadata child collection next to the role
 * actions collection declared on AbstractRole. The static constructor builds, in order, field
 * getter and setter delegates for undo records, the PropertyMetadata that identifies each
 * property, and descriptors that read and write through the public properties. The nested Kind
 * creates bare instances for the loader and for merge, and the two conversion classes describe
 * turning a role into a reference. Metadata starts as a shared empty sequence and is replaced by
 * an owned one either in InitializeCollectionDuringLoad or on the first AddChild. Adds and removes
 * run inside the owning module's scope-cache change block and then raise collection updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using global::ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using IAction = ServiceStudio.Model.Interfaces.IAction;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;


namespace ServiceStudio.Model
{
    // Element
    public sealed partial class Role :
        AbstractRole, IParent<AbstractMetadata>, ITopLevelReferenceableElement
    {
        /// <summary>
        /// Cache for the Properties getter; it stays null until that getter is first read and then
        /// holds the built array for this instance.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Starts as the shared empty placeholder rather than null, so Metadata,
        /// TryGetChildCollection and ChildCollectionIsEmpty can be called on a new or key-only
        /// instance without a null check.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static delegates that read one private field of a given Role; each is assigned once in
        /// the static constructor and handed to Operations.CreateChangeField by the matching
        /// setter.
        /// </summary>
        private static readonly Func<Role, string> _createdByGetter;
        private static readonly Func<Role, string> _lastModifiedByGetter;
        private static readonly Func<Role, DateTime> _lastModifiedDateGetter;
        private static readonly Func<Role, string> _lastMergedByGetter;
        private static readonly Func<Role, DateTime> _lastMergedDateGetter;
        private static readonly Func<Role, bool> _publicGetter;
        private static readonly Func<Role, ISSSequence<AbstractMetadata>> _metadataGetter;
        /// <summary>
        /// Static delegates that write one private field directly, paired with the getters above so
        /// an undo record can put back the old value without going through SetX and its events.
        /// </summary>
        private static readonly Action<Role, string> _createdBySetter;
        private static readonly Action<Role, string> _lastModifiedBySetter;
        private static readonly Action<Role, DateTime> _lastModifiedDateSetter;
        private static readonly Action<Role, string> _lastMergedBySetter;
        private static readonly Action<Role, DateTime> _lastMergedDateSetter;
        private static readonly Action<Role, bool> _publicSetter;
        private static readonly Action<Role, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// These PropertyMetadata values identify each property to merge (SkipProperty, wasSet), to
        /// both serializers (ShouldSerialize, ShouldSave, attribute reads) and to OnPropertyUpdate.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata PublicPropertyMetadata;
        /// <summary>
        /// Its Index is what every collection-routing method in this class compares against to
        /// decide whether a call concerns Metadata or goes to the base.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Descriptors pair each property with its metadata and with getter and setter lambdas;
        /// they are what GetPropertyByName, Properties and the kind's property list hand out.
        /// </summary>
        public static readonly StringPropertyDescriptor<Role> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<Role> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Role> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<Role> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<Role> LastMergedDatePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<Role> PublicPropertyDescriptor;
        /// <summary>
        /// Wires the field accessors used by undo, then the property and collection metadata, then
        /// the descriptors that refer to that metadata; the descriptors must come after the
        /// metadata they return.
        /// </summary>
        static Role()
        {
            // Getter and setter pairs let undo records read and restore a field directly, without
            // going through the setters and their change tracking.
            _createdByGetter = (Role obj) => obj._createdBy;
            _createdBySetter = (Role obj, string val) => obj._createdBy = val;
            _lastModifiedByGetter = (Role obj) => obj._lastModifiedBy;
            _lastModifiedBySetter = (Role obj, string val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = (Role obj) => obj._lastModifiedDate;
            _lastModifiedDateSetter = (Role obj, DateTime val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = (Role obj) => obj._lastMergedBy;
            _lastMergedBySetter = (Role obj, string val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = (Role obj) => obj._lastMergedDate;
            _lastMergedDateSetter = (Role obj, DateTime val) => obj._lastMergedDate = val;
            _publicGetter = (Role obj) => obj._public;
            _publicSetter = (Role obj, bool val) => obj._public = val;

            // Each PropertyMetadata takes the property name twice, then a default value and a run
            // of positional flags; the four audit entries after this one pass the same arguments
            // except the third, which is true for them and false here.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, defaultValue: "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // The audit fields from here on are merge-only, while CreatedBy above also takes part
            // in normal edits.
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, defaultValue: "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, defaultValue: "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, defaultValue: "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, defaultValue: "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // Public is read-only, not collectable and not change-tracked, unlike the audit fields
            // above, and it does not move the latest version date.
            PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, defaultValue: "", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            // Only the getter and setter for Metadata are assigned after the property metadata;
            // the Metadata private setter uses this pair for its undo record.
            _metadataGetter = (Role obj) => obj._metadata;
            _metadataSetter = (Role obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
            // Metadata children are merged by identifier, so a child present on both sides is
            // matched rather than duplicated; the collection is created lazily, not at
            // construction.
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // The setter lambdas write through the public properties, so an edit made through a
            // descriptor still runs SetX with its normalizing, undo record and update event; the
            // string descriptors give null as their default value.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (Role o) => CreatedByPropertyMetadata, (Role obj) => obj.CreatedBy, (Role obj, string val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (Role o) => LastModifiedByPropertyMetadata, (Role obj) => obj.LastModifiedBy, (Role obj, string val) => obj.LastModifiedBy = val, false);
            // The DateTime descriptors give default(DateTime) as their default value and take no
            // trailing bool argument, unlike the string descriptors.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(DateTime), null), (Role o) => LastModifiedDatePropertyMetadata, (Role obj) => obj.LastModifiedDate, (Role obj, DateTime val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (Role o) => LastMergedByPropertyMetadata, (Role obj) => obj.LastMergedBy, (Role obj, string val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(DateTime), null), (Role o) => LastMergedDatePropertyMetadata, (Role obj) => obj.LastMergedDate, (Role obj, DateTime val) => obj.LastMergedDate = val);
            // Public is the only property here bound to the strong dependency feature; that
            // binding is what the read-only check in the property descriptor file relies on.
            PublicPropertyDescriptor = new BooleanPropertyDescriptor<Role>(new PropertyDescriptorInfo(PropertyType.Public, "Public", "Public", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false, ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency), (Role o) => PublicPropertyMetadata, (Role obj) => obj.Public, (Role obj, bool val) => obj.Public = val);
        }

        #region Constructors
        /// <summary>
        /// Public constructor for roles created in the editor; only a module can be the parent.
        /// </summary>
        public Role(ESpace parent, string name) :
            this((IParent<Role>)parent, name)
        {
        }

        /// <summary>
        /// Called by the public ESpace constructor as well; OnAfterInit runs under the write lock,
        /// and the finally block releases the lock even if OnAfterInit throws.
        /// </summary>
        public Role(IParent<Role> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Same setup as the constructor above, except the caller supplies the ObjectKey instead of
        /// leaving it to the base.
        /// </summary>
        [ModelAPIConstructor]
        internal Role(IParent<Role> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by loading and merging; starts with the shared empty sequence so Metadata is never
        /// null before children arrive.
        /// </summary>
        private Role(ObjectKey key) :
            base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        /// <summary>
        /// Class Role's kind.
        /// </summary>
        public sealed class Kind :
            AbstractRoleKind<Kind>
        {
            /// <inheritdoc/>
            public override string TagName
            {
                // TagName and DisplayName both return the fixed text "Role".
                get { return ("Role"); }
            }

            /// <inheritdoc/>
            public override string DisplayName
            {
                get { return ("Role"); }
            }

            /// <inheritdoc/>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Uses the private key-only constructor, so loading skips OnAfterInit and the
                // write lock; the audit fields and Public stay at their defaults until
                // LoadPropertyAttributes or the binary reader fills them.
                return new Role(key);
            }

            /// <inheritdoc/>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                // Merge creates its instance the same bare way as the loader; property values are
                // then copied in by MergeRegularProperties with SetReason.Merge.
                return new Role(key);
            }

            /// <inheritdoc/>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A role is only allowed directly under a module, and the base rules must allow it
                // as well.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance);
            }

            /// <inheritdoc/>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // When the base cannot resolve the reference, fall back to the referer's top-level
                // reference lookup by the original identifier.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <inheritdoc/>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Sets the base import data first, then the top-level referenceable data on top of
                // it.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            /// <inheritdoc/>
            public override bool IsCompilationUnit
            {
                // The kind reports a role as both a compilation unit and a software unit, with
                // SoftwareUnitClass.Role as its class.
                get { return true; }
            }

            /// <inheritdoc/>
            public override bool IsSoftwareUnit
            {
                get { return true; }
            }

            /// <inheritdoc/>
            public override string DocName
            {
                get { return "Role"; }
            }

            /// <inheritdoc/>
            public override bool DocSummary
            {
                get { return true; }
            }

            /// <inheritdoc/>
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.Role; }
            }

            /// <inheritdoc/>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                // This order is the order shown to users; Public comes before the audit fields.
                get
                {
                    // Folder, Name, Description and IsPersistent are not declared in this class;
                    // their descriptors and metadata are reached through the base types.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsPersistentPropertyDescriptor, IsPersistentPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }

            /// <inheritdoc/>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // A role declares no runtime properties, so this yields an empty sequence.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <inheritdoc/>
            public override IEnumerable<CollectionMetadata> Children
            {
                // Role actions come before metadata, unlike the child collection order listed
                // further down.
                get
                {
                    yield return RoleActionsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Turns a role into a reference role of the same kind family.
        /// </summary>
        public sealed class FromRoleToReferenceRoleConversion :
            FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromRoleToReferenceRoleConversion>
        {
            /// <inheritdoc/>
            public override AbstractObjectKind SourceKind
            {
                // The source is this role kind and the target is the ReferenceRole kind, so the
                // conversion stays within the role kinds.
                get { return AbstractRoleKind<Role.Kind>.Instance; }
            }
            /// <inheritdoc/>
            public override AbstractObjectKind TargetKind
            {
                get { return AbstractRoleKind<ReferenceRole.Kind>.Instance; }
            }
        }

        /// <summary>
        /// Turns a role into a generic reference, while users still see it as a reference role.
        /// </summary>
        public sealed class FromRoleToReferenceConversion :
            FromTopLevelReferenceableElementToReferenceConversion<FromRoleToReferenceConversion>
        {
            /// <inheritdoc/>
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractRoleKind<Role.Kind>.Instance; }
            }
            /// <inheritdoc/>
            public override AbstractObjectKind TargetKind
            {
                // The actual target kind is the generic Reference kind, while PerceivedTargetKind
                // below reports ReferenceRole.
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }
            /// <inheritdoc/>
            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractRoleKind<ReferenceRole.Kind>.Instance; }
            }
        }
        
        /// <summary>
        /// Returns the fixed name "Roles" for the parent's aggregating scope entry.
        /// </summary>
        public override string ParentAggregatorScopeEntry
        {
            get { return "Roles"; }
        }

        /// <summary>
        /// Casts the result of GetParent to ESpace; an explicit cast throws InvalidCastException
        /// for any other parent type, which the kind's IsAllowedInKind rule keeps from arising.
        /// </summary>
        public ESpace Parent
        {
            get { return (ESpace) GetParent(); }
        }

        #region Action dependent behaviors
        /// <inheritdoc/>
        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the module parent together with this role, so the action receives both.
            action.Execute(Parent, this);
        }
        #endregion

        #region Visitor
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the call resolves to the visitor's Role overload.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Returns whatever the visitor's Role OnEnter overload returns to the recursive walk.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        /// <summary>
        /// The array is built from base.Properties followed by the six role descriptors and cached
        /// in the properties field.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            { 
                // Built once and cached for later calls; this order differs from the order shown
                // by the kind's properties.
                return properties ??= base.Properties.Concat(CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, PublicPropertyDescriptor).ToArray(); 
            }
        }

        /// <summary>
        /// Checks the role's own properties first, so an inherited property with the same name is
        /// shadowed; anything else goes to the base.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Uses string ==, an ordinal and case-sensitive comparison: for example "Public"
            // returns PublicPropertyDescriptor, while "public" matches none of these checks and
            // goes to the base.
            if(name == CreatedByPropertyDescriptor.Name)
            { 
                return CreatedByPropertyDescriptor;
            }
            if(name == LastModifiedByPropertyDescriptor.Name)
            { 
                return LastModifiedByPropertyDescriptor;
            }
            if(name == LastModifiedDatePropertyDescriptor.Name)
            { 
                return LastModifiedDatePropertyDescriptor;
            }
            if(name == LastMergedByPropertyDescriptor.Name)
            { 
                return LastMergedByPropertyDescriptor;
            }
            if(name == LastMergedDatePropertyDescriptor.Name)
            { 
                return LastMergedDatePropertyDescriptor;
            }
            if(name == PublicPropertyDescriptor.Name)
            { 
                return PublicPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds no checks of its own.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Only the metadata collection and the role actions collection can hold children;
        /// intermediate objects may appear in either.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // This is an iterator, so the type checks and the helper call in the final else run
            // only when the result is enumerated, not when the method is called. The comparison is
            // exact: a type that merely derives from or implements a listed type is not matched.
            // For example, IIntermediateObject yields two collections, Metadata first, while every
            // other listed type yields only the role actions.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IInputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // The only branch that yields Metadata, followed by the role actions collection.
                yield return MetadataCollectionMetadata;
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else
            {
                // A type not listed here has to be one the module element selector expects; the
                // helper checks that.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Direct children only: intermediate objects sit in metadata alone, and nested types such
        /// as parameters and variables are left out.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // The direct list is a subset of the one above: for example IParameter, IWatchable and
            // the input and output parameter classes are absent here, so they fall to the else
            // branch and yield nothing.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // Unlike the non-direct method, intermediate objects map only to Metadata here.
                yield return MetadataCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else
            {
                // Unlisted types yield no collections; the helper is only called for its check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        
        /// <summary>
        /// The getter returns the field as is, which is either the shared empty placeholder or an
        /// owned sequence.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            // The private setter records an undo entry only when a different instance is assigned;
            // adding or removing items in place does not go through this setter.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    // The undo record is created before the assignment, so it holds the previous
                    // sequence instance.
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        
        #region Merge
        /// <summary>
        /// Runs the base order merge first, then merges only the order of the Metadata items
        /// against the foreign role's Metadata.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The foreign object is the other side of the current merge match.
            Role foreign = ((Role)Match.ForeignObject);
            // The skip check here is by collection index, unlike the per-property checks done in
            // MergeRegularProperties.
            if(!Match.SkipProperty(MetadataCollectionMetadata.Index))
            {
                // A changed order raises an update event as a move; no event is raised when the
                // order is unchanged.
                if(Metadata != null && Metadata.MergeOrderWith(foreign.Metadata))
                {
                    // ChildMoved is raised only when MergeOrderWith returns true.
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        #endregion

        #region Collections
        /// <summary>
        /// TextResourcesCollectionMetadata is not declared in this class; Metadata and role actions
        /// follow it.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // This is the order children are visited in; text resources come first.
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return AbstractRole.RoleActionsCollectionMetadata;
            }
        }
        #endregion

        /// <summary>
        /// Metadata has its own rule; role actions and any other index are judged by the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == MetadataCollectionMetadata.Index)
            {
                // Metadata accepts only metadata kinds, and the kind must also allow this role as
                // its owner.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            else
            {
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// For Metadata this returns the field directly, possibly the empty placeholder, and does
        /// not use skipUnloadedObjects.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == MetadataCollectionMetadata.Index)
            {
                return _metadata;
            }
            else
            {
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// The collection may already hold system objects added at construction; they are kept
        /// ahead of the loaded items, and capacity grows by their count. For example, 2 system
        /// items and 5 to load give a capacity of 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Only the Metadata index is handled here; every other index goes to the base.
            if (collectionIndex == MetadataCollectionMetadata.Index)
            {
                // Unless collections holding system objects may be writable, the placeholder must
                // be the read-only empty sequence.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    // MustBeTrue is a debug check; the condition here is that the field still
                    // holds the read-only placeholder before loading starts.
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else
                {
                    // With the feature on, a writable collection is accepted as long as the index
                    // may contain system objects.
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                // No system objects are present, so the loaded items go into a new sequence of the
                // requested capacity.
                if (_metadata.IsEmpty())
                {
                    // Creates a sequence owned by this role and tied to
                    // MetadataCollectionMetadata, sized to the requested capacity.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Every item already present must come from the system structure; these are
                    // the only items carried into the new sequence.
                    DebugExtensions.MustBeTrue(_metadata.All(static x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> systemObjectsCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemObjectsCollection.Count);
                    // Adding the saved items first puts them at the front, so the loader's items
                    // are appended after them.
                    _metadata.AddAll(systemObjectsCollection);
                }
            }
            else
            {
                // All other collections are set up by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// For Metadata the answer comes from the sequence itself, so the empty placeholder counts
        /// as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == MetadataCollectionMetadata.Index)
               { return Metadata.IsEmpty(); }
            else
            {
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Explicit interface member, so it is reached only through
        /// IParent&lt;AbstractMetadata&gt;; isLazyLoading is passed on to the scope-cache change
        /// block.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Swaps the shared empty sequence for a real one before the first add; this
                // happens inside the scope-cache change block so the caches see the new
                // collection.
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            // Hooks run after the scope-cache block ends, so listeners see the child already
            // added.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Also explicit; RemoveChild finds the child's index in the current Metadata sequence.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal so the remove hook can still get the child's old
            // position.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            // Removal passes false for lazy loading, unlike AddChild, which passes its caller's
            // flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { Metadata.RemoveAt(indexInParent); });
            // The ChildDeleted event is raised before OnAfterChildRemoved, the reverse of
            // AddChild, which calls OnAfterChildAdded before raising ChildCreated.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated collection event, passing on the original
        /// change metadata, its owner and the change-tracking flag, then runs the after-update
        /// hook.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.OnChildUpdate(ServiceStudio.Model.AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// Every metadata child belongs to the same collection, so the child argument is not
        /// inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        /// <summary>
        /// Returns the current Metadata, which may still be the shared empty placeholder if no
        /// child was added or loaded.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to Metadata; all other kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
