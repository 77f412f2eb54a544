/*
 * Models a referenced service action as a read-only signature. It holds a name, a description, an
 * icon image, audit fields, the original key and name, two signature hashes, a folder, and input
 * and output parameter sequences. Every scalar property has a private field, raw static accessors
 * for undo, a metadata object that serializers and merge use as a key, and a descriptor whose
 * accessors go through the public properties. Writes pass through per-property Set methods that
 * normalize, compare, take the write lock, record undo, store the value and raise an update.
 * Persistence covers binary undo streams, XML attributes, elements and children, and merge from a
 * matched foreign object. The nested Kind supplies the factory, the allowed parents and the static
 * type data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceServiceAPIMethod :
        AbstractActionSignature,
        BridaNia.Model.Logic.IActionSignature,
        BridaNia.Model.IFlowSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Logic.IServiceActionSignature,
        Interfaces.IGlobalServerAction,
        Interfaces.IAction,
        Interfaces.ICallable,
        Interfaces.IObject,
        Undo.ITrackableObject,
        Serialization.ISSSerializable,
        WeakReferences.IObjectWithIdentifier,
        Serialization.IXmlSerializable,
        Commands.ICommandTarget,
        Import.IImportTarget,
        CopyPaste.IPasteTarget,
        DragDrop.IDropTarget,
        DragDrop.IDraggableObject,
        PluginAPI.DragDrop.IDraggableType,
        PluginAPI.Commands.ICustomCommandTarget,
        Interfaces.IServerExecuteActionClientSideTarget,
        Interfaces.IExecuteActionClientSideTarget,
        Interfaces.IExecuteActionTarget,
        Interfaces.IInputParametersProvider,
        Interfaces.IReferedByName,
        Interfaces.IReferedInScope,
        Interfaces.IDownloadAndOpenTarget,
        Interfaces.IServerAPIWithSignature,
        Interfaces.IGlobalExecuteActionTarget,
        Interfaces.IServiceAPIMethod,
        Interfaces.IAsyncAction,
        Interfaces.IActionWithProxy,
        Interfaces.ITopLevelReferenceElement,
        Interfaces.IUserVisibleReferenceElement,
        Interfaces.IReferenceElement,
        Interfaces.ISignatureVisibleReferenceElement,
        Interfaces.IObjectWithWritableOriginalName,
        Interfaces.IObjectWithOriginalName,
        Interfaces.IReadOnlyObjectWithMutableName,
        Interfaces.IObjectWithWritableName,
        Interfaces.IObjectWithDescription,
        Interfaces.IObjectWithChangeTracking,
        Interfaces.IObjectWithCustomizableIcon,
        Interfaces.IObjectWithModelFolder,
        Interfaces.IReferer,
        Interfaces.IParent<Variables.ReferenceSerializableInputParameter>,
        Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>
    {
        // The public constructors leave this null, while the key and undo constructors set it to
        // Icon.Empty. The Icon getter passes it by reference to GetEffectiveIcon, so that helper
        // may replace it as a side effect of reading the icon.
        private Icon icon; // cached effective icon (see GetEffectiveIcon)
        // Backing fields for the scalar properties. Besides the Set methods, they are written
        // directly by the undo setter delegates, the undo-stream constructor, the XML loaders and
        // CleanupReferences. Those direct writes skip normalization, undo records and change
        // events.
        private string _name;
        private string _description;
        private byte[] _image;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private BridaNia.ObjectKeys.ObjectKey _originalKey;
        private string _originalName;
        // Both hashes start as Guid.Empty and stay so until a setter, a loader or a merge writes
        // them. Their descriptors also report new Guid() as the default, so an unset hash and the
        // default look the same.
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        // The containing model folder, or null. SetFolder registers this object as a referer of
        // the folder it stores and removes it from the previous one. ReferedObjects reports this
        // field, and ReplaceReferences and CleanupReferences redirect or clear it.
        private AbstractModelFolder _folder;
        // Both sequences start as the empty placeholder that InitializeCollectionDuringLoad
        // asserts is read-only. The first AddChild or a load swaps in a real sequence, and the
        // constructors assign the placeholder again before any other work.
        private ISSSequence<Variables.ReferenceSerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
        private ISSSequence<Variables.ReferenceSerializableOutputParameter> _outputParameters = Collections.EmptySequence<Variables.ReferenceSerializableOutputParameter>();
        // Raw getters that return a field with no side effects. Each Set method passes one, with
        // its matching setter, to Undo.Operations.CreateChangeField before writing the field, so
        // the undo record can read the value the field held then.
        private static readonly Func<ReferenceServiceAPIMethod, string> _nameGetter;
        private static readonly Func<ReferenceServiceAPIMethod, string> _descriptionGetter;
        private static readonly Func<ReferenceServiceAPIMethod, byte[]> _imageGetter;
        private static readonly Func<ReferenceServiceAPIMethod, string> _createdByGetter;
        private static readonly Func<ReferenceServiceAPIMethod, string> _lastModifiedByGetter;
        private static readonly Func<ReferenceServiceAPIMethod, DateTime> _lastModifiedDateGetter;
        private static readonly Func<ReferenceServiceAPIMethod, string> _lastMergedByGetter;
        private static readonly Func<ReferenceServiceAPIMethod, DateTime> _lastMergedDateGetter;
        private static readonly Func<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter;
        private static readonly Func<ReferenceServiceAPIMethod, string> _originalNameGetter;
        private static readonly Func<ReferenceServiceAPIMethod, Guid> _fullSignatureHashGetter;
        private static readonly Func<ReferenceServiceAPIMethod, Guid> _compatibilitySignatureHashGetter;
        private static readonly Func<ReferenceServiceAPIMethod, AbstractModelFolder> _folderGetter;
        private static readonly Func<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableInputParameter>> _inputParametersGetter;
        private static readonly Func<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableOutputParameter>> _outputParametersGetter;
        // Raw setters that write a field with no normalization, lock, undo record or event. This
        // differs from the descriptor setters built in the static constructor, which call the
        // public properties and so take the full Set path.
        private static readonly Action<ReferenceServiceAPIMethod, string> _nameSetter;
        private static readonly Action<ReferenceServiceAPIMethod, string> _descriptionSetter;
        private static readonly Action<ReferenceServiceAPIMethod, byte[]> _imageSetter;
        private static readonly Action<ReferenceServiceAPIMethod, string> _createdBySetter;
        private static readonly Action<ReferenceServiceAPIMethod, string> _lastModifiedBySetter;
        private static readonly Action<ReferenceServiceAPIMethod, DateTime> _lastModifiedDateSetter;
        private static readonly Action<ReferenceServiceAPIMethod, string> _lastMergedBySetter;
        private static readonly Action<ReferenceServiceAPIMethod, DateTime> _lastMergedDateSetter;
        private static readonly Action<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter;
        private static readonly Action<ReferenceServiceAPIMethod, string> _originalNameSetter;
        private static readonly Action<ReferenceServiceAPIMethod, Guid> _fullSignatureHashSetter;
        private static readonly Action<ReferenceServiceAPIMethod, Guid> _compatibilitySignatureHashSetter;
        private static readonly Action<ReferenceServiceAPIMethod, AbstractModelFolder> _folderSetter;
        private static readonly Action<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableInputParameter>> _inputParametersSetter;
        private static readonly Action<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableOutputParameter>> _outputParametersSetter;
        // Metadata objects name each property for the binary serializer (ShouldSerialize), the XML
        // saver (ShouldSave), the loaders, the change events (OnPropertyUpdate) and merge
        // (SkipProperty, wasSet). The same instance must be used at every one of those call sites.
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata ImagePropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        // Identify the two child collections to serialization, change events, the scope cache and
        // merge. ChildCollections, Kind.Children, Serialize and SaveChildren all list them input
        // first, then output.
        public static readonly CollectionMetadata InputParametersCollectionMetadata;
        public static readonly CollectionMetadata OutputParametersCollectionMetadata;
        // Descriptors expose each property to the generic property code. Their getters and setters
        // call the public members, so a value written through a descriptor gets the same newline
        // handling, clash check, undo record and event as a user edit.
        public static readonly PropertyDescriptors.NamePropertyDescriptor<ReferenceServiceAPIMethod> NamePropertyDescriptor;
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceServiceAPIMethod> DescriptionPropertyDescriptor;
        public static readonly PropertyDescriptors.IconPropertyDescriptor<ReferenceServiceAPIMethod> ImagePropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod> CreatedByPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod> LastModifiedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceServiceAPIMethod> LastModifiedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod> LastMergedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceServiceAPIMethod> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, Guid> CompatibilitySignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceServiceAPIMethod, AbstractModelFolder> FolderPropertyDescriptor;
        // Per-instance cache of the Properties array. It is filled on first read and never
        // cleared, so it keeps whatever the base returned at that moment.
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        // Static lists shared by every instance of this type. specificProperties is filled on the
        // first read of SpecificPropertyCollection, and the other two inside the lock in
        // PropertyCollection.
        private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        // OfType filters instead of casting, so an item that lacks the signature interface is left
        // out rather than raising an error. The query wraps the sequence object that is current
        // when this member is read; a later swap of the placeholder is not seen by an enumeration
        // already obtained.
        System.Collections.Generic.IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return this.InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }

        System.Collections.Generic.IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return this.OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }

        // These explicit members only forward to the public properties, so callers typed as the
        // service-action signature read the same fields as model code. No extra logic runs on
        // these paths.
        string BridaNia.Model.Logic.IServiceActionSignature.CreatedBy { get { return this.CreatedBy; } }

        string BridaNia.Model.Logic.IServiceActionSignature.Description { get { return this.Description; } }

        BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IServiceActionSignature.Folder { get { return this.Folder; } }

        // The signature's Icon is the raw Image byte array, not the effective Icon object that the
        // model's Icon property resolves. A null Image therefore reaches signature readers as
        // null.
        byte[] BridaNia.Model.Logic.IServiceActionSignature.Icon { get { return this.Image; } }

        string BridaNia.Model.Logic.IServiceActionSignature.LastMergedBy { get { return this.LastMergedBy; } }

        System.DateTime BridaNia.Model.Logic.IServiceActionSignature.LastMergedDate { get { return this.LastMergedDate; } }

        string BridaNia.Model.Logic.IServiceActionSignature.LastModifiedBy { get { return this.LastModifiedBy; } }

        System.DateTime BridaNia.Model.Logic.IServiceActionSignature.LastModifiedDate { get { return this.LastModifiedDate; } }

        // Writes through this interface call the public SetName, so they use the PropertyChanged
        // reason and pass through NameClash like an edit made in the editor.
        string BridaNia.Model.IFlowSignature.Name { get { return this.Name; } set { this.SetName(value); } }

        // Returns the singleton for the nested Kind. The same instance is the SourceKind and
        // PerceivedTargetKind of the conversion class further down.
        public sealed override AbstractActionSignatureKind AbstractActionSignatureKind { get { return AbstractActionSignatureKind<Kind>.Instance; } }

        // Shared write path for Name. The public SetName passes PropertyChanged, and
        // MergeRegularProperties passes Merge. The comparison runs on the value after
        // normalization and, for edits, after NameClash, so a clash result equal to the current
        // name changes nothing.
        private void SetName(string value, SetReason reason)
        {
            // Names are trimmed to one line before comparing, so a value that differs only by
            // newlines does not count as a change.
            value = value.FixEmptyStringAndRemoveNewLines();
            // Clash resolution runs only for user edits; merge and reference replacement keep the
            // incoming name exactly as given.
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);
            // Setting an equal value returns early, so no undo entry, lock or change event is
            // produced.
            if (_name != value)
            {
                // The lock is taken only once a change is known. The finally block releases it
                // even if the pre-rename hook, the undo call or the update event throws, but a
                // field already written stays written.
                EnterWriteLock();
                try
                {
                    // The pre-rename hook is skipped while the owning module asks for it; the
                    // rename itself still happens.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The undo record must be created before the field is written so that it
                    // captures the old value.
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Change notification fires inside the write lock, after the new value is
                    // stored.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Released on every path, so a failure in any step before it leaves no lock
                    // held.
                    ExitWriteLock();
                }
            }
        }
        // The reason argument is not read here, so user edits and merges are handled the same way
        // for descriptions. Null or empty input goes through FixEmptyStringAndNormalizeNewLines
        // first, and the normalized result is what gets compared and stored.
        private void SetDescription(string value, SetReason reason)
        {
            // Descriptions keep line breaks but have them normalized, unlike the single-line
            // fields.
            value = value.FixEmptyStringAndNormalizeNewLines();
            // String inequality in C# is ordinal, so a change in letter case alone counts as a
            // change and produces an undo entry and an event.
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    // Passing the descriptor's PropertyCSharpType gives the undo record the
                    // property's type. The two collection setters further down call the same
                    // helper without this argument.
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    // Raised after the field is written and while the lock is still held, so
                    // handlers that read Description see the new text.
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // No normalization is applied to the image, and a null array is stored as given. The
        // reason argument is not read, so merge and edit behave the same.
        private void SetImage(byte[] value, SetReason reason)
        {
            // Byte arrays are compared by reference, so an equal copy still counts as a change and
            // makes an undo entry.
            if (_image != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, byte[]>(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    // Raised for every new array reference, including one whose bytes match the
                    // stored array.
                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // The same steps as SetName without the pre-rename hook and the clash step: normalize to
        // one line, compare, then lock, record undo, store and notify. The reason argument is not
        // read.
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // The audit fields get no reason-specific handling, so a merge and a user edit both go
        // through the same lock, undo and event steps, and both produce an undo entry when the
        // value differs.
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // DateTime equality compares ticks only. Two values with the same ticks but a different
        // DateTimeKind are equal here, so no undo entry or event results.
        private void SetLastModifiedDate(System.DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, System.DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    // The update is raised only when the ticks differ, so setting the same instant
                    // again is silent.
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Normalized to one line like the other user-name fields before comparison. The reason is
        // not read, so MergeRegularProperties and user edits take the same path.
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Ticks comparison as in SetLastModifiedDate. An unset date equals new DateTime(), which
        // is also what the descriptor reports as its default.
        private void SetLastMergedDate(System.DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, System.DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // The != here uses ObjectKey's equality operator if that type defines one, and reference
        // equality otherwise. A null key can be stored, and ValidateProperties reports it as a
        // missing mandatory value.
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    // The event fires for any key change, including a change to or from null.
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Uses the same single-line normalization as Name but neither the hook nor NameClash, so
        // two objects can hold the same OriginalName.
        private void SetOriginalName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Guid comparison is by value. Writing Guid.Empty over a stored hash counts as a change
        // and is recorded for undo like any other value.
        private void SetFullSignatureHash(System.Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, System.Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Handled like FullSignatureHash: value comparison, then lock, undo, store and event, with
        // no dependency between the two hashes.
        private void SetCompatibilitySignatureHash(System.Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, System.Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        // Folder changes also maintain the folder's referer list, so the old and new folders stay
        // consistent with this object.
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {

            // Equality is tested against the requested folder before validation runs. Inside the
            // lock the steps go: validate, keep the old folder, record undo, store, register with
            // the new folder, unregister from the old one, notify.
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Only user edits are validated; validation may replace the value through the
                    // ref argument before it is stored.
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);
                    // The old folder is kept so it can drop this referer after the new one has
                    // been registered.
                    AbstractModelFolder oldvalue = _folder;
                    // Taken before _folder is written, so the undo record can read the previous
                    // folder through the raw getter.
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    // A null folder means the action sits at the root, and no referer is
                    // registered.
                    if (_folder != null)
                        _folder.AddReferer(this);
                    if (oldvalue != null)
                        oldvalue.RemoveReferer(this);
                    // Raised last, after both referer lists are updated, so handlers see
                    // consistent folder membership.
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Name has no public setter; writes go through SetName so clash handling always applies.
        public sealed override string Name { get { return _name; } }
        // The one public way to rename. It always passes PropertyChanged, so the name goes through
        // NameClash. The public constructor calls it too, so the starting name of a new object can
        // be adjusted in the same way.
        public void SetName(string value) { this.SetName(value, SetReason.PropertyChanged); }
        // Each public setter maps to its Set method with the PropertyChanged reason. Only SetName
        // and SetFolder read the reason; the other Set methods ignore it.
        public string Description { get { return _description; } set { this.SetDescription(value, SetReason.PropertyChanged); } }
        public byte[] Image { get { return _image; } set { this.SetImage(value, SetReason.PropertyChanged); } }
        public string CreatedBy { get { return _createdBy; } set { this.SetCreatedBy(value, SetReason.PropertyChanged); } }
        public string LastModifiedBy { get { return _lastModifiedBy; } set { this.SetLastModifiedBy(value, SetReason.PropertyChanged); } }
        public System.DateTime LastModifiedDate { get { return _lastModifiedDate; } set { this.SetLastModifiedDate(value, SetReason.PropertyChanged); } }
        public string LastMergedBy { get { return _lastMergedBy; } set { this.SetLastMergedBy(value, SetReason.PropertyChanged); } }
        public System.DateTime LastMergedDate { get { return _lastMergedDate; } set { this.SetLastMergedDate(value, SetReason.PropertyChanged); } }
        public BridaNia.ObjectKeys.ObjectKey OriginalKey { get { return _originalKey; } set { this.SetOriginalKey(value, SetReason.PropertyChanged); } }
        public string OriginalName { get { return _originalName; } set { this.SetOriginalName(value, SetReason.PropertyChanged); } }
        public System.Guid FullSignatureHash { get { return _fullSignatureHash; } set { this.SetFullSignatureHash(value, SetReason.PropertyChanged); } }
        public System.Guid CompatibilitySignatureHash { get { return _compatibilitySignatureHash; } set { this.SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); } }
        // Setting null moves the action to the root and unregisters it from its old folder. A
        // non-null value is first passed to ValidateFolderChange, which may replace it.
        public AbstractModelFolder Folder { get { return _folder; } set { this.SetFolder(value, SetReason.PropertyChanged); } }

        // The element can be deleted by the user even though its content is read-only.
        public override bool CanBeUserDeleted { get { return true; } }
        // Imported by reference, so its signature cannot be edited here.
        public override bool IsReadOnly { get { return true; } }

        // Casts the generic parent to Reference, and the cast throws if the parent is anything
        // else. Kind.IsAllowedInKind accepts only the Reference kind as parent kind.
        public Reference Parent { get { return (Reference)GetParent(); } }
        // Double dispatch: the action receives both the parent Reference and this object, with the
        // concrete type as the type argument.
        public sealed override void Execute(ParentDependentAction action) { action.Execute<ReferenceServiceAPIMethod>(this.Parent, this); }
        // Visitors are dispatched on the concrete type, so a visitor can overload Visit for this
        // class. The attribute keeps these methods out of Just My Code stepping.
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        // Base properties come first, then this type's own descriptors in declaration order.
        // ToArray fixes the result, so later reads return the same array object.
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // The property list is built once per instance and reused; base properties come
                // first.
                if (properties == null)
                    properties = base.Properties.Concat(NamePropertyDescriptor, DescriptionPropertyDescriptor, ImagePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, OriginalKeyPropertyDescriptor, OriginalNamePropertyDescriptor, FullSignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyDescriptor, FolderPropertyDescriptor).ToArray();
                return properties;
            }
        }

        // Each test is case-sensitive, ordinal string equality against the descriptor's Name. A
        // name that matches none of the thirteen own descriptors is passed to the base lookup.
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Own properties are checked before falling back to the base lookup, so a name defined
            // here takes precedence.
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
            if (name == ImagePropertyDescriptor.Name) return ImagePropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
            if (name == OriginalNamePropertyDescriptor.Name) return OriginalNamePropertyDescriptor;
            if (name == FullSignatureHashPropertyDescriptor.Name) return FullSignatureHashPropertyDescriptor;
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name) return CompatibilitySignatureHashPropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        // Base validation runs first, so its messages come before the OriginalKey message.
        // Messages go to the callback rather than being returned.
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // OriginalKey is mandatory; a missing key produces a validation message rather than an
            // exception.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        // Gives icon-editing code that only knows the interface access to this type's static icon
        // descriptor.
        PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor { get { return ImagePropertyDescriptor; } }

        // Types are matched by exact identity, not by assignability, so a type that only derives
        // from a listed one takes the else branch. This is an iterator, so nothing, including the
        // selector check in the else branch, runs until the result is enumerated. For example,
        // IInputParameter yields only the input collection, while AbstractVariable yields both.
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Each branch lists which child collections can hold objects of the requested type;
            // types not listed are passed to the selector check.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IInputParameter))
            {
                // Only the input collection can hold input parameters, so output is not yielded
                // for this type.
                yield return InputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                // The abstract output parameter type maps only to the output collection, mirroring
                // the abstract input case just above.
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return InputParametersCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        // For every listed type this returns the same collections as
        // GetCollectionsThatMayHaveChildrenOfType. Both methods describe only the two direct child
        // collections, so the two lists of branches must stay in step.
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IInputParameter))
            {
                // Same single-collection answer for IInputParameter as the indirect variant.
                yield return InputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return OutputParametersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return InputParametersCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        // The private setter exists so AddChild can swap the placeholder for a real sequence. It
        // records undo for the swap but raises no event, leaving notification to the caller.
        public ISSSequence<Variables.ReferenceSerializableInputParameter> InputParameters
        {
            get { return _inputParameters; }
            private set
            {
                // Replacing the whole sequence is recorded for undo; changes to items inside it
                // are tracked elsewhere.
                if (_inputParameters != value)
                {
                    // No descriptor type is passed here, unlike the scalar Set methods, and no
                    // write lock is taken.
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }
        public ISSSequence<Variables.ReferenceSerializableOutputParameter> OutputParameters
        {
            get { return _outputParameters; }
            private set
            {
                // Reference inequality on the sequence object. Replacing a sequence with one
                // holding the same items still counts as a change.
                if (_outputParameters != value)
                {
                    Undo.Operations.CreateChangeField<ReferenceServiceAPIMethod, ISSSequence<Variables.ReferenceSerializableOutputParameter>>(this, _outputParametersGetter, _outputParametersSetter);
                    _outputParameters = value;
                }
            }
        }

        // Runs during merge once Match points at the foreign object. Items are only reordered,
        // never added or removed. A ChildMoved update on the input collection is the case
        // InnerOnAfterCollectionUpdate answers by rebinding expressions.
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The matched foreign object is assumed to be of this same type; any other type throws
            // on the cast.
            ReferenceServiceAPIMethod otherObject = (ReferenceServiceAPIMethod)this.Match.ForeignObject;
            // Order is merged only for collections the match does not skip, and a move event is
            // raised only when the order actually changed.
            if (!this.Match.SkipProperty(CollectionIndex.InputParameters))
                if (this.InputParameters != null && this.InputParameters.MergeOrderWith(otherObject.InputParameters))
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            // The null check covers only this object's sequence; the foreign object's sequence is
            // passed to MergeOrderWith as it is.
            if (!this.Match.SkipProperty(CollectionIndex.OutputParameters))
                if (this.OutputParameters != null && this.OutputParameters.MergeOrderWith(otherObject.OutputParameters))
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
        }

        // A fixed order, input first. Serialization, SaveChildren and the Kind's Children list use
        // the same order.
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            }
        }

        // Each collection accepts exactly one kind, tested by identity with its singleton, and
        // that kind must also agree through IsAllowedIn. For example, the output parameter kind
        // offered for InputParameters fails the identity test and returns false.
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
            case CollectionIndex.InputParameters:
                return childKind == Variables.AbstractSerializableInputParameterKind<Variables.ReferenceSerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
            case CollectionIndex.OutputParameters:
                return childKind == Variables.AbstractSerializableOutputParameterKind<Variables.ReferenceSerializableOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
            default:
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        // Returns the field itself, which may still be the empty placeholder. The
        // skipUnloadedObjects flag matters only to the base for other collections.
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
            case CollectionIndex.InputParameters:
                return _inputParameters;
            case CollectionIndex.OutputParameters:
                return _outputParameters;
            default:
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        // Prepares a collection before the loader adds its children, and sizes the new sequence
        // with the given capacity. MustBeTrue is used as an assertion, so a collection in an
        // unexpected state fails the load rather than being silently overwritten.
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
            case CollectionIndex.InputParameters:
                // Assertion: before loading, the collection must still be the read-only
                // placeholder, unless the feature flag allows collections that may hold system
                // objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _inputParameters.IsReadOnly.MustBeTrue();
                else
                    (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                // An empty placeholder is replaced by a new sequence sized for the incoming
                // children.
                if (_inputParameters.IsEmpty())
                    _inputParameters = Collections.CreateSSSequence<Variables.ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                else
                {
                    // A non-empty collection at load time may contain only system-structure items;
                    // they are carried over and the capacity grows to fit them, e.g. 3 loaded plus
                    // 2 existing gives room for 5.
                    _inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                    // The old sequence is kept aside so its system-structure items can be copied
                    // into the new one before the loader adds anything.
                    var oldCollection = _inputParameters;
                    _inputParameters = Collections.CreateSSSequence<Variables.ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
                    _inputParameters.AddAll(oldCollection);
                }
                break;
            // Mirrors the input branch: the same feature-flag-dependent read-only assertion, the
            // same empty-placeholder replacement, and the same carry-over of system-structure
            // items.
            case CollectionIndex.OutputParameters:
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _outputParameters.IsReadOnly.MustBeTrue();
                else
                    (_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                if (_outputParameters.IsEmpty())
                    _outputParameters = Collections.CreateSSSequence<Variables.ReferenceSerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                else
                {
                    // Every existing output item must come from a system structure, or the
                    // assertion fails before anything is replaced.
                    _outputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                    var oldCollection = _outputParameters;
                    _outputParameters = Collections.CreateSSSequence<Variables.ReferenceSerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldCollection.Count);
                    _outputParameters.AddAll(oldCollection);
                }
                break;
            default:
                // Other collection indices belong to the base, which handles its own collections.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                break;
            }
        }

        // Goes through the public properties rather than the fields, with the same result. The
        // empty placeholder counts as empty.
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
            case CollectionIndex.InputParameters:
                return InputParameters.IsEmpty();
            case CollectionIndex.OutputParameters:
                return OutputParameters.IsEmpty();
            default:
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        // The sequence is set up and the child added inside the scope-cache wrapper. The
        // child-added hook runs next, then the ChildCreated update, so event handlers see the
        // child already present and hooked.
        void Interfaces.IParent<Variables.ReferenceSerializableInputParameter>.AddChild(Variables.ReferenceSerializableInputParameter child, bool isLazyLoading)
        {
            // Adding children changes what is in scope, so it runs through the module's
            // scope-cache wrapper; the lazy-loading flag is passed along.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The read-only empty placeholder is swapped for a real sequence on first add.
                InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
                // The add is checked and fails loudly if the child was not inserted.
                InputParameters.Add(child).AndCheckResult();
            });
            // Runs outside the scope-cache wrapper, after the add has completed.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        // The order is the reverse of AddChild: the ChildDeleted update fires before the
        // removed-child hook. Both run after the scope-cache wrapper has finished the removal.
        void Interfaces.IParent<Variables.ReferenceSerializableInputParameter>.RemoveChild(Variables.ReferenceSerializableInputParameter child)
        {
            // The index is taken before removal so that the removed-child hook still receives the
            // old position.
            int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
            // Removal always counts as a non-lazy change for the scope caches.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => InputParameters.RemoveAt(indexInParent));
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        // Reports a change inside a child as a ChildUpdated update on the input collection. It
        // forwards the original metadata, its owner and the change-tracking flag unchanged, then
        // runs the child-updated hook.
        void Interfaces.IParent<Variables.ReferenceSerializableInputParameter>.OnChildUpdate(Variables.ReferenceSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        // Every input child belongs to the one input collection, so the child argument is not
        // inspected.
        CollectionMetadata Interfaces.IParent<Variables.ReferenceSerializableInputParameter>.GetChildCollectionMetadata(Variables.ReferenceSerializableInputParameter child)
        {
            return InputParametersCollectionMetadata;
        }
        // Returns the sequence through the property, which may be the placeholder if no child has
        // been added yet.
        ISSCollection<Variables.ReferenceSerializableInputParameter> Interfaces.IParent<Variables.ReferenceSerializableInputParameter>.GetChildCollection(Variables.ReferenceSerializableInputParameter child)
        {
            return InputParameters;
        }
        // Same steps as the input AddChild: initialize the sequence and add the child inside the
        // scope-cache wrapper, then the hook, then the ChildCreated update.
        void Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>.AddChild(Variables.ReferenceSerializableOutputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                OutputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Same as the input RemoveChild: take the index first, remove it as a non-lazy scope
        // change, raise ChildDeleted, then run the hook with the old index.
        void Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>.RemoveChild(Variables.ReferenceSerializableOutputParameter child)
        {
            int indexInParent = OutputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => OutputParameters.RemoveAt(indexInParent));
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        // Forwards a child's change as a ChildUpdated update on the output collection, then runs
        // the child-updated hook.
        void Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>.OnChildUpdate(Variables.ReferenceSerializableOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        // The child argument is ignored; every output child maps to the output collection.
        CollectionMetadata Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>.GetChildCollectionMetadata(Variables.ReferenceSerializableOutputParameter child)
        {
            return OutputParametersCollectionMetadata;
        }
        ISSCollection<Variables.ReferenceSerializableOutputParameter> Interfaces.IParent<Variables.ReferenceSerializableOutputParameter>.GetChildCollection(Variables.ReferenceSerializableOutputParameter child)
        {
            return OutputParameters;
        }

        // The counterpart of the kind test in AcceptsKindInCollection: it maps a kind singleton to
        // its collection. Any other kind is passed to the base, which handles base collections.
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == Variables.AbstractSerializableInputParameterKind<Variables.ReferenceSerializableInputParameter.Kind>.Instance)
                return InputParametersCollectionMetadata;
            if (kind == Variables.AbstractSerializableOutputParameterKind<Variables.ReferenceSerializableOutputParameter.Kind>.Instance)
                return OutputParametersCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }


        // Static setup order matters: field accessors and metadata must exist before the
        // descriptors that refer to them are built.
        static ReferenceServiceAPIMethod() {
            // The raw field accessors are assigned first, because every Set method passes them to
            // the undo helper.
            _nameGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._name; };
            _nameSetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._name = val; };
            _descriptionGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._description; };
            _descriptionSetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._description = val; };
            _imageGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._image; };
            _imageSetter = delegate(ReferenceServiceAPIMethod obj, byte[] val) { obj._image = val; };
            _createdByGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._createdBy; };
            _createdBySetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._createdBy = val; };
            _lastModifiedByGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._lastModifiedBy; };
            _lastModifiedBySetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._lastModifiedBy = val; };
            _lastModifiedDateGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._lastModifiedDate; };
            _lastModifiedDateSetter = delegate(ReferenceServiceAPIMethod obj, System.DateTime val) { obj._lastModifiedDate = val; };
            _lastMergedByGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._lastMergedBy; };
            _lastMergedBySetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._lastMergedBy = val; };
            _lastMergedDateGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._lastMergedDate; };
            _lastMergedDateSetter = delegate(ReferenceServiceAPIMethod obj, System.DateTime val) { obj._lastMergedDate = val; };
            _originalKeyGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._originalKey; };
            _originalKeySetter = delegate(ReferenceServiceAPIMethod obj, BridaNia.ObjectKeys.ObjectKey val) { obj._originalKey = val; };
            _originalNameGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._originalName; };
            _originalNameSetter = delegate(ReferenceServiceAPIMethod obj, string val) { obj._originalName = val; };
            _fullSignatureHashGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._fullSignatureHash; };
            _fullSignatureHashSetter = delegate(ReferenceServiceAPIMethod obj, System.Guid val) { obj._fullSignatureHash = val; };
            _compatibilitySignatureHashGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._compatibilitySignatureHash; };
            _compatibilitySignatureHashSetter = delegate(ReferenceServiceAPIMethod obj, System.Guid val) { obj._compatibilitySignatureHash = val; };
            _folderGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._folder; };
            _folderSetter = delegate(ReferenceServiceAPIMethod obj, AbstractModelFolder val) { obj._folder = val; };

            // The positional flags of each metadata entry are read by the serializer and the merge
            // code; reordering them changes behaviour.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            // Built like Name's entry, but with different positional flags. The flags mean
            // whatever PropertyMetadata's constructor parameter list says, so check each change
            // against that list.
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            // The first two strings differ here, Image and Icon, where most entries repeat the
            // property name. The Image descriptor near the end of this constructor uses the same
            // pair.
            ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // OriginalKey and Folder share a true in the fifth argument that none of the other
            // scalar entries set.
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, String.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, String.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
            // Both hash entries pass an empty second string where the other entries repeat the
            // property name.
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            // The collection accessors are assigned after the scalar metadata. Like the scalar
            // ones they are raw, and only the collection setters' undo records use them.
            _inputParametersGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._inputParameters; };
            _inputParametersSetter = delegate(ReferenceServiceAPIMethod obj, ISSSequence<Variables.ReferenceSerializableInputParameter> val) { obj._inputParameters = val; };
            _outputParametersGetter = delegate(ReferenceServiceAPIMethod obj) { return obj._outputParameters; };
            _outputParametersSetter = delegate(ReferenceServiceAPIMethod obj, ISSSequence<Variables.ReferenceSerializableOutputParameter> val) { obj._outputParameters = val; };
            {
                // The two collection metadata entries differ only in name, child kind and one
                // flag.
                CollectionMetadata metadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceSerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
                // Written through a local inside its own block. A static readonly field can be
                // assigned only here in the static constructor, so no later code can replace it.
                InputParametersCollectionMetadata = metadata;
            }

            {
                CollectionMetadata metadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceSerializableOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);
                // The output metadata is assigned the same way, completing both collection entries
                // before any descriptor is built.
                OutputParametersCollectionMetadata = metadata;
            }


            // These accessors go through the public properties, so descriptor writes get the same
            // normalization, undo and events as user edits.
            Func<ReferenceServiceAPIMethod, string> nameGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.Name;
            };
            // Name has no property setter, so the descriptor setter calls SetName. Descriptor
            // writes therefore get the clash step as well.
            Action<ReferenceServiceAPIMethod, string> nameSetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.SetName(val);
            };
            Func<ReferenceServiceAPIMethod, string> descriptionGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.Description;
            };
            Action<ReferenceServiceAPIMethod, string> descriptionSetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.Description = val;
            };
            Func<ReferenceServiceAPIMethod, byte[]> imageGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.Image;
            };
            // Assigns through Image, so the descriptor path stores the given array reference
            // without any normalization.
            Action<ReferenceServiceAPIMethod, byte[]> imageSetter = delegate(ReferenceServiceAPIMethod obj, byte[] val) {
                obj.Image = val;
            };
            Func<ReferenceServiceAPIMethod, string> createdByGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.CreatedBy;
            };
            Action<ReferenceServiceAPIMethod, string> createdBySetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.CreatedBy = val;
            };
            Func<ReferenceServiceAPIMethod, string> lastModifiedByGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.LastModifiedBy;
            };
            Action<ReferenceServiceAPIMethod, string> lastModifiedBySetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.LastModifiedBy = val;
            };
            Func<ReferenceServiceAPIMethod, System.DateTime> lastModifiedDateGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.LastModifiedDate;
            };
            Action<ReferenceServiceAPIMethod, System.DateTime> lastModifiedDateSetter = delegate(ReferenceServiceAPIMethod obj, System.DateTime val) {
                obj.LastModifiedDate = val;
            };
            Func<ReferenceServiceAPIMethod, string> lastMergedByGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.LastMergedBy;
            };
            Action<ReferenceServiceAPIMethod, string> lastMergedBySetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.LastMergedBy = val;
            };
            Func<ReferenceServiceAPIMethod, System.DateTime> lastMergedDateGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.LastMergedDate;
            };
            Action<ReferenceServiceAPIMethod, System.DateTime> lastMergedDateSetter = delegate(ReferenceServiceAPIMethod obj, System.DateTime val) {
                obj.LastMergedDate = val;
            };
            Func<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey> originalKeyGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.OriginalKey;
            };
            Action<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey> originalKeySetter = delegate(ReferenceServiceAPIMethod obj, BridaNia.ObjectKeys.ObjectKey val) {
                obj.OriginalKey = val;
            };
            Func<ReferenceServiceAPIMethod, string> originalNameGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.OriginalName;
            };
            Action<ReferenceServiceAPIMethod, string> originalNameSetter = delegate(ReferenceServiceAPIMethod obj, string val) {
                obj.OriginalName = val;
            };
            Func<ReferenceServiceAPIMethod, System.Guid> fullSignatureHashGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.FullSignatureHash;
            };
            Action<ReferenceServiceAPIMethod, System.Guid> fullSignatureHashSetter = delegate(ReferenceServiceAPIMethod obj, System.Guid val) {
                obj.FullSignatureHash = val;
            };
            Func<ReferenceServiceAPIMethod, System.Guid> compatibilitySignatureHashGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.CompatibilitySignatureHash;
            };
            Action<ReferenceServiceAPIMethod, System.Guid> compatibilitySignatureHashSetter = delegate(ReferenceServiceAPIMethod obj, System.Guid val) {
                obj.CompatibilitySignatureHash = val;
            };
            Func<ReferenceServiceAPIMethod, AbstractModelFolder> folderGetter = delegate(ReferenceServiceAPIMethod obj) {
                return obj.Folder;
            };
            // Assigns through Folder, so a descriptor write runs folder validation and updates
            // both referer lists.
            Action<ReferenceServiceAPIMethod, AbstractModelFolder> folderSetter = delegate(ReferenceServiceAPIMethod obj, AbstractModelFolder val) {
                obj.Folder = val;
            };

            // Each descriptor takes its info record, a metadata selector that ignores its
            // argument, and the public getter and setter. The default-value delegate returns null
            // for this string property.
            NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return NamePropertyMetadata; }, nameGetter, nameSetter);
            DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return DescriptionPropertyMetadata; }, descriptionGetter, descriptionSetter);
            // The two trailing strings are labels passed to the icon descriptor, one for the
            // default choice and one for the custom choice.
            ImagePropertyDescriptor = new PropertyDescriptors.IconPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return ImagePropertyMetadata; }, imageGetter, imageSetter, "Default Icon", "Custom Icon");
            // The trailing false is an extra StringPropertyDescriptor argument, passed the same
            // way to each string descriptor except Name's and Description's.
            CreatedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return CreatedByPropertyMetadata; }, createdByGetter, createdBySetter, false);
            LastModifiedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return LastModifiedByPropertyMetadata; }, lastModifiedByGetter, lastModifiedBySetter, false);
            // The date descriptors default to new DateTime(), which equals DateTime.MinValue and
            // is also the value of a field that was never set.
            LastModifiedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (System.DateTime)new System.DateTime(); }, null), delegate(ReferenceServiceAPIMethod o) { return LastModifiedDatePropertyMetadata; }, lastModifiedDateGetter, lastModifiedDateSetter);
            LastMergedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return LastMergedByPropertyMetadata; }, lastMergedByGetter, lastMergedBySetter, false);
            LastMergedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (System.DateTime)new System.DateTime(); }, null), delegate(ReferenceServiceAPIMethod o) { return LastMergedDatePropertyMetadata; }, lastMergedDateGetter, lastMergedDateSetter);
            // Its null default is what ValidateProperties checks through ValidateMandatory when it
            // reports a missing OriginalKey.
            OriginalKeyPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, BridaNia.ObjectKeys.ObjectKey>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, delegate(Interfaces.IObject obj) { return (BridaNia.ObjectKeys.ObjectKey)null; }, null), delegate(ReferenceServiceAPIMethod o) { return OriginalKeyPropertyMetadata; }, originalKeyGetter, originalKeySetter);
            OriginalNamePropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceServiceAPIMethod>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, delegate(Interfaces.IObject obj) { return (string)null; }, null), delegate(ReferenceServiceAPIMethod o) { return OriginalNamePropertyMetadata; }, originalNameGetter, originalNameSetter, false);
            FullSignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, System.Guid>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.FullSignatureHash, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, delegate(Interfaces.IObject obj) { return (System.Guid)new System.Guid(); }, null), delegate(ReferenceServiceAPIMethod o) { return FullSignatureHashPropertyMetadata; }, fullSignatureHashGetter, fullSignatureHashSetter);
            // This descriptor reuses the FullSignatureHash property type under its own name.
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceServiceAPIMethod, System.Guid>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.FullSignatureHash, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, delegate(Interfaces.IObject obj) { return (System.Guid)new System.Guid(); }, null), delegate(ReferenceServiceAPIMethod o) { return CompatibilitySignatureHashPropertyMetadata; }, compatibilitySignatureHashGetter, compatibilitySignatureHashSetter);
            // ModelObjectReference marks the folder as a reference to another model object, and
            // its default is null.
            FolderPropertyDescriptor = new PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceServiceAPIMethod, AbstractModelFolder>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ModelObjectReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, delegate(Interfaces.IObject obj) { return (AbstractModelFolder)null; }, null), delegate(ReferenceServiceAPIMethod o) { return FolderPropertyMetadata; }, folderGetter, folderSetter);
        }

        // Convenience overload that treats the Reference as the generic parent and delegates to
        // the main constructor.
        public ReferenceServiceAPIMethod(Reference parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((Interfaces.IParent<ReferenceServiceAPIMethod>)parent, name, originalKey) { }
        
        // Used by the loader and by merge; collections start as empty sequences so they are never
        // null.
        public ReferenceServiceAPIMethod(ServiceStudio.Model.Interfaces.IParent<ReferenceServiceAPIMethod> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            // The placeholders are in place before the lock is taken, so the Set calls below never
            // find a null collection.
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _outputParameters = Collections.EmptySequence<Variables.ReferenceSerializableOutputParameter>();
            // The lock is held across both writes and the init hook, while the Set methods take it
            // again inside. The lock must therefore allow re-entry by the same caller.
            EnterWriteLock();
            try
            {
                // Name is set before OriginalKey, and both are set before OnAfterInit, so the hook
                // sees both. Both go through PropertyChanged setters and so record undo and raise
                // events.
                SetName(name);
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        // Used only by Kind's loader and merge factories. It sets no name or key and runs no init
        // hook; those values come from the loaders or the merge afterwards.
        private ReferenceServiceAPIMethod(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _outputParameters = Collections.EmptySequence<Variables.ReferenceSerializableOutputParameter>();
            // The key and undo constructors set the icon cache to Icon.Empty; the public
            // constructors leave it null.
            this.icon = Model.Icon.Empty;
        }

        // Fields are read in exactly the order Serialize writes them; adding or reordering a field
        // must change both places.
        public ReferenceServiceAPIMethod(Undo.IUndoDeserializer reader) : base(reader)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            _outputParameters = Collections.EmptySequence<Variables.ReferenceSerializableOutputParameter>();
            this.icon = Model.Icon.Empty;
            // Values go straight into the backing fields, so no normalization, clash check, undo
            // record or event happens during undo deserialization.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _image);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            reader.Read<AbstractModelFolder>(out _folder);
            // A null collection from the stream is replaced right away, so the null-free invariant
            // holds once the constructor returns.
            reader.Read<ISSSequence<Variables.ReferenceSerializableInputParameter>>(out _inputParameters);
            // A null collection in the stream becomes an empty sequence so later code need not
            // check for null.
            if (_inputParameters == null)
                _inputParameters = Collections.EmptySequence<Variables.ReferenceSerializableInputParameter>();
            reader.Read<ISSSequence<Variables.ReferenceSerializableOutputParameter>>(out _outputParameters);
            if (_outputParameters == null)
                _outputParameters = Collections.EmptySequence<Variables.ReferenceSerializableOutputParameter>();
        }

        // Base fields come first, then the scalars in declaration order, then the input and output
        // collections. The collections are written through the properties, which return the
        // placeholder rather than null.
        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only if the writer asks for it, and the reader relies on the
            // same selection and order.
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(ImagePropertyMetadata))
                writer.Write(_image);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                writer.Write(_originalName);
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
                writer.Write(_fullSignatureHash);
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
                writer.Write(_compatibilitySignatureHash);
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write(_folder);
            // Collections are gated by ShouldSerialize just like the scalars, so the writer can
            // leave them out.
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                writer.Write<Variables.ReferenceSerializableInputParameter>(InputParameters);
            if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                writer.Write<Variables.ReferenceSerializableOutputParameter>(OutputParameters);
        }
        // XML attribute loading writes the fields directly, with no Set methods: no newline
        // handling, undo record or event. Folder is resolved through LoadReference with this
        // object as the owner.
        public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Image is loaded from an element in LoadPropertyElements, and OriginalKey in the
            // critical pass, so neither appears here.
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
            // The folder reference is stored as loaded; no AddReferer call is made on this path.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }
        // The base critical pass runs first; this type adds only OriginalKey to it.
        public override void LoadCriticalPropertyAttributes(Serialization.IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            // OriginalKey is loaded in the critical pass, before the regular attributes.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }
        // Saves the same attributes that LoadPropertyAttributes and the critical pass read, each
        // gated by ShouldSave. OriginalKey passes an extra true argument that no other attribute
        // passes.
        public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
            if (saver.ShouldSave(this, FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
        }
        // The image is the only property stored as an element, read as binary data here and
        // written by SavePropertyElements.
        public override void LoadPropertyElements(Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _image = loader.GetElementBinary(ImagePropertyMetadata);
        }
        // The image element is written only when ShouldSave allows it; a null image is passed to
        // AddElement as it is.
        public override void SavePropertyElements(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ImagePropertyMetadata))
                saver.AddElement(ImagePropertyMetadata, _image);
        }
        // Children are loaded after the base's, input before output, and each collection is gated
        // by ShouldLoad.
        protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(InputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.OutputParameters);
        }
        // The sequence and its current Count are passed together. The properties are never null,
        // so Count is always readable here.
        public override void SaveChildren(Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                saver.SaveChildren<Variables.ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                saver.SaveChildren<Variables.ReferenceSerializableOutputParameter>(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
        }
        // Uses the ReferenceReplaced reason, so folder validation does not run, while the undo
        // record, the referer moves and the event still happen.
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Only a reference to the replaced folder is redirected; if the new object is not a
            // folder, the reference becomes null.
            if (_folder != null && previousObject == _folder)
            {
                var newReference = newObject as AbstractModelFolder;
                SetFolder(newReference, SetReason.ReferenceReplaced);
            }
        }
        // The base cleanup runs first. A match on the folder clears only this field and leaves the
        // folder's referer list as it is.
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Assertion: cleanup runs only while change tracking is off, which is why the field is
            // cleared directly with no undo record or referer update.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_folder != null && previousObject == _folder)
            {
                _folder = null;
            }
        }
        // A lazy iterator: base referenced objects come first, then the folder if set. _folder is
        // read when enumeration reaches it, not when the property is read.
        public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach(AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_folder != null)
                    yield return _folder;
            }
        }

        // Cast fails with InvalidCastException on the first item that is not an IInputParameter,
        // and only at enumeration. The signature view at the top uses OfType instead and skips
        // such items.
        IEnumerable<Interfaces.IInputParameter> Interfaces.IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters { get { return this.InputParameters.Cast<Interfaces.IInputParameter>(); } }
        // Always false in practice, because IsReadOnly is always true.
        bool Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter { get { return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractSerializableInputParameterKind<Variables.ReferenceSerializableInputParameter.Kind>.Instance, tagName => null); } }
        // Names the only kind this provider would accept, even though adding is refused below.
        AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind { get { return Variables.AbstractSerializableInputParameterKind<Variables.ReferenceSerializableInputParameter.Kind>.Instance; } }

        Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // Parameters of a referenced action come from its source, so adding one here always
            // throws.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        // An action counts as unavailable only when there is at least one unresolved reference.
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        // Example: a null list gives false, an empty list gives false, and a list holding one key
        // gives true.
        public bool Unavailable { get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); } }
        bool Interfaces.ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return false; } }
        // Only a reorder of inputs triggers the rebind. Output moves and any add or delete leave
        // the expressions alone.
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Reordering input parameters changes argument positions, so every expression
            // referring to this action is rebound.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                ReferersOfType<Expressions.ParsedExpression>().Apply(expr => expr.Rebind());
        }

        // Events fire in declaration order, Name first and Folder last. Properties the merge
        // skipped raise nothing here.
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, events fire only for the properties the merge actually set.
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(ImagePropertyMetadata))
                OnPropertyUpdate(ImagePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata))
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata))
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }

        // Runs once Match points at the foreign object, whose type the cast asserts. Each property
        // is either added to the skipped set or copied through its Set method in declaration
        // order, so undo records and update events apply.
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            ReferenceServiceAPIMethod otherObject = (ReferenceServiceAPIMethod)this.Match.ForeignObject;
            // Skipped properties are collected for the caller; the others are copied from the
            // foreign object with the Merge reason, which skips name clash and folder validation.
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(otherObject.Name, SetReason.Merge);
            if (this.Match.SkipProperty(DescriptionPropertyMetadata))
                skippedProperties.Add(DescriptionPropertyMetadata);
            else
                this.SetDescription(otherObject.Description, SetReason.Merge);
            if (this.Match.SkipProperty(ImagePropertyMetadata))
                skippedProperties.Add(ImagePropertyMetadata);
            else
                this.SetImage(otherObject.Image, SetReason.Merge);
            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                this.SetCreatedBy(otherObject.CreatedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                this.SetLastModifiedBy(otherObject.LastModifiedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                this.SetLastModifiedDate(otherObject.LastModifiedDate, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                this.SetLastMergedBy(otherObject.LastMergedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                this.SetLastMergedDate(otherObject.LastMergedDate, SetReason.Merge);
            // Copies the foreign original key as is; the mandatory check on it runs only in
            // ValidateProperties.
            if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                this.SetOriginalKey(otherObject.OriginalKey, SetReason.Merge);
            if (this.Match.SkipProperty(OriginalNamePropertyMetadata))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                this.SetOriginalName(otherObject.OriginalName, SetReason.Merge);
            if (this.Match.SkipProperty(FullSignatureHashPropertyMetadata))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                this.SetFullSignatureHash(otherObject.FullSignatureHash, SetReason.Merge);
            if (this.Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                this.SetCompatibilitySignatureHash(otherObject.CompatibilitySignatureHash, SetReason.Merge);
            if (this.Match.SkipProperty(FolderPropertyMetadata))
                skippedProperties.Add(FolderPropertyMetadata);
            else
            {
                {
                    // The foreign folder is mapped to its local counterpart; if there is none, or
                    // it is a zombie, the action ends up with no folder.
                    AbstractModelFolder value = otherObject.Folder;
                    if (value != null)
                        value = (AbstractModelFolder)this.MatchTree.ForeignToLocal(value);
                    if (value != null
                        && value.IsZombie)
                        value = null;
                    // Uses the Merge reason, so ValidateFolderChange is skipped but the referer
                    // lists still move and an undo entry is recorded.
                    this.SetFolder(value, SetReason.Merge);
                }
            }
        }
        // Each call builds a new entry that wraps this object under the given parent and context.
        public override sealed Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceServiceAPIMethodScopeEntry(parent, context, this);
        }

        // The top-level cache exposes this action's parameters as scope entries; see the nested
        // cache class below.
        protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceServiceAPIMethodScopeCache(this);
        }

        // A name is mandatory for this type; generic writable-name code reads this flag and the
        // descriptor exposed next.
        bool Interfaces.IObjectWithWritableName.NameIsOptional { get { return false; } }
        PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
        BridaNia.MetaModel.IPropertyMetadata Interfaces.IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }
        // The folder is the parent in custom views; at the root this is null.
        public override AbstractObject CustomViewParent { get { return Folder; } }
        // Prefixes a single folder level with a backslash separator. The folder's part is whatever
        // its DisplayName returns.
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // Example: folder "Billing" and name "Charge" give "Billing\Charge".
            if (Folder != null)
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            return base.GetDisplayNameUsedInReference(referer);
        }
        PropertyMetadata Interfaces.IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
        // The complete description is the stored description, with nothing appended.
        string Interfaces.IObjectWithDescription.CompleteDescription { get { return Description; } }

        // Static, so the two wrapper descriptors are made once and shared by every instance of
        // this type. The list order sets the specific order before CustomizePropertiesOrder runs.
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The specific property list is built lazily once; the two wrappers expose the
                // parameter collections as properties.
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        FolderPropertyDescriptor,
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                    };
                }
                return specificProperties;
            }
        }

        // Built once under the lock; later reads return the same list object, so
        // CustomizePropertiesOrder runs once for the type.
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type guards the lazy build; inherited properties come first,
                // then specific ones, then the order is customized.
                lock (typeof(ReferenceServiceAPIMethod))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        // Always visible; setting it always throws.
        public bool Hidden { get { return false; } set { throw new InvalidOperationException(); } }

        // Delegates to the shared execute-action helper, so this type follows the same visibility
        // rules as other callable actions.
        public bool IsVisibleOnReferer(Interfaces.IReferer referer)
        {
            return Nodes.AbstractExecuteAction.BaseIsVisibleOnReferer(this, referer);
        }

        // Same shared helper for action flows, passing the kind to match unchanged.
        public bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
        {
            return Nodes.AbstractExecuteAction.BaseIsVisibleOnActionFlow(this, actionFlow, kindToMatch);
        }

        // Clears the caches for the whole module rather than for actual referers only.
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }

        // Async is fixed by definition, so invalidation never changes it.
        bool Interfaces.IAsyncAction.InvalidateIsAsync() { return false; }
        // Always true; IsAsyncByDefinition below reports the same value.
        public bool IsAsync { get { return true; } }
        bool Interfaces.IAsyncAction.IsAsyncByDefinition { get { return IsAsync; } }

        // Cast succeeds because the sequences hold only this reference parameter type, which the
        // cast target accepts.
        IEnumerable<Variables.AbstractInputParameter> Interfaces.IAction.InputParameters { get { return this.InputParameters.Cast<Variables.ReferenceSerializableInputParameter>(); } }
        IEnumerable<Variables.AbstractOutputParameter> Interfaces.IAction.OutputParameters { get { return this.OutputParameters.Cast<Variables.ReferenceSerializableOutputParameter>(); } }

        // The tree shows the same effective icon as the Icon property.
        public override Icon IconForTree { get { return this.Icon; } }
        // The effective icon is resolved through the shared helper, which uses the cached icon
        // field.
        public override Icon Icon { get { return ModelExtensions.GetEffectiveIcon(this, base.Icon, ref icon); } }

        #region Scope Cache and Scope Entry
        // Adds the parameters on top of the base entries, input before output, and skips a
        // collection that AvoidEntry excludes.
        class ReferenceServiceAPIMethodScopeCache : AbstractActionSignatureScopeCache
        {
            /// <summary>
            /// Casts the base owner back to this type; the constructor accepts only this type, so
            /// the cast holds.
            /// </summary>
            ReferenceServiceAPIMethod Owner { get { return (ReferenceServiceAPIMethod)base.owner; } }
            public ReferenceServiceAPIMethodScopeCache(ReferenceServiceAPIMethod owner) : base(owner) { }
            protected override void AddEntries()
            {
                base.AddEntries();
                if (!AvoidEntry(InputParametersCollectionMetadata))
                    Owner.InputParameters.Apply((Variables.ReferenceSerializableInputParameter obj) => Add(obj));
                if (!AvoidEntry(OutputParametersCollectionMetadata))
                    Owner.OutputParameters.Apply((Variables.ReferenceSerializableOutputParameter obj) => Add(obj));
            }
        }
        // Reports the owner's current effective icon on each read rather than a copy taken when
        // the entry was made.
        class ReferenceServiceAPIMethodScopeEntry : AbstractActionSignatureScopeEntry
        {
            ReferenceServiceAPIMethod Owner { get { return (ReferenceServiceAPIMethod)OwnerObject; } }
            public ReferenceServiceAPIMethodScopeEntry(Scope.ScopeEntry parent, AbstractObject context, ReferenceServiceAPIMethod owner) : base(parent, context, owner) { }

            public override Icon Icon { get { return Owner.Icon; } }
        }
        #endregion Scope Cache and Scope Entry
        #region Merge Object Creators
        // Describes turning this element into a Reference on import. The actual target is
        // Reference.Kind while the perceived target stays this kind.
        public sealed class FromReferenceServiceAPIMethodToReferenceConversion : Import.FromTopLevelReferenceElementToReferenceConversion<FromReferenceServiceAPIMethodToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractActionSignatureKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractActionSignatureKind<Kind>.Instance; } }
        }
        #endregion Merge Object Creators
        #region Import
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            // Import-specific refresh runs before the base refresh so that the base works with the
            // refreshed state.
            if (reason == RefreshReason.ImportedObject)
                this.RefreshStateAfterImport(additionalDataGetter);
            // The base refresh runs between the import step and the folder coercion, so it sees
            // the imported state but not yet the coerced folder.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // After import or merge, the folder is coerced to a valid value and otherwise keeps
            // its previous one.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
        #endregion Import
        #region Kind
        public sealed partial class Kind : AbstractActionSignatureKind<Kind>
        {
            /// <summary>
            /// Set once by the Kind static constructor and returned for every instance.
            /// </summary>
            private static readonly Icon _icon;
            public override string TagName { get { return "ReferenceServiceAPIMethod"; } }
            public override string DisplayName { get { return "Service Action"; } }
            public override Icon Icon { get { return _icon; } }
            /// <summary>
            /// Both factories use the private key constructor, so loaded and merged objects start
            /// with empty collections and with no name or key until those are filled.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new ReferenceServiceAPIMethod(key); }
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new ReferenceServiceAPIMethod(key); }
            /// <summary>
            /// The tree folder and tab are fixed strings, and GetESpaceTreeTabForObject ignores its
            /// argument and returns the same tab.
            /// </summary>
            protected override string ESpaceTreeFolder { get { return "Service Actions"; } }
            public override string ESpaceTreeTab { get { return "Logic"; } }
            public override string GetESpaceTreeTabForObject(AbstractObject obj) { return ESpaceTreeTab; }
            /// <summary>
            /// May only live directly under a Reference.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance; }
            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind { get { return BridaNia.MetaModel.Enumerations.RuntimeKind.ServiceStudioServiceActionReferenced; } }
            /// <summary>
            /// Counts as a software unit whose class is Service, and stores no text resources.
            /// </summary>
            public override bool IsSoftwareUnit { get { return true; } }
            public override bool StoresTextResources { get { return false; } } 
            public override string DocName { get { return "ServiceActionReference"; } }
            public override bool DocSummary { get { return true; } }
            public override bool IsTopLevelReferenceElement { get { return true; } }
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Service; } }
            #region Serialization
            /// <summary>
            /// Pairs each descriptor with its metadata in the same order as the instance
            /// Properties. Image pairs the icon descriptor with the Image metadata.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
            /// <summary>
            /// This kind declares no runtime properties.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); } }
            /// <summary>
            /// Lists the same two collections as ChildCollections, in the same order.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
            }
            #endregion Serialization
            #region Import
            public override AbstractObject CreateReferenceOnImport(Import.CreateReferenceOnImportArgs args)
            {
                // If the base cannot create a reference, it falls back to resolving the element by
                // its original identifier through the referer.
                return (base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer));
            }
            /// <summary>
            /// Base data first, then the data the object sets as a top-level reference element. The
            /// cast holds because this class implements that interface.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<Import.IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((Interfaces.ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
            public override bool IsAllowedIn(AbstractObject parent)
            {
                // Also allowed in the users library module, even where the base rule would refuse
                // it.
                return base.IsAllowedIn(parent) || parent.OwnerESpace.Key == BridaNia.RuntimeCommon.Constants.UsersLibraryEspaceKey;
            }
            /// <summary>
            /// The same users library exception, applied to the runtime-kind check.
            /// </summary>
            public override bool IsAllowedInRuntimeKind(AbstractObject parent)
            {
                return base.IsAllowedInRuntimeKind(parent) || parent.OwnerESpace.Key == BridaNia.RuntimeCommon.Constants.UsersLibraryEspaceKey;
            }
            #endregion Import

            /// <summary>
            /// Runs once, before the first use of Kind, and loads the icon from the resource path
            /// shown.
            /// </summary>
            static Kind()
            {
                // The kind's icon is loaded once for all instances.
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ServiceAPIMethod.ico");
            }
        }
        #endregion Kind
    }
}
