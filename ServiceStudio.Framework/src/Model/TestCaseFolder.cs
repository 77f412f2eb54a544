/*
 * Models a test case folder that sits under an eSpace and holds one Setup flow, one TearDown flow,
 * a lazily loaded collection of test cases and a sequence of metadata items. The nested Kind gives
 * the type-level facts used by the eSpace tree, documentation and loader. Each of the eight scalar
 * properties is written through a private setter that, on a real change, takes the write lock,
 * records an undo step, assigns the field and raises a property update. Children arrive through
 * the explicit IParent implementations, and the undo, XML and merge methods read and write the
 * same fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model {

    /// <summary>
    /// Represents a Service Studio TestCaseFolder.
    /// </summary>
    public sealed partial class TestCaseFolder : AbstractObject, IObjectWithWritableName, IObjectWithModelFolder, IObjectWithDescription, IReferer, IParent<AbstractMetadata>, IParent<TestFlows.Setup>, IParent<TestFlows.TearDown>, IParent<TestFlows.TestCaseInsideFolder> {
        /// <summary>
        /// Per-instance cache for the Properties getter. It is null until the first read, then
        /// holds an array of the base descriptors followed by this type's eight, and later reads of
        /// the same folder reuse it.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by all folders and built on the first read of SpecificPropertyCollection. It
        /// holds the eight property descriptors followed by one wrapper descriptor for each of the
        /// four child collections.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared list of inherited descriptors. PropertyCollection creates it empty under the type
        /// lock before copying it into propertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared, ordered descriptor list built once inside the lock in PropertyCollection from
        /// the inherited and specific lists and then passed through CustomizePropertiesOrder. Every
        /// folder returns this same list object.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The kind of test case folder.
        /// </summary>
        public new sealed class Kind : AbstractObjectKind<Kind> {
            /// <remarks>
            /// Tag name of the Test Case folder.
            /// </remarks>
            public override string TagName {
                get {
                    return "TestCaseFolder";
                }
            }
            
            /// <remarks>
            /// Display name of the folder kind.
            /// </remarks>
            public override string DisplayName {
                get {
                    return "Folder";
                }
            }
            
            /// <remarks>
            /// This object kind is not automatically documented.
            /// </remarks>
            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            
            /// <summary>
            /// Builds an empty folder from its key for the loader through the private key
            /// constructor. That constructor runs no SetName, so no name clash check, undo record
            /// or property event happens at creation. The fields keep their defaults until
            /// something such as LoadPropertyAttributes assigns them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new TestCaseFolder(key);
            }
            
            /// <summary>
            /// Merge creates the local copy the same way, with default fields.
            /// MergeRegularProperties then copies the values with SetReason.Merge, which skips
            /// NameClash and ValidateFolderChange.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new TestCaseFolder(key);
            }
            
            /// <summary>
            /// Grouping under which the eSpace tree places these folders. It is a fixed literal,
            /// the same for every instance.
            /// </summary>
            protected override string ESpaceTreeFolder {
                get {
                    return "Test Cases";
                }
            }
            
            /// <remarks>
            /// ESpace tab.
            /// </remarks>
            public override string ESpaceTreeTab {
                // The same "Tests" literal is passed to the Setup, TearDown and TestCases
                // collection metadata further down, so the folder and its three flow collections
                // report the same tab name.
                get {
                    return "Tests";
                }
            }
            
            /// <summary>
            /// The object argument is not consulted, so every test case folder reports the kind's
            /// ESpaceTreeTab.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ESpaceTreeTab;
            }

            /// <summary>
            /// Both tests must pass, and the base check runs first. With the &amp;&amp; operator,
            /// the comparison with the eSpace kind is not evaluated when the base check already
            /// fails.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Test case folders may sit only directly under an eSpace.
                return base.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }
            
            /// <remarks>
            /// This kind is shown in the ESpace tree.
            /// </remarks>
            public override bool IsShownInESpaceTree {
                get {
                    return true;
                }
            }
            
            /// <remarks>
            /// Documented object name.
            /// </remarks>
            public override string DocName {
                get {
                    return "TestCaseFolder";
                }
            }
            
            public override bool DocSummary {
                get {
                    return false;
                }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.TestCaseFolder;
                }
            }
            
            /// <summary>
            /// Pairs each descriptor with its metadata for the kind. The eight entries follow the
            /// same order as the instance Properties list, GetPropertyByName and
            /// SpecificPropertyCollection, so adding a property means touching all four places.
            /// Because this is an iterator, every enumeration produces the pairs afresh rather than
            /// reading a stored list.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
            
            /// <summary>
            /// This kind contributes no runtime properties. An empty enumerable is returned on each
            /// call, so callers can iterate it without a null check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            
            /// <summary>
            /// Lists the four child collections in the order Setup, TearDown, TestCases, Metadata.
            /// The instance ChildCollections yields the same four but puts the text resources
            /// collection from the base class in front of them.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                    yield return TestCasesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Test case folder is represented as a closed folder.
            /// </summary>
            public override Icon Icon {
                get {
                    // The icon is resolved from the resource path through ToIcon on every read of
                    // this getter.
                    return "ServiceStudio.Common/Images/ClosedFolder.ico".ToIcon();
                }
            }
        }

        public sealed override AbstractObjectKind AbstractObjectKind {
            // Every instance reports the shared kind singleton.
            get { return AbstractObjectKind<Kind>.Instance; }
        }
        
        #region Name

        // default value for ObjectName property
        private const string DefaultNameValue = null;

        /// <summary>
        /// Starts as null, so a folder created by the key constructor has no name until a load,
        /// merge or SetName assigns one.
        /// </summary>
        private string _name = DefaultNameValue;

        /// <summary>
        /// Static getter and setter pairs like this one are shared by all folders and handed to
        /// Operations.CreateChangeField, so the undo record can read and restore the raw field.
        /// They touch only the field and bypass normalisation, NameClash and the update events.
        /// </summary>
        private static readonly Func<TestCaseFolder, string> _nameGetter = obj => obj._name;
        private static readonly Action<TestCaseFolder, string> _nameSetter = (obj, val) => obj._name = val;

        /// <summary>
        /// Turns a requested name into the stored one. After normalisation, and NameClash for user
        /// edits, the value is compared with the current name. Only on a difference is it written
        /// under the write lock, after the before-change event and the undo record, followed by a
        /// property update. Example: setting "A" when the name is already "A" returns without
        /// taking the lock or recording undo.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            // Empty strings and newlines are normalised before comparing, so setting "" over null
            // counts as no change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Only a user edit runs NameClash, which may change the requested name to avoid a
            // clash. Merge and load keep the incoming name as it is.
            if(reason == SetReason.PropertyChanged)
                value = NameClash(this, value);
            // Plain string comparison is case-sensitive, so a rename that only changes letter
            // case, such as "tests" to "Tests", still counts as a change and is recorded.
            if(_name != value) {
                // The write lock is held from the before-change event until the property update.
                // The finally block releases it even if one of those calls throws.
                EnterWriteLock();
                try {
                    // Must not call this event if it skipped on namespace property
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The undo record is created before the field is written so that it captures
                    // the old value.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Raised after the new value is in place, so listeners that read Name see the
                    // new name.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Name of the object.  
        /// </remarks>
        public sealed override string Name {
            // Read-only here. Writes go through SetName, so normalisation and, for user edits,
            // NameClash always apply.
            get {
                return _name;
            }
        }
        
        /// <remarks>
        /// Changes the Name of the Object.
        /// </remarks>
        public void SetName(string value) {
            // The public entry point always passes SetReason.PropertyChanged. The public
            // constructor uses it too, so a new folder's name is also checked by NameClash.
            SetName(value, SetReason.PropertyChanged);
        }
        #endregion
        
        #region Description

        // default value for Description property
        private const string DefaultDescriptionValue = null;

        private string _description = DefaultDescriptionValue;

        private static readonly Func<TestCaseFolder, string> _descriptionGetter = obj => obj._description;
        private static readonly Action<TestCaseFolder, string> _descriptionSetter = (obj, val) => obj._description = val;

        /// <summary>
        /// Same flow as SetName without NameClash or the before-name-change event: normalise,
        /// compare, then lock, record undo, write and raise the update.
        /// </summary>
        private void SetDescription(string value, SetReason reason) {
            // Unlike the name, the description keeps its line breaks and only normalises them.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            // The comparison uses the normalised text, so a second call whose input normalises to
            // the stored value records nothing.
            if(_description != value) {
                EnterWriteLock();
                try {
                    // The undo record is taken while the old description is still in the field, so
                    // undo can restore it.
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Description of the object.  
        /// </remarks>
        public string Description {
            // Returns the stored, already normalised value; no normalisation happens on read.
            get {
                return _description;
            }
            set {
                // The public setter counts as a user edit and always uses
                // SetReason.PropertyChanged. Merge calls the private overload with SetReason.Merge
                // instead.
                SetDescription(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region CreatedBy

        // default value for CreatedBy property
        private const string DefaultCreatedByValue = null;

        private string _createdBy = DefaultCreatedByValue;

        private static readonly Func<TestCaseFolder, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<TestCaseFolder, string> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// Audit text kept on one line. Like the name, it has its line breaks removed before
        /// comparison, and a change creates an undo record and a property update. Merge passes
        /// SetReason.Merge and the public setter passes PropertyChanged, but both take the same
        /// path here.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if(_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Developer that created the object.  
        /// </remarks>
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region LastModifiedBy

        // default value for LastModifiedBy property
        private const string DefaultLastModifiedByValue = null;

        private string _lastModifiedBy = DefaultLastModifiedByValue;

        private static readonly Func<TestCaseFolder, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<TestCaseFolder, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        /// <summary>
        /// Same structure as SetCreatedBy, for the last modifying developer. An unchanged value
        /// takes no lock and leaves no undo step.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if(_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Last developer that modified the object.  
        /// </remarks>
        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region LastModifiedDate

        // default value for LastModifiedDate property
        private static readonly DateTime DefaultLastModifiedDateValue = new DateTime();

        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an unset date holds that value rather than
        /// null.
        /// </summary>
        private DateTime _lastModifiedDate = DefaultLastModifiedDateValue;

        private static readonly Func<TestCaseFolder, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<TestCaseFolder, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        /// <summary>
        /// Dates are not normalised. DateTime inequality compares only tick counts, so a value with
        /// the same ticks but a different Kind counts as unchanged and is not written.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if(_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    // The undo record is created before the write, so undo restores the previous
                    // date.
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Last date of modification.  
        /// </remarks>
        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region LastMergedBy

        // default value for LastMergedBy property
        private const string DefaultLastMergedByValue = null;

        private string _lastMergedBy = DefaultLastMergedByValue;

        private static readonly Func<TestCaseFolder, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<TestCaseFolder, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        /// <summary>
        /// Same path as the other audit strings: newline removal, comparison, then a locked undo
        /// record, write and update.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if(_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// The name of the last user updated the test case folder from the master environment using Team Server.  
        /// </remarks>
        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region LastMergedDate

        // default value for LastMergedDate property
        private static readonly DateTime DefaultLastMergedDateValue = new DateTime();

        /// <summary>
        /// Like LastModifiedDate, it holds DateTime.MinValue until a load, merge or setter assigns
        /// it.
        /// </summary>
        private DateTime _lastMergedDate = DefaultLastMergedDateValue;

        private static readonly Func<TestCaseFolder, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<TestCaseFolder, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        /// <summary>
        /// DateTime inequality again compares ticks only. An equal value returns early with no lock
        /// taken.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if(_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// The date when test case folder was last updated from the master environment using Team Server.  
        /// </remarks>
        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion
        
        #region Folder

        // default value for Folder property
        private new const AbstractModelFolder DefaultFolderValue = null;

        /// <summary>
        /// The folder this object is filed under, or null when none is set. While the field points
        /// at a folder, that folder lists this object as a referer, and SetFolder keeps both sides
        /// in step.
        /// </summary>
        private AbstractModelFolder _folder = DefaultFolderValue;

        private static readonly Func<TestCaseFolder, AbstractModelFolder> _folderGetter = obj => obj._folder;
        private static readonly Action<TestCaseFolder, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

        /// <summary>
        /// Moves the object to another folder. For user edits, ValidateFolderChange may first
        /// replace the requested folder. Then, under the write lock, the old folder is remembered,
        /// the undo record taken, the field written, referer registrations updated on both folders
        /// and the property update raised.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason) {
            // Reference equality is used, so assigning the same folder instance does nothing and
            // records no undo.
            if(!Object.ReferenceEquals(_folder, value)) {
                EnterWriteLock();
                try {
                    // Validation may replace the requested folder, which is why value is passed by
                    // ref. This runs only for user edits.
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);
                    // Captured before the assignment. Once the field holds the new folder, the old
                    // one could no longer be found to drop this referer.
                    AbstractModelFolder previousFolder = _folder;
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    // The new folder registers this object as a referer before the old folder
                    // drops it, so referer tracking stays current in both directions.
                    if (_folder != null)
                        _folder.AddReferer(this);
                    if (previousFolder != null)
                        previousFolder.RemoveReferer(this);
                    // Raised last, after both folders have updated their referer lists.
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <remarks>
        /// Folder parent element.  
        /// </remarks>
        public new AbstractModelFolder Folder {
            get {
                return _folder;
            }
            set {
                // User edits to Folder always go through validation because this setter passes
                // SetReason.PropertyChanged.
                SetFolder(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        public override bool SupportsFind {
            get {
                return false;
            }
        }

        /// <summary>
        /// Retrieves the element parent. The parent can be an element, but also an abstract object.
        /// </summary>
        public ESpace Parent {
            // The cast throws InvalidCastException if the parent object is not an ESpace.
            // Kind.IsAllowedInKind only admits the eSpace kind as a parent, which is what makes
            // the cast hold in a valid model.
            get {
                return (ESpace)this.GetParent();
            }
        }

        /// <summary>
        /// Double dispatch for parent-dependent actions. The action's generic Execute is closed
        /// over TestCaseFolder and receives the eSpace parent together with this folder.
        /// </summary>
        public override sealed void Execute(ParentDependentAction action) {
            action.Execute<TestCaseFolder>(Parent, this);
        }

        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor) {
            // Double dispatch: the Visit overload chosen at compile time is the TestCaseFolder
            // one, so visitors can handle folders without a type test.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            // Returns the recursive visitor's enter result to the caller in the base class. OnExit
            // below is the matching call on the way out.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Built lazily per instance: the base descriptors first, then the eight of this type in
        /// the same order as the Kind's Properties. ToArray stores a finished array, so later reads
        /// skip the concatenation.
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                if (properties == null)
                    properties = base.Properties.Concat(NamePropertyDescriptor, DescriptionPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, FolderPropertyDescriptor).ToArray();
                return properties;
            }
        }  

        /// <summary>
        /// Looks each name up linearly over the eight descriptors using exact, case-sensitive
        /// string comparison, and passes anything else to the base class. Example: a name equal to
        /// FolderPropertyDescriptor.Name returns that descriptor, while one that differs only in
        /// letter case falls through to the base lookup.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }
        
        /// <summary>
        /// Base validations run first. The description length check then adds its own message
        /// through the same callback.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            // Descriptions longer than 2000 characters produce a verification message.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }
        
        /// <summary>
        /// The generic parameter is named Type, so typeof(Type) here is the type argument. Each
        /// branch tests exact equality, not assignability, so asking for a subclass of a listed
        /// type matches no branch and reaches the final check. Most branches yield Setup, TearDown
        /// and TestCases in that order.
        /// </summary>
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Lists which child collections may contain, at any depth, objects of the requested
            // type. Test-only node types appear only under TestCases. Any type not listed is
            // checked against the eSpace element selector's type list.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractVariable)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Argument)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Assignment)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeReference)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeSort)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSource)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Filter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IAction)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(ICompositeWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IDestination)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IHtmlElementWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IIfWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IIntermediateObject)) {
                // IIntermediateObject is the only type that can also come from the metadata
                // collection.
                yield return MetadataCollectionMetadata;
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                // The order differs from the other branches: TestCases comes first here.
                yield return TestCasesCollectionMetadata;
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
            } else if (typeof(Type) == typeof(IParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IRecordCompositeWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IRecordListCompositeWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferedByName)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(ITableOperation)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(ITestableObject)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IWatchable)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IWidget)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(JoinCondition)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Links.Condition)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Assign)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Comment)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.End)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.If)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Start)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Switch)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(TestFlows.AbstractTestCase)) {
                // Test cases, DataAssert and ExecuteQuery occur only inside TestCases, never in
                // Setup or TearDown.
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(TestNodes.DataAssert)) {
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(TestNodes.ExecuteQuery)) {
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            }
            else {
                // Unlisted types yield nothing; the check only validates the type list.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// The direct-children variant lists only six types. For IIntermediateObject it yields just
        /// the metadata collection, whereas the deep variant also yields Setup, TearDown and
        /// TestCases.
        /// </summary>
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Covers direct children only. For example, IObjectWithWritableName is held directly
            // only by TestCases.
            if (typeof(Type) == typeof(IAction)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return TestCasesCollectionMetadata;
            } else if (typeof(Type) == typeof(TestFlows.AbstractTestCase)) {
                yield return TestCasesCollectionMetadata;
            }
            else {
                // As in the deep variant, an unlisted type produces an empty result after the
                // check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #region Setup: Collection of 164
        /// <summary>
        /// A single slot rather than a collection. Null means the folder has no Setup flow, which
        /// ChildCollectionIsEmpty reports as empty.
        /// </summary>
        private TestFlows.Setup _setup;

        private static readonly Func<TestCaseFolder, TestFlows.Setup> _setupGetter = obj => obj._setup;
        private static readonly Action<TestCaseFolder, TestFlows.Setup> _setupSetter = (obj, val) => obj._setup = val;

        public TestFlows.Setup Setup {
            get {
                return _setup;
            }
            // Private, and assigned only from the IParent AddChild and RemoveChild paths. A change
            // records an undo step before the write; assigning the same instance records nothing.
            private set {
                if (!Object.ReferenceEquals(_setup, value)) {
                    Operations.CreateChangeField(this, _setupGetter, _setupSetter);
                    _setup = value;
                }
            }
        }
        #endregion
        
        #region TearDown: Collection of 165
        private TestFlows.TearDown _tearDown;

        private static readonly Func<TestCaseFolder, TestFlows.TearDown> _tearDownGetter = obj => obj._tearDown;
        private static readonly Action<TestCaseFolder, TestFlows.TearDown> _tearDownSetter = (obj, val) => obj._tearDown = val;

        public TestFlows.TearDown TearDown {
            get {
                return _tearDown;
            }
            // Same rules as the Setup setter: private, reference comparison, and the undo record
            // before the write.
            private set {
                if (!Object.ReferenceEquals(_tearDown, value)) {
                    Operations.CreateChangeField(this, _tearDownGetter, _tearDownSetter);
                    _tearDown = value;
                }
            }
        }
        #endregion
        
        #region TestCases: Collection of 158
        /// <summary>
        /// Starts as a shared empty placeholder, and the undo constructor restores the placeholder
        /// if it reads null, so the field is not left null. It is replaced by a real collection in
        /// InitializeCollectionDuringLoad or on the first add through Initialize.
        /// </summary>
        private ISSCollection<TestFlows.TestCaseInsideFolder> _testCases = Collections.EmptyCollection<TestFlows.TestCaseInsideFolder>();

        /// <summary>
        /// Set from the loader's result in InnerLoadChildren, or by the first AddChild when the
        /// feature flag is on. EnsureCacheableCollectionIsLoaded takes it by ref, so it can both
        /// read and update it.
        /// </summary>
        private bool _testCasesIsLoaded;

        private static readonly Func<TestCaseFolder, ISSCollection<TestFlows.TestCaseInsideFolder>> _testCasesGetter = obj => obj._testCases;
        private static readonly Action<TestCaseFolder, ISSCollection<TestFlows.TestCaseInsideFolder>> _testCasesSetter = (obj, val) => obj._testCases = val;

        public ISSCollection<TestFlows.TestCaseInsideFolder> TestCases {
            get {
                // Reading TestCases triggers the lazy load of the cached collection the first
                // time.
                EnsureCacheableCollectionIsLoaded(() => _testCases, CollectionIndex.TestCases, ref _testCasesIsLoaded);
                return _testCases;
            }
            private set {
                if (!Object.ReferenceEquals(_testCases, value)) {
                    // The cacheable variant of the undo record is used because this collection can
                    // be lazily loaded.
                    Operations.CreateChangeCacheableCollectionField(this, _testCasesGetter, _testCasesSetter, CollectionIndex.TestCases);
                    _testCases = value;
                }
            }
        }
        #endregion
        
        #region Metadata: Collection of 398
        /// <summary>
        /// A shared empty placeholder like the test cases, but metadata is not lazily loaded. There
        /// is no loaded flag, and the getter returns the field directly.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        private static readonly Func<TestCaseFolder, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<TestCaseFolder, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (!Object.ReferenceEquals(_metadata, value)) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Only the metadata sequence has its order merged here. Setup and TearDown are single
        /// slots, and test cases are held in a collection rather than a sequence. The update event
        /// fires only when MergeOrderWith reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            // The cast throws if the matched foreign object is not a test case folder, so Match
            // must pair folders with folders.
            TestCaseFolder foreignObject = (TestCaseFolder)Match.ForeignObject;
            // merge metadata collection 
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
        }

        public override sealed IEnumerable<CollectionMetadata> ChildCollections {
            get {
                // Text resources come from the base class and are listed before the four
                // collections of this type.
                yield return TextResourcesCollectionMetadata;
                yield return SetupCollectionMetadata;
                yield return TearDownCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.Setup:
                    // Each slot accepts only its exact kind, and the kind must also allow this
                    // folder as its parent.
                    return childKind == TestFlows.AbstractTestFlowKind<TestFlows.Setup.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TearDown:
                    return childKind == TestFlows.AbstractTestFlowKind<TestFlows.TearDown.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TestCases:
                    return childKind == TestFlows.AbstractTestCaseKind<TestFlows.TestCaseInsideFolder.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    // Metadata uses a type test, so any subclass of AbstractMetadataKind is
                    // accepted, while the other cases compare with one exact kind instance.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    // Collection indexes not handled here, such as the text resources one listed
                    // in ChildCollections, are decided by the base class.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the child collection for an index or defers to the base class. Setup and
        /// TearDown are exposed as sequences built from their single slot through ToSSSequence, so
        /// callers can treat all four uniformly.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.Setup:
                    return Setup.ToSSSequence();
                case CollectionIndex.TearDown:
                    return TearDown.ToSSSequence();
                case CollectionIndex.TestCases:
                    // When skipUnloadedObjects is set, test cases that have not been loaded lazily
                    // stay unloaded, and the raw field is returned as it is.
                    if (!skipUnloadedObjects)
                        EnsureCacheableCollectionIsLoaded(() => _testCases, CollectionIndex.TestCases, ref _testCasesIsLoaded);
                    return _testCases;
                case CollectionIndex.Metadata:
                    // Metadata needs no load step, so the field is returned directly whatever
                    // skipUnloadedObjects says.
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.TestCases:
                    // When a load begins, the collection must still be the read-only placeholder.
                    // With the feature flag on, a collection that may hold system objects is also
                    // accepted.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _testCases.IsReadOnly.MustBeTrue();
                    else
                        (_testCases.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    // An empty placeholder is replaced by a writable collection sized to the
                    // capacity from the loader.
                    if (_testCases.IsEmpty())
                        _testCases = Collections.CreateSSCollection<TestFlows.TestCaseInsideFolder>(this, TestCasesCollectionMetadata, capacity);
                    else {
                        // Any items already present must come from the system structure. They are
                        // carried over into a new collection with room for both. Example: capacity
                        // 5 with 2 system items allocates 7.
                        _testCases.All(x => x.FromSystemStructure).MustBeTrue();
                        // Keeps the old collection so its system items can be copied after the
                        // field points at the new, larger one.
                        var tmp = _testCases;
                        _testCases = Collections.CreateSSCollection<TestFlows.TestCaseInsideFolder>(this, TestCasesCollectionMetadata, capacity + tmp.Count);
                        _testCases.AddAll(tmp);
                    }
                    // The loaded flag is not set here; InnerLoadChildren sets it from the result
                    // of LoadCacheableChildren.
                    break;
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _metadata.IsReadOnly.MustBeTrue();
                    else
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_metadata.IsEmpty())
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    else {
                        // Same carry-over as for test cases. Existing metadata must be system
                        // items, and the new sequence is sized to capacity plus their count.
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var tmp = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tmp.Count);
                        _metadata.AddAll(tmp);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Checks emptiness per collection: a null slot for Setup and TearDown, the cacheable
        /// helper for test cases, and the sequence itself for metadata.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.Setup:
                    // There is no count to check, because the slot holds at most one Setup.
                    return Setup == null;
                case CollectionIndex.TearDown:
                    return TearDown == null;
                case CollectionIndex.TestCases:
                    // The check goes through the cacheable-collection helper rather than
                    // _testCases, because the field may still be the empty placeholder before lazy
                    // loading.
                    return !this.CacheableCollectionHasChildren<TestFlows.TestCaseInsideFolder>(() => _testCases, CollectionIndex.TestCases);
                case CollectionIndex.Metadata:
                    // Metadata is not lazily loaded, so the sequence itself gives the answer.
                    return _metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Attaches a Setup flow. The slot change runs inside DoModelChangeAffectingScopeCaches,
        /// passing isLazyLoading through. Only afterwards are OnAfterChildAdded and then the
        /// ChildCreated collection update raised, so listeners already see the new Setup in place.
        /// </summary>
        void IParent<TestFlows.Setup>.AddChild(TestFlows.Setup child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Only one Setup flow may exist. Adding a second one trips the assertion instead
                // of quietly replacing the first.
                Setup.MustNotBeSet();
                // Goes through the private setter, so the assignment is recorded for undo.
                Setup = child;
            });

            OnAfterChildAdded(child);
            // ChildCreated is reported against the Setup collection metadata, which tells
            // listeners which of the four collections changed.
            OnCollectionUpdate(TestCaseFolder.SetupCollectionMetadata, UpdateReason.ChildCreated);

        }

        void IParent<TestFlows.Setup>.RemoveChild(TestFlows.Setup child) {
            // Setup has no position within a list, so -1 is passed to OnAfterChildRemoved as the
            // index.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Removal requires a Setup to be present; the slot is then cleared to null, which
                // ChildCollectionIsEmpty reads as empty.
                Setup.MustBeSet();
                Setup = null;
            });

            // On removal the collection update comes before OnAfterChildRemoved, the reverse of
            // the add order. Removal always passes false for isLazyLoading.
            OnCollectionUpdate(TestCaseFolder.SetupCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a change inside the Setup flow as a ChildUpdated update of the Setup
        /// collection, passing the original change metadata, its owner and the change-tracking flag
        /// through unchanged. OnAfterChildUpdated then runs.
        /// </summary>
        void IParent<TestFlows.Setup>.OnChildUpdate(TestFlows.Setup child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(TestCaseFolder.SetupCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every Setup child maps to the Setup collection; the child argument is not consulted.
        /// </summary>
        CollectionMetadata IParent<TestFlows.Setup>.GetChildCollectionMetadata(TestFlows.Setup child) {
            return TestCaseFolder.SetupCollectionMetadata;
        }

        ISSCollection<TestFlows.Setup> IParent<TestFlows.Setup>.GetChildCollection(TestFlows.Setup child) {
            return Setup.ToSSSequence();
        }

        void IParent<TestFlows.TearDown>.AddChild(TestFlows.TearDown child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Only one TearDown flow may exist; the slot must be empty before it is filled.
                TearDown.MustNotBeSet();
                // The private setter records the assignment for undo before the field changes.
                TearDown = child;
            });

            // Same event order as for Setup: the child is added first, then the ChildCreated
            // update fires on the TearDown collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestCaseFolder.TearDownCollectionMetadata, UpdateReason.ChildCreated);

        }

        void IParent<TestFlows.TearDown>.RemoveChild(TestFlows.TearDown child) {
            // TearDown is a single slot like Setup, so the removal index is always -1.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Removing when no TearDown is set trips this assertion rather than silently doing
                // nothing.
                TearDown.MustBeSet();
                TearDown = null;
            });

            // The TearDown collection metadata identifies the slot in the ChildDeleted update.
            OnCollectionUpdate(TestCaseFolder.TearDownCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TestFlows.TearDown>.OnChildUpdate(TestFlows.TearDown child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(TestCaseFolder.TearDownCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TestFlows.TearDown>.GetChildCollectionMetadata(TestFlows.TearDown child) {
            return TestCaseFolder.TearDownCollectionMetadata;
        }

        ISSCollection<TestFlows.TearDown> IParent<TestFlows.TearDown>.GetChildCollection(TestFlows.TearDown child) {
            return TearDown.ToSSSequence();
        }

        void IParent<TestFlows.TestCaseInsideFolder>.AddChild(TestFlows.TestCaseInsideFolder child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize swaps the shared empty collection for a real one owned by this folder
                // before the first Add; adding to the empty placeholder would be wrong. The setter
                // records the swap for undo.
                TestCases = TestCases.Initialize(this, TestCasesCollectionMetadata);
                // Marking the collection as loaded after an add stops a later lazy load from
                // reading the stored children again over the one just added. This only happens
                // when the feature flag is on.
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                    _testCasesIsLoaded = true;
                // AndCheckResult asserts that Add reported success.
                TestCases.Add(child).AndCheckResult();
            });

            // Events fire outside the scope-cache block, after the test case is already in the
            // collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestCaseFolder.TestCasesCollectionMetadata, UpdateReason.ChildCreated);

        }

        void IParent<TestFlows.TestCaseInsideFolder>.RemoveChild(TestFlows.TestCaseInsideFolder child) {
            // TestCases is an unordered collection, so no index exists and -1 is reported to
            // OnAfterChildRemoved.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Goes through the TestCases getter, so an unloaded collection is loaded before
                // the removal. AndCheckResult asserts that Remove reported success.
                TestCases.Remove(child).AndCheckResult();
            });

            // Collection update first, then OnAfterChildRemoved with the -1 index, matching the
            // Setup and TearDown removals.
            OnCollectionUpdate(TestCaseFolder.TestCasesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TestFlows.TestCaseInsideFolder>.OnChildUpdate(TestFlows.TestCaseInsideFolder child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(TestCaseFolder.TestCasesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TestFlows.TestCaseInsideFolder>.GetChildCollectionMetadata(TestFlows.TestCaseInsideFolder child) {
            return TestCaseFolder.TestCasesCollectionMetadata;
        }

        /// <summary>
        /// Uses the TestCases getter, so callers get the loaded collection rather than the raw
        /// field.
        /// </summary>
        ISSCollection<TestFlows.TestCaseInsideFolder> IParent<TestFlows.TestCaseInsideFolder>.GetChildCollection(TestFlows.TestCaseInsideFolder child) {
            return TestCases;
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // The metadata sequence starts as a shared empty sequence and is replaced by one
                // owned by this folder on the first add.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                // As with test cases, AndCheckResult asserts that the add reported success.
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            // Raised after OnAfterChildAdded, in the same order as the other three add paths.
            OnCollectionUpdate(TestCaseFolder.MetadataCollectionMetadata, UpdateReason.ChildCreated);

        }

        /// <summary>
        /// The index is taken before removal so OnAfterChildRemoved receives the position the child
        /// held; AndCheckResult asserts the child was found, since IndexOf on a missing child would
        /// give a negative index.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // RemoveAt uses the index computed before the scope-cache block, so the same
                // position is reported to OnAfterChildRemoved.
                Metadata.RemoveAt(indexInParent);
            });

            // Same order as the other removals: the collection update, then OnAfterChildRemoved
            // with the position captured earlier.
            OnCollectionUpdate(TestCaseFolder.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(TestCaseFolder.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            // Metadata children all map to the single metadata collection, whatever their concrete
            // kind.
            return TestCaseFolder.MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the sequence that currently holds metadata children; before the first add this
        /// is the shared empty placeholder.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == TestFlows.AbstractTestFlowKind<TestFlows.Setup.Kind>.Instance) {
                return TestCaseFolder.SetupCollectionMetadata;
            }
            if (kind == TestFlows.AbstractTestFlowKind<TestFlows.TearDown.Kind>.Instance) {
                return TestCaseFolder.TearDownCollectionMetadata;
            }
            if (kind == TestFlows.AbstractTestCaseKind<TestFlows.TestCaseInsideFolder.Kind>.Instance) {
                return TestCaseFolder.TestCasesCollectionMetadata;
            }
            // Any metadata kind goes to the metadata collection. The other three collections
            // accept exactly one kind each.
            if (kind is AbstractMetadataKind) {
                return TestCaseFolder.MetadataCollectionMetadata;
            }
            // Kinds not listed here are mapped by the base class.
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Static metadata keys like this one identify a property in OnPropertyUpdate, binary
        /// serialization, XML save and load, and merge. There is one instance per property, shared
        /// by every folder; the positional flags are interpreted by PropertyMetadata.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
            "Name", 
            "Name",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            false
            , null
        );
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
            "Description", 
            "Description",
            true,
            string.Empty,
            true,
            false,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false
            , null
        );
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
            "CreatedBy", 
            "CreatedBy",
            false,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            true
            , null
        );
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
            "LastModifiedBy", 
            "LastModifiedBy",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            true
            , null
        );
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
            "LastModifiedDate", 
            "LastModifiedDate",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            true
            , null
        );
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
            "LastMergedBy", 
            "LastMergedBy",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            true
            , null
        );
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
            "LastMergedDate", 
            "LastMergedDate",
            true,
            string.Empty,
            false,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            true
            , null
        );
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(
            "Folder", 
            "Folder",
            true,
            string.Empty,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            true
            , null
        );
        /// <summary>
        /// Collection metadata for the Setup slot. Its kind type is the Setup kind, the one
        /// AcceptsKindInCollection accepts for CollectionIndex.Setup. The same object is the key
        /// used by ShouldSerialize, ShouldLoad, ShouldSave and the collection update events.
        /// </summary>
        public static readonly CollectionMetadata SetupCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Setup,
            null,
            false,
            false,
            true,
            true,
            true,
            true,
            false,
            null,
            "Tests",
            false,
            typeof(TestFlows.Setup.Kind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false
        );
        /// <summary>
        /// Same layout as the Setup entry, for the TearDown slot and its kind.
        /// </summary>
        public static readonly CollectionMetadata TearDownCollectionMetadata = new CollectionMetadata(
            CollectionIndex.TearDown,
            null,
            false,
            false,
            true,
            true,
            true,
            true,
            false,
            null,
            "Tests",
            false,
            typeof(TestFlows.TearDown.Kind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false
        );
        /// <summary>
        /// Metadata of the test cases collection. Its kind type is the test-case-inside-folder
        /// kind, the one GetChildCollectionMetadataForKind maps to this collection.
        /// </summary>
        public static readonly CollectionMetadata TestCasesCollectionMetadata = new CollectionMetadata(
            CollectionIndex.TestCases,
            "Actions",
            true,
            true,
            false,
            false,
            true,
            true,
            false,
            null,
            "Tests",
            false,
            typeof(TestFlows.TestCaseInsideFolder.Kind),
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false
        );
        /// <summary>
        /// Metadata of the metadata sequence. Its kind type is the abstract metadata kind, matching
        /// the type test used in AcceptsKindInCollection.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Metadata,
            null,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            null,
            "All",
            false,
            typeof(AbstractMetadataKind),
            false,
            true,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            false
        );
        /// <summary>
        /// Unlike the underscore pairs used for undo, these getter and setter delegates go through
        /// the public members. A write made through a property descriptor therefore takes the full
        /// setter path: normalisation, NameClash for the name, the undo record and the update
        /// event.
        /// </summary>
        private static readonly Func<TestCaseFolder, string> NamePropertyGetter = (obj) =>  obj.Name;

        private static readonly Action<TestCaseFolder, string> NamePropertySetter = (obj, val) => obj.SetName(val);
        
        private static readonly Func<TestCaseFolder, string> DescriptionPropertyGetter = (obj) =>  obj.Description;

        private static readonly Action<TestCaseFolder, string> DescriptionPropertySetter = (obj, val) => obj.Description = val;
        
        private static readonly Func<TestCaseFolder, string> CreatedByPropertyGetter = (obj) =>  obj.CreatedBy;

        private static readonly Action<TestCaseFolder, string> CreatedByPropertySetter = (obj, val) => obj.CreatedBy = val;
        
        private static readonly Func<TestCaseFolder, string> LastModifiedByPropertyGetter = (obj) =>  obj.LastModifiedBy;

        private static readonly Action<TestCaseFolder, string> LastModifiedByPropertySetter = (obj, val) => obj.LastModifiedBy = val;
        
        private static readonly Func<TestCaseFolder, DateTime> LastModifiedDatePropertyGetter = (obj) =>  obj.LastModifiedDate;

        private static readonly Action<TestCaseFolder, DateTime> LastModifiedDatePropertySetter = (obj, val) => obj.LastModifiedDate = val;
        
        private static readonly Func<TestCaseFolder, string> LastMergedByPropertyGetter = (obj) =>  obj.LastMergedBy;

        private static readonly Action<TestCaseFolder, string> LastMergedByPropertySetter = (obj, val) => obj.LastMergedBy = val;
        
        private static readonly Func<TestCaseFolder, DateTime> LastMergedDatePropertyGetter = (obj) =>  obj.LastMergedDate;

        private static readonly Action<TestCaseFolder, DateTime> LastMergedDatePropertySetter = (obj, val) => obj.LastMergedDate = val;
        
        private static readonly Func<TestCaseFolder, AbstractModelFolder> FolderPropertyGetter = (obj) =>  obj.Folder;

        /// <summary>
        /// Writes through the Folder property, so descriptor writes run ValidateFolderChange and
        /// update referer registrations.
        /// </summary>
        private static readonly Action<TestCaseFolder, AbstractModelFolder> FolderPropertySetter = (obj, val) => obj.Folder = val;
        
        /// <summary>
        /// Descriptor for the name, combining the descriptor info, a lambda that returns the
        /// metadata key, and the getter and setter above. The default-value lambda ignores its
        /// argument and returns DefaultNameValue.
        /// </summary>
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NamePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.Name, 
                "Name", // tag name
                "Name", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                true, // Show in Doc
                true, // Generate as property
                false, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultNameValue, 
                null // feature
            ),
            o => NamePropertyMetadata,
            NamePropertyGetter,
            NamePropertySetter
        );
        /// <summary>
        /// Typed as the concrete description descriptor rather than the base type, which is what
        /// lets ValidateProperties call ValidateMaxLength on it.
        /// </summary>
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<TestCaseFolder> DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.Description, 
                "Description", // tag name
                "Description", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                true, // Show in Doc
                true, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultDescriptionValue, 
                null // feature
            ),
            o => DescriptionPropertyMetadata,
            DescriptionPropertyGetter,
            DescriptionPropertySetter
        );
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor CreatedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, 
                "CreatedBy", // tag name
                "Created By", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultCreatedByValue, 
                null // feature
            ),
            o => CreatedByPropertyMetadata,
            CreatedByPropertyGetter,
            CreatedByPropertySetter,
            false
        );
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LastModifiedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, 
                "LastModifiedBy", // tag name
                "Last Modified By", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultLastModifiedByValue, 
                null // feature
            ),
            o => LastModifiedByPropertyMetadata,
            LastModifiedByPropertyGetter,
            LastModifiedByPropertySetter,
            false
        );
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LastModifiedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, 
                "LastModifiedDate", // tag name
                "Last Modified Date", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultLastModifiedDateValue, 
                null // feature
            ),
            o => LastModifiedDatePropertyMetadata,
            LastModifiedDatePropertyGetter,
            LastModifiedDatePropertySetter
        );
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LastMergedByPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, 
                "LastMergedBy", // tag name
                "Last Merged By", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultLastMergedByValue, 
                null // feature
            ),
            o => LastMergedByPropertyMetadata,
            LastMergedByPropertyGetter,
            LastMergedByPropertySetter,
            false
        );
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor LastMergedDatePropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<TestCaseFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, 
                "LastMergedDate", // tag name
                "Last Merged Date", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultLastMergedDateValue, 
                null // feature
            ),
            o => LastMergedDatePropertyMetadata,
            LastMergedDatePropertyGetter,
            LastMergedDatePropertySetter
        );
        /// <summary>
        /// Typed as ModelObjectPropertyDescriptor so that InnerRefreshState can call
        /// CoerceValueAndKeepPrevious on it. The property type given here is ParentElement.
        /// </summary>
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<TestCaseFolder, AbstractModelFolder> FolderPropertyDescriptor = new PropertyDescriptors.ModelObjectPropertyDescriptor<TestCaseFolder, AbstractModelFolder>(
            new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                global::BridaNia.MetaModel.Enumerations.PropertyType.ParentElement, 
                "Folder", // tag name
                "Folder", // compiler's name
                null, // Compiler's type
                null, // Doc Name
                false, // Doc Summary
                false, // Compiler Only
                false, // Is Required
                false, // Show in Doc
                false, // Generate as property
                true, // Serialized On Diff
                false, // Is default grid display
                obj => DefaultFolderValue, 
                null // feature
            ),
            o => FolderPropertyMetadata,
            FolderPropertyGetter,
            FolderPropertySetter
        );
        /// <summary>
        /// Convenience overload for an eSpace parent that forwards to the IParent constructor.
        /// </summary>
        public TestCaseFolder(ESpace parent, string name) : this((IParent<TestCaseFolder>)parent, name) {
        }
        
        /// <summary>
        /// The base class receives the parent as an abstract object. Then, under the write lock,
        /// SetName runs on the user-edit path, so NameClash may change the requested name and an
        /// undo record is created; OnAfterInit runs last while the lock is still held.
        /// </summary>
        public TestCaseFolder(IParent<TestCaseFolder> parent, string name) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
                // Runs after the name is set, so it sees the final name chosen by NameClash.
                OnAfterInit();
            }
            finally
            {
                // Released in finally, so a throwing NameClash or OnAfterInit does not leave the
                // lock held.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Called only by the two Kind factory methods. It sets nothing beyond what the base
        /// constructor does with the key.
        /// </summary>
        private TestCaseFolder(ObjectKey key): base(key) {
        }

        /// <summary>
        /// Fields are read in the same order Serialize writes them. The two must change together.
        /// </summary>
        public TestCaseFolder(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            // Fields are assigned straight from the reader, bypassing the setters, so no
            // normalisation, NameClash, undo record or event runs.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // Read directly, so AddReferer is not called on the folder here.
            reader.Read(out _folder);
            reader.Read(out _setup);
            reader.Read(out _tearDown);
            reader.Read(out _testCases);
            // The undo reader may return null for a collection, so the field falls back to the
            // shared empty placeholder. This keeps the non-null invariant that the rest of the
            // class relies on.
            if(_testCases == null)
                _testCases = Collections.EmptyCollection<TestFlows.TestCaseInsideFolder>();
            reader.Read(out _metadata);
            if(_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
            // Each field is written only if the writer selects its metadata, and the order must
            // match the undo deserializer.
            base.Serialize(writer);
            if (writer.ShouldSerialize(TestCaseFolder.NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(TestCaseFolder.DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(TestCaseFolder.CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(TestCaseFolder.LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(TestCaseFolder.LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(TestCaseFolder.LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(TestCaseFolder.LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(TestCaseFolder.FolderPropertyMetadata)) {
                writer.Write(_folder);
            }
            if (writer.ShouldSerialize(TestCaseFolder.SetupCollectionMetadata)) {
                writer.Write(Setup);
            }
            if (writer.ShouldSerialize(TestCaseFolder.TearDownCollectionMetadata)) {
                writer.Write(TearDown);
            }
            if (writer.ShouldSerialize(TestCaseFolder.TestCasesCollectionMetadata)) {
                // The TestCases getter runs the lazy load first, so the written collection
                // includes stored test cases that had not yet been read.
                writer.Write(TestCases);
            }
            if (writer.ShouldSerialize(TestCaseFolder.MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
            
        }

        /// <summary>
        /// Fills the scalar fields straight from the loader without the setters. Loaded names skip
        /// normalisation and NameClash, and no undo records or events are produced.
        /// </summary>
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
			// Lazily loaded test cases are not loaded here; they are loaded later through the
			// cacheable children.
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(DescriptionPropertyMetadata);
			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			// The folder is resolved through LoadReference, with this folder as the referring
			// object, rather than read as a plain value.
			_folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Each attribute is written only when ShouldSave approves it for this object and metadata,
        /// in the same order as the other property lists.
        /// </summary>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, TestCaseFolder.NamePropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, TestCaseFolder.DescriptionPropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, TestCaseFolder.CreatedByPropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, TestCaseFolder.LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, TestCaseFolder.LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, TestCaseFolder.LastMergedByPropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, TestCaseFolder.LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(TestCaseFolder.LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if (saver.ShouldSave(this, TestCaseFolder.FolderPropertyMetadata)) {
                // Folder is saved as a reference to another object, not as an inline value.
                saver.SaveReference(this, TestCaseFolder.FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }
        
        /// <summary>
        /// Base children load first, then the four collections in the order Setup, TearDown,
        /// TestCases, Metadata, each only when ShouldLoad approves its metadata.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(TestCaseFolder.SetupCollectionMetadata)) {
                // Setup and TearDown load through LoadChildren, unlike test cases, which go
                // through the cacheable path below.
                loader.LoadChildren(this, CollectionIndex.Setup);
            }
            if(loader.ShouldLoad(TestCaseFolder.TearDownCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.TearDown);
            }
            if(loader.ShouldLoad(TestCaseFolder.TestCasesCollectionMetadata)) {
                // The loader reports whether the cacheable children were actually read, and that
                // result sets the lazy-load flag.
                _testCasesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.TestCases);
            }
            if(loader.ShouldLoad(TestCaseFolder.MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Saves children in the same order they are loaded, each collection only when ShouldSave
        /// approves it.
        /// </summary>
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, TestCaseFolder.SetupCollectionMetadata)) {
                saver.SaveChild(this, TestCaseFolder.SetupCollectionMetadata, Setup);
            }
            if (saver.ShouldSave(this, TestCaseFolder.TearDownCollectionMetadata)) {
                saver.SaveChild(this, TestCaseFolder.TearDownCollectionMetadata, TearDown);
            }
            if (saver.ShouldSave(this, TestCaseFolder.TestCasesCollectionMetadata)) {
                // Test cases are saved ordered by key so the XML output is the same regardless of
                // the order in the collection. Metadata is saved in its sequence order.
                saver.SaveCacheableChildren(this, TestCaseFolder.TestCasesCollectionMetadata, TestCases.OrderBy(o => o.Key), TestCases.Count);
            }
            if (saver.ShouldSave(this, TestCaseFolder.MetadataCollectionMetadata)) {
                saver.SaveChildren(this, TestCaseFolder.MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        
        /// <summary>
        /// Acts only when the current folder is the object being replaced.
        /// SetReason.ReferenceReplaced skips ValidateFolderChange, but SetFolder still records
        /// undo, moves the referer registration and raises the update.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            if(_folder != null && Object.ReferenceEquals(previousObject, _folder)) {
                AbstractModelFolder folder = newObject as AbstractModelFolder;
                // If the replacement is not an AbstractModelFolder, the cast yields null and the
                // folder is cleared.
                SetFolder(folder, SetReason.ReferenceReplaced);
            }
        }
        
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            // Cleanup writes the field directly without an undo record, so change tracking must be
            // off when it runs.
            OwnerESpace.TrackChanges.MustBeFalse();
            // The field is cleared only when it still points at the removed object; any other
            // folder stays.
            if(_folder != null && Object.ReferenceEquals(previousObject, _folder))
                _folder = null;
        }
        
        /// <summary>
        /// Yields the base references first, then the folder when one is set, so a folder with no
        /// parent folder yields only the base references.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject ao in base.ReferedObjects) {
                    yield return ao;
                }
                if(_folder != null)
                    yield return _folder;
            }
        }

        /// <summary>
        /// For each property the merge reports as set, raises the matching property update, base
        /// properties first and then the eight in the usual order.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(TestCaseFolder.NamePropertyMetadata)) OnPropertyUpdate(TestCaseFolder.NamePropertyMetadata);
            if (wasSet(TestCaseFolder.DescriptionPropertyMetadata)) OnPropertyUpdate(TestCaseFolder.DescriptionPropertyMetadata);
            if (wasSet(TestCaseFolder.CreatedByPropertyMetadata)) OnPropertyUpdate(TestCaseFolder.CreatedByPropertyMetadata);
            if (wasSet(TestCaseFolder.LastModifiedByPropertyMetadata)) OnPropertyUpdate(TestCaseFolder.LastModifiedByPropertyMetadata);
            if (wasSet(TestCaseFolder.LastModifiedDatePropertyMetadata)) OnPropertyUpdate(TestCaseFolder.LastModifiedDatePropertyMetadata);
            if (wasSet(TestCaseFolder.LastMergedByPropertyMetadata)) OnPropertyUpdate(TestCaseFolder.LastMergedByPropertyMetadata);
            if (wasSet(TestCaseFolder.LastMergedDatePropertyMetadata)) OnPropertyUpdate(TestCaseFolder.LastMergedDatePropertyMetadata);
            if (wasSet(TestCaseFolder.FolderPropertyMetadata)) OnPropertyUpdate(TestCaseFolder.FolderPropertyMetadata);
        }
        
        /// <summary>
        /// Copies each scalar property from the matched foreign folder, or adds its metadata to
        /// skippedProperties when Match says to skip it. Setters are called with SetReason.Merge,
        /// so NameClash and ValidateFolderChange do not run and a merged name is stored as received
        /// after normalisation.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            // Same cast as in MergeSequencesOrder: the matched foreign object must be a
            // TestCaseFolder.
            TestCaseFolder foreignObject = (TestCaseFolder)Match.ForeignObject;
            if (Match.SkipProperty(TestCaseFolder.NamePropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.NamePropertyMetadata);
            } else {
                SetName(foreignObject.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.DescriptionPropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.DescriptionPropertyMetadata);
            } else {
                SetDescription(foreignObject.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.CreatedByPropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.CreatedByPropertyMetadata);
            } else {
                SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.LastModifiedByPropertyMetadata);
            } else {
                SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.LastModifiedDatePropertyMetadata);
            } else {
                SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.LastMergedByPropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.LastMergedByPropertyMetadata);
            } else {
                SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.LastMergedDatePropertyMetadata);
            } else {
                SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(TestCaseFolder.FolderPropertyMetadata)) {
                skippedProperties.Add(TestCaseFolder.FolderPropertyMetadata);
            } else {
                // Name, description and the audit fields are copied from the foreign object. The
                // folder reference has to be translated into this model.
                AbstractModelFolder _foreignSafeValue = foreignObject.Folder;
                // The foreign folder is mapped to its local counterpart. A local match that is a
                // zombie is treated as no folder.
                AbstractModelFolder _tmp = _foreignSafeValue == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(_foreignSafeValue);
                if (_tmp != null && _tmp.IsZombie) {
                    _tmp = null;
                }
                // The mapped local folder, or null, is stored with the merge reason. Referer
                // registrations move as in any other SetFolder call.
                SetFolder(_tmp, SetReason.Merge);
            }
        }

        /// <summary>
        /// Wraps this folder in its own scope entry type with the given parent and context.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
            return new TestCaseFolderScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Each folder gets its own top-level scope cache object.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new TestCaseFolderScopeCache(this);
        }

        /// <summary>
        /// Adds no entries beyond the base ones; the override only calls the base implementation.
        /// </summary>
        private class TestCaseFolderScopeCache : AbstractObjectScopeCache {
            private TestCaseFolder Owner { get { return (TestCaseFolder)owner; } }
            public TestCaseFolderScopeCache(TestCaseFolder owner) : base(owner) { }
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class TestCaseFolderScopeEntry : AbstractObjectScopeEntry {
            private TestCaseFolder Owner { get { return (TestCaseFolder)OwnerObject; } }

            public TestCaseFolderScopeEntry(ScopeEntry parent, AbstractObject context, TestCaseFolder owner) : base(parent, context, owner) {
            }
        }
        
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // After import or merge, the folder reference is coerced again. This applies only to
            // those two refresh reasons.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject){
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        bool IObjectWithWritableName.NameIsOptional {
            // A test case folder must always have a name.
            get { return false; }
        }

        /// <summary>
        /// Exposes the static name descriptor through the interface, so code that handles any
        /// writable-name object reaches the same getter and setter.
        /// </summary>
        global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get { return NamePropertyDescriptor; }
        }
        
        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata {
            get { return FolderPropertyMetadata; }
        }

        /// <remarks>
        /// Folder is the parent of Test Case Folders.
        /// <para>Note: If the Test Case belongs to a Folder, the browsing view for the Test Case element must be different.</para>
        /// </remarks>
        public override AbstractObject CustomViewParent {
            get {
                // The containing folder, rather than the eSpace, is the parent used for the custom
                // view.
                return Folder;
            }
        }

        /// <remarks>
        /// Get the Test Case Folder full name, that includes its relative path with folder names.
        /// </remarks>
        public override string GetDisplayNameUsedInReference(AbstractObject referer) {
            if (Folder != null) {
                // Example: a folder named "Suite" and a base name "Login" give "Suite\Login".
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            else {
                // Without a folder, the reference name is just the base name with no prefix.
                return base.GetDisplayNameUsedInReference(referer);
            }
        }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// Returns only Description; this type adds nothing else to the complete description.
        /// </summary>
        string IObjectWithDescription.CompleteDescription {
            get { return Description; }
        }

        #region Properties & Updates

        /// <summary>
        /// Built on the first read and shared by every folder: the eight property descriptors, then
        /// one ChildrenWrapperPropertyDescriptor each for Setup, TearDown, TestCases and Metadata,
        /// named after the collection.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // The null check means the list is built once; later reads return the same list
                // object.
                if(specificProperties == null) {
                    specificProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                        TestCaseFolder.NamePropertyDescriptor,
                        TestCaseFolder.DescriptionPropertyDescriptor,
                        TestCaseFolder.CreatedByPropertyDescriptor,
                        TestCaseFolder.LastModifiedByPropertyDescriptor,
                        TestCaseFolder.LastModifiedDatePropertyDescriptor,
                        TestCaseFolder.LastMergedByPropertyDescriptor,
                        TestCaseFolder.LastMergedDatePropertyDescriptor,
                        TestCaseFolder.FolderPropertyDescriptor,
                        new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(global::BridaNia.Model.Implementation.CollectionIndex.Setup, "Setup")
                        , new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(global::BridaNia.Model.Implementation.CollectionIndex.TearDown, "TearDown")
                        , new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(global::BridaNia.Model.Implementation.CollectionIndex.TestCases, "TestCases")
                        , new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(global::BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }
        
        /// <summary>
        /// In this class, inheritedProperties is only ever created as an empty list, so the
        /// combined list holds the specific descriptors. CustomizePropertiesOrder receives that
        /// list before it is cached for every folder.
        /// </summary>
        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type guards the first build of the property list against
                // concurrent access.
                lock(typeof(TestCaseFolder)) {
                    if(inheritedProperties == null) {
                        inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if(propertyCollection == null) {
                        propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // SpecificPropertyCollection is read while the type lock is held, so when
                        // its first build happens through this path, it runs under that lock.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The ElementsMetadata feature counts as used when a metadata item has no feature of
            // its own or a different one.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                // The usage is reported once, with no property descriptor, however many metadata
                // items match.
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion
    }
}
