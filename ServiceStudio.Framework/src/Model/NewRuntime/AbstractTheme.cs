/*
 * Models a screen theme: a name, description and folder; grid settings; a chain of base themes;
 * and four block references for layout, header, menu and footer. Each property write goes through
 * a private Set method. That method takes the write lock, records an undo step, assigns the field,
 * updates referer links and raises a property update. When a reference is lost through replacement
 * or merge, the theme keeps a PreviousValue that is registered by name with OwnerESpace. Rebind
 * and InnerRefreshState later use that PreviousValue to restore the link. The rest of the class
 * saves and loads the fields (binary and XML), merges them from a matched foreign theme, and walks
 * the base-theme chain for grid lookup, layout inheritance, loop detection and style sheet size.
 */
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using static ServiceStudio.Model.NRFlows;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;

namespace ServiceStudio.Model.NewRuntime
{
    /// <summary>
    /// Abstract base for themes. Subclasses supply AbstractThemeKind, storage for the invisible
    /// style sheet, and the theme values collection. This class implements every signature and
    /// interface view on top of its own fields.
    /// </summary>
    public abstract class AbstractTheme : AbstractObject, ITheme, IThemeSignature, IMobileThemeSignature, IObjectWithPropertiesReferedByName, IReferedByName, IObjectWithWebStyleSheet, IObjectWithInvisibleWebStyleSheet, IObjectWithThemeValues, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, ServiceStudio.PluginAPI.Model.UI.ITheme
    {
        /// <summary>
        /// Receives the generated grid CSS, or an empty string, from ComputeInvisibleStyleSheet.
        /// How and where it is stored is left to the subclass.
        /// </summary>
        protected abstract void SetInvisibleStyleSheet(string value);
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractThemeValues> GetThemeValuesByProps(global::System.Collections.Generic.HashSet<string> props);
        /// <summary>
        /// Enumerated in order by TryToGetThemeValue, so when two entries share a PropertyName the
        /// earlier one wins.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractThemeValues> ThemeStyleValues { get; }
        public abstract void AddOrUpdateThemeValue(global::ServiceStudio.Framework.Model.ThemeProperty prop, string value);
        #region Scope cache

        /// <summary>
        /// Scope cache for a theme. AddEntries only delegates to the base, so themes contribute no
        /// extra scope entries at this level.
        /// </summary>
        protected class AbstractThemeScopeCache : AbstractObjectScopeCache
        {
            /// <summary>
            /// Casts the base cache's owner back to the theme type. The cast throws
            /// InvalidCastException if the owner is some other kind of object.
            /// </summary>
            private AbstractTheme Owner { get { return (AbstractTheme)owner; } }

            public AbstractThemeScopeCache(AbstractTheme owner) : base(owner) {}

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Scope entry

        /// <summary>
        /// Scope entry for a theme. It adds nothing beyond the base entry except a typed view of
        /// its owner.
        /// </summary>
        protected class AbstractThemeScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractTheme Owner { get { return (AbstractTheme)OwnerObject; } }

            public AbstractThemeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTheme owner) : base(parent, context, owner) {}
        }

        #endregion

        #region Signature Getters

