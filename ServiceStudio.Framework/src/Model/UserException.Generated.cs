/*
 * Defines the UserException model object, which holds a Name and five audit fields recording who
 * created, last modified and last merged it, and when. Each of the six fields has a private setter
 * that normalises string values and returns early when the value is unchanged. Otherwise the
 * setter takes the write lock, records an undo step through static getter and setter delegates,
 * assigns the value and raises a property update. The static constructor runs once before the
 * class is first used and builds the metadata and descriptors that introspection, binary and XML
 * serialization, and merge all key on. Instances come from the public or model-API constructors,
 * which set the name and run OnAfterInit under one lock, from the key constructor used by the
 * Kind's loader and merge hooks, or from the undo reader.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;

    public partial class UserException  // Properties and Fields
    {
        /// <summary>
        /// Backing field for Name. SetName is not the only writer: the undo constructor,
        /// LoadPropertyAttributes and the static setter delegate also assign it directly, and none
        /// of those normalise the value or resolve name clashes.
        /// </summary>
        private string _name;
        /// <summary>
        /// The getter and setter are static and take the instance as an argument, so one pair of
        /// delegates serves every UserException and the undo operation can read the old value or
        /// restore it later.
        /// </summary>
        private static System.Func<UserException, string> _nameGetter = obj => obj._name;
        private static System.Action<UserException, string> _nameSetter = (obj,val) => obj._name = val;
        
        /// <summary>
        /// Only a PropertyChanged reason resolves name clashes; merge and other reasons keep the
        /// incoming name even if it duplicates a sibling.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalising first means the equality check below compares the cleaned value, so a
            // change that only differs by newlines records no undo step.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged)
            {
                // NameClash may return a different name than requested, so the stored name can
                // differ from the value passed in.
                value = NameClash(this, value);
            }
            // Skipping equal values avoids an empty undo entry and a redundant property-changed
            // event.
            if (_name != value)
            {
                // The lock is entered before the try rather than inside it, so the finally block
                // releases only a lock that was actually taken, and an exception from the
                // callback, the undo step or the notification still releases it.
                EnterWriteLock();
                try
                {
                    // The before-change callback receives the old Name and must run before _name
                    // is overwritten; the owning ESpace can suppress it.
                    if(!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The undo record captures the current field through the getter, so it has to
                    // be created before the assignment on the next line.
                    Undo.Operations.CreateChangeField<UserException, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    // After this assignment Name returns the cleaned and possibly clash-renamed
                    // value, which can differ from what the caller passed, so callers should read
                    // Name back rather than keep their own copy.
                    _name = value;
                    
                    // Listeners are notified while the write lock is still held.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Pairs with the EnterWriteLock above, so every path through the try,
                    // including a thrown exception, leaves the lock balanced.
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Backing field for CreatedBy. It is written through SetCreatedBy, the static setter
        /// delegate used by undo, the undo constructor and LoadPropertyAttributes.
        /// </summary>
        private string _createdBy;
        private static System.Func<UserException, string> _createdByGetter = obj => obj._createdBy;
        private static System.Action<UserException, string> _createdBySetter = (obj,val) => obj._createdBy = val;
        
        /// <summary>
        /// reason is unused here; only the name setter reacts to it.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Strings are cleaned the same way as Name, but there is no clash resolution or
            // before-change callback here, and the reason argument has no effect on this setter.
            value = value.FixEmptyStringAndRemoveNewLines();
            // String inequality compares contents, so assigning the same text again is a no-op: no
            // lock is taken, no undo step is recorded and no event is raised.
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo entry is created before the field changes, because the getter
                    // delegate has to capture the old value for undo to restore.
                    Undo.Operations.CreateChangeField<UserException, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    
                    // OnPropertyUpdate runs while the write lock is still held, so listeners see
                    // the new value together with its undo entry.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Backing field for LastModifiedBy. The setter below follows the CreatedBy pattern
        /// exactly: clean the value, compare it, then lock, record undo, assign and notify.
        /// </summary>
        private string _lastModifiedBy;
        private static System.Func<UserException, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static System.Action<UserException, string> _lastModifiedBySetter = (obj,val) => obj._lastModifiedBy = val;
        
        /// <summary>
        /// Callers that pass Merge or PropertyChanged get identical behaviour, because reason is
        /// never read in this method.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Cleaning before the comparison means two inputs that differ only in what
            // FixEmptyStringAndRemoveNewLines removes count as equal, and no undo step is recorded
            // for them.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record needs the getter and setter delegates plus the descriptor's
                    // C# type so it can restore the old value later.
                    Undo.Operations.CreateChangeField<UserException, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// DateTime field with no normaliser. It holds default(DateTime) until a setter, the
        /// loader, merge or the undo reader assigns it.
        /// </summary>
        private System.DateTime _lastModifiedDate;
        private static System.Func<UserException, System.DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static System.Action<UserException, System.DateTime> _lastModifiedDateSetter = (obj,val) => obj._lastModifiedDate = val;
        
        /// <summary>
        /// DateTime values are not normalised; any difference, including Kind-only differences
        /// ignored by equality, is compared by ticks.
        /// </summary>
        private void SetLastModifiedDate(System.DateTime value, SetReason reason)
        {
            // DateTime inequality compares Ticks only, so a new value that differs from the stored
            // one only in Kind counts as unchanged and is not stored.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // The generic argument is System.DateTime, so the undo record stores a value
                    // copy of the old date.
                    Undo.Operations.CreateChangeField<UserException, System.DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    
                    // Notification follows the assignment inside the lock, in the same order as
                    // the string setters.
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Backing field for LastMergedBy. The setter below applies the same clean, compare, lock,
        /// undo, assign and notify sequence as the other audit strings.
        /// </summary>
        private string _lastMergedBy;
        private static System.Func<UserException, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static System.Action<UserException, string> _lastMergedBySetter = (obj,val) => obj._lastMergedBy = val;
        
        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Normalisation happens before the comparison here as well, so a merge that supplies
            // an equivalent value leaves the field and the undo history untouched.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo entry is recorded before the assignment on the next line, using the
                    // same ordering rule as every other setter in this class.
                    Undo.Operations.CreateChangeField<UserException, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Second DateTime audit field. Like LastModifiedDate, it is compared by ticks and stored
        /// without normalisation.
        /// </summary>
        private System.DateTime _lastMergedDate;
        private static System.Func<UserException, System.DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static System.Action<UserException, System.DateTime> _lastMergedDateSetter = (obj,val) => obj._lastMergedDate = val;
        
        private void SetLastMergedDate(System.DateTime value, SetReason reason)
        {
            // An equal-ticks value returns early, so merge writing the same date twice produces
            // one undo step at most.
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record is taken before the field changes, so undoing restores the
                    // previous date exactly.
                    Undo.Operations.CreateChangeField<UserException, System.DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
    }
    public partial class UserException  // Getters and Setters
    {
        /// <summary>
        /// Name has no public setter. Writes go through the public SetName or the Name descriptor,
        /// both of which pass PropertyChanged and so apply clash resolution.
        /// </summary>
        public sealed override string Name { get { return _name; } }
        /// <summary>
        /// Fixes the reason to PropertyChanged, so any outside caller gets NameClash applied. Only
        /// code inside the class can pass Merge.
        /// </summary>
        public void SetName(string value){ SetName(value, SetReason.PropertyChanged); }
        /// <summary>
        /// Each public audit setter passes PropertyChanged, but only SetName reacts to the reason,
        /// so these behave the same as a merge write.
        /// </summary>
        public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value, SetReason.PropertyChanged); } }
        public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value, SetReason.PropertyChanged); } }
        /// <summary>
        /// Assigning through this property compares the new value by ticks before anything else
        /// happens.
        /// </summary>
        public System.DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value, SetReason.PropertyChanged); } }
        public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value, SetReason.PropertyChanged); } }
        public System.DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value, SetReason.PropertyChanged); } }
        /// <summary>
        /// Throws InvalidCastException if the parent is not an ESpace; Kind.IsAllowedInKind only
        /// admits ESpace parents.
        /// </summary>
        public ESpace Parent { get { return ((ESpace) GetParent()); } }
    }
    public partial class UserException  // Visitor pattern
    {
        /// <summary>
        /// Hands the cast Parent and this object to the action, so the ESpace cast in Parent runs
        /// on every Execute call.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }
        /// <summary>
        /// DebuggerNonUserCode tells the debugger to step over these dispatch one-liners.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
    }
    public partial class UserException  // Introspection
    {
        /// <summary>
        /// Per-instance cache that stays null until Properties is first read. After that the same
        /// array is returned on every read.
        /// </summary>
        private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Built once per instance and cached; base properties come first, then the six declared
        /// here in a fixed order.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties { get { if (properties == null) properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, }).ToArray(); return properties; } }
        /// <summary>
        /// Checked before the base lookup, so a name declared here shadows one of the same name in
        /// the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Comparisons use string equality, which is ordinal and case-sensitive, so only an
            // exact match of a descriptor's Name finds that descriptor.
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            // Any name that none of the six descriptors matched falls back to the base class
            // lookup.
            return base.GetPropertyByName(name);
        }
    }
    public partial class UserException  // GetCollectionsThatMayHaveChildrenOfType
    {
        /// <summary>
        /// Generic type parameter named Type. The typeof comparison is an exact match, so a subtype
        /// of IIntermediateObject does not yield the metadata collection.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject children live in this object, in the Metadata collection.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                // Any other type yields nothing; the call checks the requested type against the
                // element selector.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                // Because this is an iterator method, the check above runs only when the caller
                // enumerates the result, not when the method is called.
                yield break;
            }
        }
        /// <summary>
        /// Answers the same way as the method above: IIntermediateObject yields the metadata
        /// collection, and any other type yields nothing once the check has run.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // The same exact-type test as the indirect variant, so for this class direct and
            // indirect children of a type are reported identically.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                // Also deferred until enumeration, as in the method above.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }
        /// <summary>
        /// Order matters to consumers walking children: text resources before metadata.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections { get { yield return TextResourcesCollectionMetadata; yield return MetadataCollectionMetadata; yield break; } }
    }
    public partial class UserException  // Metamodel
    {
        /// <summary>
        /// Static descriptor and metadata pairs shared by all instances. They are assigned only in
        /// the static constructor, because the setters are private.
        /// </summary>
        public static PropertyDescriptor NamePropertyDescriptor { get; private set; }
        public static PropertyMetadata NamePropertyMetadata { get; private set; }
        public static PropertyDescriptor CreatedByPropertyDescriptor { get; private set; }
        public static PropertyMetadata CreatedByPropertyMetadata { get; private set; }
        public static PropertyDescriptor LastModifiedByPropertyDescriptor { get; private set; }
        public static PropertyMetadata LastModifiedByPropertyMetadata { get; private set; }
        public static PropertyDescriptor LastModifiedDatePropertyDescriptor { get; private set; }
        public static PropertyMetadata LastModifiedDatePropertyMetadata { get; private set; }
        public static PropertyDescriptor LastMergedByPropertyDescriptor { get; private set; }
        public static PropertyMetadata LastMergedByPropertyMetadata { get; private set; }
        public static PropertyDescriptor LastMergedDatePropertyDescriptor { get; private set; }
        public static PropertyMetadata LastMergedDatePropertyMetadata { get; private set; }
        /// <summary>
        /// The metadata objects must be created before the descriptors, whose lambdas return them.
        /// </summary>
        static UserException()
        {
            // The third argument differs from CreatedBy's, which is false while the other audit
            // fields pass true.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            // The boolean flags are passed positionally to PropertyMetadata and have no meaning
            // beyond what that constructor assigns to them.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // Name uses a NamePropertyDescriptor and writes through SetName, so edits from the
            // descriptor also resolve clashes.
            NamePropertyDescriptor = new NamePropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, (obj) => null), (o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
            // The descriptor writes through the public CreatedBy setter, so an edit made through
            // the descriptor goes through SetCreatedBy with PropertyChanged.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj) => null), (o) => CreatedByPropertyMetadata, (obj) => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj) => null), (o) => LastModifiedByPropertyMetadata, (obj) => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            // DateTime descriptors supply default(DateTime) as their value lambda result, while
            // the string descriptors supply null.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj) => default(System.DateTime)), (o) => LastModifiedDatePropertyMetadata, (obj) => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj) => null), (o) => LastMergedByPropertyMetadata, (obj) => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<UserException>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj) => default(System.DateTime)), (o) => LastMergedDatePropertyMetadata, (obj) => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
        }
    }
    public partial class UserException  // Constructors
    {
        /// <summary>
        /// Casts the ESpace so both public paths share one constructor.
        /// </summary>
        public UserException(ESpace parent, string name) : this((IParent<UserException>)parent, name) { }
        /// <summary>
        /// parent.AsAbstractObject is evaluated in the base call before the body runs, so a null
        /// parent throws NullReferenceException before any lock is taken.
        /// </summary>
        public UserException(IParent<UserException> parent, string name) : base(parent.AsAbstractObject)
        {
            // The name is set and OnAfterInit runs under one write lock, so no reader sees a
            // half-initialised object.
            EnterWriteLock();
            try
            {
                // Goes through the clash-resolving setter, so a new exception may get a changed
                // name; a null name is passed by CreateInstanceFromReferer.
                SetName(name);
                // OnAfterInit runs only after the name is in place, so it can read the final Name.
                OnAfterInit();
            }
            finally { ExitWriteLock(); }
        }
    }
    public partial class UserException  // Key constructor
    {
        /// <summary>
        /// Used by the loader and merge paths; fields stay unset until LoadPropertyAttributes or
        /// merge fills them.
        /// </summary>
        private UserException(ObjectKey key) : base(key){}
    }
    public partial class UserException  // Model API constructors
    {
        /// <summary>
        /// Model-API entry point that takes an explicit ObjectKey, for callers that need a known
        /// key. Its body matches the public constructor's body.
        /// </summary>
        [ModelAPIConstructorAttribute]
        internal UserException(IParent<UserException> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
                // The name still passes through clash resolution, so a keyed instance can also end
                // up with a different name than requested.
                SetName(name);
                OnAfterInit();
            }
            finally { ExitWriteLock(); }
        }
    }
    public partial class UserException  // Undo constructors
    {
        /// <summary>
        /// The read order must match the order the undo writer stored the fields; reordering
        /// corrupts every undo restore.
        /// </summary>
        public UserException(IUndoDeserializer reader) : base(reader)
        {
            // Fields are read straight into the backing fields, so undo restoration records no
            // undo step, raises no events and skips normalisation.
            reader.Read(out _name);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
        }
    }
    public partial class UserException  // Serialization
    {
        public sealed partial class Kind : AbstractExceptionKind<Kind>
        {
            /// <summary>
            /// TagName and DocName return the same string, while DisplayName is the spaced form.
            /// </summary>
            public override string TagName { get { return "UserException"; } }
            public override string DisplayName { get { return "User Exception"; } }
            /// <summary>
            /// Loaded instances are created empty by key and filled later.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {return new UserException(key);}
            /// <summary>
            /// Merge creates its instance through the same key constructor as the loader, and
            /// MergeRegularProperties fills it in afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {return new UserException(key);}
            /// <summary>
            /// Only an ESpace may own a user exception, on top of the base rules.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance; }
            public override int HelpId { get { return 12003; } }
            public override string DocName { get { return "UserException"; } }
            public override bool CountReferers { get { return true; } }
            public override bool DocSummary { get { return true; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ExceptionType; } }
            /// <summary>
            /// The Kind lists the inherited Folder pair first, then the six properties in the same
            /// order as the instance Properties list.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get { yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractException.FolderPropertyDescriptor, AbstractException.FolderPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata); yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata); }}
            /// <summary>
            /// User exceptions expose no runtime properties, so this returns an empty sequence
            /// rather than null.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>(); } }
            /// <summary>
            /// Passes a null name, which the clash-resolving setter turns into a usable name.
            /// </summary>
            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter) { return new UserException(referer.OwnerESpace, null); }
            /// <summary>
            /// Every user exception may start an import, whatever the instance passed in.
            /// </summary>
            public override bool CanBeRootOfImport(AbstractObject self) => true;
        }
        /// <summary>
        /// Write order must mirror the undo constructor's read order; each field is written only
        /// when the writer asks for it.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // Base fields are written first, so they come before this class's fields in the
            // stream.
            base.Serialize(writer);
            // Each field is written only if the writer accepts its metadata, and a declined field
            // adds nothing to the stream.
            if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
        }
        /// <summary>
        /// Assigns fields directly, bypassing setters, so loading records no undo and raises no
        /// events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // The base loader runs first, then each field is read by its metadata key.
            base.LoadPropertyAttributes(loader);
            // Loaded strings are stored as returned by the loader, without
            // FixEmptyStringAndRemoveNewLines or NameClash.
            _name = loader.GetString(NamePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // ShouldSave receives this object as well as the metadata, so whether an attribute is
            // saved can depend on the instance.
            if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
        }
    }
    public partial class UserException  // Post-merge API
    {
        /// <summary>
        /// Events are raised only for properties the merge actually set, after all values are in
        /// place.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            // Base properties are notified first, then this class's properties in declaration
            // order.
            base.CallEventsForMergedProperties(wasSet);
            // wasSet decides per property, so a property the merge left untouched raises no event
            // here.
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }
    }
    public partial class UserException  // Improved Merge
    {
        /// <summary>
        /// Merge sets values with SetReason.Merge, so names are taken as-is without clash renaming;
        /// skipped properties are collected for the caller.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            // The base class merges its own properties into skippedProperties before this class
            // handles its six.
            base.MergeRegularProperties(skippedProperties);
            // Match.ForeignObject must be a UserException, or this cast throws.
            var theirs = (UserException)Match.ForeignObject;

            // Each property is handled on its own. A skipped property is recorded in the set, and
            // any other property is copied from theirs through the private setter.
            if (Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                SetName(theirs.Name, SetReason.Merge);
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(theirs.CreatedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(theirs.LastModifiedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(theirs.LastModifiedDate, SetReason.Merge);
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(theirs.LastMergedBy, SetReason.Merge);
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(theirs.LastMergedDate, SetReason.Merge);
        }
    }
    public partial class UserException  // Scope
    {
        /// <summary>
        /// Creates a new scope entry on every call, tied to the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new UserExceptionScopeEntry(parent, context, this); }
        /// <summary>
        /// Each instance builds its own top-level scope cache around itself.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new UserExceptionScopeCache(this); }
        private class UserExceptionScopeEntry : AbstractExceptionScopeEntry
        {
            UserException Owner { get { return (UserException)OwnerObject; } }
            public UserExceptionScopeEntry(ScopeEntry parent, AbstractObject context, UserException owner) : base(parent, context, owner) { }
        }
        private class UserExceptionScopeCache : AbstractExceptionScopeCache
        {
            UserException Owner { get { return (UserException)owner; } }
            public UserExceptionScopeCache(UserException owner) : base(owner) { }
            /// <summary>
            /// Adds only what the base cache adds, with no UserException-specific entries.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }
    }
    public partial class UserException : IObjectWithWritableName
    {
        /// <summary>
        /// A user exception must always have a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        /// <summary>
        /// Returns the static Name descriptor, so edits through this interface reach SetName with
        /// PropertyChanged.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return UserException.NamePropertyDescriptor; } }
    }
    public partial class UserException // Specific Property collections
    {
        /// <summary>
        /// Static list shared by every instance. Once built, the same list object is returned on
        /// every read, so changing its contents affects all instances.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
        protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access and kept until the process ends, with the six descriptors
                // in declaration order.
                if (specificProperties == null)
                {
                    specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                    };
                }
                return specificProperties;
            }
        }
    }
    public partial class UserException // Property collections
    {
        /// <summary>
        /// Static list that is created empty below; no code shown here adds to it.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static cache of the combined, reordered list, shared by every instance.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
        protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type serialises the lazy build across all instances.
                lock (typeof(UserException))
                {
                    // Both lazy builds run under the type lock, so only the first caller builds
                    // the lists.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                        // inheritedProperties is always empty here, so the list holds only the
                        // specific properties before reordering.
                        propertyCollection.AddRange(inheritedProperties);
                        // Reads the specific list, which builds it on first access if it does not
                        // exist yet.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // CustomizePropertiesOrder receives the list after both AddRange calls and
                        // before it is cached, so the cached list reflects whatever order it
                        // applies.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Every caller receives the same cached list instance.
                    return propertyCollection;

                }
            }
        }
    }
    public partial class UserException  // Change Property Ownership
    {
        /// <summary>
        /// Throws if the parent's SystemExceptions has no entry for FixedKeys.UserException.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return Parent.SystemExceptions[FixedKeys.UserException]; } }
    }
}
