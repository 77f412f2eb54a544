/*
 * Holds the stored state of a web reference model object and routes every change through one
 * pattern. Each property setter calls a private Set method with SetReason.PropertyChanged, which
 * normalises strings, compares with the field and, only on a real change, takes the write lock,
 * records an undo entry while the field still holds the old value, assigns, raises
 * OnPropertyUpdate and releases the lock in finally. SetName adds clash resolution and rename
 * hooks, and SetFolder keeps folder referer lists in step. Descriptor listing and lookup,
 * validation, visitor dispatch and a type-to-collection map that matches GetRelationshipsOfType
 * branch for branch complete the class.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Verify;

    public sealed partial class WebReference : AbstractObject, Interfaces.IObjectWithOriginalName
    {
        /// <summary>
        /// Written by SetName after normalisation and, for user edits, after NameClash; the Name
        /// getter returns it unchanged.
        /// </summary>
        private string _name;
        /// <summary>
        /// Kept apart from _description, which has a public setter; this one changes through the
        /// private OriginalDescription setter or SetOriginalDescription.
        /// </summary>
        private string _originalDescription;
        /// <summary>
        /// Multi-line text: its setter normalises line breaks instead of stripping them, so
        /// paragraphs survive.
        /// </summary>
        private string _description;
        /// <summary>
        /// SetURL stores whatever normalisation yields; only ValidateProperties reports a missing
        /// URL.
        /// </summary>
        private string _url;
        /// <summary>
        /// Plain flag with a public setter; it reads false until a value is set.
        /// </summary>
        private bool _usesOldStyleEnums;
        /// <summary>
        /// Independent of _usesOldStyleEnums; each flag has its own setter, undo entry and
        /// notification.
        /// </summary>
        private bool _usesOldStyleChoice;
        private string _prefix;
        /// <summary>
        /// Set separately from _name and never passed through NameClash, so it can differ from the
        /// current Name.
        /// </summary>
        private string _originalName;
        private bool _integratedAuthentication;
        /// <summary>
        /// Like _url, mandatory under ValidateProperties; it keeps its line breaks, normalised
        /// rather than removed.
        /// </summary>
        private string _wsdl;
        private string _endpoint;
        private string _createdBy;
        private string _lastModifiedBy;
        /// <summary>
        /// Holds default(DateTime) until set; equality in SetLastModifiedDate compares ticks only,
        /// ignoring DateTimeKind.
        /// </summary>
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Kept in step with the folders' referer lists by SetFolder; a null value has no folder to
        /// register with.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Lazy cache for the Properties getter; null until the first read builds it.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Sealed, and always returns the shared AbstractObjectKind&lt;Kind&gt;.Instance, so every
        /// WebReference reports the same kind object.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        /// <summary>
        /// Renames go through normalisation, clash resolution, rename hooks and the undo log, in
        /// that order. Newlines are stripped before the comparison, so a value that differs only by
        /// line breaks counts as unchanged and records no undo step.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalisation applies for every reason, so values arriving from undo or load also
            // pass through it before the comparison.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only user-driven changes get a unique name from NameClash. Other reasons, such as
            // undo or load, must restore the exact stored name, so they skip it.
            if (reason == SetReason.PropertyChanged)
            {
                // NameClash may hand back a different string from the one it was given; that
                // result is what gets compared, logged and stored.
                value = NameClash(this, value);
            }

            // The comparison uses the normalised and de-clashed value, so a rename that resolves
            // back to the current name does nothing.
            if (_name != value)
            {
                // The lock is taken only after a difference is found, so assigning the current
                // name never takes it at all.
                EnterWriteLock();
                try
                {
                    // The before-change hook sees both the old and new name while _name still
                    // holds the old one. The owner can suppress it through SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // The reason is forwarded as received, so a rename caused by undo or load
                        // reaches the hook with its own reason rather than PropertyChanged.
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // This must run before _name is overwritten, because it is passed the old name
                    // to find what to update.
                    ModelExtensions.ChangeSpecialInputForWebReference(OwnerESpace, _name, value);

                    // The undo entry is recorded before the assignment so that it captures the
                    // previous value. Moving it after the assignment would make undo restore the
                    // new name.
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    // From here on Name reads the new value, so OnPropertyUpdate listeners that
                    // query Name see the renamed object.
                    _name = value;
                    // Listeners are notified only after the field holds the new value, and still
                    // inside the write lock.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The lock is released in finally, so a throwing hook or undo call cannot
                    // leave the object locked.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The setters below follow the same pattern as SetName without clash handling. Each one
        /// normalises, returns early when nothing changed, logs undo, assigns and notifies under
        /// the write lock.
        /// </summary>
        private void SetOriginalDescription(string value, SetReason reason)
        {
            // Descriptions may span lines, so newlines are normalised here rather than removed as
            // they are for single-line fields.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            // The check is ordinal and case-sensitive, so changing "Service" to "service" is a
            // real change and records an undo step.
            if (_originalDescription != value)
            {
                // As in every setter here, the field was read before the lock was taken; only the
                // undo entry, assignment and notification run under it.
                EnterWriteLock();
                try
                {
                    // The entry receives this field's getter and setter delegates plus the
                    // property's C# type from its descriptor, tying it to this one field rather
                    // than the whole object.
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);

                    _originalDescription = value;
                    // The metadata passed identifies which property changed, so a listener can
                    // tell this field from Description, whose setter raises
                    // DescriptionPropertyMetadata instead.
                    OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Backs the public Description setter, which always passes PropertyChanged; unlike SetName
        /// no uniqueness step runs, so nothing here stops two references sharing a description.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            // Same multi-line normalisation as the original description, so both keep their line
            // structure.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    // The value is stored even when it exceeds 2000 characters; ValidateProperties
                    // reports the overrun later instead of rejecting it here.
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// URL's setter is private, so code outside this class cannot reach this method through the
        /// property.
        /// </summary>
        private void SetURL(string value, SetReason reason)
        {
            // The URL is a single-line value, so any newlines are dropped before comparing.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Whatever normalisation yields is stored; the mandatory rule for URL is checked only
            // when ValidateProperties runs.
            if (_url != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _urlGetter, _urlSetter, URLPropertyDescriptor.PropertyCSharpType);

                    _url = value;
                    OnPropertyUpdate(URLPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Boolean and DateTime fields need no normalisation; a plain inequality decides whether
        /// anything is recorded.
        /// </summary>
        private void SetUsesOldStyleEnums(bool value, SetReason reason)
        {
            // Assigning the value the flag already holds returns at once, with no lock, undo entry
            // or notification.
            if (_usesOldStyleEnums != value)
            {
                EnterWriteLock();
                try
                {
                    // The bool type argument must agree with the field and with the getter and
                    // setter delegates passed alongside it.
                    Undo.Operations.CreateChangeField<WebReference, bool>(this, _usesOldStyleEnumsGetter, _usesOldStyleEnumsSetter, UsesOldStyleEnumsPropertyDescriptor.PropertyCSharpType);

                    _usesOldStyleEnums = value;
                    OnPropertyUpdate(UsesOldStyleEnumsPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same shape as SetUsesOldStyleEnums, but guards a separate field and raises its own
        /// metadata, so the two flags change independently.
        /// </summary>
        private void SetUsesOldStyleChoice(bool value, SetReason reason)
        {
            if (_usesOldStyleChoice != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, bool>(this, _usesOldStyleChoiceGetter, _usesOldStyleChoiceSetter, UsesOldStyleChoicePropertyDescriptor.PropertyCSharpType);

                    _usesOldStyleChoice = value;
                    OnPropertyUpdate(UsesOldStyleChoicePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Prefix is publicly writable and single-line; unlike Name it never goes through
        /// NameClash, so a prefix used elsewhere is stored as given.
        /// </summary>
        private void SetPrefix(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Ordinal comparison again: a prefix that differs only in letter case counts as a
            // change and is logged.
            if (_prefix != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _prefixGetter, _prefixSetter, PrefixPropertyDescriptor.PropertyCSharpType);

                    _prefix = value;
                    OnPropertyUpdate(PrefixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Unlike SetName, this skips NameClash, the before-change hook and
        /// ChangeSpecialInputForWebReference, so changing the original name runs none of the rename
        /// steps.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The setter touches only _integratedAuthentication and its own notification; no other
        /// field is adjusted when this flag flips.
        /// </summary>
        private void SetIntegratedAuthentication(bool value, SetReason reason)
        {
            if (_integratedAuthentication != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, bool>(this, _integratedAuthenticationGetter, _integratedAuthenticationSetter, IntegratedAuthenticationPropertyDescriptor.PropertyCSharpType);

                    _integratedAuthentication = value;
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Reached through WSDL's private setter or directly from within this class.
        /// </summary>
        private void SetWSDL(string value, SetReason reason)
        {
            // The WSDL text keeps its line structure and only has its newlines normalised.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            // The whole document text is compared, so re-applying identical WSDL costs one full
            // string comparison and records nothing.
            if (_wsdl != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _wsdlGetter, _wsdlSetter, WSDLPropertyDescriptor.PropertyCSharpType);

                    _wsdl = value;
                    OnPropertyUpdate(WSDLPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Endpoint, like URL, has only a private setter, yet unlike URL it has no mandatory rule
        /// in ValidateProperties.
        /// </summary>
        private void SetEndpoint(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_endpoint != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _endpointGetter, _endpointSetter, EndpointPropertyDescriptor.PropertyCSharpType);

                    _endpoint = value;
                    OnPropertyUpdate(EndpointPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// CreatedBy, LastModifiedBy and LastMergedBy share this single-line handling; each is
        /// public and each change becomes its own undo entry.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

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
        /// Updating this date does not touch LastModifiedBy; a caller that wants both changed sets
        /// each, producing two separate undo entries.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // Any change in ticks counts, even a one-tick shift; a value with the same ticks but a
            // different DateTimeKind compares equal and records nothing.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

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
        /// Same tick-based equality as SetLastModifiedDate; setting an equal date leaves undo and
        /// listeners untouched.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<WebReference, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Changing the folder also keeps the folders' referer lists consistent with _folder.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            // Setting the folder it already refers to does nothing, so neither folder's referer
            // list is touched.
            if (_folder != value)
            {
                // The lock is taken before validation, so ValidateFolderChange and the referer
                // updates all happen under the same lock.
                EnterWriteLock();
                try
                {
                    // Only user-driven moves are validated. ValidateFolderChange takes the value
                    // by ref and may replace the target before it is stored.
                    if (reason == SetReason.PropertyChanged)
                    {
                        ValidateFolderChange(ref value);
                    }

                    // The old folder is captured before the assignment so that it can drop this
                    // object as a referer afterwards.
                    AbstractModelFolder old = _folder;
                    // Recorded after validation, so the undo entry is made only once the target
                    // folder has been settled.
                    Undo.Operations.CreateChangeField<WebReference, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                    _folder = value;
                    // The new folder gains the referer before the old one loses it. A null folder
                    // on either side is skipped, so moving into or out of the root does not touch
                    // a folder.
                    if (_folder != null)
                    {
                        // AddReferer runs on the folder now stored, which may differ from the one
                        // the caller passed if validation replaced it.
                        _folder.AddReferer(this);
                    }
                    if (old != null)
                    {
                        // Example: moving from folder A to folder B first adds this object to B's
                        // referers, then removes it from A's.
                        old.RemoveReferer(this);
                    }
                    // Notification comes last, after both referer lists already reflect the move.
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name has no setter. Writes go through SetName, so every user rename passes clash
        /// resolution.
        /// </summary>
        public sealed override string Name
        {
            // DebuggerNonUserCode marks these accessors as non-user code, so the debugger steps
            // over them instead of stopping inside.
            [DebuggerNonUserCode]
            get { return _name; }
        }

        /// <summary>
        /// Always passes PropertyChanged, so every caller of this overload gets NameClash; other
        /// reasons go through the private overload.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// The setter is private: outside code can read this value but only this class can change
        /// it.
        /// </summary>
        public string OriginalDescription
        {
            [DebuggerNonUserCode]
            get { return _originalDescription; }
            // The private set routes through SetOriginalDescription with PropertyChanged, the same
            // path the public setters take.
            [DebuggerNonUserCode]
            private set { SetOriginalDescription(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Every assignment, even from outside the class, creates an undo entry when the normalised
        /// text differs from the stored one.
        /// </summary>
        public string Description
        {
            [DebuggerNonUserCode]
            get { return _description; }
            [DebuggerNonUserCode]
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// URL is private-set like OriginalDescription, WSDL, Endpoint and OriginalName, while
        /// Description, Prefix and the flags are publicly writable.
        /// </summary>
        public string URL
        {
            [DebuggerNonUserCode]
            get { return _url; }
            [DebuggerNonUserCode]
            private set { SetURL(value, SetReason.PropertyChanged); }
        }

        public bool UsesOldStyleEnums
        {
            [DebuggerNonUserCode]
            get { return _usesOldStyleEnums; }
            [DebuggerNonUserCode]
            set { SetUsesOldStyleEnums(value, SetReason.PropertyChanged); }
        }

        public bool UsesOldStyleChoice
        {
            [DebuggerNonUserCode]
            get { return _usesOldStyleChoice; }
            [DebuggerNonUserCode]
            set { SetUsesOldStyleChoice(value, SetReason.PropertyChanged); }
        }

        public string Prefix
        {
            [DebuggerNonUserCode]
            get { return _prefix; }
            [DebuggerNonUserCode]
            set { SetPrefix(value, SetReason.PropertyChanged); }
        }

        public string OriginalName
        {
            [DebuggerNonUserCode]
            get { return _originalName; }
            [DebuggerNonUserCode]
            private set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        public bool IntegratedAuthentication
        {
            [DebuggerNonUserCode]
            get { return _integratedAuthentication; }
            [DebuggerNonUserCode]
            set { SetIntegratedAuthentication(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The getter returns the stored, normalised text as held in _wsdl; it does not read
        /// anything from URL.
        /// </summary>
        public string WSDL
        {
            [DebuggerNonUserCode]
            get { return _wsdl; }
            [DebuggerNonUserCode]
            private set { SetWSDL(value, SetReason.PropertyChanged); }
        }

        public string Endpoint
        {
            [DebuggerNonUserCode]
            get { return _endpoint; }
            [DebuggerNonUserCode]
            private set { SetEndpoint(value, SetReason.PropertyChanged); }
        }

        public string CreatedBy
        {
            [DebuggerNonUserCode]
            get { return _createdBy; }
            [DebuggerNonUserCode]
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            [DebuggerNonUserCode]
            get { return _lastModifiedBy; }
            [DebuggerNonUserCode]
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Exposed as a plain DateTime; nothing here converts time zones on set or get.
        /// </summary>
        public DateTime LastModifiedDate
        {
            [DebuggerNonUserCode]
            get { return _lastModifiedDate; }
            [DebuggerNonUserCode]
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            [DebuggerNonUserCode]
            get { return _lastMergedBy; }
            [DebuggerNonUserCode]
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            [DebuggerNonUserCode]
            get { return _lastMergedDate; }
            [DebuggerNonUserCode]
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Like SetName, the folder setter may store something other than what was passed, here
        /// through ValidateFolderChange.
        /// </summary>
        public AbstractModelFolder Folder
        {
            [DebuggerNonUserCode]
            get { return _folder; }
            [DebuggerNonUserCode]
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Web references never support replace, whatever the base class allows.
        /// </summary>
        public override bool SupportsReplace
        {
            // A constant false, not computed from the folder, parent or children.
            [DebuggerNonUserCode]
            get { return false; }
        }

        /// <summary>
        /// The cast throws if the parent is anything other than an ESpace.
        /// </summary>
        public ESpace Parent
        {
            // A null result from GetParent passes through the cast as null rather than throwing.
            [DebuggerNonUserCode]
            get { return (ESpace)GetParent(); }
        }

        /// <summary>
        /// The action receives the owning ESpace as its parent, so it runs in that context.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            // The generic argument is fixed to WebReference and the parent comes from the Parent
            // getter, so a parent that is not an ESpace makes this call throw through that cast.
            action.Execute<WebReference>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Passing this from here selects the Visit overload for WebReference at compile time,
            // completing the double dispatch that Accept starts.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The static type of this selects the WebReference overload of OnEnter, and its
            // VisitorResult is returned unchanged.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Mirror of the enter hook; OnExit returns nothing, so nothing is passed back.
            visitor.OnExit(this);
        }

        /// <summary>
        /// The descriptor list is built once and cached in properties; later calls return the same
        /// array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Once built the array is kept for the object's lifetime and never rebuilt here,
                // so base.Properties is read only on the first call.
                if (properties == null)
                {
                    // The base descriptors come first and this class's descriptors follow in
                    // declaration order, which is the order consumers enumerate.
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        NamePropertyDescriptor,
                        OriginalDescriptionPropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        URLPropertyDescriptor,
                        UsesOldStyleEnumsPropertyDescriptor,
                        UsesOldStyleChoicePropertyDescriptor,
                        PrefixPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        IntegratedAuthenticationPropertyDescriptor,
                        WSDLPropertyDescriptor,
                        EndpointPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        FolderPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// The local descriptors are checked first, so they take precedence over a base descriptor
        /// with the same name. Unknown names are handed to the base.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Names are compared with ordinal, case-sensitive ==, so a name that differs from a
            // descriptor's name only in letter case does not match and goes on to the base lookup.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == OriginalDescriptionPropertyDescriptor.Name)
            {
                return OriginalDescriptionPropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == URLPropertyDescriptor.Name)
            {
                return URLPropertyDescriptor;
            }
            if (name == UsesOldStyleEnumsPropertyDescriptor.Name)
            {
                return UsesOldStyleEnumsPropertyDescriptor;
            }
            if (name == UsesOldStyleChoicePropertyDescriptor.Name)
            {
                return UsesOldStyleChoicePropertyDescriptor;
            }
            if (name == PrefixPropertyDescriptor.Name)
            {
                return PrefixPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == IntegratedAuthenticationPropertyDescriptor.Name)
            {
                return IntegratedAuthenticationPropertyDescriptor;
            }
            if (name == WSDLPropertyDescriptor.Name)
            {
                return WSDLPropertyDescriptor;
            }
            if (name == EndpointPropertyDescriptor.Name)
            {
                return EndpointPropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }
            // Reached only when none of the 17 local descriptors matched the requested name.
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base rules run first. This class adds a 2000-character cap on Description and makes both
        /// URL and WSDL mandatory.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Calling the base first puts its messages ahead of this class's in the order
            // addMessage receives them.
            base.ValidateProperties(addMessage);
            // Only Description is length-checked here; WSDL, which can be much longer, has no cap
            // in this method.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            // URL and WSDL are checked independently, so a reference missing both gets a message
            // for each.
            URLPropertyDescriptor.ValidateMandatory(this, addMessage);
            WSDLPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// This maps a requested child type to the collections that may contain it. The order of
        /// the yields is the order callers search in.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The match is on exact type identity, not assignability, so a type not listed here
            // falls through to the final check.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractActionSignature))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                // Each match ends the enumeration, so a type yields only the collections listed in
                // its own branch.
                yield break;
            }
            // Attribute kinds, including structure attributes further down, map to the structures
            // collection only.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractAttribute))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractURLSerializableType))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Variables map to methods only; the structures collection is never searched for them.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Some interfaces can appear among both methods and structures, so both collections
            // are yielded.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            // Both parameter interfaces and the parameter classes further down map to methods
            // only.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            // Intermediate objects can live in any collection of a web reference, including
            // imports, external schemas and metadata.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Imports, external schemas and metadata come ahead of structures and methods, so
                // a caller that stops at its first match looks at those first.
                yield return ImportsCollectionMetadata;
                yield return ExternalSchemasCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INonStubTestableAction))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Structures are yielded before methods here, the same order used for the
            // properties-by-name and type-property kinds below.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                // Four collections are yielded; the metadata collection is not among them,
                // although it is listed for intermediate objects.
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield return ImportsCollectionMetadata;
                yield return ExternalSchemasCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Structures only, the same as ITopLevelReferenceableElement further down.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Methods only, like IWatchable in the next branch.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            // Example: asking for Variables.WebReferenceGenericInputParameter stops here with
            // methods, while asking for a subclass of it would reach the fallback check and yield
            // nothing.
            if (typeof(Type) == typeof(Variables.WebReferenceGenericInputParameter))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            // The concrete method and structure classes have single entries that agree with their
            // abstract kinds above.
            if (typeof(Type) == typeof(WebReferenceMethod))
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebReferenceStructure))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // If this last branch also fails, the fallback check runs; like every branch here it
            // runs lazily, when the caller first moves through the sequence.
            if (typeof(Type) == typeof(WebReferenceStructureAttribute))
            {
                yield return WebReferenceStructuresCollectionMetadata;
                yield break;
            }
            // Reached only when no branch matched; the type is handed to this check and nothing is
            // yielded.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
}
