/*
 * Represents a theme under a Reference as a read-only model element. It has scalar fields for the
 * exception-handling flag and handler, the authoring and merge stamps, the original key and name,
 * and two signature hashes. It also has three child slots: a style sheet, an invisible style sheet
 * and a theme-values collection. Each scalar property calls a private Set method that skips equal
 * values, takes the write lock, registers the change with Operations, stores it and raises
 * OnPropertyUpdate. The same fields recur in descriptors, metadata, undo serialization, XML
 * load/save, merge and reference replacement, so a new field must join each list in matching
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;


namespace ServiceStudio.Model;

public sealed partial class ReferenceTheme : AbstractTheme, IReferenceTheme, IParent<ReferenceInvisibleWebStyleSheet>, IParent<ReferenceThemeValues>, IParent<ReferenceWebStyleSheet>, IWebThemeSignature, IObjectWithInvisibleWebStyleSheet, ITopLevelReferenceElement
{
    /// <summary>
    /// Per-instance cache of the full descriptor list, filled lazily by Properties on first read
    /// and never rebuilt afterwards.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// Type-wide caches shared by every instance. specificProperties holds this class's own
    /// descriptors, inheritedProperties those declared on the base theme, and propertyCollection
    /// their ordered union built in PropertyCollection.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region IThemeSignature Members

    /// <summary>
    /// The explicit signature members expose this theme's stored values to code that sees it only
    /// through the signature interfaces; most simply forward to the same-named public property.
    /// </summary>
    string IThemeSignature.CreatedBy
    {
        get { return CreatedBy; }
    }

    string IThemeSignature.LastMergedBy
    {
        get { return LastMergedBy; }
    }

    DateTime IThemeSignature.LastMergedDate
    {
        get { return LastMergedDate; }
    }

    string IThemeSignature.LastModifiedBy
    {
        get { return LastModifiedBy; }
    }

    DateTime IThemeSignature.LastModifiedDate
    {
        get { return LastModifiedDate; }
    }

    IOnExceptionActionSignature IWebThemeSignature.OnExceptionHandler
    {
        get { return OnExceptionHandler; }
    }

    /// <summary>
    /// Reads return the stored name, but writes go through SetName, so a rename made through the
    /// signature interface takes the same path as any other rename.
    /// </summary>
    string IThemeSignature.Name
    {
        get { return Name; }
        set { SetName(value); }
    }

    IWebThemeSignature IWebThemeSignature.BaseTheme
    {
        get { return BaseTheme; }
    }

    /// <summary>
    /// Signature names map onto differently named properties: Layout returns NormalPageLayout,
    /// Email returns EmailLayout, and Header, Menu and Footer return the matching web block
    /// properties.
    /// </summary>
    IWebBlockSignature IWebThemeSignature.Layout
    {
        get { return NormalPageLayout; }
    }

    IWebBlockSignature IWebThemeSignature.Email
    {
        get { return EmailLayout; }
    }

    IWebBlockSignature IWebThemeSignature.Header
    {
        get { return HeaderWebBlock; }
    }

    IWebBlockSignature IWebThemeSignature.Menu
    {
        get { return MenuWebBlock; }
    }

    IWebBlockSignature IWebThemeSignature.Footer
    {
        get { return FooterWebBlock; }
    }

    string IThemeSignature.StyleSheet
    {
        // Returns the text held by the child style sheet, so StyleSheet must be set; with an empty
        // slot the dereference throws NullReferenceException.
        get { return StyleSheet.EffectiveValue; }
    }

    #endregion

    /// <summary>
    /// Every ReferenceTheme reports the one shared Kind instance, which is what kind comparisons
    /// such as AcceptsKindInCollection and GetChildCollectionMetadataForKind match against by
    /// reference.
    /// </summary>
    public sealed override AbstractThemeKind AbstractThemeKind => AbstractThemeKind<Kind>.Instance;

    #region Author

    /// <summary>
    /// Each scalar field comes with a static getter and setter delegate pair.
    /// Operations.CreateChangeField receives these rather than the value, so it can read and write
    /// the field itself through them.
    /// </summary>
    private bool _hasErrorHandling;
    private static readonly Func<ReferenceTheme, bool> _hasErrorHandlingGetter = obj => obj._hasErrorHandling;
    private static readonly Action<ReferenceTheme, bool> _hasErrorHandlingSetter = (obj, val) => obj._hasErrorHandling = val;

    /// <summary>
    /// Returns early when the value is unchanged, so assigning the same flag twice records nothing
    /// and fires no update. CreateChangeField runs before the store, while the getter still returns
    /// the old value; placing it after the assignment would hand it the new value instead.
    /// </summary>
    private void SetHasErrorHandling(bool value, SetReason reason)
    {
        if (_hasErrorHandling != value)
        {
            // The write lock spans registration, store and notification together, and the finally
            // block releases it even if OnPropertyUpdate throws.
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _hasErrorHandlingGetter, _hasErrorHandlingSetter, HasErrorHandlingPropertyDescriptor.PropertyCSharpType);
                _hasErrorHandling = value;
                OnPropertyUpdate(HasErrorHandlingPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Holds a link to another model object rather than a plain value, so every change must also
    /// keep that object's referer list in step with this field.
    /// </summary>
    private ReferenceFlowExceptionHandlingFlow _onExceptionHandler;
    private static readonly Func<ReferenceTheme, ReferenceFlowExceptionHandlingFlow> _onExceptionHandlerGetter = obj => obj._onExceptionHandler;
    private static readonly Action<ReferenceTheme, ReferenceFlowExceptionHandlingFlow> _onExceptionHandlerSetter = (obj, val) => obj._onExceptionHandler = val;

    /// <summary>
    /// Same pattern as the other setters, plus referer bookkeeping. Because of the inequality
    /// check, old and new values are always different objects, or one of them is null, by the time
    /// the bookkeeping runs.
    /// </summary>
    private void SetOnExceptionHandler(ReferenceFlowExceptionHandlingFlow value, SetReason reason)
    {
        if (_onExceptionHandler != value)
        {
            EnterWriteLock();
            try
            {
                // The old handler is captured before the store because afterwards the field no
                // longer points at it, yet it still has to be told it lost this theme as a
                // referer.
                ReferenceFlowExceptionHandlingFlow oldValue = _onExceptionHandler;
                Operations.CreateChangeField(this, _onExceptionHandlerGetter, _onExceptionHandlerSetter, OnExceptionHandlerPropertyDescriptor.PropertyCSharpType);
                _onExceptionHandler = value;
                // The new handler gains this theme as a referer before the old one loses it; a
                // null on either side simply skips that side's call.
                if (_onExceptionHandler != null)
                    _onExceptionHandler.AddReferer(this);
                if (oldValue != null)
                    oldValue.RemoveReferer(this);
                OnPropertyUpdate(OnExceptionHandlerPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// String fields start as empty strings rather than null, so the getters return empty text for
    /// a theme whose values were never set.
    /// </summary>
    private string _createdBy = string.Empty;
    private static readonly Func<ReferenceTheme, string> _createdByGetter = obj => obj._createdBy;
    private static readonly Action<ReferenceTheme, string> _createdBySetter = (obj, val) => obj._createdBy = val;

    private void SetCreatedBy(string value, SetReason reason)
    {
        // The value is normalized before the comparison, so an input that normalizes to the stored
        // text counts as unchanged and records no change or update.
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_createdBy != value)
        {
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

    private string _lastModifiedBy = string.Empty;
    private static readonly Func<ReferenceTheme, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
    private static readonly Action<ReferenceTheme, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

    private void SetLastModifiedBy(string value, SetReason reason)
    {
        // Same normalize-then-compare order as SetCreatedBy; the comparison always sees the
        // normalized form.
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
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

    private DateTime _lastModifiedDate;
    private static readonly Func<ReferenceTheme, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
    private static readonly Action<ReferenceTheme, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

    private void SetLastModifiedDate(DateTime value, SetReason reason)
    {
        // DateTime equality is by value, so assigning an equal timestamp is a no-op.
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

    private string _lastMergedBy = string.Empty;
    private static readonly Func<ReferenceTheme, string> _lastMergedByGetter = obj => obj._lastMergedBy;
    private static readonly Action<ReferenceTheme, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

    private void SetLastMergedBy(string value, SetReason reason)
    {
        // Normalized like the other string fields before the equality check.
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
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

    private DateTime _lastMergedDate;
    private static readonly Func<ReferenceTheme, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
    private static readonly Action<ReferenceTheme, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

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

    /// <summary>
    /// OriginalKey is the one field ValidateProperties reports as mandatory. It is loaded in the
    /// critical attribute pass rather than with the other attributes.
    /// </summary>
    private ObjectKey _originalKey;
    private static readonly Func<ReferenceTheme, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
    private static readonly Action<ReferenceTheme, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

    private void SetOriginalKey(ObjectKey value, SetReason reason)
    {
        if (_originalKey != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                _originalKey = value;
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    private string _originalName = string.Empty;
    private static readonly Func<ReferenceTheme, string> _originalNameGetter = obj => obj._originalName;
    private static readonly Action<ReferenceTheme, string> _originalNameSetter = (obj, val) => obj._originalName = val;

    private void SetOriginalName(string value, SetReason reason)
    {
        // Normalized before comparison like the other string fields. Merge also passes through
        // here, so a merged name is normalized the same way as an edit.
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_originalName != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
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
    /// Two Guid hashes are stored as given. This class only keeps, copies, merges and persists
    /// them, and never computes them.
    /// </summary>
    private Guid _fullSignatureHash;
    private static readonly Func<ReferenceTheme, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
    private static readonly Action<ReferenceTheme, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;

    private void SetFullSignatureHash(Guid value, SetReason reason)
    {
        if (_fullSignatureHash != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                _fullSignatureHash = value;
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    private Guid _compatibilitySignatureHash;
    private static readonly Func<ReferenceTheme, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
    private static readonly Action<ReferenceTheme, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

    private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
    {
        if (_compatibilitySignatureHash != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                _compatibilitySignatureHash = value;
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Public setters always pass SetReason.PropertyChanged. Merge and reference replacement call
    /// the private Set methods directly with their own reasons.
    /// </summary>
    public bool HasErrorHandling
    {
        get { return _hasErrorHandling; }
        set { SetHasErrorHandling(value, SetReason.PropertyChanged); }
    }

    public ReferenceFlowExceptionHandlingFlow OnExceptionHandler
    {
        get { return _onExceptionHandler; }
        set { SetOnExceptionHandler(value, SetReason.PropertyChanged); }
    }

    public string CreatedBy
    {
        get { return _createdBy; }
        set { SetCreatedBy(value, SetReason.PropertyChanged); }
    }

    public string LastModifiedBy
    {
        get { return _lastModifiedBy; }
        set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
    }

    public DateTime LastModifiedDate
    {
        get { return _lastModifiedDate; }
        set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
    }

    public string LastMergedBy
    {
        get { return _lastMergedBy; }
        set { SetLastMergedBy(value, SetReason.PropertyChanged); }
    }

    public DateTime LastMergedDate
    {
        get { return _lastMergedDate; }
        set { SetLastMergedDate(value, SetReason.PropertyChanged); }
    }

    public ObjectKey OriginalKey
    {
        get { return _originalKey; }
        set { SetOriginalKey(value, SetReason.PropertyChanged); }
    }

    public string OriginalName
    {
        get { return _originalName; }
        set { SetOriginalName(value, SetReason.PropertyChanged); }
    }

    public Guid FullSignatureHash
    {
        get { return _fullSignatureHash; }
        set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
    }

    public Guid CompatibilitySignatureHash
    {
        get { return _compatibilitySignatureHash; }
        set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
    }
    #endregion

    #region Metadata

    /// <summary>
    /// Metadata objects identify each property to the serializers, merge matching and update
    /// events. The positional flags are passed straight to PropertyMetadata and are not read
    /// anywhere in this class.
    /// </summary>
    public static readonly PropertyMetadata HasErrorHandlingPropertyMetadata = new PropertyMetadata("HasErrorHandling", "HasErrorHandling", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    public static readonly PropertyMetadata OnExceptionHandlerPropertyMetadata = new PropertyMetadata("OnExceptionHandler", "OnExceptionHandler", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
    public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
    public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
    public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
    public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

    /// <summary>
    /// The two style sheet slots are declared identically apart from their index and child kind.
    /// ThemeValues differs in several flags and in its scope argument.
    /// </summary>
    public static readonly CollectionMetadata StyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.StyleSheet, null, false, false, true, true, false, false, false, null, "Interface", false, typeof(ReferenceWebStyleSheet.Kind), false, true, false, false, false, false, false, false, false, false);
    public static readonly CollectionMetadata InvisibleStyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.InvisibleStyleSheet, null, false, false, true, true, false, false, false, null, "Interface", false, typeof(ReferenceInvisibleWebStyleSheet.Kind), false, true, false, false, false, false, false, false, false, false);
    public static readonly CollectionMetadata ThemeValuesCollectionMetadata = new CollectionMetadata(CollectionIndex.ThemeValues, null, false, false, false, false, false, false, false, null, "All", false, typeof(ReferenceThemeValues.Kind), false, false, false, false, false, false, false, false, false, false);

    /// <summary>
    /// Each descriptor's accessors go through the public property, so an edit made via a descriptor
    /// follows the same Set path, with locking, change registration and update events.
    /// </summary>
    public static readonly BooleanPropertyDescriptor<ReferenceTheme> HasErrorHandlingPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.Boolean, "HasErrorHandling", "Has Exception Handling", null, null, false, false, false, true, true, false, false, obj => false, null),
        o => HasErrorHandlingPropertyMetadata, obj => obj.HasErrorHandling, (obj, val) => obj.HasErrorHandling = val);

    public static readonly ModelObjectPropertyDescriptor<ReferenceTheme, ReferenceFlowExceptionHandlingFlow> OnExceptionHandlerPropertyDescriptor = new ModelObjectPropertyDescriptor<ReferenceTheme, ReferenceFlowExceptionHandlingFlow>(
        new PropertyDescriptorInfo(PropertyType.OnExceptionHandler, "OnExceptionHandler", "OnException Handler", null, null, false, false, false, true, true, true, false, obj => null, null),
        o => OnExceptionHandlerPropertyMetadata, obj => obj.OnExceptionHandler, (obj, val) => obj.OnExceptionHandler = val);

    public static readonly StringPropertyDescriptor<ReferenceTheme> CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
        o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

    public static readonly StringPropertyDescriptor<ReferenceTheme> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
        o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

    public static readonly DateTimePropertyDescriptor<ReferenceTheme> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
        o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

    public static readonly StringPropertyDescriptor<ReferenceTheme> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
        o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

    public static readonly DateTimePropertyDescriptor<ReferenceTheme> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
        o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

    /// <summary>
    /// OriginalKey uses the generic descriptor with PropertyType.Key rather than a typed
    /// descriptor. It is the descriptor ValidateProperties checks for a mandatory value.
    /// </summary>
    public static readonly PropertyDescriptor<ReferenceTheme, ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceTheme, ObjectKey>(
        new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
        o => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);

    public static readonly StringPropertyDescriptor<ReferenceTheme> OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceTheme>(
        new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
        o => OriginalNamePropertyMetadata, obj => obj.OriginalName, (obj, val) => obj.OriginalName = val, false);

    public static readonly PropertyDescriptor<ReferenceTheme, Guid> FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceTheme, Guid>(
        new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
        o => FullSignatureHashPropertyMetadata, obj => obj.FullSignatureHash, (obj, val) => obj.FullSignatureHash = val);

    public static readonly PropertyDescriptor<ReferenceTheme, Guid> CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceTheme, Guid>(
        new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
        o => CompatibilitySignatureHashPropertyMetadata, obj => obj.CompatibilitySignatureHash, (obj, val) => obj.CompatibilitySignatureHash = val);

    #endregion

    /// <summary>
    /// The theme can be deleted by the user even though IsReadOnly reports true, so these two flags
    /// are independent of each other.
    /// </summary>
    public override bool CanBeUserDeleted => true;

    public override bool IsReadOnly => true;

    /// <summary>
    /// Hides the base Parent with a typed view. The cast throws InvalidCastException for any other
    /// parent type, and Kind.IsAllowedInKind only permits a Reference as parent.
    /// </summary>
    public new Reference Parent => (Reference)GetParent();

    /// <summary>
    /// Hands the action both the typed parent and this theme, so parent-dependent actions receive
    /// the Reference without casting.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action)
    {
        action.Execute(Parent, this);
    }

    /// <summary>
    /// Double dispatch: each visitor call resolves to the visitor's ReferenceTheme overload.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

    /// <summary>
    /// Built once per instance on first read: the base descriptors followed by this class's eleven.
    /// ToArray materializes the result, so later reads return the same array without re-running the
    /// Concat chain.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties
    {
        get { return properties ??= base.Properties.Concat(HasErrorHandlingPropertyDescriptor, OnExceptionHandlerPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, OriginalKeyPropertyDescriptor, OriginalNamePropertyDescriptor, FullSignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyDescriptor).ToArray(); }
    }

    /// <summary>
    /// Checks this class's eleven names first, using ordinal string equality, then defers to the
    /// base. A name declared at both levels would therefore resolve to the descriptor here.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(string name)
    {
        if (name == HasErrorHandlingPropertyDescriptor.Name) return HasErrorHandlingPropertyDescriptor;
        if (name == OnExceptionHandlerPropertyDescriptor.Name) return OnExceptionHandlerPropertyDescriptor;
        if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
        if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
        if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
        if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
        if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
        if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
        if (name == OriginalNamePropertyDescriptor.Name) return OriginalNamePropertyDescriptor;
        if (name == FullSignatureHashPropertyDescriptor.Name) return FullSignatureHashPropertyDescriptor;
        if (name == CompatibilitySignatureHashPropertyDescriptor.Name) return CompatibilitySignatureHashPropertyDescriptor;
        return base.GetPropertyByName(name);
    }

    /// <summary>
    /// Base validation runs first. Then the OriginalKey descriptor adds a message through
    /// addMessage when the key is missing.
    /// </summary>
    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);
        OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
    }

    #region Collections

    /// <summary>
    /// Answers by exact type identity, not by assignability. Only AbstractStyleSheet,
    /// IIntermediateObject and IReferenceElement produce results; any other type argument falls
    /// through to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is
    /// an iterator, none of it runs until the caller starts enumerating.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
    {
        if (typeof(Type) == typeof(AbstractStyleSheet))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield return ThemeValuesCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Gives the same answers, type for type, as GetCollectionsThatMayHaveChildrenOfType, so a
    /// change to one must be mirrored in the other.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
        if (typeof(Type) == typeof(AbstractStyleSheet))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield return ThemeValuesCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// The style sheet slot holds at most one child in a plain field. Its private setter registers
    /// the change but takes no lock and raises no update, because the IParent add and remove
    /// methods raise the collection notifications themselves.
    /// </summary>
    private ReferenceWebStyleSheet _styleSheet;
    private static readonly Func<ReferenceTheme, ReferenceWebStyleSheet> _styleSheetGetter = obj => obj._styleSheet;
    private static readonly Action<ReferenceTheme, ReferenceWebStyleSheet> _styleSheetSetter = (obj, val) => obj._styleSheet = val;

    public ReferenceWebStyleSheet StyleSheet
    {
        get { return _styleSheet; }
        private set
        {
            if (_styleSheet != value)
            {
                Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter);
                _styleSheet = value;
            }
        }
    }

    private ReferenceInvisibleWebStyleSheet _invisibleStyleSheet;
    private static readonly Func<ReferenceTheme, ReferenceInvisibleWebStyleSheet> _invisibleStyleSheetGetter = obj => obj._invisibleStyleSheet;
    private static readonly Action<ReferenceTheme, ReferenceInvisibleWebStyleSheet> _invisibleStyleSheetSetter = (obj, val) => obj._invisibleStyleSheet = val;

    public ReferenceInvisibleWebStyleSheet InvisibleStyleSheet
    {
        get { return _invisibleStyleSheet; }
        private set
        {
            if (_invisibleStyleSheet != value)
            {
                Operations.CreateChangeField(this, _invisibleStyleSheetGetter, _invisibleStyleSheetSetter);
                _invisibleStyleSheet = value;
            }
        }
    }

    /// <summary>
    /// Starts as an empty placeholder collection, so reads never see null. It is replaced by an
    /// owned collection the first time a child is added or the collection is sized during load.
    /// </summary>
    private ISSCollection<ReferenceThemeValues> _themeValues = Collections.EmptyCollection<ReferenceThemeValues>();
    private static readonly Func<ReferenceTheme, ISSCollection<ReferenceThemeValues>> _themeValuesGetter = obj => obj._themeValues;
    private static readonly Action<ReferenceTheme, ISSCollection<ReferenceThemeValues>> _themeValuesSetter = (obj, val) => obj._themeValues = val;

    public ISSCollection<ReferenceThemeValues> ThemeValues
    {
        get { return _themeValues; }
        private set
        {
            if (_themeValues != value)
            {
                Operations.CreateChangeField(this, _themeValuesGetter, _themeValuesSetter);
                _themeValues = value;
            }
        }
    }

    /// <summary>
    /// Lists the three slots in the same order used by Kind.Children, serialization, loading and
    /// saving.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
        get
        {
            yield return StyleSheetCollectionMetadata;
            yield return InvisibleStyleSheetCollectionMetadata;
            yield return ThemeValuesCollectionMetadata;
        }
    }

    /// <summary>
    /// A slot accepts only its one exact kind instance, and only if that kind also allows this
    /// theme as parent. Unknown indexes are left to the base class.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.StyleSheet: return (childKind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance) && childKind.IsAllowedIn(this);
            case CollectionIndex.InvisibleStyleSheet: return (childKind == AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance) && childKind.IsAllowedIn(this);
            case CollectionIndex.ThemeValues: return (childKind == AbstractThemeValuesKind<ReferenceThemeValues.Kind>.Instance) && childKind.IsAllowedIn(this);
            default: return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
    }

    /// <summary>
    /// The single-child slots are presented as sequences through ToSSSequence, so callers treat all
    /// three slots uniformly as collections. ThemeValues is returned as stored.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.StyleSheet: return _styleSheet.ToSSSequence();
            case CollectionIndex.InvisibleStyleSheet: return _invisibleStyleSheet.ToSSSequence();
            case CollectionIndex.ThemeValues: return _themeValues;
            default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
    }

    /// <summary>
    /// Sizes ThemeValues before its children are loaded. The assertions require the current
    /// collection to be read-only, or, when the feature flag is on, allow an index that may contain
    /// system objects. For example, with capacity 3 and two system-structure children already
    /// present, a collection of capacity 5 is created and the two are re-added, so those children
    /// survive the reallocation.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        if (collectionIndex == CollectionIndex.ThemeValues)
        {
            if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
                DebugExtensions.MustBeTrue(_themeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
            }
            else
            {
                DebugExtensions.MustBeTrue(_themeValues.IsReadOnly);
            }
            // IsEmpty chooses between a fresh collection of the requested size and one that keeps
            // children already placed there. The second branch asserts that each kept child comes
            // from the system structure.
            if (_themeValues.IsEmpty())
            {
                _themeValues = Collections.CreateSSCollection<ReferenceThemeValues>(this, ThemeValuesCollectionMetadata, capacity);
            }
            else
            {
                DebugExtensions.MustBeTrue(_themeValues.All(x => x.FromSystemStructure));
                ISSCollection<ReferenceThemeValues> loadedChildren = _themeValues;
                _themeValues = Collections.CreateSSCollection<ReferenceThemeValues>(this, ThemeValuesCollectionMetadata, capacity + loadedChildren.Count);
                _themeValues.AddAll(loadedChildren);
            }
        }
        else base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    /// <summary>
    /// For the single slots, emptiness means the field is unset. For ThemeValues it asks the
    /// collection, which is never null.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.StyleSheet: return (StyleSheet == null);
            case CollectionIndex.InvisibleStyleSheet: return (InvisibleStyleSheet == null);
            case CollectionIndex.ThemeValues: return ThemeValues.IsEmpty();
            default: return base.ChildCollectionIsEmpty(collectionIndex);
        }
    }

    /// <summary>
    /// The assertion requires the slot to be empty, since a theme holds at most one style sheet.
    /// The assignment runs inside DoModelChangeAffectingScopeCaches with the lazy-loading flag
    /// passed through. OnAfterChildAdded and the ChildCreated update run only afterwards, so
    /// listeners see the child already in place.
    /// </summary>
    void IParent<ReferenceWebStyleSheet>.AddChild(ReferenceWebStyleSheet child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
            () =>
            {
                DebugExtensions.MustNotBeSet(StyleSheet);
                StyleSheet = child;
            });
        OnAfterChildAdded(child);
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// Removal reports position -1 because a single slot has no index. The ChildDeleted update is
    /// raised before OnAfterChildRemoved, the reverse of the order used when adding.
    /// </summary>
    void IParent<ReferenceWebStyleSheet>.RemoveChild(ReferenceWebStyleSheet child)
    {
        const int position = -1;


        OwnerESpace.DoModelChangeAffectingScopeCaches(false,
            () =>
            {
                DebugExtensions.MustBeSet(StyleSheet);
                StyleSheet = null;
            });
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, position);
    }

    /// <summary>
    /// A change inside the child surfaces as a ChildUpdated change on this theme's slot. The
    /// original metadata, its owner and the change-tracking flag are passed through unchanged.
    /// </summary>
    void IParent<ReferenceWebStyleSheet>.OnChildUpdate(ReferenceWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceWebStyleSheet>.GetChildCollectionMetadata(ReferenceWebStyleSheet child)
    {
        return StyleSheetCollectionMetadata;
    }

    /// <summary>
    /// Returns the slot as a sequence, whichever child argument is passed.
    /// </summary>
    ISSCollection<ReferenceWebStyleSheet> IParent<ReferenceWebStyleSheet>.GetChildCollection(ReferenceWebStyleSheet child)
    {
        return _styleSheet.ToSSSequence();
    }
    /// <summary>
    /// Same protocol as the visible style sheet slot: assert empty, assign inside the scope-cache
    /// wrapper, then notify.
    /// </summary>
    void IParent<ReferenceInvisibleWebStyleSheet>.AddChild(ReferenceInvisibleWebStyleSheet child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
            () =>
            {
                DebugExtensions.MustNotBeSet(InvisibleStyleSheet);
                InvisibleStyleSheet = child;
            });
        OnAfterChildAdded(child);
        OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    void IParent<ReferenceInvisibleWebStyleSheet>.RemoveChild(ReferenceInvisibleWebStyleSheet child)
    {
        const int position = -1;


        OwnerESpace.DoModelChangeAffectingScopeCaches(false,
            () =>
            {
                DebugExtensions.MustBeSet(InvisibleStyleSheet);
                InvisibleStyleSheet = null;
            });
        OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, position);
    }

    void IParent<ReferenceInvisibleWebStyleSheet>.OnChildUpdate(ReferenceInvisibleWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceInvisibleWebStyleSheet>.GetChildCollectionMetadata(ReferenceInvisibleWebStyleSheet child)
    {
        return InvisibleStyleSheetCollectionMetadata;
    }

    ISSCollection<ReferenceInvisibleWebStyleSheet> IParent<ReferenceInvisibleWebStyleSheet>.GetChildCollection(ReferenceInvisibleWebStyleSheet child)
    {
        return _invisibleStyleSheet.ToSSSequence();
    }
    /// <summary>
    /// Initialize's result is stored back before Add because the field may still hold the empty
    /// placeholder from its initializer. AndCheckResult asserts that Add reported success, so a
    /// failed add is flagged.
    /// </summary>
    void IParent<ReferenceThemeValues>.AddChild(ReferenceThemeValues child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
            () =>
            {
                ThemeValues = ThemeValues.Initialize(this, ThemeValuesCollectionMetadata);
                DebugExtensions.AndCheckResult(ThemeValues.Add(child));
            });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// The assertion requires Remove to succeed, that is, the child must be in the collection. Like
    /// the single slots, this reports position -1 rather than the child's actual index.
    /// </summary>
    void IParent<ReferenceThemeValues>.RemoveChild(ReferenceThemeValues child)
    {
        const int position = -1;


        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => DebugExtensions.AndCheckResult(ThemeValues.Remove(child)));
        OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, position);
    }

    void IParent<ReferenceThemeValues>.OnChildUpdate(ReferenceThemeValues child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceThemeValues>.GetChildCollectionMetadata(ReferenceThemeValues child)
    {
        return ThemeValuesCollectionMetadata;
    }

    ISSCollection<ReferenceThemeValues> IParent<ReferenceThemeValues>.GetChildCollection(ReferenceThemeValues child)
    {
        return ThemeValues;
    }

    /// <summary>
    /// Maps a child kind to its slot by exact kind identity, mirroring the checks in
    /// AcceptsKindInCollection.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        if (kind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance) return StyleSheetCollectionMetadata;
        if (kind == AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance) return InvisibleStyleSheetCollectionMetadata;
        if (kind == AbstractThemeValuesKind<ReferenceThemeValues.Kind>.Instance) return ThemeValuesCollectionMetadata;
        return base.GetChildCollectionMetadataForKind(kind);
    }
    #endregion

    /// <summary>
    /// Describes the type to the framework: the persisted tag name, the display name, the runtime
    /// kind, and how instances are created when loading and merging.
    /// </summary>
    public sealed class Kind : AbstractThemeKind<Kind>
    {

        public override string TagName => "ReferenceTheme";

        public override string DisplayName => "Theme";

        /// <summary>
        /// Loading and merging both create instances through the private key-only constructor,
        /// which sets no fields. Values arrive afterwards through attribute loading or merge.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new ReferenceTheme(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new ReferenceTheme(key);
        }

        /// <summary>
        /// A ReferenceTheme may sit only under a Reference, and only when the base rules also allow
        /// that parent.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return BaseIsAllowedInKind(parentKind)
                && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
        }

        public override RuntimeKind RuntimeKind => RuntimeKind.Theme;

        public override bool StoresTextResources => false;

        public override string DocName => "ThemeReference";

        public override bool DocSummary => true;

        public override bool IsTopLevelReferenceElement => true;

        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.UIElement | SoftwareUnitClass.InternalUIElement;

        /// <summary>
        /// Yields 23 inherited descriptors first, then the eleven declared in this class, each
        /// paired with its metadata.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MobilePropertyDescriptor, MobilePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaseThemePropertyDescriptor, BaseThemePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseGridPropertyDescriptor, UseGridPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GridColumnsPropertyDescriptor, GridColumnsPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ColumnWidthPropertyDescriptor, ColumnWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GutterWidthPropertyDescriptor, GutterWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GridWidthPropertyDescriptor, GridWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(GutterPercentagePropertyDescriptor, GutterPercentagePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MinWidthPropertyDescriptor, MinWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxWidthPropertyDescriptor, MaxWidthPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NormalPageLayoutPropertyDescriptor, NormalPageLayoutPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InfoBalloonPageLayoutPropertyDescriptor, InfoBalloonPageLayoutPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PopupEditorPageLayoutPropertyDescriptor, PopupEditorPageLayoutPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailLayoutPropertyDescriptor, EmailLayoutPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeaderWebBlockPropertyDescriptor, HeaderWebBlockPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MenuWebBlockPropertyDescriptor, MenuWebBlockPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FooterWebBlockPropertyDescriptor, FooterWebBlockPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TrueImagePropertyDescriptor, TrueImagePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FalseImagePropertyDescriptor, FalseImagePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(InfoBalloonImagePropertyDescriptor, InfoBalloonImagePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);

                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HasErrorHandlingPropertyDescriptor, HasErrorHandlingPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OnExceptionHandlerPropertyDescriptor, OnExceptionHandlerPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
            }
        }

        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
        {
            // This kind has no runtime properties, so the result is always empty.
            get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
        }

        public override IEnumerable<CollectionMetadata> Children
        {
            get
            {
                yield return StyleSheetCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemeValuesCollectionMetadata;
            }
        }


        /// <summary>
        /// Uses the base result when there is one. Only when the base returns null does it ask the
        /// referer to resolve a top-level reference by the original identifier through the
        /// importer.
        /// </summary>
        public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) => base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);

        /// <summary>
        /// The base records its data first, then the theme adds its top-level-reference data
        /// through the same setter. The cast requires self to be an ITopLevelReferenceElement,
        /// which ReferenceTheme implements.
        /// </summary>
        protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);
            ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
        }
    }

    /// <summary>
    /// Declares a conversion from this kind to a plain Reference, while reporting the theme kind as
    /// the perceived target.
    /// </summary>
    public sealed class FromReferenceThemeToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceThemeToReferenceConversion>
    {
        public override AbstractObjectKind SourceKind => AbstractThemeKind<Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;

        public override AbstractObjectKind PerceivedTargetKind => AbstractThemeKind<Kind>.Instance;
    }

    /// <summary>
    /// Neither scope type adds entries or state beyond its base, apart from a typed Owner.
    /// AsScopeEntry and CreateTopLevelScopeEntriesCache create them.
    /// </summary>
    private class ReferenceThemeScopeCache : AbstractThemeScopeCache
    {
        private ReferenceTheme Owner => (ReferenceTheme)owner;

        public ReferenceThemeScopeCache(ReferenceTheme owner)
           : base(owner)
        {

        }

        protected override void AddEntries()
        {
            base.AddEntries();

        }
    }

    private class ReferenceThemeScopeEntry : AbstractThemeScopeEntry
    {
        private ReferenceTheme Owner => (ReferenceTheme)OwnerObject;

        public ReferenceThemeScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceTheme owner)
            : base(parent, context, owner)
        {

        }
    }

    #region Serialization and load/save

    /// <summary>
    /// Casts the Reference to IParent&lt;ReferenceTheme&gt; and delegates, so both public
    /// constructors share one initialization path.
    /// </summary>
    public ReferenceTheme(Reference parent, string name, ObjectKey originalKey)
        : this((IParent<ReferenceTheme>)parent, name, originalKey)
    {

    }

    /// <summary>
    /// OriginalKey is assigned through its property under the write lock, so it passes through
    /// SetOriginalKey with change registration and an update. OnAfterInit runs only once the key is
    /// in place.
    /// </summary>
    public ReferenceTheme(ServiceStudio.Model.Interfaces.IParent<ReferenceTheme> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
    {
        EnterWriteLock();
        try
        {
            OriginalKey = originalKey;
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Bare constructor used by Kind for loading and merging. Fields keep their initializers until
    /// attribute loading or merge fills them.
    /// </summary>
    private ReferenceTheme(ObjectKey key)
        : base(key)
    {

    }

    /// <summary>
    /// Reads the fields in the order Serialize writes them, after the base state, and the two lists
    /// must stay in step or later values land in the wrong members. A null theme-values collection
    /// is replaced by the empty placeholder, so the non-null invariant holds after undo.
    /// </summary>
    public ReferenceTheme(IUndoDeserializer reader)
        : base(reader)
    {
        reader.Read(out _hasErrorHandling);
        reader.Read(out _onExceptionHandler);
        reader.Read(out _createdBy);
        reader.Read(out _lastModifiedBy);
        reader.Read(out _lastModifiedDate);
        reader.Read(out _lastMergedBy);
        reader.Read(out _lastMergedDate);
        reader.Read(out _originalKey);
        reader.Read(out _originalName);
        reader.Read(out _fullSignatureHash);
        reader.Read(out _compatibilitySignatureHash);

        reader.Read(out _styleSheet);
        reader.Read(out _invisibleStyleSheet);
        reader.Read(out _themeValues);
        if (_themeValues == null)
            _themeValues = Collections.EmptyCollection<ReferenceThemeValues>();
    }


    /// <summary>
    /// Each field is written only when the writer asks for its metadata, scalar fields first and
    /// child slots after, in the fixed order the undo constructor reads them.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
        base.Serialize(writer);
        if (writer.ShouldSerialize(HasErrorHandlingPropertyMetadata))
            writer.Write(_hasErrorHandling);
        if (writer.ShouldSerialize(OnExceptionHandlerPropertyMetadata))
            writer.Write(_onExceptionHandler);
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

        if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
            writer.Write(StyleSheet);
        if (writer.ShouldSerialize(InvisibleStyleSheetCollectionMetadata))
            writer.Write(InvisibleStyleSheet);
        if (writer.ShouldSerialize(ThemeValuesCollectionMetadata))
            writer.Write(ThemeValues);

    }

    /// <summary>
    /// Fields are assigned directly, bypassing the Set methods, so loading records no changes and
    /// raises no updates. OriginalKey is not read here; LoadCriticalPropertyAttributes supplies it.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
        base.LoadPropertyAttributes(loader);

        _hasErrorHandling = loader.GetBoolean(HasErrorHandlingPropertyMetadata);
        // The handler is loaded as a reference to another object. Unlike SetOnExceptionHandler, no
        // AddReferer call is made on this path.
        _onExceptionHandler = loader.LoadReference<ReferenceFlowExceptionHandlingFlow>(this, OnExceptionHandlerPropertyMetadata);
        _createdBy = loader.GetString(CreatedByPropertyMetadata);
        _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
        _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
        _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
        _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

        _originalName = loader.GetString(OriginalNamePropertyMetadata);
        _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
        _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
    }

    public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
    {
        base.LoadCriticalPropertyAttributes(loader);

        // The original key is read in the critical pass, separately from the remaining attributes,
        // and assigned directly like them.
        _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
    }

    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
        base.SavePropertyAttributes(saver);

        // Each attribute is saved only when the saver asks for it. The handler goes through
        // SaveReference, and OriginalKey is passed with an extra flag.
        if (saver.ShouldSave(this, HasErrorHandlingPropertyMetadata))
            saver.AddAttribute(HasErrorHandlingPropertyMetadata, _hasErrorHandling);
        if (saver.ShouldSave(this, OnExceptionHandlerPropertyMetadata))
            saver.SaveReference(this, OnExceptionHandlerPropertyMetadata, null, _onExceptionHandler == null ? null : _onExceptionHandler);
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
    }

    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
        // Children load in slot order, style sheet, invisible style sheet, then theme values, each
        // only if the loader asks for that collection.
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(StyleSheetCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.StyleSheet);
        if (loader.ShouldLoad(InvisibleStyleSheetCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.InvisibleStyleSheet);
        if (loader.ShouldLoad(ThemeValuesCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.ThemeValues);

    }

    public override void SaveChildren(IXmlSerializer saver)
    {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, StyleSheetCollectionMetadata))
            saver.SaveChild(this, StyleSheetCollectionMetadata, StyleSheet);
        if (saver.ShouldSave(this, InvisibleStyleSheetCollectionMetadata))
            saver.SaveChild(this, InvisibleStyleSheetCollectionMetadata, InvisibleStyleSheet);
        // Theme values are written sorted by Key, so the saved order does not depend on insertion
        // order. The count is passed alongside the sequence.
        if (saver.ShouldSave(this, ThemeValuesCollectionMetadata))
            saver.SaveChildren(this, ThemeValuesCollectionMetadata, ThemeValues.OrderBy(o => o.Key), ThemeValues.Count);
    }

    /// <summary>
    /// When the replaced object is the current handler, the new one is set through
    /// SetOnExceptionHandler with ReferenceReplaced, so change registration and referer bookkeeping
    /// both happen. If newObject is not a ReferenceFlowExceptionHandlingFlow, the as cast yields
    /// null and the handler is cleared.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
    {
        base.ReplaceReferences(previousObject, newObject);
        if (_onExceptionHandler != null && previousObject == (AbstractObject)_onExceptionHandler)
        {
            ReferenceFlowExceptionHandlingFlow newReference = newObject as ReferenceFlowExceptionHandlingFlow;
            SetOnExceptionHandler(newReference, SetReason.ReferenceReplaced);
        }
    }

    /// <summary>
    /// Clears the field directly when it points at the removed object. Unlike ReplaceReferences,
    /// this path takes no lock, registers no change, updates no referer list and raises no update.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject)
    {
        base.CleanupReferences(previousObject);
        if (_onExceptionHandler != null && previousObject == (AbstractObject)_onExceptionHandler)
            _onExceptionHandler = null;
    }

    /// <summary>
    /// Yields the base's referenced objects first, then the handler when one is set; the handler is
    /// the only reference added here.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects
    {
        get
        {
            foreach (var baseReferedObject in base.ReferedObjects)
                yield return baseReferedObject;
            if (_onExceptionHandler != null)
                yield return _onExceptionHandler;
        }
    }

    public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
    public bool? PendingHiddenStatus { get; set; }
    /// <summary>
    /// True only when the list exists and has entries, so a null list and an empty list both mean
    /// available.
    /// </summary>
    public bool Unavailable => UnavailableReferences != null && !UnavailableReferences.IsEmpty();

    /// <summary>
    /// Always false, so this theme is not hidden when referenced indirectly.
    /// </summary>
    bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced => false;

    /// <summary>
    /// After a merge, raises an update for each property of this class that the merge set, once the
    /// base has done the same for its own properties.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(HasErrorHandlingPropertyMetadata))
            OnPropertyUpdate(HasErrorHandlingPropertyMetadata);
        if (wasSet(OnExceptionHandlerPropertyMetadata))
            OnPropertyUpdate(OnExceptionHandlerPropertyMetadata);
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
    }

    /// <summary>
    /// For each property, the match either marks it skipped, recording it in skippedProperties, or
    /// copies the foreign value through the Set method with SetReason.Merge. Merged values are
    /// therefore normalized, registered and announced like edits.
    /// </summary>
    internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
    {
        base.MergeRegularProperties(skippedProperties);
        var foreignObject = (ReferenceTheme)Match.ForeignObject;
        if (Match.SkipProperty(HasErrorHandlingPropertyMetadata))
            skippedProperties.Add(HasErrorHandlingPropertyMetadata);
        else
            SetHasErrorHandling(foreignObject.HasErrorHandling, SetReason.Merge);
        if (Match.SkipProperty(OnExceptionHandlerPropertyMetadata))
            skippedProperties.Add(OnExceptionHandlerPropertyMetadata);
        else
        {
            // The foreign handler belongs to the other model, so it is mapped to its local
            // counterpart through MatchTree. A mapped object that is a zombie is treated as no
            // handler, and null stays null.
            var valueAux = foreignObject.OnExceptionHandler;
            var value = valueAux == null ? null : (ReferenceFlowExceptionHandlingFlow)MatchTree.ForeignToLocal(valueAux);
            if (value != null && value.IsZombie)
                value = null;
            SetOnExceptionHandler(value, SetReason.Merge);
        }
        if (Match.SkipProperty(CreatedByPropertyMetadata))
            skippedProperties.Add(CreatedByPropertyMetadata);
        else
            SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
        if (Match.SkipProperty(LastModifiedByPropertyMetadata))
            skippedProperties.Add(LastModifiedByPropertyMetadata);
        else
            SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
        if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
            skippedProperties.Add(LastModifiedDatePropertyMetadata);
        else
            SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
        if (Match.SkipProperty(LastMergedByPropertyMetadata))
            skippedProperties.Add(LastMergedByPropertyMetadata);
        else
            SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
        if (Match.SkipProperty(LastMergedDatePropertyMetadata))
            skippedProperties.Add(LastMergedDatePropertyMetadata);
        else
            SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
        if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            skippedProperties.Add(OriginalKeyPropertyMetadata);
        else
            SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
        if (Match.SkipProperty(OriginalNamePropertyMetadata))
            skippedProperties.Add(OriginalNamePropertyMetadata);
        else
            SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
        if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
            skippedProperties.Add(FullSignatureHashPropertyMetadata);
        else
            SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
        if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
            skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
        else
            SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
    }
    #endregion

    #region Scopes


    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
        // Each call creates a fresh ReferenceThemeScopeEntry, so scope lookups never share an
        // entry object between parents or contexts.
        return new ReferenceThemeScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
        return new ReferenceThemeScopeCache(this);
    }
    #endregion

    #region Refresh State

    /// <summary>
    /// After an import, RefreshStateAfterImport runs before the base refresh. Once the base
    /// finishes an import or a merge refresh, the handler descriptor's CoerceValueAndKeepPrevious
    /// runs on this theme.
    /// </summary>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
        if (reason == RefreshReason.ImportedObject)
            this.RefreshStateAfterImport(additionalDataGetter);

        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
            OnExceptionHandlerPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
    }
    #endregion

    #region Properties


    /// <summary>
    /// Called from PropertyCollection inside its lock, and the result is cached in a static field
    /// shared by every instance. Wrapper descriptors stand in for the three child slots so they
    /// appear among the properties, giving 14 entries.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
            {
                HasErrorHandlingPropertyDescriptor,
                OnExceptionHandlerPropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"),
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                OriginalKeyPropertyDescriptor,
                OriginalNamePropertyDescriptor,
                FullSignatureHashPropertyDescriptor,
                CompatibilitySignatureHashPropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.InvisibleStyleSheet, "InvisibleStyleSheet"),
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ThemeValues, "ThemeValues"),
            });
        }
    }


    /// <summary>
    /// Both type-wide lists are built once, under a lock on the ReferenceTheme type object, so
    /// concurrent first reads build them only once. The combined list holds the inherited
    /// descriptors, then the specific ones, and is then rearranged by CustomizePropertiesOrder;
    /// every instance returns that same list object.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            lock (typeof(ReferenceTheme))
            {
                if (inheritedProperties == null)
                {
                    inheritedProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        MobilePropertyDescriptor,
                        BaseThemePropertyDescriptor,
                        UseGridPropertyDescriptor,
                        GridColumnsPropertyDescriptor,
                        ColumnWidthPropertyDescriptor,
                        GutterWidthPropertyDescriptor,
                        GridWidthPropertyDescriptor,
                        GutterPercentagePropertyDescriptor,
                        MinWidthPropertyDescriptor,
                        MaxWidthPropertyDescriptor,
                        NormalPageLayoutPropertyDescriptor,
                        InfoBalloonPageLayoutPropertyDescriptor,
                        PopupEditorPageLayoutPropertyDescriptor,
                        EmailLayoutPropertyDescriptor,
                        HeaderWebBlockPropertyDescriptor,
                        MenuWebBlockPropertyDescriptor,
                        FooterWebBlockPropertyDescriptor,
                        TrueImagePropertyDescriptor,
                        FalseImagePropertyDescriptor,
                        InfoBalloonImagePropertyDescriptor,
                    };
                }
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

    /// <summary>
    /// Adds a ThemeEditor usage when at least one theme value's kind has no model feature, or a
    /// feature other than ThemeEditor. With no theme values, or only values whose kind reports
    /// ThemeEditor, nothing is added here. For example, two values where one kind's feature is null
    /// give one addUsage call.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
    {
        base.InnerAddModelFeaturesUsages(addUsage);

        if (ThemeValues.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor))
            addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor, null);
    }

    #endregion

    #region Interfaces


    /// <summary>
    /// Hides the base Hidden: reads are always false, and any assignment throws
    /// InvalidOperationException.
    /// </summary>
    public new bool Hidden
    {
        get { return false; }
        set { throw new InvalidOperationException(); }
    }

    /// <summary>
    /// Explicit interface members expose the typed slots as AbstractStyleSheet values.
    /// </summary>
    AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet => StyleSheet;
    AbstractStyleSheet IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet => InvisibleStyleSheet;

    /// <summary>
    /// Exposes the live ThemeValues collection under the base-typed element type.
    /// </summary>
    public override IEnumerable<AbstractThemeValues> ThemeStyleValues => ThemeValues;

    #endregion

    #region Methods

    /// <summary>
    /// Always throws InvalidOperationException, as does GetThemeValuesByProps below, so theme-value
    /// edits and lookups must not be routed through a ReferenceTheme.
    /// </summary>
    public override void AddOrUpdateThemeValue(ServiceStudio.Framework.Model.ThemeProperty prop, string value)
    {
        throw new InvalidOperationException();
    }

    public override IEnumerable<AbstractThemeValues> GetThemeValuesByProps(System.Collections.Generic.HashSet<string> props)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Writes through to the child's EffectiveValue, so InvisibleStyleSheet must be set; with an
    /// empty slot this throws NullReferenceException.
    /// </summary>
    protected override void SetInvisibleStyleSheet(string value)
    {
        InvisibleStyleSheet.EffectiveValue = value;
    }

    #endregion

    /// <summary>
    /// Error handling counts as defined exactly when the HasErrorHandling flag is set, whether or
    /// not a handler is assigned.
    /// </summary>
    public override bool HasErrorHandlingDefined => HasErrorHandling;


    /// <summary>
    /// Base refresh runs first, then this method reacts to what was set. A HasErrorHandling change
    /// invalidates each dependent web flow's self-verify cache, and a change to a grid input
    /// recomputes the grid properties.
    /// </summary>
    internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {

        base.RefreshState(reason, wasSet, additionalDataGetter);


        if (wasSet(HasErrorHandlingPropertyMetadata))
        {
            // Invalidate dependent flows: flows in this structure.
            foreach (var flow in GetDependantWebFlows())
                flow.InvalidateSelfVerifyCache();
        }


        // Only ColumnWidth, GutterWidth, GridColumns and UseGrid trigger ComputeGridProperties; a
        // refresh that sets none of these leaves the grid values untouched.
        if (wasSet(ColumnWidthPropertyMetadata) || wasSet(GutterWidthPropertyMetadata) || wasSet(GridColumnsPropertyMetadata) || wasSet(UseGridPropertyMetadata))
            ComputeGridProperties();


    }

    /// <summary>
    /// The calls are chained. StyleSheet is positioned relative to BaseTheme before
    /// HasErrorHandling is positioned relative to StyleSheet, and OnExceptionHandler relative to
    /// HasErrorHandling, so reordering the calls changes the resulting order.
    /// </summary>
    protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
    {
        base.CustomizePropertiesOrder(properties);
        // The style sheet slot has no static descriptor, so its wrapper descriptor is looked up by
        // collection index.
        var styleSheetPropertyName = GetChildPropertyDescriptor(CollectionIndex.StyleSheet);
        properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        properties.MoveAfter(styleSheetPropertyName, BaseThemePropertyDescriptor);
        properties.MoveAfter(HasErrorHandlingPropertyDescriptor, styleSheetPropertyName);
        properties.MoveAfter(OnExceptionHandlerPropertyDescriptor, HasErrorHandlingPropertyDescriptor);
    }

    /// <summary>
    /// The handler row is hidden while no handler is assigned; every other property follows the
    /// base visibility rules.
    /// </summary>
    internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
    {
        if (prop == OnExceptionHandlerPropertyDescriptor && OnExceptionHandler == null)
            return false;

        return base.PropertyIsVisibleInProperties(prop);
    }

}