        IThemeSignature IThemeSignature.BaseTheme { get { return BaseTheme; } }
        /// <summary>
        /// The signature names differ from the model names: Columns exposes GridColumns, TotalWidth
        /// exposes GridWidth, and GutterWidthPercentage exposes GutterPercentage.
        /// </summary>
        int IThemeSignature.Columns { get { return GridColumns; } }
        int IThemeSignature.ColumnWidth { get { return ColumnWidth; } }
        string IThemeSignature.CreatedBy { get { throw new System.NotImplementedException(); } }
        string IThemeSignature.Description { get { return Description; } }
        IFolderSignature IThemeSignature.Folder { get { return Folder; } }
        /// <summary>
        /// A null block passes through the cast as null. A block object that does not implement
        /// IBlockSignature makes the getter throw InvalidCastException. The header, layout and menu
        /// getters behave the same way.
        /// </summary>
        IBlockSignature IThemeSignature.Footer { get { return (IBlockSignature)FooterWebBlock; } }
        /// <summary>
        /// Converts between the two GridType enumerations by their underlying integer value, so the
        /// members of both enums must line up numerically.
        /// </summary>
        BridaNia.Model.Enumerations.GridType IThemeSignature.GridType { get { return (BridaNia.Model.Enumerations.GridType)UseGrid; } }
        int IThemeSignature.GutterWidth { get { return GutterWidth; } }
        int IThemeSignature.GutterWidthPercentage { get { return GutterPercentage; } }
        IBlockSignature IThemeSignature.Header { get { return (IBlockSignature)HeaderWebBlock; } }
        string IThemeSignature.LastMergedBy { get { throw new System.NotImplementedException(); } }
        System.DateTime IThemeSignature.LastMergedDate { get { throw new System.NotImplementedException(); } }
        string IThemeSignature.LastModifiedBy { get { throw new System.NotImplementedException(); } }
        System.DateTime IThemeSignature.LastModifiedDate { get { throw new System.NotImplementedException(); } }
        IBlockSignature IThemeSignature.Layout { get { return (IBlockSignature)NormalPageLayout; } }
        int? IThemeSignature.MaxWidth { get { return MaxWidth; } }
        IBlockSignature IThemeSignature.Menu { get { return (IBlockSignature)MenuWebBlock; } }
        int? IThemeSignature.MinWidth { get { return MinWidth; } }
        /// <summary>
        /// The setter goes through SetName(string), so a name written through the signature also
        /// gets the name-clash check.
        /// </summary>
        string IThemeSignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }
        int IThemeSignature.TotalWidth { get { return GridWidth; } }

        /// <summary>
        /// Same mapping as the web signature, but cast to the mobile interfaces. A null reference
        /// stays null, and an object that does not implement the mobile interface throws
        /// InvalidCastException.
        /// </summary>
        IMobileThemeSignature IMobileThemeSignature.BaseTheme { get { return (IMobileThemeSignature)BaseTheme; } }
        IMobileBlockSignature IMobileThemeSignature.Footer { get { return (IMobileBlockSignature)FooterWebBlock; } }
        IMobileBlockSignature IMobileThemeSignature.Header { get { return (IMobileBlockSignature)HeaderWebBlock; } }
        IMobileBlockSignature IMobileThemeSignature.Layout { get { return (IMobileBlockSignature)NormalPageLayout; } }
        IMobileBlockSignature IMobileThemeSignature.Menu { get { return (IMobileBlockSignature)MenuWebBlock; } }

        string IThemeSignature.StyleSheet
        {
            get { throw new System.NotImplementedException(); }
        }

        #endregion

        #region AbstractObject Members

        public abstract AbstractThemeKind AbstractThemeKind { get; }

        /// <summary>
        /// Sealed, so subclasses identify themselves only through AbstractThemeKind, and the
        /// general object kind always comes from it.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractThemeKind; } }

        #endregion

        #region Property methods

        #region Name property

        /// <summary>
        /// Normalizes the name, resolves clashes only for user edits (PropertyChanged), and does
        /// nothing when the normalized value equals the current one. A merge calls this with
        /// SetReason.Merge and so keeps the foreign name even if it clashes. The undo record is
        /// taken before the assignment so that _nameGetter captures the old name.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalization happens before the comparison, so two inputs that differ only in what
            // the helper strips or fixes count as equal, and neither undo nor events fire.
            value = value.FixEmptyStringAndRemoveNewLines();

            // NameClash may return a different string from the one passed in. The comparison below
            // uses that adjusted value.
            if (reason == SetReason.PropertyChanged)
            {
                // Ensure we don't have a name clash
                value = NameClash(this, value);
            }

            // Set the new value only of it differs
            if (_name != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                // The finally block releases the write lock even if a name-change handler, the
                // undo record or the update notification throws.
                try
                {
                    // Call the "OnBeforeNameChange" event of all registered objects with a previous name reference
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Runs before the field changes, so Name still returns the old name here
                        // while the new one is passed alongside. OwnerESpace can suppress this
                        // step with SkipOnBeforeNameChange.
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _name = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Description property

        /// <summary>
        /// Same pattern as SetName, but there is no clash check, no before-change event, and
        /// newlines are normalized instead of removed, so a multi-line description survives.
        /// ValidateProperties limits the length to 2000, but nothing here enforces it.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndNormalizeNewLines();

            // Set the new value only of it differs
            if (_description != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _description = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region BaseTheme property

        /// <summary>
        /// Swaps the base theme and keeps both the referer links and the dangling-reference record
        /// consistent. The PreviousValue is created only when the reference is cleared by
        /// ReferenceReplaced on a live theme. For example, when the base theme is deleted,
        /// ReplaceReferences passes null with that reason, and the old theme's name is remembered
        /// for Rebind. Any non-null assignment clears the remembered name.
        /// </summary>
        private void SetBaseTheme(AbstractTheme value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_baseTheme != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Captured before the overwrite so the old theme can drop this referer and can
                    // be wrapped in a PreviousValue below.
                    AbstractTheme oldValue = _baseTheme;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _baseThemeGetter, _baseThemeSetter, BaseThemePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _baseTheme = value;
                    // Referer links feed GetSelfAndDependantThemes and GetAffectedWebFlows, which
                    // walk ReferersOfType from the base theme back to this theme.
                    if (_baseTheme != null)
                    {
                        _baseTheme.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // Clearing to null for any other reason (user edit, merge, refresh) leaves the
                    // current PreviousBaseThemeValue untouched. MergeRegularProperties and
                    // InnerRefreshState depend on this.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            // Assignment through IReferedByName: the previous value is built from
                            // the old theme's identity as an object referred to by name.
                            IReferedByName obj = oldValue;
                            // Assigned through the property rather than the field, so the undo
                            // record and the name-bind registration in SetPreviousBaseThemeValue
                            // also run.
                            PreviousBaseThemeValue = new PreviousValue(this, obj);
                        }
                    }
                    else
                    {
                        // A real base theme replaces any dangling record. Going through the
                        // property unregisters that record from OwnerESpace.
                        PreviousBaseThemeValue = null;
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(BaseThemePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PreviousBaseThemeValue property

        /// <summary>
        /// Keeps OwnerESpace's name-bind reference cache in step with the field. The old record is
        /// unregistered before the assignment and the new one registered after it. Without this
        /// order, the cache would keep a stale name or miss the new one, and a later rename could
        /// fail to call Rebind for this theme.
        /// </summary>
        private void SetPreviousBaseThemeValue(PreviousValue value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_previousBaseThemeValue != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // We need to update the name bind reference cache
                    if (_previousBaseThemeValue != null)
                    {
                        // Runs before the undo record, so the cache never holds the record that is
                        // about to be replaced.
                        OwnerESpace.UnregisterNamedReference(this, _previousBaseThemeValue);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _previousBaseThemeValueGetter, _previousBaseThemeValueSetter, PreviousBaseThemeValuePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _previousBaseThemeValue = value;

                    // We need to update the name bind reference cache
                    if (_previousBaseThemeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousBaseThemeValue);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(PreviousBaseThemeValuePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region UseGrid property

        /// <summary>
        /// Plain undoable setter. Changing UseGrid also changes which grid fields
        /// PropertyIsReadOnly and PropertyIsUserVisible expose, whether ComputeGridProperties
        /// recomputes GridWidth, and what ComputeInvisibleStyleSheet generates.
        /// </summary>
        private void SetUseGrid(GridType value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_useGrid != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _useGridGetter, _useGridSetter, UseGridPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _useGrid = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(UseGridPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region GridColumns property

        /// <summary>
        /// No range check here. ValidateProperties reports GridColumns below 1 as a verify message
        /// instead of rejecting the value.
        /// </summary>
        private void SetGridColumns(int value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_gridColumns != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _gridColumnsGetter, _gridColumnsSetter, GridColumnsPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _gridColumns = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(GridColumnsPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region ColumnWidth property

        /// <summary>
        /// Undoable setter. ColumnWidth below 1 is reported by ValidateProperties, not rejected. In
        /// Desktop mode the value feeds the GridWidth formula in ComputeGridProperties.
        /// </summary>
        private void SetColumnWidth(int value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_columnWidth != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _columnWidthGetter, _columnWidthSetter, ColumnWidthPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _columnWidth = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(ColumnWidthPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region GutterWidth property

        /// <summary>
        /// Undoable setter. A gutter of 0 is accepted by validation, but InitializeDefaultValues
        /// treats 0 as unset and replaces it with 20 when a theme is constructed.
        /// </summary>
        private void SetGutterWidth(int value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_gutterWidth != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _gutterWidthGetter, _gutterWidthSetter, GutterWidthPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _gutterWidth = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(GutterWidthPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region GridWidth property

        /// <summary>
        /// Reached through the protected GridWidth setter, which ComputeGridProperties uses to
        /// store the derived total. The descriptor for this property has no setter, so users cannot
        /// write it through the property grid.
        /// </summary>
        private void SetGridWidth(int value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_gridWidth != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _gridWidthGetter, _gridWidthSetter, GridWidthPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _gridWidth = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(GridWidthPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region GutterPercentage property

        /// <summary>
        /// Undoable setter. The value is user-visible only in Both mode, where it stands in for the
        /// pixel gutter width.
        /// </summary>
        private void SetGutterPercentage(int value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_gutterPercentage != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _gutterPercentageGetter, _gutterPercentageSetter, GutterPercentagePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _gutterPercentage = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(GutterPercentagePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region MinWidth property

        /// <summary>
        /// Compares with lifted int? equality: null equals null, but null and 0 differ. Clearing a
        /// value of 0 to null therefore records an undo step.
        /// </summary>
        private void SetMinWidth(int? value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_minWidth != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _minWidthGetter, _minWidthSetter, MinWidthPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _minWidth = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(MinWidthPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region MaxWidth property

        /// <summary>
        /// Same nullable comparison as MinWidth. No check here ties MaxWidth to MinWidth. Only each
        /// value's minimum of 0 is validated.
        /// </summary>
        private void SetMaxWidth(int? value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_maxWidth != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _maxWidthGetter, _maxWidthSetter, MaxWidthPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _maxWidth = value;

                    // Notify that the property has changed
                    OnPropertyUpdate(MaxWidthPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region NormalPageLayout property

        /// <summary>
        /// Same flow as SetBaseTheme, but the block is held through an interface, so referer links
        /// go through AsAbstractObject. A non-null value here must provide that object for
        /// AddReferer.
        /// </summary>
        private void SetNormalPageLayout(IClientWebBlock value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_normalPageLayout != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    IClientWebBlock oldValue = _normalPageLayout;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _normalPageLayoutGetter, _normalPageLayoutSetter, NormalPageLayoutPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _normalPageLayout = value;
                    if (_normalPageLayout != null)
                    {
                        _normalPageLayout.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // As with the base theme, only ReferenceReplaced on a live theme records the
                    // lost block's name. A user or merge clear leaves any existing record in
                    // place.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName obj = oldValue;
                            // The PreviousValue is assigned through the property, so it is
                            // registered in the name-bind reference cache and can be matched later
                            // by Rebind or InnerRefreshState.
                            PreviousNormalPageLayoutValue = new PreviousValue(this, obj);
                        }
                    }
                    else
                    {
                        PreviousNormalPageLayoutValue = null;
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(NormalPageLayoutPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PreviousNormalPageLayoutValue property

        /// <summary>
        /// Keeps the name-bind reference cache aligned with the dangling layout record. The order
        /// is: unregister the old record, record undo, assign, register the new one.
        /// </summary>
        private void SetPreviousNormalPageLayoutValue(PreviousValue value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_previousNormalPageLayoutValue != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // We need to update the name bind reference cache
                    if (_previousNormalPageLayoutValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousNormalPageLayoutValue);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _previousNormalPageLayoutValueGetter, _previousNormalPageLayoutValueSetter, PreviousNormalPageLayoutValuePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _previousNormalPageLayoutValue = value;

                    // We need to update the name bind reference cache
                    if (_previousNormalPageLayoutValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousNormalPageLayoutValue);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(PreviousNormalPageLayoutValuePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region HeaderWebBlock property

        /// <summary>
        /// Header counterpart of SetNormalPageLayout: interface-typed, with referer links through
        /// AsAbstractObject and the same PreviousValue handling on ReferenceReplaced.
        /// </summary>
        private void SetHeaderWebBlock(IClientWebBlock value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_headerWebBlock != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    IClientWebBlock oldValue = _headerWebBlock;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _headerWebBlockGetter, _headerWebBlockSetter, HeaderWebBlockPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _headerWebBlock = value;
                    if (_headerWebBlock != null)
                    {
                        _headerWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // A null header without ReferenceReplaced is an ordinary clear, so no previous
                    // name is kept.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName obj = oldValue;
                            PreviousHeaderWebBlockValue = new PreviousValue(this, obj);
                        }
                    }
                    else
                    {
                        PreviousHeaderWebBlockValue = null;
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(HeaderWebBlockPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PreviousHeaderWebBlockValue property

        /// <summary>
        /// Header counterpart of the other previous-value setters. Registration with OwnerESpace
        /// follows the field, so UnboundReferencesNames and the cache agree.
        /// </summary>
        private void SetPreviousHeaderWebBlockValue(PreviousValue value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_previousHeaderWebBlockValue != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // We need to update the name bind reference cache
                    if (_previousHeaderWebBlockValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousHeaderWebBlockValue);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _previousHeaderWebBlockValueGetter, _previousHeaderWebBlockValueSetter, PreviousHeaderWebBlockValuePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _previousHeaderWebBlockValue = value;

                    // We need to update the name bind reference cache
                    if (_previousHeaderWebBlockValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousHeaderWebBlockValue);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(PreviousHeaderWebBlockValuePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region MenuWebBlock property

        /// <summary>
        /// Menu counterpart of the block setters. The old block stops listing this theme as a
        /// referer only after the new block has been added.
        /// </summary>
        private void SetMenuWebBlock(IClientWebBlock value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_menuWebBlock != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    IClientWebBlock oldValue = _menuWebBlock;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _menuWebBlockGetter, _menuWebBlockSetter, MenuWebBlockPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _menuWebBlock = value;
                    if (_menuWebBlock != null)
                    {
                        _menuWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // Only a ReferenceReplaced clear on a live theme turns the lost menu into a
                    // remembered name.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName obj = oldValue;
                            PreviousMenuWebBlockValue = new PreviousValue(this, obj);
                        }
                    }
                    else
                    {
                        PreviousMenuWebBlockValue = null;
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(MenuWebBlockPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PreviousMenuWebBlockValue property

        /// <summary>
        /// Menu counterpart of the previous-value setters. The unregister-assign-register sequence
        /// keeps exactly one cache entry per non-null record.
        /// </summary>
        private void SetPreviousMenuWebBlockValue(PreviousValue value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_previousMenuWebBlockValue != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // We need to update the name bind reference cache
                    if (_previousMenuWebBlockValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousMenuWebBlockValue);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _previousMenuWebBlockValueGetter, _previousMenuWebBlockValueSetter, PreviousMenuWebBlockValuePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _previousMenuWebBlockValue = value;

                    // We need to update the name bind reference cache
                    if (_previousMenuWebBlockValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousMenuWebBlockValue);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(PreviousMenuWebBlockValuePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region FooterWebBlock property

        /// <summary>
        /// Footer counterpart of the block setters, with the same referer and PreviousValue rules.
        /// </summary>
        private void SetFooterWebBlock(IClientWebBlock value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_footerWebBlock != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    IClientWebBlock oldValue = _footerWebBlock;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _footerWebBlockGetter, _footerWebBlockSetter, FooterWebBlockPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _footerWebBlock = value;
                    if (_footerWebBlock != null)
                    {
                        _footerWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // Clearing the footer through the user setter or a merge keeps any existing
                    // PreviousFooterWebBlockValue. Only ReferenceReplaced creates one.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && (!IsZombie))
                        {
                            IReferedByName obj = oldValue;
                            PreviousFooterWebBlockValue = new PreviousValue(this, obj);
                        }
                    }
                    else
                    {
                        PreviousFooterWebBlockValue = null;
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(FooterWebBlockPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region PreviousFooterWebBlockValue property

        /// <summary>
        /// Footer counterpart of the previous-value setters. The record is swapped in the name-bind
        /// reference cache around the undo step.
        /// </summary>
        private void SetPreviousFooterWebBlockValue(PreviousValue value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_previousFooterWebBlockValue != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // We need to update the name bind reference cache
                    if (_previousFooterWebBlockValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousFooterWebBlockValue);
                    }

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _previousFooterWebBlockValueGetter, _previousFooterWebBlockValueSetter, PreviousFooterWebBlockValuePropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _previousFooterWebBlockValue = value;

                    // We need to update the name bind reference cache
                    if (_previousFooterWebBlockValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousFooterWebBlockValue);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(PreviousFooterWebBlockValuePropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Folder property

        /// <summary>
        /// Moves the theme to another folder. Unlike the block references there is no
        /// PreviousValue: if the folder is replaced by null, the theme simply ends up with no
        /// folder. Validation runs only for user edits, so merges and reference replacement bypass
        /// it.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            // Set the new value only of it differs
            if (_folder != value)
            {
                // Ensure thread safety
                EnterWriteLock();
                try
                {
                    // ValidateFolderChange takes value by ref and can substitute a different
                    // folder before it is stored. The inequality test above has already run
                    // against the original argument.
                    if (reason == SetReason.PropertyChanged)
                    {
                        // Ensure we don't have a folder removing / moving error (e.g. system folder or unallowed folder change)
                        ValidateFolderChange(ref value);
                    }

                    // Kept so the old folder can remove this theme from its referers after the new
                    // folder has added it.
                    AbstractModelFolder oldValue = _folder;

                    // Add Change op to Undo List before changing a property
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                    // Set the new value
                    _folder = value;
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // Notify that the property has changed
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    // Release the lock
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Read-only here. Writes go through the public SetName method, so every rename passes
        /// through the clash check and before-change events.
        /// </summary>
        public sealed override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Always uses PropertyChanged, so callers get clash resolution. Merges and other internal
        /// paths call the private overload with their own reason.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public string Description
        {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        public AbstractTheme BaseTheme
        {
            get { return _baseTheme; }
            set { SetBaseTheme(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The setter is protected because a dangling record should only be created or cleared by
        /// the reference logic in this hierarchy, not by outside callers.
        /// </summary>
        public PreviousValue PreviousBaseThemeValue
        {
            get { return _previousBaseThemeValue; }
            protected set { SetPreviousBaseThemeValue(value, SetReason.PropertyChanged); }
        }

        public GridType UseGrid
        {
            get { return _useGrid; }
            set { SetUseGrid(value, SetReason.PropertyChanged); }
        }

        public int GridColumns
        {
            get { return _gridColumns; }
            set { SetGridColumns(value, SetReason.PropertyChanged); }
        }

        public int ColumnWidth
        {
            get { return _columnWidth; }
            set { SetColumnWidth(value, SetReason.PropertyChanged); }
        }

        public int GutterWidth
        {
            get { return _gutterWidth; }
            set { SetGutterWidth(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The protected setter lets ComputeGridProperties store the derived total without exposing
        /// GridWidth as user-editable.
        /// </summary>
        public int GridWidth
        {
            get { return _gridWidth; }
            protected set { SetGridWidth(value, SetReason.PropertyChanged); }
        }

        public int GutterPercentage
        {
            get { return _gutterPercentage; }
            set { SetGutterPercentage(value, SetReason.PropertyChanged); }
        }

        public int? MinWidth
        {
            get { return _minWidth; }
            set { SetMinWidth(value, SetReason.PropertyChanged); }
        }

        public int? MaxWidth
        {
            get { return _maxWidth; }
            set { SetMaxWidth(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The getter returns only this theme's own block. GetLayout adds the fallback through the
        /// base-theme chain.
        /// </summary>
        public IClientWebBlock NormalPageLayout
        {
            get { return _normalPageLayout; }
            set { SetNormalPageLayout(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousNormalPageLayoutValue
        {
            get { return _previousNormalPageLayoutValue; }
            protected set { SetPreviousNormalPageLayoutValue(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Own value only, with no base-theme fallback. The ITheme.HeaderWebBlock view near the end
        /// of the class exposes the same field.
        /// </summary>
        public IClientWebBlock HeaderWebBlock
        {
            get { return _headerWebBlock; }
            set { SetHeaderWebBlock(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousHeaderWebBlockValue
        {
            get { return _previousHeaderWebBlockValue; }
            protected set { SetPreviousHeaderWebBlockValue(value, SetReason.PropertyChanged); }
        }

        public IClientWebBlock MenuWebBlock
        {
            get { return _menuWebBlock; }
            set { SetMenuWebBlock(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousMenuWebBlockValue
        {
            get { return _previousMenuWebBlockValue; }
            protected set { SetPreviousMenuWebBlockValue(value, SetReason.PropertyChanged); }
        }

        public IClientWebBlock FooterWebBlock
        {
            get { return _footerWebBlock; }
            set { SetFooterWebBlock(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousFooterWebBlockValue
        {
            get { return _previousFooterWebBlockValue; }
            protected set { SetPreviousFooterWebBlockValue(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Assigning through this setter runs folder validation, because it passes PropertyChanged.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region Property collection

        /// <summary>
        /// Built on first access from the base list plus this class's descriptors, including the
        /// hidden Previous*Value ones. The array is then cached in a static field and returned on
        /// every later call.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties
                        .Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            BaseThemePropertyDescriptor,
                            PreviousBaseThemeValuePropertyDescriptor,
                            UseGridPropertyDescriptor,
                            GridColumnsPropertyDescriptor,
                            ColumnWidthPropertyDescriptor,
                            GutterWidthPropertyDescriptor,
                            GridWidthPropertyDescriptor,
                            GutterPercentagePropertyDescriptor,
                            MinWidthPropertyDescriptor,
                            MaxWidthPropertyDescriptor,
                            NormalPageLayoutPropertyDescriptor,
                            PreviousNormalPageLayoutValuePropertyDescriptor,
                            HeaderWebBlockPropertyDescriptor,
                            PreviousHeaderWebBlockValuePropertyDescriptor,
                            MenuWebBlockPropertyDescriptor,
                            PreviousMenuWebBlockValuePropertyDescriptor,
                            FooterWebBlockPropertyDescriptor,
                            PreviousFooterWebBlockValuePropertyDescriptor,
                            FolderPropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's descriptors first with ordinal, case-sensitive string equality, then
        /// falls back to the base lookup. A base descriptor with the same name as one here is never
        /// reached through this method.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == BaseThemePropertyDescriptor.Name)
            {
                return BaseThemePropertyDescriptor;
            }
            if (name == PreviousBaseThemeValuePropertyDescriptor.Name)
            {
                return PreviousBaseThemeValuePropertyDescriptor;
            }
            if (name == UseGridPropertyDescriptor.Name)
            {
                return UseGridPropertyDescriptor;
            }
            if (name == GridColumnsPropertyDescriptor.Name)
            {
                return GridColumnsPropertyDescriptor;
            }
            if (name == ColumnWidthPropertyDescriptor.Name)
            {
                return ColumnWidthPropertyDescriptor;
            }
            if (name == GutterWidthPropertyDescriptor.Name)
            {
                return GutterWidthPropertyDescriptor;
            }
            if (name == GridWidthPropertyDescriptor.Name)
            {
                return GridWidthPropertyDescriptor;
            }
            if (name == GutterPercentagePropertyDescriptor.Name)
            {
                return GutterPercentagePropertyDescriptor;
            }
            if (name == MinWidthPropertyDescriptor.Name)
            {
                return MinWidthPropertyDescriptor;
            }
            if (name == MaxWidthPropertyDescriptor.Name)
            {
                return MaxWidthPropertyDescriptor;
            }
            if (name == NormalPageLayoutPropertyDescriptor.Name)
            {
                return NormalPageLayoutPropertyDescriptor;
            }
            if (name == PreviousNormalPageLayoutValuePropertyDescriptor.Name)
            {
                return PreviousNormalPageLayoutValuePropertyDescriptor;
            }
            if (name == HeaderWebBlockPropertyDescriptor.Name)
            {
                return HeaderWebBlockPropertyDescriptor;
            }
            if (name == PreviousHeaderWebBlockValuePropertyDescriptor.Name)
            {
                return PreviousHeaderWebBlockValuePropertyDescriptor;
            }
            if (name == MenuWebBlockPropertyDescriptor.Name)
            {
                return MenuWebBlockPropertyDescriptor;
            }
            if (name == PreviousMenuWebBlockValuePropertyDescriptor.Name)
            {
                return PreviousMenuWebBlockValuePropertyDescriptor;
            }
            if (name == FooterWebBlockPropertyDescriptor.Name)
            {
                return FooterWebBlockPropertyDescriptor;
            }
            if (name == PreviousFooterWebBlockValuePropertyDescriptor.Name)
            {
                return PreviousFooterWebBlockValuePropertyDescriptor;
            }
            if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        #endregion

        #region Property verification

        /// <summary>
        /// Adds this class's checks after the base checks: Description length, dangling references,
        /// and minimum values for the grid numbers. Every problem becomes a VerifyMessage through
        /// addMessage. Nothing throws, and no value is changed.
        /// </summary>
        protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            #region Verify Length - Max

            // Description can not have more than maximum length.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            #endregion

            #region Verify BaseThemeInvalidValue

            // A dangling reference is reported only while the base-theme property is user-visible,
            // so a hidden property never shows this error.
            if (PreviousBaseThemeValue != null && PropertyIsUserVisible(BaseThemePropertyDescriptor))
            {
                // There's a dangling reference. So, BaseTheme must be null!
                DebugExtensions.MustNotBeSet(BaseTheme);

                // The message carries the property's display name and PreviousNameUsedInReference,
                // so the user sees the name exactly as it was referenced before it broke.
                addMessage(new VerifyMessage(
                    this,
                    BaseThemePropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    BaseThemePropertyDescriptor.GetDisplayName(this),
                    PreviousBaseThemeValue.PreviousNameUsedInReference));
            }

            #endregion

            // Lower bounds: GridColumns and ColumnWidth must be at least 1. The gutter, total
            // width, percentage and min/max widths may be 0 but not negative. For example,
            // GridColumns = 0 yields one message.
            GridColumnsPropertyDescriptor.ValidateMinValue(this, 1, addMessage);

            ColumnWidthPropertyDescriptor.ValidateMinValue(this, 1, addMessage);

            GutterWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);

            GridWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);

            GutterPercentagePropertyDescriptor.ValidateMinValue(this, 0, addMessage);

            MinWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);

            MaxWidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);

            #region Verify NormalPageLayoutInvalidValue

            // Same dangling-reference check for the layout block, again only while that property
            // is user-visible.
            if (PreviousNormalPageLayoutValue != null && PropertyIsUserVisible(NormalPageLayoutPropertyDescriptor))
            {
                // There's a dangling reference. So, NormalPageLayout must be null!
                DebugExtensions.MustNotBeSet(NormalPageLayout);

                addMessage(new VerifyMessage(
                    this,
                    NormalPageLayoutPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    NormalPageLayoutPropertyDescriptor.GetDisplayName(this),
                    PreviousNormalPageLayoutValue.PreviousNameUsedInReference));
            }

            #endregion

            #region Verify HeaderWebBlockInvalidValue

            // Header check. The descriptor's visibility decides whether the message appears.
            if (PreviousHeaderWebBlockValue != null && PropertyIsUserVisible(HeaderWebBlockPropertyDescriptor))
            {
                // There's a dangling reference. So, HeaderWebBlock must be null!
                DebugExtensions.MustNotBeSet(HeaderWebBlock);

                addMessage(new VerifyMessage(
                    this,
                    HeaderWebBlockPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    HeaderWebBlockPropertyDescriptor.GetDisplayName(this),
                    PreviousHeaderWebBlockValue.PreviousNameUsedInReference));
            }

            #endregion

            #region Verify MenuWebBlockInvalidValue

            // Menu check, reporting the name the lost menu block had when it was referenced.
            if (PreviousMenuWebBlockValue != null && PropertyIsUserVisible(MenuWebBlockPropertyDescriptor))
            {
                // There's a dangling reference. So, MenuWebBlock must be null!
                DebugExtensions.MustNotBeSet(MenuWebBlock);

                addMessage(new VerifyMessage(
                    this,
                    MenuWebBlockPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    MenuWebBlockPropertyDescriptor.GetDisplayName(this),
                    PreviousMenuWebBlockValue.PreviousNameUsedInReference));
            }

            #endregion

            #region Verify FooterWebBlockInvalidValue

            // Footer check, the last of the five reference slots that can hold a PreviousValue.
            if (PreviousFooterWebBlockValue != null && PropertyIsUserVisible(FooterWebBlockPropertyDescriptor))
            {
                // There's a dangling reference. So, FooterWebBlock must be null!
                DebugExtensions.MustNotBeSet(FooterWebBlock);

                addMessage(new VerifyMessage(
                    this,
                    FooterWebBlockPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    FooterWebBlockPropertyDescriptor.GetDisplayName(this),
                    PreviousFooterWebBlockValue.PreviousNameUsedInReference));
            }

            #endregion
        }

        #endregion

        #region Default values

        /// <summary>
        /// These defaults must match the default strings given to the property metadata below
        /// ("GridType.Inherited", "12", "60", "20", "30"). They are used both by
        /// InitializeDefaultValues and by the descriptors' default-value delegates.
        /// </summary>
        public GridType UseGridDefaultValue { get { return GridType.Inherited; } }
        public int GridColumnsDefaultValue { get { return 12; } }
        public int ColumnWidthDefaultValue { get { return 60; } }
        public int GutterWidthDefaultValue { get { return 20; } }
        public int GutterPercentageDefaultValue { get { return 30; } }

        #endregion

        #region Private Variables
        // ---- Static Property Wrapper functions ----
        private static readonly System.Func<AbstractTheme, string> _nameGetter = (AbstractTheme obj) => obj._name;
        /// <summary>
        /// The static getter and setter pairs let Operations.CreateChangeField read a field's old
        /// value and write it back directly on undo. Because they touch the field and not the Set
        /// method, an undo skips clash checks, referer updates and name-bind registration.
        /// </summary>
        private static readonly System.Action<AbstractTheme, string> _nameSetter = (AbstractTheme obj, string val) => obj._name = val;

        private static readonly System.Func<AbstractTheme, string> _descriptionGetter = (AbstractTheme obj) => obj._description;
        /// <summary>
        /// Raw accessors for _description, passed to the undo record by SetDescription.
        /// </summary>
        private static readonly System.Action<AbstractTheme, string> _descriptionSetter = (AbstractTheme obj, string val) => obj._description = val;

        private static readonly System.Func<AbstractTheme, AbstractTheme> _baseThemeGetter = (AbstractTheme obj) => obj._baseTheme;
        /// <summary>
        /// Raw base-theme accessors. Restoring through them changes only the field, with no
        /// AddReferer or RemoveReferer.
        /// </summary>
        private static readonly System.Action<AbstractTheme, AbstractTheme> _baseThemeSetter = (AbstractTheme obj, AbstractTheme val) => obj._baseTheme = val;

        private static readonly System.Func<AbstractTheme, PreviousValue> _previousBaseThemeValueGetter = (AbstractTheme obj) => obj._previousBaseThemeValue;
        /// <summary>
        /// Raw accessors for the dangling base-theme record. Restoring through them does not touch
        /// OwnerESpace's name-bind reference cache.
        /// </summary>
        private static readonly System.Action<AbstractTheme, PreviousValue> _previousBaseThemeValueSetter = (AbstractTheme obj, PreviousValue val) => obj._previousBaseThemeValue = val;

        private static readonly System.Func<AbstractTheme, GridType> _useGridGetter = (AbstractTheme obj) => obj._useGrid;
        /// <summary>
        /// Raw UseGrid accessors for the undo record.
        /// </summary>
        private static readonly System.Action<AbstractTheme, GridType> _useGridSetter = (AbstractTheme obj, GridType val) => obj._useGrid = val;

        private static readonly System.Func<AbstractTheme, int> _gridColumnsGetter = (AbstractTheme obj) => obj._gridColumns;
        /// <summary>
        /// Raw accessors for the grid column count.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int> _gridColumnsSetter = (AbstractTheme obj, int val) => obj._gridColumns = val;

        private static readonly System.Func<AbstractTheme, int> _columnWidthGetter = (AbstractTheme obj) => obj._columnWidth;
        /// <summary>
        /// Raw accessors for the column width.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int> _columnWidthSetter = (AbstractTheme obj, int val) => obj._columnWidth = val;

        private static readonly System.Func<AbstractTheme, int> _gutterWidthGetter = (AbstractTheme obj) => obj._gutterWidth;
        /// <summary>
        /// Raw accessors for the pixel gutter width.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int> _gutterWidthSetter = (AbstractTheme obj, int val) => obj._gutterWidth = val;

        private static readonly System.Func<AbstractTheme, int> _gridWidthGetter = (AbstractTheme obj) => obj._gridWidth;
        /// <summary>
        /// Raw accessors for the derived total grid width.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int> _gridWidthSetter = (AbstractTheme obj, int val) => obj._gridWidth = val;

        private static readonly System.Func<AbstractTheme, int> _gutterPercentageGetter = (AbstractTheme obj) => obj._gutterPercentage;
        /// <summary>
        /// Raw accessors for the gutter percentage.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int> _gutterPercentageSetter = (AbstractTheme obj, int val) => obj._gutterPercentage = val;

        private static readonly System.Func<AbstractTheme, int?> _minWidthGetter = (AbstractTheme obj) => obj._minWidth;
        /// <summary>
        /// Raw nullable accessors for the minimum width.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int?> _minWidthSetter = (AbstractTheme obj, int? val) => obj._minWidth = val;

        private static readonly System.Func<AbstractTheme, int?> _maxWidthGetter = (AbstractTheme obj) => obj._maxWidth;
        /// <summary>
        /// Raw nullable accessors for the maximum width.
        /// </summary>
        private static readonly System.Action<AbstractTheme, int?> _maxWidthSetter = (AbstractTheme obj, int? val) => obj._maxWidth = val;

        private static readonly System.Func<AbstractTheme, IClientWebBlock> _normalPageLayoutGetter = (AbstractTheme obj) => obj._normalPageLayout;
        /// <summary>
        /// Raw accessors for the layout block field. Referer links are not adjusted when undo
        /// writes through them.
        /// </summary>
        private static readonly System.Action<AbstractTheme, IClientWebBlock> _normalPageLayoutSetter = (AbstractTheme obj, IClientWebBlock val) => obj._normalPageLayout = val;

        private static readonly System.Func<AbstractTheme, PreviousValue> _previousNormalPageLayoutValueGetter = (AbstractTheme obj) => obj._previousNormalPageLayoutValue;
        /// <summary>
        /// Raw accessors for the dangling layout record.
        /// </summary>
        private static readonly System.Action<AbstractTheme, PreviousValue> _previousNormalPageLayoutValueSetter = (AbstractTheme obj, PreviousValue val) => obj._previousNormalPageLayoutValue = val;

        private static readonly System.Func<AbstractTheme, IClientWebBlock> _headerWebBlockGetter = (AbstractTheme obj) => obj._headerWebBlock;
        /// <summary>
        /// Raw accessors for the header block field.
        /// </summary>
        private static readonly System.Action<AbstractTheme, IClientWebBlock> _headerWebBlockSetter = (AbstractTheme obj, IClientWebBlock val) => obj._headerWebBlock = val;

        private static readonly System.Func<AbstractTheme, PreviousValue> _previousHeaderWebBlockValueGetter = (AbstractTheme obj) => obj._previousHeaderWebBlockValue;
        /// <summary>
        /// Raw accessors for the dangling header record.
        /// </summary>
        private static readonly System.Action<AbstractTheme, PreviousValue> _previousHeaderWebBlockValueSetter = (AbstractTheme obj, PreviousValue val) => obj._previousHeaderWebBlockValue = val;

        private static readonly System.Func<AbstractTheme, IClientWebBlock> _menuWebBlockGetter = (AbstractTheme obj) => obj._menuWebBlock;
        /// <summary>
        /// Raw accessors for the menu block field.
        /// </summary>
        private static readonly System.Action<AbstractTheme, IClientWebBlock> _menuWebBlockSetter = (AbstractTheme obj, IClientWebBlock val) => obj._menuWebBlock = val;

        private static readonly System.Func<AbstractTheme, PreviousValue> _previousMenuWebBlockValueGetter = (AbstractTheme obj) => obj._previousMenuWebBlockValue;
        /// <summary>
        /// Raw accessors for the dangling menu record.
        /// </summary>
        private static readonly System.Action<AbstractTheme, PreviousValue> _previousMenuWebBlockValueSetter = (AbstractTheme obj, PreviousValue val) => obj._previousMenuWebBlockValue = val;

        private static readonly System.Func<AbstractTheme, IClientWebBlock> _footerWebBlockGetter = (AbstractTheme obj) => obj._footerWebBlock;
        /// <summary>
        /// Raw accessors for the footer block field.
        /// </summary>
        private static readonly System.Action<AbstractTheme, IClientWebBlock> _footerWebBlockSetter = (AbstractTheme obj, IClientWebBlock val) => obj._footerWebBlock = val;

        private static readonly System.Func<AbstractTheme, PreviousValue> _previousFooterWebBlockValueGetter = (AbstractTheme obj) => obj._previousFooterWebBlockValue;
        /// <summary>
        /// Raw accessors for the dangling footer record.
        /// </summary>
        private static readonly System.Action<AbstractTheme, PreviousValue> _previousFooterWebBlockValueSetter = (AbstractTheme obj, PreviousValue val) => obj._previousFooterWebBlockValue = val;

        private static readonly System.Func<AbstractTheme, AbstractModelFolder> _folderGetter = (AbstractTheme obj) => obj._folder;
        /// <summary>
        /// Raw folder accessors. Writing through them bypasses ValidateFolderChange.
        /// </summary>
        private static readonly System.Action<AbstractTheme, AbstractModelFolder> _folderSetter = (AbstractTheme obj, AbstractModelFolder val) => obj._folder = val;

        // ---- Property descriptor caches ----
        private static PropertyDescriptor[] properties;
        /// <summary>
        /// Lazily built list of this class's user-facing descriptors, shared by all instances
        /// through a static field.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created empty inside PropertyCollection and never filled in this class.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined, reordered descriptor list, built once under the type lock in
        /// PropertyCollection.
        /// </summary>
        private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;

        // ---- Property values / objects ----
        /// <summary>
        /// Name of the theme, in order to allow for referrers and/or importers to replace this theme
        /// </summary>
        [LocalizableInModel(LocalizableContentType.ObjectName)]
        protected string _name;

        /// <summary>
        /// Description of the theme
        /// </summary>
        protected string _description;

        /// <summary>
        /// Reference to the base theme
        /// </summary>
        protected AbstractTheme _baseTheme;

        /// <summary>
        /// Remembers the value before being erased. This wrapper is needed to allow for further recovery if possible.
        /// </summary>
        protected PreviousValue _previousBaseThemeValue;

        /// <summary>
        /// Describes how will the screen structure use grid.
        /// </summary>
        protected GridType _useGrid;

        /// <summary>
        /// Number of columns in the theme grid, if enabled.
        /// </summary>
        protected int _gridColumns;

        /// <summary>
        /// Width of every column in the theme grid, if enabled.
        /// </summary>
        protected int _columnWidth;

        /// <summary>
        /// Gutter (gap between together columns) of the theme grid, if enabled.
        /// </summary>
        protected int _gutterWidth;

        /// <summary>
        /// Total width of the theme grid, if enabled.
        /// </summary>
        protected int _gridWidth;

        /// <summary>
        /// Gutter percentage relative to total columns width of the theme grid, if enabled.
        /// </summary>
        protected int _gutterPercentage;

        /// <summary>
        /// MinWidth of the site (in pixels).
        /// </summary>
        protected int? _minWidth;

        /// <summary>
        /// MaxWidth of the site (in pixels).
        /// </summary>
        protected int? _maxWidth;

        /// <summary>
        /// The block of a normal page. Optional, inherited from the base theme if not set.
        /// </summary>
        protected IClientWebBlock _normalPageLayout;

        /// <summary>
        /// Remembers the value before being erased. This wrapper is needed to allow for further recovery if possible.
        /// </summary>
        protected PreviousValue _previousNormalPageLayoutValue;

        /// <summary>
        /// Content that goes in the HTML header, inside of the theme. Optional, inherited from the base theme if not set.
        /// </summary>
        protected IClientWebBlock _headerWebBlock;

        /// <summary>
        /// Remembers the value before being erased. This wrapper is needed to allow for further recovery if possible.
        /// </summary>
        protected PreviousValue _previousHeaderWebBlockValue;

        /// <summary>
        /// Menu of the theme. Optional, inherited from the base theme if not set.
        /// </summary>
        protected IClientWebBlock _menuWebBlock;

        /// <summary>
        /// Remembers the value before being erased. This wrapper is needed to allow for further recovery if possible.
        /// </summary>
        protected PreviousValue _previousMenuWebBlockValue;

        /// <summary>
        /// Content that goes in the HTML footer, inside of the theme. Optional, inherited from the base theme if not set.
        /// </summary>
        protected IClientWebBlock _footerWebBlock;

        /// <summary>
        /// Remembers the value before being erased. This wrapper is needed to allow for further recovery if possible.
        /// </summary>
        protected PreviousValue _previousFooterWebBlockValue;

        /// <summary>
        /// Folder containing the Theme.
        /// Doesn't have an IsSystem flag because themes don't allow system folders.
        /// </summary>
        protected AbstractModelFolder _folder;



        #endregion

        #region Constructors

        /// <summary>
        /// The name is set under the write lock through SetName(string), so a new theme's name is
        /// clash-checked and recorded for undo. Defaults are applied next. For example, a fresh
        /// theme has GridColumns 0, which becomes 12, and ColumnWidth 0, which becomes 60.
        /// </summary>
        protected AbstractTheme(AbstractObject parent, string name) : base(parent)
        {
            // Ensure thread safety
            EnterWriteLock();
            try
            {
                // Set the initial values for Name

                SetName(name);

                // Set the initial default values for private instance variables
                InitializeDefaultValues();
            }
            finally
            {
                // Release the lock
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Sets only the key. No name is set and InitializeDefaultValues does not run, so the
        /// numeric fields stay 0 and the references stay null until something else assigns them.
        /// </summary>
        protected AbstractTheme(ObjectKey key) : base(key) {}

        /// <summary>
        /// Same as the parent-and-name constructor, but with a caller-supplied key.
        /// </summary>
        protected internal AbstractTheme(AbstractObject parent, ObjectKey key, string name) : base(parent, key)
        {
            // Ensure thread safety
            EnterWriteLock();
            try
            {
                // Set the initial values for Name

                SetName(name);

                // Set the initial default values for private instance variables
                InitializeDefaultValues();

            }
            finally
            {
                // Release the lock
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the fields straight from the undo stream, with no Set methods, undo records,
        /// events or referer updates. The read order must stay identical to the write order in
        /// Serialize. Inserting or reordering a field on one side only would shift every later
        /// value.
        /// </summary>
        protected AbstractTheme(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _name);

            reader.Read(out _description);

            reader.Read(out _baseTheme);

            reader.Read(out _previousBaseThemeValue);

            reader.Read(out _useGrid);

            reader.Read(out _gridColumns);

            reader.Read(out _columnWidth);

            reader.Read(out _gutterWidth);

            reader.Read(out _gridWidth);

            reader.Read(out _gutterPercentage);

            reader.Read(out _minWidth);

            reader.Read(out _maxWidth);

            reader.Read(out _normalPageLayout);

            reader.Read(out _previousNormalPageLayoutValue);

            reader.Read(out _headerWebBlock);

            reader.Read(out _previousHeaderWebBlockValue);

            reader.Read(out _menuWebBlock);

            reader.Read(out _previousMenuWebBlockValue);

            reader.Read(out _footerWebBlock);

            reader.Read(out _previousFooterWebBlockValue);

            reader.Read(out _folder);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes the fields in declaration order after the base data. Each property is written
        /// only when the serializer's ShouldSerialize accepts its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }

            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }

            if (writer.ShouldSerialize(BaseThemePropertyMetadata))
            {
                writer.Write(_baseTheme);
            }

            if (writer.ShouldSerialize(PreviousBaseThemeValuePropertyMetadata))
            {
                writer.Write(_previousBaseThemeValue);
            }

            if (writer.ShouldSerialize(UseGridPropertyMetadata))
            {
                writer.Write(_useGrid);
            }

            if (writer.ShouldSerialize(GridColumnsPropertyMetadata))
            {
                writer.Write(_gridColumns);
            }

            if (writer.ShouldSerialize(ColumnWidthPropertyMetadata))
            {
                writer.Write(_columnWidth);
            }

            if (writer.ShouldSerialize(GutterWidthPropertyMetadata))
            {
                writer.Write(_gutterWidth);
            }

            if (writer.ShouldSerialize(GridWidthPropertyMetadata))
            {
                writer.Write(_gridWidth);
            }

            if (writer.ShouldSerialize(GutterPercentagePropertyMetadata))
            {
                writer.Write(_gutterPercentage);
            }

            if (writer.ShouldSerialize(MinWidthPropertyMetadata))
            {
                writer.Write(_minWidth);
            }

            if (writer.ShouldSerialize(MaxWidthPropertyMetadata))
            {
                writer.Write(_maxWidth);
            }

            if (writer.ShouldSerialize(NormalPageLayoutPropertyMetadata))
            {
                // Block references are interface-typed, so they are cast to ISSSerializable for
                // the writer. A null field passes the cast unchanged.
                writer.Write((ISSSerializable)_normalPageLayout);
            }

            if (writer.ShouldSerialize(PreviousNormalPageLayoutValuePropertyMetadata))
            {
                writer.Write(_previousNormalPageLayoutValue);
            }

            if (writer.ShouldSerialize(HeaderWebBlockPropertyMetadata))
            {
                writer.Write((ISSSerializable)_headerWebBlock);
            }

            if (writer.ShouldSerialize(PreviousHeaderWebBlockValuePropertyMetadata))
            {
                writer.Write(_previousHeaderWebBlockValue);
            }

            if (writer.ShouldSerialize(MenuWebBlockPropertyMetadata))
            {
                writer.Write((ISSSerializable)_menuWebBlock);
            }

            if (writer.ShouldSerialize(PreviousMenuWebBlockValuePropertyMetadata))
            {
                writer.Write(_previousMenuWebBlockValue);
            }

            if (writer.ShouldSerialize(FooterWebBlockPropertyMetadata))
            {
                writer.Write((ISSSerializable)_footerWebBlock);
            }

            if (writer.ShouldSerialize(PreviousFooterWebBlockValuePropertyMetadata))
            {
                writer.Write(_previousFooterWebBlockValue);
            }

            if (writer.ShouldSerialize(FolderPropertyMetadata))
            {
                writer.Write(_folder);
            }
        }

        /// <summary>
        /// Fills the fields straight from the loaded attributes: no clash check, no undo, no
        /// property-update events and no referer bookkeeping. References are resolved by
        /// LoadReference with this theme as context, and previous values come from their own
        /// attributes.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _baseTheme = loader.LoadReference<AbstractTheme>(this, BaseThemePropertyMetadata);
            _previousBaseThemeValue = loader.GetPreviousValue(PreviousBaseThemeValuePropertyMetadata);
            _useGrid = loader.GetEnum<GridType>(UseGridPropertyMetadata);
            _gridColumns = loader.GetInteger(GridColumnsPropertyMetadata);
            _columnWidth = loader.GetInteger(ColumnWidthPropertyMetadata);
            _gutterWidth = loader.GetInteger(GutterWidthPropertyMetadata);
            _gridWidth = loader.GetInteger(GridWidthPropertyMetadata);
            _gutterPercentage = loader.GetInteger(GutterPercentagePropertyMetadata);
            _minWidth = loader.GetNullableInteger(MinWidthPropertyMetadata);
            _maxWidth = loader.GetNullableInteger(MaxWidthPropertyMetadata);
            _normalPageLayout = loader.LoadReference<IClientWebBlock>(this, NormalPageLayoutPropertyMetadata);
            _previousNormalPageLayoutValue = loader.GetPreviousValue(PreviousNormalPageLayoutValuePropertyMetadata);
            _headerWebBlock = loader.LoadReference<IClientWebBlock>(this, HeaderWebBlockPropertyMetadata);
            _previousHeaderWebBlockValue = loader.GetPreviousValue(PreviousHeaderWebBlockValuePropertyMetadata);
            _menuWebBlock = loader.LoadReference<IClientWebBlock>(this, MenuWebBlockPropertyMetadata);
            _previousMenuWebBlockValue = loader.GetPreviousValue(PreviousMenuWebBlockValuePropertyMetadata);
            _footerWebBlock = loader.LoadReference<IClientWebBlock>(this, FooterWebBlockPropertyMetadata);
            _previousFooterWebBlockValue = loader.GetPreviousValue(PreviousFooterWebBlockValuePropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Writes an attribute only when ShouldSave accepts it. Each reference is saved together
        /// with its previous-value metadata. The PreviousValue attribute is written only when its
        /// reference is null, so a saved object never carries both a live link and a dangling
        /// record for the same slot.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            // First check for property value differences to save the member only if it differs from the default value or when is saving the object's signature
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                // Signature serializers get the original name instead of the current one, so a
                // renamed theme keeps a stable signature.
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? this.GetOriginalNameOrName() : _name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, BaseThemePropertyMetadata))
            {
                // The reference is passed with its matching previous-value metadata, so the saver
                // can write the pair consistently.
                saver.SaveReference(this, BaseThemePropertyMetadata, PreviousBaseThemeValuePropertyMetadata, _baseTheme == null ? null : _baseTheme);
            }
            // A PreviousValue left next to a non-null base theme is not written.
            if (saver.ShouldSave(this, PreviousBaseThemeValuePropertyMetadata) && _previousBaseThemeValue != null && _baseTheme == null)
            {
                saver.AddAttribute(PreviousBaseThemeValuePropertyMetadata, _previousBaseThemeValue);
            }
            if (saver.ShouldSave(this, UseGridPropertyMetadata))
            {
                saver.AddAttribute(UseGridPropertyMetadata, _useGrid);
            }
            if (saver.ShouldSave(this, GridColumnsPropertyMetadata))
            {
                saver.AddAttribute(GridColumnsPropertyMetadata, _gridColumns);
            }
            if (saver.ShouldSave(this, ColumnWidthPropertyMetadata))
            {
                saver.AddAttribute(ColumnWidthPropertyMetadata, _columnWidth);
            }
            if (saver.ShouldSave(this, GutterWidthPropertyMetadata))
            {
                saver.AddAttribute(GutterWidthPropertyMetadata, _gutterWidth);
            }
            if (saver.ShouldSave(this, GridWidthPropertyMetadata))
            {
                saver.AddAttribute(GridWidthPropertyMetadata, _gridWidth);
            }
            if (saver.ShouldSave(this, GutterPercentagePropertyMetadata))
            {
                saver.AddAttribute(GutterPercentagePropertyMetadata, _gutterPercentage);
            }
            if (saver.ShouldSave(this, MinWidthPropertyMetadata))
            {
                saver.AddAttribute(MinWidthPropertyMetadata, _minWidth);
            }
            if (saver.ShouldSave(this, MaxWidthPropertyMetadata))
            {
                saver.AddAttribute(MaxWidthPropertyMetadata, _maxWidth);
            }
            if (saver.ShouldSave(this, NormalPageLayoutPropertyMetadata))
            {
                // Block references are unwrapped through AsAbstractObject because the saver needs
                // the model object, not the interface.
                saver.SaveReference(this, NormalPageLayoutPropertyMetadata, PreviousNormalPageLayoutValuePropertyMetadata, _normalPageLayout == null ? null : _normalPageLayout.AsAbstractObject);
            }
            if (saver.ShouldSave(this, PreviousNormalPageLayoutValuePropertyMetadata) && _previousNormalPageLayoutValue != null && _normalPageLayout == null)
            {
                saver.AddAttribute(PreviousNormalPageLayoutValuePropertyMetadata, _previousNormalPageLayoutValue);
            }
            if (saver.ShouldSave(this, HeaderWebBlockPropertyMetadata))
            {
                saver.SaveReference(this, HeaderWebBlockPropertyMetadata, PreviousHeaderWebBlockValuePropertyMetadata, _headerWebBlock == null ? null : _headerWebBlock.AsAbstractObject);
            }
            if (saver.ShouldSave(this, PreviousHeaderWebBlockValuePropertyMetadata) && _previousHeaderWebBlockValue != null && _headerWebBlock == null)
            {
                saver.AddAttribute(PreviousHeaderWebBlockValuePropertyMetadata, _previousHeaderWebBlockValue);
            }
            if (saver.ShouldSave(this, MenuWebBlockPropertyMetadata))
            {
                saver.SaveReference(this, MenuWebBlockPropertyMetadata, PreviousMenuWebBlockValuePropertyMetadata, _menuWebBlock == null ? null : _menuWebBlock.AsAbstractObject);
            }
            if (saver.ShouldSave(this, PreviousMenuWebBlockValuePropertyMetadata) && _previousMenuWebBlockValue != null && _menuWebBlock == null)
            {
                saver.AddAttribute(PreviousMenuWebBlockValuePropertyMetadata, _previousMenuWebBlockValue);
            }
            if (saver.ShouldSave(this, FooterWebBlockPropertyMetadata))
            {
                saver.SaveReference(this, FooterWebBlockPropertyMetadata, PreviousFooterWebBlockValuePropertyMetadata, _footerWebBlock == null ? null : _footerWebBlock.AsAbstractObject);
            }
            if (saver.ShouldSave(this, PreviousFooterWebBlockValuePropertyMetadata) && _previousFooterWebBlockValue != null && _footerWebBlock == null)
            {
                saver.AddAttribute(PreviousFooterWebBlockValuePropertyMetadata, _previousFooterWebBlockValue);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                // Passing null for the previous-value metadata: a folder has no dangling-reference
                // record.
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Treats 0 (or Inherited for UseGrid) as unset and applies the defaults through the public
        /// setters, so each one records undo and raises an update. For example, a new theme ends up
        /// with 12 columns of 60, a gutter of 20 and a percentage of 30. GridWidth is not set here.
        /// ComputeGridProperties would give 12*(60+20)-20 = 940 in Desktop mode.
        /// </summary>
        private void InitializeDefaultValues()
        {
            if (UseGrid == GridType.Inherited)
            {
                UseGrid = UseGridDefaultValue;
            }
            if (GridColumns == 0)
            {
                GridColumns = GridColumnsDefaultValue;
            }
            if (ColumnWidth == 0)
            {
                ColumnWidth = ColumnWidthDefaultValue;
            }
            if (GutterWidth == 0)
            {
                GutterWidth = GutterWidthDefaultValue;
            }
            if (GutterPercentage == 0)
            {
                GutterPercentage = GutterPercentageDefaultValue;
            }
        }

        #endregion

        #region Reference management

        /// <summary>
        /// Checks every reference slot on its own, so a block used as both header and menu is
        /// replaced in both. The `as` cast turns a newObject of the wrong type into null. With
        /// ReferenceReplaced, that null makes the five name-referable slots record a PreviousValue,
        /// while the folder is just cleared.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if ((_baseTheme != null) && (previousObject == _baseTheme))
            {
                AbstractTheme castedValue = newObject as AbstractTheme;
                SetBaseTheme(castedValue, SetReason.ReferenceReplaced);
            }
            if ((_normalPageLayout != null) && (previousObject == _normalPageLayout.AsAbstractObject))
            {
                IClientWebBlock castedValue = newObject as IClientWebBlock;
                SetNormalPageLayout(castedValue, SetReason.ReferenceReplaced);
            }
            if ((_headerWebBlock != null) && (previousObject == _headerWebBlock.AsAbstractObject))
            {
                IClientWebBlock castedValue = newObject as IClientWebBlock;
                SetHeaderWebBlock(castedValue, SetReason.ReferenceReplaced);
            }
            if ((_menuWebBlock != null) && (previousObject == _menuWebBlock.AsAbstractObject))
            {
                IClientWebBlock castedValue = newObject as IClientWebBlock;
                SetMenuWebBlock(castedValue, SetReason.ReferenceReplaced);
            }
            if ((_footerWebBlock != null) && (previousObject == _footerWebBlock.AsAbstractObject))
            {
                IClientWebBlock castedValue = newObject as IClientWebBlock;
                SetFooterWebBlock(castedValue, SetReason.ReferenceReplaced);
            }
            if ((_folder != null) && (previousObject == _folder))
            {
                AbstractModelFolder castedValue = newObject as AbstractModelFolder;
                SetFolder(castedValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Nulls matching fields directly, with no undo, no RemoveReferer and no PreviousValue. The
        /// debug check expects OwnerESpace change tracking to be off whenever this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if ((_baseTheme != null) && (previousObject == _baseTheme))
            {
                _baseTheme = null;
            }
            if ((_normalPageLayout != null) && (previousObject == _normalPageLayout.AsAbstractObject))
            {
                _normalPageLayout = null;
            }
            if ((_headerWebBlock != null) && (previousObject == _headerWebBlock.AsAbstractObject))
            {
                _headerWebBlock = null;
            }
            if ((_menuWebBlock != null) && (previousObject == _menuWebBlock.AsAbstractObject))
            {
                _menuWebBlock = null;
            }
            if ((_footerWebBlock != null) && (previousObject == _footerWebBlock.AsAbstractObject))
            {
                _footerWebBlock = null;
            }
            if ((_folder != null) && (previousObject == _folder))
            {
                _folder = null;
            }
        }

        /// <summary>
        /// Yields the base object's references first, then every non-null reference in declaration
        /// order. The same object can appear more than once if several slots point to it.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject abstractObject in base.ReferedObjects)
                {
                    yield return abstractObject;
                }
                if (_baseTheme != null)
                    yield return _baseTheme;
                if (_normalPageLayout != null)
                    yield return _normalPageLayout.AsAbstractObject;
                if (_headerWebBlock != null)
                    yield return _headerWebBlock.AsAbstractObject;
                if (_menuWebBlock != null)
                    yield return _menuWebBlock.AsAbstractObject;
                if (_footerWebBlock != null)
                    yield return _footerWebBlock.AsAbstractObject;
                if (_folder != null)
                    yield return _folder;
            }
        }

        /// <summary>
        /// Routes the interface call to the protected virtual method, so subclasses can add their
        /// own slots by overriding Rebind.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Called with an object whose new name may match a dangling record. For each slot whose
        /// PreviousName equals that name (ignoring case), the object must have the right type, must
        /// be referenced by the same name from here, and must pass both validity checks. It is then
        /// assigned. The result is false if any matching slot could not be restored. Slots whose
        /// name does not match leave the result unchanged.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            bool success = true;

            // The reference name can depend on the referer, so it is computed relative to this
            // theme and compared with PreviousNameUsedInReference.
            string referedNameInCase = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string newName = renamedObj.AsAbstractObject.Name;
            if (PreviousBaseThemeValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousBaseThemeValue.PreviousName))
            {
                AbstractTheme castedValue = renamedObj as AbstractTheme;

                if (castedValue == null)
                {
                    // The name matches, but the renamed object is not a theme, so the slot stays
                    // dangling.
                    success = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referedNameInCase, PreviousBaseThemeValue.PreviousNameUsedInReference) && BaseThemePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(BaseThemePropertyDescriptor, renamedObj))
                {
                    // Assigning a non-null theme already clears PreviousBaseThemeValue inside
                    // SetBaseTheme, so the next line finds null and does nothing.
                    BaseTheme = castedValue;
                    PreviousBaseThemeValue = null;
                }
                else
                {
                    success = false;
                }
            }

            if (PreviousNormalPageLayoutValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousNormalPageLayoutValue.PreviousName))
            {
                // For example, if the lost header was called "Top" and a theme is later renamed
                // "top", the case-insensitive name test passes but this cast yields null, so
                // success becomes false.
                IClientWebBlock castedValue = renamedObj as IClientWebBlock;

                if (castedValue == null)
                {
                    success = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referedNameInCase, PreviousNormalPageLayoutValue.PreviousNameUsedInReference) && NormalPageLayoutPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(NormalPageLayoutPropertyDescriptor, renamedObj))
                {
                    // Restores the layout link. The setter also unregisters the dangling record.
                    NormalPageLayout = castedValue;
                    PreviousNormalPageLayoutValue = null;
                }
                else
                {
                    success = false;
                }
            }

            if (PreviousHeaderWebBlockValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousHeaderWebBlockValue.PreviousName))
            {
                IClientWebBlock castedValue = renamedObj as IClientWebBlock;

                if (castedValue == null)
                {
                    success = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referedNameInCase, PreviousHeaderWebBlockValue.PreviousNameUsedInReference) && HeaderWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(HeaderWebBlockPropertyDescriptor, renamedObj))
                {
                    // Restores the header link once all checks pass.
                    HeaderWebBlock = castedValue;
                    PreviousHeaderWebBlockValue = null;
                }
                else
                {
                    success = false;
                }
            }

            if (PreviousMenuWebBlockValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousMenuWebBlockValue.PreviousName))
            {
                IClientWebBlock castedValue = renamedObj as IClientWebBlock;

                if (castedValue == null)
                {
                    success = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referedNameInCase, PreviousMenuWebBlockValue.PreviousNameUsedInReference) && MenuWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(MenuWebBlockPropertyDescriptor, renamedObj))
                {
                    // Restores the menu link. Its referer entry is added by SetMenuWebBlock.
                    MenuWebBlock = castedValue;
                    PreviousMenuWebBlockValue = null;
                }
                else
                {
                    success = false;
                }
            }

            if (PreviousFooterWebBlockValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousFooterWebBlockValue.PreviousName))
            {
                IClientWebBlock castedValue = renamedObj as IClientWebBlock;

                if (castedValue == null)
                {
                    success = false;
                }
                else if (StringUtils.EqualsIgnoreCase(referedNameInCase, PreviousFooterWebBlockValue.PreviousNameUsedInReference) && FooterWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(FooterWebBlockPropertyDescriptor, renamedObj))
                {
                    // Restores the footer link. As in the other slots, the following null
                    // assignment is a no-op.
                    FooterWebBlock = castedValue;
                    PreviousFooterWebBlockValue = null;
                }
                else
                {
                    success = false;
                }
            }

            return success;
        }

        System.Collections.Generic.IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return UnboundReferencesNames; } }

        /// <summary>
        /// Lists the PreviousName of each dangling slot in a fixed order: base theme, layout,
        /// header, menu, footer. A theme with no lost references yields nothing.
        /// </summary>
        protected virtual System.Collections.Generic.IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousBaseThemeValue != null)
                    yield return PreviousBaseThemeValue.PreviousName;
                if (PreviousNormalPageLayoutValue != null)
                    yield return PreviousNormalPageLayoutValue.PreviousName;
                if (PreviousHeaderWebBlockValue != null)
                    yield return PreviousHeaderWebBlockValue.PreviousName;
                if (PreviousMenuWebBlockValue != null)
                    yield return PreviousMenuWebBlockValue.PreviousName;
                if (PreviousFooterWebBlockValue != null)
                    yield return PreviousFooterWebBlockValue.PreviousName;
            }
        }
        #endregion

        #region Called by IObject interface methods by the merge wizard

        /// <summary>
        /// After a merge has written fields directly, raises OnPropertyUpdate for each property
        /// that wasSet reports, in declaration order after the base class's events.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(DescriptionPropertyMetadata))
            {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(BaseThemePropertyMetadata))
            {
                OnPropertyUpdate(BaseThemePropertyMetadata);
            }

            if (wasSet(PreviousBaseThemeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousBaseThemeValuePropertyMetadata);
            }

            if (wasSet(UseGridPropertyMetadata))
            {
                OnPropertyUpdate(UseGridPropertyMetadata);
            }

            if (wasSet(GridColumnsPropertyMetadata))
            {
                OnPropertyUpdate(GridColumnsPropertyMetadata);
            }

            if (wasSet(ColumnWidthPropertyMetadata))
            {
                OnPropertyUpdate(ColumnWidthPropertyMetadata);
            }

            if (wasSet(GutterWidthPropertyMetadata))
            {
                OnPropertyUpdate(GutterWidthPropertyMetadata);
            }

            if (wasSet(GridWidthPropertyMetadata))
            {
                OnPropertyUpdate(GridWidthPropertyMetadata);
            }

            if (wasSet(GutterPercentagePropertyMetadata))
            {
                OnPropertyUpdate(GutterPercentagePropertyMetadata);
            }

            if (wasSet(MinWidthPropertyMetadata))
            {
                OnPropertyUpdate(MinWidthPropertyMetadata);
            }

            if (wasSet(MaxWidthPropertyMetadata))
            {
                OnPropertyUpdate(MaxWidthPropertyMetadata);
            }

            if (wasSet(NormalPageLayoutPropertyMetadata))
            {
                OnPropertyUpdate(NormalPageLayoutPropertyMetadata);
            }

            if (wasSet(PreviousNormalPageLayoutValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousNormalPageLayoutValuePropertyMetadata);
            }

            if (wasSet(HeaderWebBlockPropertyMetadata))
            {
                OnPropertyUpdate(HeaderWebBlockPropertyMetadata);
            }

            if (wasSet(PreviousHeaderWebBlockValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousHeaderWebBlockValuePropertyMetadata);
            }

            if (wasSet(MenuWebBlockPropertyMetadata))
            {
                OnPropertyUpdate(MenuWebBlockPropertyMetadata);
            }

            if (wasSet(PreviousMenuWebBlockValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousMenuWebBlockValuePropertyMetadata);
            }

            if (wasSet(FooterWebBlockPropertyMetadata))
            {
                OnPropertyUpdate(FooterWebBlockPropertyMetadata);
            }

            if (wasSet(PreviousFooterWebBlockValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousFooterWebBlockValuePropertyMetadata);
            }

            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }
        #endregion

        #region MergeRegularProperties

        /// <summary>
        /// Copies each property from the matched foreign theme unless the match says to skip it.
        /// Skipped metadata is added to skippedProperties for the caller. The dangling records are
        /// merged first, so that the reference merges below either clear them (the local match
        /// exists) or overwrite them (the foreign reference has no live local equivalent).
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The matched foreign object must be an AbstractTheme, or this cast throws
            // InvalidCastException.
            AbstractTheme foreignThis = (AbstractTheme)Match.ForeignObject;

            #region Merge Previous property

            if (Match.SkipProperty(PreviousBaseThemeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousBaseThemeValuePropertyMetadata);
            }
            else
            {
                // Goes through the Set method rather than the property, so the local name-bind
                // reference cache is updated for the foreign record.
                SetPreviousBaseThemeValue(foreignThis.PreviousBaseThemeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousNormalPageLayoutValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousNormalPageLayoutValuePropertyMetadata);
            }
            else
            {
                SetPreviousNormalPageLayoutValue(foreignThis.PreviousNormalPageLayoutValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousHeaderWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousHeaderWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousHeaderWebBlockValue(foreignThis.PreviousHeaderWebBlockValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousMenuWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousMenuWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousMenuWebBlockValue(foreignThis.PreviousMenuWebBlockValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousFooterWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousFooterWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousFooterWebBlockValue(foreignThis.PreviousFooterWebBlockValue, SetReason.Merge);
            }

            #endregion

            #region Merge Name property

            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // The Merge reason skips NameClash, so the foreign name is taken exactly as it is.
                SetName(foreignThis.Name, SetReason.Merge);
            }
            #endregion

            #region Merge Description property

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                SetDescription(foreignThis.Description, SetReason.Merge);
            }
            #endregion

            #region Merge BaseTheme property

            if (Match.SkipProperty(BaseThemePropertyMetadata))
            {
                skippedProperties.Add(BaseThemePropertyMetadata);
            }
            else
            {
                AbstractTheme foreignValue = foreignThis.BaseTheme;
                // Maps the foreign base theme to its local counterpart through the match tree. A
                // zombie counterpart counts as no match, so the merge never links to a deleted
                // theme.
                AbstractTheme localEquivalent = foreignValue == null ? null : (AbstractTheme)MatchTree.ForeignToLocal(foreignValue);
                if (localEquivalent != null && localEquivalent.IsZombie)
                {
                    localEquivalent = null;
                }

                // If the foreign theme had a base theme but nothing local corresponds to it, the
                // base theme's name is kept as a dangling record, which InnerRefreshState or
                // Rebind may later resolve.
                if (localEquivalent == null && foreignValue != null)
                {
                    // The reference didn't merge
                    IReferedByName referedByName = foreignValue;
                    PreviousBaseThemeValue = new PreviousValue(this, referedByName);
                }

                // With Merge and a null value, SetBaseTheme leaves the record just created in
                // place. With a non-null local match it clears any copied record.
                SetBaseTheme(localEquivalent, SetReason.Merge);
            }
            #endregion

            #region Merge UseGrid property

            if (Match.SkipProperty(UseGridPropertyMetadata))
            {
                skippedProperties.Add(UseGridPropertyMetadata);
            }
            else
            {
                SetUseGrid(foreignThis.UseGrid, SetReason.Merge);
            }
            #endregion

            #region Merge GridColumns property

            if (Match.SkipProperty(GridColumnsPropertyMetadata))
            {
                skippedProperties.Add(GridColumnsPropertyMetadata);
            }
            else
            {
                SetGridColumns(foreignThis.GridColumns, SetReason.Merge);
            }
            #endregion

            #region Merge ColumnWidth property

            if (Match.SkipProperty(ColumnWidthPropertyMetadata))
            {
                skippedProperties.Add(ColumnWidthPropertyMetadata);
            }
            else
            {
                SetColumnWidth(foreignThis.ColumnWidth, SetReason.Merge);
            }
            #endregion

            #region Merge GutterWidth property

            if (Match.SkipProperty(GutterWidthPropertyMetadata))
            {
                skippedProperties.Add(GutterWidthPropertyMetadata);
            }
            else
            {
                SetGutterWidth(foreignThis.GutterWidth, SetReason.Merge);
            }
            #endregion

            #region Merge GridWidth property

            if (Match.SkipProperty(GridWidthPropertyMetadata))
            {
                skippedProperties.Add(GridWidthPropertyMetadata);
            }
            else
            {
                SetGridWidth(foreignThis.GridWidth, SetReason.Merge);
            }
            #endregion

            #region Merge GutterPercentage property

            if (Match.SkipProperty(GutterPercentagePropertyMetadata))
            {
                skippedProperties.Add(GutterPercentagePropertyMetadata);
            }
            else
            {
                SetGutterPercentage(foreignThis.GutterPercentage, SetReason.Merge);
            }
            #endregion

            #region Merge MinWidth property

            if (Match.SkipProperty(MinWidthPropertyMetadata))
            {
                skippedProperties.Add(MinWidthPropertyMetadata);
            }
            else
            {
                SetMinWidth(foreignThis.MinWidth, SetReason.Merge);
            }
            #endregion

            #region Merge MaxWidth property

            if (Match.SkipProperty(MaxWidthPropertyMetadata))
            {
                skippedProperties.Add(MaxWidthPropertyMetadata);
            }
            else
            {
                SetMaxWidth(foreignThis.MaxWidth, SetReason.Merge);
            }
            #endregion

            #region Merge NormalPageLayout property

            if (Match.SkipProperty(NormalPageLayoutPropertyMetadata))
            {
                skippedProperties.Add(NormalPageLayoutPropertyMetadata);
            }
            else
            {
                IClientWebBlock foreignValue = foreignThis.NormalPageLayout;
                // Same mapping as for the base theme, but through AsAbstractObject because the
                // block is interface-typed.
                IClientWebBlock localEquivalent = foreignValue == null ? null : (IClientWebBlock)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
                if (localEquivalent != null && localEquivalent.AsAbstractObject.IsZombie)
                {
                    localEquivalent = null;
                }

                if (localEquivalent == null && foreignValue != null)
                {
                    // The reference didn't merge
                    IReferedByName referedByName = foreignValue;
                    // The unmatched foreign layout becomes a named record on this theme.
                    PreviousNormalPageLayoutValue = new PreviousValue(this, referedByName);
                }

                SetNormalPageLayout(localEquivalent, SetReason.Merge);
            }
            #endregion

            #region Merge HeaderWebBlock property

            if (Match.SkipProperty(HeaderWebBlockPropertyMetadata))
            {
                skippedProperties.Add(HeaderWebBlockPropertyMetadata);
            }
            else
            {
                IClientWebBlock foreignValue = foreignThis.HeaderWebBlock;
                // Header mapping. A zombie local block is treated as absent.
                IClientWebBlock localEquivalent = foreignValue == null ? null : (IClientWebBlock)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
                if (localEquivalent != null && localEquivalent.AsAbstractObject.IsZombie)
                {
                    localEquivalent = null;
                }

                if (localEquivalent == null && foreignValue != null)
                {
                    // The reference didn't merge
                    IReferedByName referedByName = foreignValue;
                    // The unmatched foreign header is remembered by name.
                    PreviousHeaderWebBlockValue = new PreviousValue(this, referedByName);
                }

                SetHeaderWebBlock(localEquivalent, SetReason.Merge);
            }
            #endregion

            #region Merge MenuWebBlock property

            if (Match.SkipProperty(MenuWebBlockPropertyMetadata))
            {
                skippedProperties.Add(MenuWebBlockPropertyMetadata);
            }
            else
            {
                IClientWebBlock foreignValue = foreignThis.MenuWebBlock;
                // Menu mapping through the match tree.
                IClientWebBlock localEquivalent = foreignValue == null ? null : (IClientWebBlock)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
                if (localEquivalent != null && localEquivalent.AsAbstractObject.IsZombie)
                {
                    localEquivalent = null;
                }

                if (localEquivalent == null && foreignValue != null)
                {
                    // The reference didn't merge
                    IReferedByName referedByName = foreignValue;
                    // The unmatched foreign menu is remembered by name.
                    PreviousMenuWebBlockValue = new PreviousValue(this, referedByName);
                }

                SetMenuWebBlock(localEquivalent, SetReason.Merge);
            }
            #endregion

            #region Merge FooterWebBlock property

            if (Match.SkipProperty(FooterWebBlockPropertyMetadata))
            {
                skippedProperties.Add(FooterWebBlockPropertyMetadata);
            }
            else
            {
                IClientWebBlock foreignValue = foreignThis.FooterWebBlock;
                // Footer mapping through the match tree.
                IClientWebBlock localEquivalent = foreignValue == null ? null : (IClientWebBlock)MatchTree.ForeignToLocal(foreignValue.AsAbstractObject);
                if (localEquivalent != null && localEquivalent.AsAbstractObject.IsZombie)
                {
                    localEquivalent = null;
                }

                if (localEquivalent == null && foreignValue != null)
                {
                    // The reference didn't merge
                    IReferedByName referedByName = foreignValue;
                    // The unmatched foreign footer is remembered by name.
                    PreviousFooterWebBlockValue = new PreviousValue(this, referedByName);
                }

                SetFooterWebBlock(localEquivalent, SetReason.Merge);
            }
            #endregion

            #region Merge Folder property

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                // The folder merges without a dangling record. An unmatched or zombie folder
                // simply leaves the theme without a folder.
                AbstractModelFolder foreignValue = foreignThis.Folder;
                AbstractModelFolder localEquivalent = foreignValue == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue);
                if (localEquivalent != null && localEquivalent.IsZombie)
                {
                    localEquivalent = null;
                }

                SetFolder(localEquivalent, SetReason.Merge);
            }
            #endregion
        }
        #endregion

        #region Refresh state

        /// <summary>
        /// This method will recompute all the derivative state information or caches.
        /// </summary>
        /// <param name="reason">Reason why the refresh state is being called.</param>
        /// <param name="wasSet">Delegate where we can confirm if a property was set or not.</param>
        /// <param name="additionalDataGetter">Delegate that registers the new string load for Name changes inside string objects.</param>
        protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            // Dangling references are retried only for imported or merged objects. For each slot
            // with a PreviousValue on a live theme: a current valid value drops the record, and
            // otherwise GetValueByPreviousValue looks for a replacement. A found value clears the
            // record, while a failed lookup keeps it and registers it again in the name-bind
            // reference cache.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            #region Try to fix dangling reference
            // Update references
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                #region Fix BaseTheme property

                if ((PreviousBaseThemeValue != null) && !IsZombie)
                {
                    if (BaseTheme != null)
                    {
                        // A valid value already sits in the slot, so the record is no longer
                        // needed.
                        if (BaseThemePropertyDescriptor.IsValid(this, BaseTheme))
                        {
                            // It means the BaseTheme was already coerced by another case, just remove the PreviousValue to be compliant
                            PreviousBaseThemeValue = null;
                        }
                        else
                        {
                            // If the lookup returns null, BaseTheme becomes null through the
                            // PropertyChanged setter, which keeps the existing
                            // PreviousBaseThemeValue. The branch below then re-registers it.
                            BaseTheme = BaseThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousBaseThemeValue);
                            if (BaseTheme == null)
                            {
                                // Registers the kept record again so a later rename of a matching
                                // theme can still reach Rebind.
                                OwnerESpace.RegisterNamedReference(this, PreviousBaseThemeValue);
                            }
                            else
                            {
                                PreviousBaseThemeValue = null;
                            }
                        }
                    }
                    else
                    {
                        // With no base theme set, only the lookup can restore the link.
                        BaseTheme = BaseThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousBaseThemeValue);
                        if (BaseTheme == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousBaseThemeValue);
                        }
                        else
                        {
                            PreviousBaseThemeValue = null;
                        }
                    }
                }
                #endregion
                #region Fix NormalPageLayout property

                if ((PreviousNormalPageLayoutValue != null) && !IsZombie)
                {
                    if (NormalPageLayout != null)
                    {
                        if (NormalPageLayoutPropertyDescriptor.IsValid(this, NormalPageLayout))
                        {
                            // It means the NormalPageLayout was already coerced by another case, just remove the PreviousValue to be compliant
                            PreviousNormalPageLayoutValue = null;
                        }
                        else
                        {
                            // Same retry for the layout. A null result leaves
                            // PreviousNormalPageLayoutValue intact for re-registration.
                            NormalPageLayout = NormalPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousNormalPageLayoutValue);
                            if (NormalPageLayout == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousNormalPageLayoutValue);
                            }
                            else
                            {
                                PreviousNormalPageLayoutValue = null;
                            }
                        }
                    }
                    else
                    {
                        // There is no current layout, so the record's name decides the result.
                        NormalPageLayout = NormalPageLayoutPropertyDescriptor.GetValueByPreviousValue(this, PreviousNormalPageLayoutValue);
                        if (NormalPageLayout == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousNormalPageLayoutValue);
                        }
                        else
                        {
                            PreviousNormalPageLayoutValue = null;
                        }
                    }
                }
                #endregion
                #region Fix HeaderWebBlock property

                if ((PreviousHeaderWebBlockValue != null) && !IsZombie)
                {
                    if (HeaderWebBlock != null)
                    {
                        if (HeaderWebBlockPropertyDescriptor.IsValid(this, HeaderWebBlock))
                        {
                            // It means the HeaderWebBlock was already coerced by another case, just remove the PreviousValue to be compliant
                            PreviousHeaderWebBlockValue = null;
                        }
                        else
                        {
                            // Header retry. An invalid current header is replaced by the lookup
                            // result.
                            HeaderWebBlock = HeaderWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousHeaderWebBlockValue);
                            if (HeaderWebBlock == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousHeaderWebBlockValue);
                            }
                            else
                            {
                                PreviousHeaderWebBlockValue = null;
                            }
                        }
                    }
                    else
                    {
                        // Header retry when the slot is empty.
                        HeaderWebBlock = HeaderWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousHeaderWebBlockValue);
                        if (HeaderWebBlock == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousHeaderWebBlockValue);
                        }
                        else
                        {
                            PreviousHeaderWebBlockValue = null;
                        }
                    }
                }
                #endregion
                #region Fix MenuWebBlock property

                if ((PreviousMenuWebBlockValue != null) && !IsZombie)
                {
                    if (MenuWebBlock != null)
                    {
                        if (MenuWebBlockPropertyDescriptor.IsValid(this, MenuWebBlock))
                        {
                            // It means the MenuWebBlock was already coerced by another case, just remove the PreviousValue to be compliant
                            PreviousMenuWebBlockValue = null;
                        }
                        else
                        {
                            // Menu retry when the current menu is invalid.
                            MenuWebBlock = MenuWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousMenuWebBlockValue);
                            if (MenuWebBlock == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousMenuWebBlockValue);
                            }
                            else
                            {
                                PreviousMenuWebBlockValue = null;
                            }
                        }
                    }
                    else
                    {
                        // Menu retry when the slot is empty.
                        MenuWebBlock = MenuWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousMenuWebBlockValue);
                        if (MenuWebBlock == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousMenuWebBlockValue);
                        }
                        else
                        {
                            PreviousMenuWebBlockValue = null;
                        }
                    }
                }
                #endregion
                #region Fix FooterWebBlock property

                if ((PreviousFooterWebBlockValue != null) && !IsZombie)
                {
                    if (FooterWebBlock != null)
                    {
                        if (FooterWebBlockPropertyDescriptor.IsValid(this, FooterWebBlock))
                        {
                            // It means the FooterWebBlock was already coerced by another case, just remove the PreviousValue to be compliant
                            PreviousFooterWebBlockValue = null;
                        }
                        else
                        {
                            // Footer retry when the current footer is invalid.
                            FooterWebBlock = FooterWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousFooterWebBlockValue);
                            if (FooterWebBlock == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousFooterWebBlockValue);
                            }
                            else
                            {
                                PreviousFooterWebBlockValue = null;
                            }
                        }
                    }
                    else
                    {
                        // Footer retry when the slot is empty.
                        FooterWebBlock = FooterWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousFooterWebBlockValue);
                        if (FooterWebBlock == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousFooterWebBlockValue);
                        }
                        else
                        {
                            PreviousFooterWebBlockValue = null;
                        }
                    }
                }
                #endregion
            }
            #endregion

            // After the fix-ups, each reference descriptor coerces its value while keeping the
            // previous-value record. The folder is included here even though it takes no part in
            // the retry above.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                BaseThemePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                NormalPageLayoutPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                HeaderWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                MenuWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                FooterWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

        #region IObjectWithWritableName Members

        bool IObjectWithWritableName.NameIsOptional { get { return false; } }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        #endregion

        #region IObjectWithModelFolder Members

        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }
        /// <summary>
        /// The folder is the parent in custom views. A theme without a folder returns null.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return (AbstractObject)Folder; } }

        /// <summary>
        /// Used to present the folder as part of the object reference display name in error messages.
        /// </summary>
        /// <param name="referer">Object that is the reference to this object</param>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // Prefixes the folder's display name with a backslash. For example, folder "Shared"
            // and theme "Main" give "Shared\Main". Without a folder, the base text is returned
            // unchanged.
            if (Folder != null)
            {
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            return base.GetDisplayNameUsedInReference(referer);
        }
        #endregion

        #region IObjectWithDescription Members

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
        /// <summary>
        /// The complete description is just the theme's own Description.
        /// </summary>
        string IObjectWithDescription.CompleteDescription { get { return Description; } }

        #endregion

        #region PropertyCollection

        /// <summary>
        /// Property descriptors defined at this level, not inherited.
        /// There is no sorting of whatsoever made at this level, all properties are added in the order as defined here.
        /// Thus, it's advisable to sort all properties in declaration here, to keep track of them and avoid getting lost.
        /// </summary>
        protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
        {
            // Lists the user-facing descriptors only. The Previous*Value descriptors are left out
            // here, although Properties includes them. The list is built once and kept in a static
            // field.
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>()
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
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
                        HeaderWebBlockPropertyDescriptor,
                        MenuWebBlockPropertyDescriptor,
                        FooterWebBlockPropertyDescriptor,
                        FolderPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Merges inherited property descriptors with the ones defined in this class.
        /// </summary>
        protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object, so concurrent first calls build the combined list only
                // once. inheritedProperties is created empty in this class, so the list holds the
                // specific descriptors in the order CustomizePropertiesOrder leaves them.
                lock (typeof(AbstractTheme))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // May reorder the list in place before it is cached. Every later call
                        // returns that order.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        #region ITheme Members

        ITheme ITheme.BaseTheme
        {
            get { return BaseTheme; }
        }

        #endregion


        #region PropertyMetadata objects

        /// <summary>
        /// The default strings in these metadata entries must stay in step with the *DefaultValue
        /// properties above. The Previous*Value entries carry an empty display name.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata BaseThemePropertyMetadata = new PropertyMetadata("BaseTheme", "BaseTheme", true, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousBaseThemeValuePropertyMetadata = new PropertyMetadata("PreviousBaseThemeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata UseGridPropertyMetadata = new PropertyMetadata("UseGrid", null, false, "GridType.Inherited", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata GridColumnsPropertyMetadata = new PropertyMetadata("GridColumns", null, false, "12", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata ColumnWidthPropertyMetadata = new PropertyMetadata("ColumnWidth", null, false, "60", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata GutterWidthPropertyMetadata = new PropertyMetadata("GutterWidth", null, false, "20", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata GridWidthPropertyMetadata = new PropertyMetadata("GridWidth", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata GutterPercentagePropertyMetadata = new PropertyMetadata("GutterPercentage", null, false, "30", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata MinWidthPropertyMetadata = new PropertyMetadata("MinWidth", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata MaxWidthPropertyMetadata = new PropertyMetadata("MaxWidth", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata NormalPageLayoutPropertyMetadata = new PropertyMetadata("NormalPageLayout", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousNormalPageLayoutValuePropertyMetadata = new PropertyMetadata("PreviousNormalPageLayoutValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata HeaderWebBlockPropertyMetadata = new PropertyMetadata("HeaderWebBlock", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousHeaderWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousHeaderWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata MenuWebBlockPropertyMetadata = new PropertyMetadata("MenuWebBlock", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousMenuWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousMenuWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata FooterWebBlockPropertyMetadata = new PropertyMetadata("FooterWebBlock", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousFooterWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousFooterWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        #endregion

        #region PropertyDescriptors

        /// <summary>
        /// The descriptor's setter calls SetName(string), so edits made through the property grid
        /// are clash-checked.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractTheme> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextIdentifier, "Name", "Name", null, null, false, false, false, true, true, false, false, (_ => null), null),
            (AbstractTheme o) => NamePropertyMetadata,
            (AbstractTheme obj) => obj.Name,
            (AbstractTheme obj, string val) => obj.SetName(val));

        public static readonly DescriptionPropertyDescriptor<AbstractTheme> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (_ => null), null),
            (AbstractTheme o) => DescriptionPropertyMetadata,
            (AbstractTheme obj) => obj.Description,
            (AbstractTheme obj, string val) => obj.Description = val);

        /// <summary>
        /// Wires both the reference accessors and the previous-value accessors into one descriptor.
        /// Its GetValueByPreviousValue and CoerceValueAndKeepPrevious can therefore read and update
        /// the pair together.
        /// </summary>
        public static readonly ThemeNewRuntimePropertyDescriptor<AbstractTheme> BaseThemePropertyDescriptor = new ThemeNewRuntimePropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "BaseTheme", "Base Theme", null, null, false, false, false, true, true, true, false, (_ => null), null),
            (AbstractTheme o) => BaseThemePropertyMetadata,
            (AbstractTheme obj) => obj.BaseTheme,
            (AbstractTheme obj, AbstractTheme val) => obj.BaseTheme = val,
            (AbstractTheme obj) => obj.PreviousBaseThemeValue,
            (AbstractTheme obj, PreviousValue val) => obj.PreviousBaseThemeValue = val);
        /// <summary>
        /// Each previous-value descriptor is linked to the reference descriptor it shadows, and it
        /// exposes only a getter.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousBaseThemeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextFreeform, "PreviousBaseThemeValue", "PreviousBaseThemeValue", null, null, true, false, false, false, false, false, false, (_ => null), null),
            (AbstractTheme o) => PreviousBaseThemeValuePropertyMetadata,
            (AbstractTheme obj) => obj.PreviousBaseThemeValue,
            BaseThemePropertyDescriptor);
        /// <summary>
        /// The default comes from the instance's UseGridDefaultValue, so a subclass's theme object
        /// answers the default query.
        /// </summary>
        public static readonly EnumPropertyDescriptor<AbstractTheme, GridType> UseGridPropertyDescriptor = new EnumPropertyDescriptor<AbstractTheme, GridType>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "UseGrid", "Grid Type", null, "Grid", false, false, false, true, true, false, false, (obj => ((AbstractTheme)obj).UseGridDefaultValue), null),
            (AbstractTheme o) => UseGridPropertyMetadata,
            (AbstractTheme obj) => obj.UseGrid,
            (AbstractTheme obj, GridType val) => obj.UseGrid = val);
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GridColumnsPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "GridColumns", "Columns", null, "Grid", false, false, false, true, true, false, false, (obj => ((AbstractTheme)obj).GridColumnsDefaultValue), null),
            (AbstractTheme o) => GridColumnsPropertyMetadata,
            (AbstractTheme obj) => obj.GridColumns,
            (AbstractTheme obj, int val) => obj.GridColumns = val);
        public static readonly IntegerPropertyDescriptor<AbstractTheme> ColumnWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "ColumnWidth", "Column Width", null, "Grid", false, false, false, true, true, false, false, (obj => ((AbstractTheme)obj).ColumnWidthDefaultValue), null),
            (AbstractTheme o) => ColumnWidthPropertyMetadata,
            (AbstractTheme obj) => obj.ColumnWidth,
            (AbstractTheme obj, int val) => obj.ColumnWidth = val);
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GutterWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "GutterWidth", "Gutter Width", null, "Grid", false, false, false, true, true, false, false, (obj => ((AbstractTheme)obj).GutterWidthDefaultValue), null),
            (AbstractTheme o) => GutterWidthPropertyMetadata,
            (AbstractTheme obj) => obj.GutterWidth,
            (AbstractTheme obj, int val) => obj.GutterWidth = val);
        /// <summary>
        /// Passing null for the setter makes the total width read-only at descriptor level. Its
        /// default is 0, and ComputeGridProperties fills it in Desktop mode.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GridWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "GridWidth", "Total Width", null, "Grid", true, false, true, true, true, false, false, (_ => 0), null),
            (AbstractTheme o) => GridWidthPropertyMetadata,
            (AbstractTheme obj) => obj.GridWidth,
            null);
        /// <summary>
        /// Shares the display name "Gutter Width" with the pixel gutter. PropertyIsUserVisible
        /// shows the pixel gutter only in Desktop mode and this percentage only in Both mode, so
        /// the two never appear together.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GutterPercentagePropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "GutterPercentage", "Gutter Width", null, "Grid", false, false, false, true, true, false, false, (obj => ((AbstractTheme)obj).GutterPercentageDefaultValue), null),
            (AbstractTheme o) => GutterPercentagePropertyMetadata,
            (AbstractTheme obj) => obj.GutterPercentage,
            (AbstractTheme obj, int val) => obj.GutterPercentage = val);
        public static readonly NullableIntegerPropertyDescriptor<AbstractTheme> MinWidthPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NullableInteger, "MinWidth", "Min. Width", null, "Grid", false, false, false, true, true, true, false, (_ => null), null),
            (AbstractTheme o) => MinWidthPropertyMetadata,
            (AbstractTheme obj) => obj.MinWidth,
            (AbstractTheme obj, int? val) => obj.MinWidth = val);
        public static readonly NullableIntegerPropertyDescriptor<AbstractTheme> MaxWidthPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractTheme>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NullableInteger, "MaxWidth", "Max. Width", null, "Grid", false, false, false, true, true, true, false, (_ => null), null),
            (AbstractTheme o) => MaxWidthPropertyMetadata,
            (AbstractTheme obj) => obj.MaxWidth,
            (AbstractTheme obj, int? val) => obj.MaxWidth = val);
        /// <summary>
        /// Uses the layout-specific descriptor type, which InnerGetLayout takes as its parameter
        /// when it walks the base-theme chain.
        /// </summary>
        public static readonly LayoutWebBlockPropertyDescriptor<IClientWebBlock> NormalPageLayoutPropertyDescriptor = new LayoutWebBlockPropertyDescriptor<IClientWebBlock>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "NormalPageLayout", "Layout", null, "Blocks", false, false, false, true, true, true, false, (_ => null), null),
            (AbstractTheme o) => NormalPageLayoutPropertyMetadata,
            (AbstractTheme obj) => obj.NormalPageLayout,
            (AbstractTheme obj, IClientWebBlock val) => obj.NormalPageLayout = val,
            (AbstractTheme obj) => obj.PreviousNormalPageLayoutValue,
            (AbstractTheme obj, PreviousValue val) => obj.PreviousNormalPageLayoutValue = val);
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousNormalPageLayoutValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextFreeform, "PreviousNormalPageLayoutValue", "PreviousNormalPageLayoutValue", null, null, true, false, false, false, false, false, false, (_ => null), null),
            (AbstractTheme o) => PreviousNormalPageLayoutValuePropertyMetadata,
            (AbstractTheme obj) => obj.PreviousNormalPageLayoutValue,
            NormalPageLayoutPropertyDescriptor);
        /// <summary>
        /// The header uses the general referred-by-name descriptor. The menu has a dedicated
        /// descriptor type.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, IClientWebBlock> HeaderWebBlockPropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, IClientWebBlock>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "HeaderWebBlock", "Header", null, "Blocks", false, false, false, true, false, true, false, (_ => null), null),
            (AbstractTheme o) => HeaderWebBlockPropertyMetadata,
            (AbstractTheme obj) => obj.HeaderWebBlock,
            (AbstractTheme obj, IClientWebBlock val) => obj.HeaderWebBlock = val,
            (AbstractTheme obj) => obj.PreviousHeaderWebBlockValue,
            (AbstractTheme obj, PreviousValue val) => obj.PreviousHeaderWebBlockValue = val);
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousHeaderWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextFreeform, "PreviousHeaderWebBlockValue", "PreviousHeaderWebBlockValue", null, null, true, false, false, false, false, false, false, (_ => null), null),
            (AbstractTheme o) => PreviousHeaderWebBlockValuePropertyMetadata,
            (AbstractTheme obj) => obj.PreviousHeaderWebBlockValue,
            HeaderWebBlockPropertyDescriptor);
        /// <summary>
        /// Menu descriptor with its own type, still paired with the previous-value accessors.
        /// </summary>
        public static readonly MenuWebBlockPropertyDescriptor<IClientWebBlock> MenuWebBlockPropertyDescriptor = new MenuWebBlockPropertyDescriptor<IClientWebBlock>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "MenuWebBlock", "Menu", null, "Blocks", false, false, false, true, false, true, false, (_ => null), null),
            (AbstractTheme o) => MenuWebBlockPropertyMetadata,
            (AbstractTheme obj) => obj.MenuWebBlock,
            (AbstractTheme obj, IClientWebBlock val) => obj.MenuWebBlock = val,
            (AbstractTheme obj) => obj.PreviousMenuWebBlockValue,
            (AbstractTheme obj, PreviousValue val) => obj.PreviousMenuWebBlockValue = val);
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousMenuWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextFreeform, "PreviousMenuWebBlockValue", "PreviousMenuWebBlockValue", null, null, true, false, false, false, false, false, false, (_ => null), null),
            (AbstractTheme o) => PreviousMenuWebBlockValuePropertyMetadata,
            (AbstractTheme obj) => obj.PreviousMenuWebBlockValue,
            MenuWebBlockPropertyDescriptor);
        /// <summary>
        /// The footer descriptor has the same shape as the header descriptor.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, IClientWebBlock> FooterWebBlockPropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, IClientWebBlock>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "FooterWebBlock", "Footer", null, "Blocks", false, false, false, true, false, true, false, (_ => null), null),
            (AbstractTheme o) => FooterWebBlockPropertyMetadata,
            (AbstractTheme obj) => obj.FooterWebBlock,
            (AbstractTheme obj, IClientWebBlock val) => obj.FooterWebBlock = val,
            (AbstractTheme obj) => obj.PreviousFooterWebBlockValue,
            (AbstractTheme obj, PreviousValue val) => obj.PreviousFooterWebBlockValue = val);
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousFooterWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TextFreeform, "PreviousFooterWebBlockValue", "PreviousFooterWebBlockValue", null, null, true, false, false, false, false, false, false, (_ => null), null),
            (AbstractTheme o) => PreviousFooterWebBlockValuePropertyMetadata,
            (AbstractTheme obj) => obj.PreviousFooterWebBlockValue,
            FooterWebBlockPropertyDescriptor);
        /// <summary>
        /// The folder descriptor has no previous-value accessors, consistent with SetFolder never
        /// recording a dangling folder.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractTheme, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractTheme, AbstractModelFolder>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (_ => null), null),
            (AbstractTheme o) => FolderPropertyMetadata,
            (AbstractTheme obj) => obj.Folder,
            (AbstractTheme obj, AbstractModelFolder val) => obj.Folder = val);

        #endregion

        #region IObjectWithWebStyleSheet Members

        AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet
        {
            get { throw new System.InvalidOperationException(); }
        }

        #endregion

        #region ThemesExtensions related members and methods

        /// <summary>
        /// Walks up the base-theme chain past themes set to Inherited and returns the first theme
        /// that has a grid. It returns null if that theme uses Phones or the chain ends. For
        /// example, with A (Inherited) based on B (Inherited) based on C (Both), the result is C.
        /// If B used Phones instead, the result would be null.
        /// </summary>
        public ITheme GetFirstThemeWithGrid()
        {
            AbstractTheme theme = this;
            // HasLoop stops the walk at the one theme in a cycle that reports the loop, so an
            // all-Inherited cycle ends there, and the check below returns null.
            while (theme != null && (theme.UseGrid == GridType.Inherited && !theme.HasLoop))
            {
                theme = theme.BaseTheme;
            }
            if (theme != null)
            {
                if (theme.UseGrid == GridType.Desktop || theme.UseGrid == GridType.Both)
                {
                    return theme;
                }
            }
            return null;
        }

        public ServiceStudio.Model.Interfaces.IServerWebBlock GetNewEmailScreenLayout()
        {
            return null;
        }

        /// <summary>
        /// Uses the same lookup as the inherited layout chain but drops the error message.
        /// </summary>
        public ServiceStudio.Model.Interfaces.IClientWebBlock GetLayout()
        {
            string useless = null;
            return InnerGetLayout(NormalPageLayoutPropertyDescriptor, ref useless);
        }

        /// <summary>
        /// Returns this theme's layout or, if it is unset, the first one found up the base-theme
        /// chain. Each level that gets null back overwrites the message with its own name, so the
        /// final text names the theme the walk started from. A found block is still rejected when
        /// the property has visible verify messages on the theme being checked.
        /// </summary>
        private ServiceStudio.Model.Interfaces.IClientWebBlock InnerGetLayout(ServiceStudio.Model.PropertyDescriptors.LayoutWebBlockPropertyDescriptor<IClientWebBlock> prop, ref string intelliWarpErrorMessage)
        {
            IClientWebBlock block = prop.GetValue(this);
            if (block == null && BaseTheme != null)
            {
                block = BaseTheme.InnerGetLayout(prop, ref intelliWarpErrorMessage);
            }
            if (block == null)
            {
                intelliWarpErrorMessage = this.DisplayNameWithKind() + " does not have the " + prop.GetDisplayName(this) + " layout web block set";
                return null;
            }
            else if (prop.GetVisibleAssociatedVerifyMessages(this).Any())
            {
                intelliWarpErrorMessage = this.DisplayNameWithKind() + block.AsAbstractObject.GetDisplayNameUsedInReference(this) + "' is not a valid " + prop.GetDisplayName(this) + " layout web block";
                return null;
            }
            return block;
        }

        public ServiceStudio.Model.Interfaces.IWebBlock GetLayout(ref string intelliWarpErrorMessage)
        {
            return null;
        }

        public ServiceStudio.Model.Interfaces.IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup)
        {
            return null;
        }

        public ServiceStudio.Model.Interfaces.IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup, ref string intelliWarpErrorMessage)
        {
            return null;
        }

        public AbstractImage InfoBalloonImage { get { return null; } set { } }

        public AbstractImage TrueImage { get { return null; } set { } }

        public AbstractImage FalseImage { get { return null; } set { } }

        /// <summary>
        /// Adds a grid mismatch warning: a theme using Desktop or Both whose nearest base theme
        /// with a grid uses the other of those two modes. For example, this theme set to Both over
        /// a Desktop base gives GridMismatch, while Desktop over Desktop gives nothing.
        /// </summary>
        internal override void InnerVerify(System.Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (UseGrid.IsOneOf(GridType.Desktop, GridType.Both))
            {
                ITheme baseTheme = BaseTheme == null ? null : BaseTheme.GetFirstThemeWithGrid();
                if (baseTheme != null && baseTheme.UseGrid != UseGrid && baseTheme.UseGrid.IsOneOf(GridType.Desktop, GridType.Both))
                {
                    addMessage(new VerifyMessage(this,
                        UseGridPropertyDescriptor,
                        VerifyMessageId.GridMismatch, DisplayName, UseGrid.DisplayName(), baseTheme.UseGrid.DisplayName()));
                }
            }
        }

        /// <summary>
        /// The base rule wins first. Beyond it, the four pixel-grid properties are read-only when
        /// the theme uses Phones or Inherited.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            if (base.PropertyIsReadOnly(prop))
            {
                return true;
            }

            if (UseGrid == GridType.Phones || UseGrid == GridType.Inherited)
            {
                if (prop.IsOneOfReferentially(GridColumnsPropertyDescriptor, GutterWidthPropertyDescriptor, ColumnWidthPropertyDescriptor, GridWidthPropertyDescriptor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Visibility by grid mode, after the base check. Desktop shows columns, column width,
        /// gutter width and total width, and hides the percentage and min/max widths. Both shows
        /// columns, the percentage and min/max widths, and hides the three pixel widths. Phones and
        /// Inherited hide all of these. Other properties follow the base rule.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            if (UseGrid == GridType.Phones || UseGrid == GridType.Inherited)
            {
                if (prop.IsOneOfReferentially(GridColumnsPropertyDescriptor, ColumnWidthPropertyDescriptor, GutterWidthPropertyDescriptor, GridWidthPropertyDescriptor))
                {
                    return false;
                }
            }

            if (!base.PropertyIsUserVisible(prop))
            {
                return false;
            }

            if (prop.IsOneOfReferentially(GridColumnsPropertyDescriptor))
            {
                return UseGrid != GridType.Phones;
            }
            else if (prop.IsOneOfReferentially(GutterWidthPropertyDescriptor, ColumnWidthPropertyDescriptor, GridWidthPropertyDescriptor))
            {
                return UseGrid == GridType.Desktop;
            }
            else
            {
                return !prop.IsOneOfReferentially(GutterPercentagePropertyDescriptor, MaxWidthPropertyDescriptor, MinWidthPropertyDescriptor) || UseGrid == GridType.Both;
            }
        }

        /// <summary>
        /// Returns a display of the base-theme cycle that starts at this theme, such as "'A' -&gt;
        /// 'B' -&gt; 'A'", or an empty string. Text is produced only when the chain comes back to
        /// this theme and this theme has the smallest key in the cycle, so only one member of a
        /// cycle reports it. A theme that leads into a cycle without being part of it gets an empty
        /// string.
        /// </summary>
        protected string BaseThemeLoopSequence(System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey> notAllowedThemes = null, System.Collections.Generic.HashSet<AbstractTheme> sequence = null)
        {
            if (notAllowedThemes == null)
            {
                notAllowedThemes = new System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey>();
            }
            if (sequence == null)
            {
                sequence = new System.Collections.Generic.HashSet<AbstractTheme>();
            }
            // Marks this theme as visited so that reaching it again in the chain counts as a
            // cycle.
            notAllowedThemes.Add(Key);
            sequence.Add(this);
            AbstractTheme baseTheme = BaseTheme;
            if (baseTheme == null)
            {
                return "";
            }
            else
            {
                if (notAllowedThemes.Contains(baseTheme.Key))
                {
                    if (sequence.First().Key == baseTheme.Key)
                    {
                        // Compares keys through OrderBy, so ObjectKey must be orderable. This
                        // picks the cycle member with the smallest key as the only one that
                        // reports the loop.
                        if (sequence.First().Key == sequence.Select(th => th.Key).OrderBy(key => key).First())
                        {
                            string loopSequence = string.Empty;
                            foreach (AbstractTheme seqTheme in sequence)
                            {
                                loopSequence += seqTheme.GetThemeSequenceDetail() + " -> ";
                            }
                            if (!StringUtils.IsEmpty(loopSequence))
                            {
                                loopSequence += baseTheme.GetThemeSequenceDetail();
                            }
                            return loopSequence;
                        }
                    }
                }
                else
                {
                    // Each step passes copies of the visited sets to the next theme, which then
                    // walks the remainder of the chain.
                    System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey> notAllowedThemesAux = new System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey>(notAllowedThemes);
                    System.Collections.Generic.HashSet<AbstractTheme> sequenceAux = new System.Collections.Generic.HashSet<AbstractTheme>(sequence);
                    return baseTheme.BaseThemeLoopSequence(notAllowedThemesAux, sequenceAux);
                }
            }
            return "";
        }

        private string GetThemeSequenceDetail()
        {
            return "'" + DisplayName + "'";
        }

        /// <summary>
        /// Generates the grid CSS only in Desktop or Both mode. Other modes store an empty string
        /// through the subclass hook.
        /// </summary>
        internal void ComputeInvisibleStyleSheet()
        {
            if (UseGrid == GridType.Desktop || UseGrid == GridType.Both)
            {
                SetInvisibleStyleSheet(AbstractGridLayoutHelper.StyleSheet.Generate(this));
            }
            else
            {
                SetInvisibleStyleSheet("");
            }
        }

        /// <summary>
        /// If this theme is the space's effective default, every web flow whose theme in use is
        /// this one is affected. Otherwise only web flows that list this theme among their referers
        /// are affected.
        /// </summary>
        public System.Collections.Generic.IEnumerable<NRFlows.WebFlow> GetAffectedWebFlows()
        {
            if (this.OwnerESpace.EffectiveDefaultTheme == this)
            {
                return OwnerESpace.NRWebFlows.Where(f => f.GetThemeBeingUsed() == this);
            }
            return this.ReferersOfType<WebFlow>();
        }

        protected System.Collections.Generic.IEnumerable<NRFlows.WebFlow> GetAllAffectedWebFlows()
        {
            // Collects the affected web flows of this theme and of every theme derived from it.
            // Distinct removes repeats.
            return GetSelfAndDependantThemes().SelectMany(t => t.GetAffectedWebFlows()).Distinct();
        }

        #endregion

        #region RefreshState
        /// <summary>
        /// When the base theme changed, invalidates the verify cache of this theme and of every
        /// theme derived from it, then calls OnThemeChanged once on each affected web flow. The
        /// debug check expects each flow to be found through only one theme.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(BaseThemePropertyMetadata))
            {
                var themes = GetSelfAndDependantThemes();
                var webflowsToCall = new System.Collections.Generic.HashSet<NRFlows.WebFlow>();
                foreach (var theme in themes)
                {
                    theme.InvalidateSelfVerifyCache();
                    foreach (var webflow in theme.GetAffectedWebFlows())
                    {
                        DebugExtensions.AndCheckResult(webflowsToCall.Add(webflow));
                    }
                }

                foreach (var webflow in webflowsToCall)
                {
                    webflow.OnThemeChanged();
                }
            }
        }

        /// <summary>
        /// Grows the set from this theme through themes that list a set member among their
        /// referers, which includes themes using it as base theme, until a pass adds nothing. For
        /// example, C based on B based on A, called on A: {A} becomes {A, B}, then {A, B, C}, then
        /// stays the same. Cycles end because the set only grows.
        /// </summary>
        protected System.Collections.Generic.HashSet<AbstractTheme> GetSelfAndDependantThemes()
        {
            var themes = new System.Collections.Generic.HashSet<AbstractTheme>();

            themes.Add(this);

            int currentDependantThemesCount;

            do
            {
                currentDependantThemesCount = themes.Count;
                // Iterates over an array snapshot because adding to a HashSet while enumerating it
                // throws InvalidOperationException.
                foreach (AbstractTheme baseTheme in themes.ToArray())
                {
                    themes.AddRange(baseTheme.ReferersOfType<AbstractTheme>());
                }
            } while (themes.Count != currentDependantThemesCount);

            return themes;
        }
        #endregion

        #region ThemeGridExtensions related methods

        /// <summary>
        /// Only Desktop mode derives the total: columns × (column width + gutter) − one gutter. For
        /// example, 12 × (60 + 20) − 20 = 940. In other modes GridWidth keeps its last value.
        /// </summary>
        public void ComputeGridProperties()
        {
            if (UseGrid == GridType.Desktop)
            {
                GridWidth = (GridColumns * (ColumnWidth + GutterWidth)) - GutterWidth;
            }
        }

        #endregion

        #region ThemeCache

        /// <summary>
        /// Aggregated amount of CSS embed in the theme and all its base themes.
        /// </summary>
        public int AggregatedStyleSheetLength { get { return CalculateAggregatedStyleSheetLength(new System.Collections.Generic.HashSet<AbstractTheme>()); } }

        /// <summary>
        /// Adds this theme's effective style sheet length to the aggregated length of its base
        /// theme, walking down the chain. The visited set makes a theme met a second time add 0, so
        /// a base-theme cycle ends. For example, 100 characters over a base with 50 gives 150, and
        /// a missing style sheet counts as 0.
        /// </summary>
        private int CalculateAggregatedStyleSheetLength(System.Collections.Generic.HashSet<AbstractTheme> visited)
        {
            if (visited.Contains(this)) // check for dependency cycles
            {
                return 0;
            }
            visited.Add(this);

            AbstractTheme styledObj = this;

            int? themeStyle = (this == null) ? (int?)null : ((ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet)styledObj).StyleSheet?.EffectiveValue.Length;
            return (themeStyle ?? 0) + (BaseTheme?.CalculateAggregatedStyleSheetLength(visited) ?? 0);
        }

        #endregion

        #region ITheme Members

        /// <summary>
        /// Always false as ServiceStudio does not use mobile themes.
        /// </summary>
        bool ServiceStudio.Model.Interfaces.ITheme.Mobile
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsMobile
        {
            get
            {
                // Reads through the explicit ITheme.Mobile implementation, which returns false
                // here.
                return ((ServiceStudio.Model.Interfaces.ITheme)this).Mobile;
            }
        }

        #endregion

        #region IObjectWithInvisibleWebStyleSheet Members

        AbstractStyleSheet IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet
        {
            get { throw new System.InvalidOperationException(); }
        }

        /// <summary>
        /// True only for the theme that BaseThemeLoopSequence chooses to report a cycle. Other
        /// members of the same cycle and themes leading into it return false.
        /// </summary>
        public bool HasLoop
        {
            get
            {
                return !StringUtils.IsEmpty(BaseThemeLoopSequence());
            }
        }

        public bool HasErrorHandlingDefined { get { return false; } }

        #endregion

        #region ThemeValues

        /// <summary>
        /// Linear scan with ordinal, case-sensitive name equality. The first matching entry's value
        /// is returned, and null means no entry matched.
        /// </summary>
        public string TryToGetThemeValue(string name)
        {
            foreach (var themeValues in ThemeStyleValues)
            {
                if (themeValues.PropertyName == name)
                {
                    return themeValues.PropertyValue;
                }
            }

            return null;
        }

        #endregion

        #region Converts

        ServiceStudio.PluginAPI.Model.UI.IWebBlock ServiceStudio.PluginAPI.Model.UI.ITheme.LayoutBlock
        {
            // Exposes the inherited layout from GetLayout, not only this theme's own field, cast
            // to the plugin block interface.
            get { return (ServiceStudio.PluginAPI.Model.UI.IWebBlock)GetLayout(); }
        }

        IWebBlock global::ServiceStudio.Model.Interfaces.ITheme.FooterWebBlock
        {
            // Returns the theme's own footer with no base-theme fallback, unlike the layout. The
            // menu and header views below behave the same way.
            get { return FooterWebBlock; }
        }

        IWebBlock global::ServiceStudio.Model.Interfaces.ITheme.MenuWebBlock
        {
            get { return MenuWebBlock; }
        }

        IWebBlock global::ServiceStudio.Model.Interfaces.ITheme.HeaderWebBlock
        {
            get { return HeaderWebBlock; }
        }

        /// <summary>
        /// Routes the interface call to GetLayout, so it also falls back through base themes.
        /// </summary>
        IWebBlock global::ServiceStudio.Model.Interfaces.ITheme.GetLayout()
        {
            return GetLayout();
        }

        #endregion
    }
}
