/*
 * Holds the private setters through which a theme changes its base theme, its grid layout numbers,
 * the page layouts and header, menu and footer web blocks it points to, and its true and false
 * images. Every setter returns at once when the new value equals the stored one. Otherwise it
 * takes the object's write lock, hands the field's getter, setter and PropertyCSharpType to
 * Operations.CreateChangeField while the old value is still in place, stores the value, raises
 * OnPropertyUpdate with that property's metadata and releases the lock in a finally block.
 * Reference setters also move this theme's referer entry from the old target to the new one. When
 * a reference is cleared because its target was replaced, they keep the old target as a
 * PreviousValue, which the paired SetPrevious...Value setter registers as a named reference with
 * OwnerESpace.
 */
using System.Diagnostics.CodeAnalysis;
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.Model {
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    [SuppressMessage("Microsoft.Design", "CA1017")]
    public abstract partial class AbstractTheme : AbstractObject,
        BridaNia.Model.UI.IThemeSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.Web.IWebThemeSignature,
        ServiceStudio.PluginAPI.Model.UI.ITheme,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICustomCommandTarget,
        IReferedByName,
        IObject,
        ITrackableObject,
        ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.Model.Interfaces.ITheme,
        IObjectWithPropertiesReferedByName,
        IReferer,
        IObjectWithWebStyleSheet,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithThemeValues,
        IObjectWithDescription,
        IObjectWithWritableName,
        IObjectWithModelFolder {
        #region Fields

        /// <summary>
        /// Changes the theme this one builds on and keeps referer links and the remembered previous
        /// base theme in step. For example, with base B replaced, SetBaseTheme(null,
        /// SetReason.ReferenceReplaced) removes this theme from B's referers and stores
        /// PreviousValue(this, B). A later SetBaseTheme(C, ...) adds this theme to C's referers and
        /// clears the PreviousValue.
        /// </summary>
        private void SetBaseTheme(AbstractTheme value, SetReason reason) {
            // Reference comparison: assigning the same theme again records nothing, fires no
            // update and leaves referers untouched.
            if (_baseTheme != value) {
                // The lock covers the record, the field write, the referer moves and the
                // notification, so they happen as one step for this object.
                EnterWriteLock();

                try {
                    // The old target is captured before the field is overwritten, because it is
                    // needed afterwards for RemoveReferer and for building the PreviousValue.
                    AbstractTheme oldValue = _baseTheme;
                    // Called while _baseTheme still holds the old value, so anything reading
                    // through the getter at this point sees the value being replaced rather than
                    // the new one.
                    Operations.CreateChangeField(this,
                        _baseThemeGetter,
                        _baseThemeSetter,
                        BaseThemePropertyDescriptor.PropertyCSharpType);
                    _baseTheme = value;

                    // The new target learns of this referer before the old one forgets it. When
                    // value is null only the old side runs, and when the old value was null only
                    // the new side runs.
                    if (_baseTheme != null) {
                        _baseTheme.AddReferer(this);
                    }

                    // oldValue cannot equal value here, because the outer check already excluded
                    // that case, so this never removes the referer that was just added.
                    if (oldValue != null) {
                        oldValue.RemoveReferer(this);
                    }

                    // A null value counts as losing the reference only when the reason is
                    // ReferenceReplaced and the theme is not IsZombie. Any other reason that
                    // clears the field leaves the stored PreviousValue as it was.
                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            // oldValue is non-null in this branch, since value is null and
                            // differed from it, so the PreviousValue always wraps a real theme.
                            IReferedByName previousValue = oldValue;
                            // Assigned through the property rather than the field, so the
                            // named-reference bookkeeping for the previous value follows whatever
                            // that property does.
                            PreviousBaseThemeValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        // A concrete base theme makes any remembered earlier target obsolete.
                        PreviousBaseThemeValue = null;
                    }

                    // Raised after the referers and the PreviousValue are settled, so listeners
                    // see a consistent state.
                    OnPropertyUpdate(BaseThemePropertyMetadata);
                }

                finally {
                    // Runs even if CreateChangeField, the referer calls or a listener throws, so
                    // the write lock is never left held.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Replaces the remembered base theme kept after a replaced reference. The outgoing
        /// PreviousValue is unregistered from OwnerESpace before the change is recorded, and the
        /// incoming one is registered only after it is stored. At most one named reference per
        /// property is therefore registered for this theme at any time.
        /// </summary>
        private void SetPreviousBaseThemeValue(PreviousValue value, SetReason reason) {
            if (_previousBaseThemeValue != value) {
                EnterWriteLock();

                try {
                    // Null means nothing was registered, so there is nothing to undo; the same
                    // applies to the register call below when value is null.
                    if (_previousBaseThemeValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousBaseThemeValue);
                    }

                    // Recorded after the unregister step but before the field changes, so the
                    // getter still returns the outgoing PreviousValue.
                    Operations.CreateChangeField(this,
                        _previousBaseThemeValueGetter,
                        _previousBaseThemeValueSetter,
                        PreviousBaseThemeValuePropertyDescriptor.PropertyCSharpType);
                    _previousBaseThemeValue = value;

                    if (_previousBaseThemeValue != null) {
                        // OwnerESpace is read inside the lock each time. The register and
                        // unregister calls go to whichever space owns the theme when this runs.
                        OwnerESpace.RegisterNamedReference(this, _previousBaseThemeValue);
                    }

                    // Listeners are told last, after registration, so they can already look the
                    // new named reference up.
                    OnPropertyUpdate(PreviousBaseThemeValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores which grid kind the theme uses. Being an enum, equal members compare equal, so
        /// re-selecting the current GridType is a no-op.
        /// </summary>
        private void SetUseGrid(global::BridaNia.Model.Implementation.Enumerations.GridType value, SetReason reason) {
            if (_useGrid != value) {
                EnterWriteLock();

                try {
                    // The getter, setter and descriptor type are all those of the grid-type field,
                    // so whatever CreateChangeField keeps for this change applies to _useGrid
                    // only.
                    Operations.CreateChangeField(this,
                        _useGridGetter,
                        _useGridSetter,
                        UseGridPropertyDescriptor.PropertyCSharpType);
                    _useGrid = value;

                    OnPropertyUpdate(UseGridPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the number of grid columns. Values are taken as given: zero or negative counts
        /// pass straight through to the field and to listeners.
        /// </summary>
        private void SetGridColumns(int value, SetReason reason) {
            if (_gridColumns != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _gridColumnsGetter,
                        _gridColumnsSetter,
                        GridColumnsPropertyDescriptor.PropertyCSharpType);
                    // Written only after the change is recorded, so the value before this line is
                    // the one that can be recovered.
                    _gridColumns = value;

                    OnPropertyUpdate(GridColumnsPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the column width. The same plain int pattern as the other grid numbers applies:
        /// one record, one write and one notification per actual change.
        /// </summary>
        private void SetColumnWidth(int value, SetReason reason) {
            if (_columnWidth != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _columnWidthGetter,
                        _columnWidthSetter,
                        ColumnWidthPropertyDescriptor.PropertyCSharpType);
                    _columnWidth = value;

                    OnPropertyUpdate(ColumnWidthPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the gutter width between columns. An equal value returns before the lock, so
        /// repeated identical assignments cost only a comparison.
        /// </summary>
        private void SetGutterWidth(int value, SetReason reason) {
            if (_gutterWidth != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _gutterWidthGetter,
                        _gutterWidthSetter,
                        GutterWidthPropertyDescriptor.PropertyCSharpType);
                    _gutterWidth = value;

                    // Fired while the write lock is still held, so listeners run inside the lock
                    // scope.
                    OnPropertyUpdate(GutterWidthPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the overall grid width. It is kept independently of the column and gutter widths:
        /// setting one does not recompute or check the others.
        /// </summary>
        private void SetGridWidth(int value, SetReason reason) {
            if (_gridWidth != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _gridWidthGetter,
                        _gridWidthSetter,
                        GridWidthPropertyDescriptor.PropertyCSharpType);
                    _gridWidth = value;

                    OnPropertyUpdate(GridWidthPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the gutter as a percentage. The int is stored as given, with no clamping to
        /// 0–100.
        /// </summary>
        private void SetGutterPercentage(int value, SetReason reason) {
            if (_gutterPercentage != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _gutterPercentageGetter,
                        _gutterPercentageSetter,
                        GutterPercentagePropertyDescriptor.PropertyCSharpType);
                    // Assignment happens between the record and the notification, just as in every
                    // other setter here.
                    _gutterPercentage = value;

                    OnPropertyUpdate(GutterPercentagePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the optional minimum width, where null means no value. The lifted comparison
        /// treats null and null as equal and null versus 0 as different. So clearing an
        /// already-null minimum does nothing, while changing 0 to null records a change.
        /// </summary>
        private void SetMinWidth(int? value, SetReason reason) {
            if (_minWidth != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _minWidthGetter,
                        _minWidthSetter,
                        MinWidthPropertyDescriptor.PropertyCSharpType);
                    // The nullable itself is stored, so null survives as null rather than becoming
                    // 0.
                    _minWidth = value;

                    OnPropertyUpdate(MinWidthPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Stores the optional maximum width with the same nullable rules as the minimum. Neither
        /// setter compares the two values, so a maximum below the minimum is accepted.
        /// </summary>
        private void SetMaxWidth(int? value, SetReason reason) {
            if (_maxWidth != value) {
                EnterWriteLock();

                try {
                    Operations.CreateChangeField(this,
                        _maxWidthGetter,
                        _maxWidthSetter,
                        MaxWidthPropertyDescriptor.PropertyCSharpType);
                    _maxWidth = value;

                    // Notifies with the MaxWidth metadata only; listeners of MinWidth are not
                    // informed.
                    OnPropertyUpdate(MaxWidthPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Points the theme at the web block used as its normal page layout. IServerWebBlock
        /// exposes AsAbstractObject, which is where AddReferer and RemoveReferer live, so both
        /// calls go through it.
        /// </summary>
        private void SetNormalPageLayout(IServerWebBlock value, SetReason reason) {
            if (_normalPageLayout != value) {
                EnterWriteLock();

                try {
                    // Kept as the interface type; it is turned into IReferedByName below when
                    // wrapped as a PreviousValue.
                    IServerWebBlock oldValue = _normalPageLayout;
                    Operations.CreateChangeField(this,
                        _normalPageLayoutGetter,
                        _normalPageLayoutSetter,
                        NormalPageLayoutPropertyDescriptor.PropertyCSharpType);
                    _normalPageLayout = value;

                    if (_normalPageLayout != null) {
                        // Registers this theme as a referer of the newly chosen block, so the
                        // block knows it is in use.
                        _normalPageLayout.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        // The replaced block drops this theme as a referer only after the new link
                        // exists.
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        // Remembers the lost layout only for ReferenceReplaced on a theme not
                        // marked IsZombie. Clearing for any other reason keeps whatever
                        // PreviousNormalPageLayoutValue already held.
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            PreviousNormalPageLayoutValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        // Choosing any layout forgets the remembered one.
                        PreviousNormalPageLayoutValue = null;
                    }

                    OnPropertyUpdate(NormalPageLayoutPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the remembered normal page layout registered by name with OwnerESpace. The old
        /// entry is unregistered before recording and the new one registered after storing.
        /// </summary>
        private void SetPreviousNormalPageLayoutValue(PreviousValue value, SetReason reason) {
            if (_previousNormalPageLayoutValue != value) {
                EnterWriteLock();

                try {
                    if (_previousNormalPageLayoutValue != null) {
                        // Passing the current object lets OwnerESpace drop exactly the entry made
                        // when it was registered.
                        OwnerESpace.UnregisterNamedReference(this, _previousNormalPageLayoutValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousNormalPageLayoutValueGetter,
                        _previousNormalPageLayoutValueSetter,
                        PreviousNormalPageLayoutValuePropertyDescriptor.PropertyCSharpType);
                    _previousNormalPageLayoutValue = value;

                    if (_previousNormalPageLayoutValue != null) {
                        // Skipped for null, so clearing the remembered layout leaves nothing
                        // registered.
                        OwnerESpace.RegisterNamedReference(this, _previousNormalPageLayoutValue);
                    }

                    OnPropertyUpdate(PreviousNormalPageLayoutValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same reference pattern for the info balloon layout block: AddReferer on the new block,
        /// RemoveReferer on the old one, then PreviousValue handling.
        /// </summary>
        private void SetInfoBalloonPageLayout(IServerWebBlock value, SetReason reason) {
            if (_infoBalloonPageLayout != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _infoBalloonPageLayout;
                    Operations.CreateChangeField(this,
                        _infoBalloonPageLayoutGetter,
                        _infoBalloonPageLayoutSetter,
                        InfoBalloonPageLayoutPropertyDescriptor.PropertyCSharpType);
                    // Field updated before the referer calls, so the new block is reached through
                    // the field and the old one through oldValue.
                    _infoBalloonPageLayout = value;

                    if (_infoBalloonPageLayout != null) {
                        _infoBalloonPageLayout.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        // When both checks pass, oldValue is non-null here because value is null
                        // and differed from it.
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            PreviousInfoBalloonPageLayoutValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        // Setting a non-null balloon layout always clears its remembered
                        // predecessor.
                        PreviousInfoBalloonPageLayoutValue = null;
                    }

                    OnPropertyUpdate(InfoBalloonPageLayoutPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Maintains the named-reference registration for the remembered info balloon layout.
        /// </summary>
        private void SetPreviousInfoBalloonPageLayoutValue(PreviousValue value, SetReason reason) {
            if (_previousInfoBalloonPageLayoutValue != value) {
                EnterWriteLock();

                try {
                    if (_previousInfoBalloonPageLayoutValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousInfoBalloonPageLayoutValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousInfoBalloonPageLayoutValueGetter,
                        _previousInfoBalloonPageLayoutValueSetter,
                        PreviousInfoBalloonPageLayoutValuePropertyDescriptor.PropertyCSharpType);
                    // Stored between unregistering the old entry and registering the new one, so
                    // OwnerESpace never holds both entries at the same time.
                    _previousInfoBalloonPageLayoutValue = value;

                    if (_previousInfoBalloonPageLayoutValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousInfoBalloonPageLayoutValue);
                    }

                    OnPropertyUpdate(PreviousInfoBalloonPageLayoutValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Handles the popup editor layout block with the same add-then-remove referer order and
        /// PreviousValue rule.
        /// </summary>
        private void SetPopupEditorPageLayout(IServerWebBlock value, SetReason reason) {
            if (_popupEditorPageLayout != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _popupEditorPageLayout;
                    Operations.CreateChangeField(this,
                        _popupEditorPageLayoutGetter,
                        _popupEditorPageLayoutSetter,
                        PopupEditorPageLayoutPropertyDescriptor.PropertyCSharpType);
                    // From here on the block reached through the field is the new one, and
                    // oldValue is the only handle on the block being released.
                    _popupEditorPageLayout = value;

                    if (_popupEditorPageLayout != null) {
                        _popupEditorPageLayout.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            // The wrapped old block is what PreviousPopupEditorPageLayoutValue
                            // will register with OwnerESpace.
                            PreviousPopupEditorPageLayoutValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousPopupEditorPageLayoutValue = null;
                    }

                    OnPropertyUpdate(PopupEditorPageLayoutPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Registers and unregisters the remembered popup editor layout as a named reference.
        /// </summary>
        private void SetPreviousPopupEditorPageLayoutValue(PreviousValue value, SetReason reason) {
            if (_previousPopupEditorPageLayoutValue != value) {
                EnterWriteLock();

                try {
                    if (_previousPopupEditorPageLayoutValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousPopupEditorPageLayoutValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousPopupEditorPageLayoutValueGetter,
                        _previousPopupEditorPageLayoutValueSetter,
                        PreviousPopupEditorPageLayoutValuePropertyDescriptor.PropertyCSharpType);
                    // Assigned after CreateChangeField, so the recorded getter still saw the
                    // outgoing value.
                    _previousPopupEditorPageLayoutValue = value;

                    if (_previousPopupEditorPageLayoutValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousPopupEditorPageLayoutValue);
                    }

                    OnPropertyUpdate(PreviousPopupEditorPageLayoutValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the email layout block, tracking referers and the remembered previous block like
        /// the other layouts.
        /// </summary>
        private void SetEmailLayout(IServerWebBlock value, SetReason reason) {
            if (_emailLayout != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _emailLayout;
                    Operations.CreateChangeField(this,
                        _emailLayoutGetter,
                        _emailLayoutSetter,
                        EmailLayoutPropertyDescriptor.PropertyCSharpType);
                    _emailLayout = value;

                    if (_emailLayout != null) {
                        // A block shared by several layout slots of this theme gets AddReferer
                        // once per slot that points to it.
                        _emailLayout.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            // Built only when the email layout was cleared because its block was
                            // replaced and the theme is not IsZombie.
                            PreviousEmailLayoutValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousEmailLayoutValue = null;
                    }

                    OnPropertyUpdate(EmailLayoutPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the remembered email layout registered as a named reference with OwnerESpace.
        /// </summary>
        private void SetPreviousEmailLayoutValue(PreviousValue value, SetReason reason) {
            if (_previousEmailLayoutValue != value) {
                EnterWriteLock();

                try {
                    if (_previousEmailLayoutValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousEmailLayoutValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousEmailLayoutValueGetter,
                        _previousEmailLayoutValueSetter,
                        PreviousEmailLayoutValuePropertyDescriptor.PropertyCSharpType);
                    // The stored value is exactly what the register call below receives.
                    _previousEmailLayoutValue = value;

                    if (_previousEmailLayoutValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousEmailLayoutValue);
                    }

                    OnPropertyUpdate(PreviousEmailLayoutValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the header web block. RemoveReferer on the old block runs only after AddReferer on
        /// the new one.
        /// </summary>
        private void SetHeaderWebBlock(IServerWebBlock value, SetReason reason) {
            if (_headerWebBlock != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _headerWebBlock;
                    Operations.CreateChangeField(this,
                        _headerWebBlockGetter,
                        _headerWebBlockSetter,
                        HeaderWebBlockPropertyDescriptor.PropertyCSharpType);
                    _headerWebBlock = value;

                    if (_headerWebBlock != null) {
                        _headerWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            // The previous header block stays findable by name through
                            // PreviousHeaderWebBlockValue after the reference itself is null.
                            PreviousHeaderWebBlockValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousHeaderWebBlockValue = null;
                    }

                    OnPropertyUpdate(HeaderWebBlockPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Swaps the named-reference registration for the remembered header block.
        /// </summary>
        private void SetPreviousHeaderWebBlockValue(PreviousValue value, SetReason reason) {
            if (_previousHeaderWebBlockValue != value) {
                EnterWriteLock();

                try {
                    if (_previousHeaderWebBlockValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousHeaderWebBlockValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousHeaderWebBlockValueGetter,
                        _previousHeaderWebBlockValueSetter,
                        PreviousHeaderWebBlockValuePropertyDescriptor.PropertyCSharpType);
                    _previousHeaderWebBlockValue = value;

                    if (_previousHeaderWebBlockValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousHeaderWebBlockValue);
                    }

                    // Reported after registration so listeners can find the new named reference.
                    OnPropertyUpdate(PreviousHeaderWebBlockValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the menu web block with the same referer and previous-value handling as the header
        /// and footer.
        /// </summary>
        private void SetMenuWebBlock(IServerWebBlock value, SetReason reason) {
            if (_menuWebBlock != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _menuWebBlock;
                    Operations.CreateChangeField(this,
                        _menuWebBlockGetter,
                        _menuWebBlockSetter,
                        MenuWebBlockPropertyDescriptor.PropertyCSharpType);
                    _menuWebBlock = value;

                    if (_menuWebBlock != null) {
                        _menuWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        // oldValue differs from value, so this never removes the referer that was
                        // just added to the new block.
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            PreviousMenuWebBlockValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousMenuWebBlockValue = null;
                    }

                    OnPropertyUpdate(MenuWebBlockPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Swaps the remembered menu block's named-reference registration with OwnerESpace.
        /// </summary>
        private void SetPreviousMenuWebBlockValue(PreviousValue value, SetReason reason) {
            if (_previousMenuWebBlockValue != value) {
                EnterWriteLock();

                try {
                    if (_previousMenuWebBlockValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousMenuWebBlockValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousMenuWebBlockValueGetter,
                        _previousMenuWebBlockValueSetter,
                        PreviousMenuWebBlockValuePropertyDescriptor.PropertyCSharpType);
                    // A null value leaves only the unregister step in effect.
                    _previousMenuWebBlockValue = value;

                    if (_previousMenuWebBlockValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousMenuWebBlockValue);
                    }

                    OnPropertyUpdate(PreviousMenuWebBlockValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the footer web block; the outer equality check compares references, not block
        /// contents.
        /// </summary>
        private void SetFooterWebBlock(IServerWebBlock value, SetReason reason) {
            if (_footerWebBlock != value) {
                EnterWriteLock();

                try {
                    IServerWebBlock oldValue = _footerWebBlock;
                    Operations.CreateChangeField(this,
                        _footerWebBlockGetter,
                        _footerWebBlockSetter,
                        FooterWebBlockPropertyDescriptor.PropertyCSharpType);
                    _footerWebBlock = value;

                    if (_footerWebBlock != null) {
                        _footerWebBlock.AsAbstractObject.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.AsAbstractObject.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            PreviousFooterWebBlockValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        // Any non-null footer makes the remembered previous footer obsolete and
                        // clears it.
                        PreviousFooterWebBlockValue = null;
                    }

                    OnPropertyUpdate(FooterWebBlockPropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the remembered footer block registered by name, removing the old registration
        /// first.
        /// </summary>
        private void SetPreviousFooterWebBlockValue(PreviousValue value, SetReason reason) {
            if (_previousFooterWebBlockValue != value) {
                EnterWriteLock();

                try {
                    if (_previousFooterWebBlockValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousFooterWebBlockValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousFooterWebBlockValueGetter,
                        _previousFooterWebBlockValueSetter,
                        PreviousFooterWebBlockValuePropertyDescriptor.PropertyCSharpType);
                    _previousFooterWebBlockValue = value;

                    if (_previousFooterWebBlockValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousFooterWebBlockValue);
                    }

                    // The final step inside the lock; ExitWriteLock follows in the finally block.
                    OnPropertyUpdate(PreviousFooterWebBlockValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the image used for the true case. AbstractImage is called directly with AddReferer
        /// and RemoveReferer, without going through AsAbstractObject.
        /// </summary>
        private void SetTrueImage(AbstractImage value, SetReason reason) {
            if (_trueImage != value) {
                EnterWriteLock();

                try {
                    AbstractImage oldValue = _trueImage;
                    Operations.CreateChangeField(this,
                        _trueImageGetter,
                        _trueImageSetter,
                        TrueImagePropertyDescriptor.PropertyCSharpType);
                    _trueImage = value;

                    if (_trueImage != null) {
                        // The new image lists this theme among its referers before the old image
                        // drops it.
                        _trueImage.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.RemoveReferer(this);
                    }

                    if (value == null) {
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            // PreviousValue wraps the old image as an IReferedByName, the same
                            // form used for the base theme and the blocks.
                            PreviousTrueImageValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousTrueImageValue = null;
                    }

                    OnPropertyUpdate(TrueImagePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Registers the remembered true image as a named reference and unregisters the one it
        /// replaces.
        /// </summary>
        private void SetPreviousTrueImageValue(PreviousValue value, SetReason reason) {
            if (_previousTrueImageValue != value) {
                EnterWriteLock();

                try {
                    if (_previousTrueImageValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousTrueImageValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousTrueImageValueGetter,
                        _previousTrueImageValueSetter,
                        PreviousTrueImageValuePropertyDescriptor.PropertyCSharpType);
                    _previousTrueImageValue = value;

                    if (_previousTrueImageValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousTrueImageValue);
                    }

                    // The PreviousTrueImageValue metadata is raised separately from
                    // TrueImagePropertyMetadata.
                    OnPropertyUpdate(PreviousTrueImageValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Sets the image used for the false case with the same referer order and ReferenceReplaced
        /// rule as the true image.
        /// </summary>
        private void SetFalseImage(AbstractImage value, SetReason reason) {
            if (_falseImage != value) {
                EnterWriteLock();

                try {
                    AbstractImage oldValue = _falseImage;
                    Operations.CreateChangeField(this,
                        _falseImageGetter,
                        _falseImageSetter,
                        FalseImagePropertyDescriptor.PropertyCSharpType);
                    _falseImage = value;

                    if (_falseImage != null) {
                        _falseImage.AddReferer(this);
                    }

                    if (oldValue != null) {
                        oldValue.RemoveReferer(this);
                    }

                    if (value == null) {
                        // With any other reason, such as a plain clear, PreviousFalseImageValue
                        // keeps its old content.
                        if (reason == SetReason.ReferenceReplaced && IsZombie == false) {
                            IReferedByName previousValue = oldValue;
                            PreviousFalseImageValue = new PreviousValue(this, previousValue);
                        }
                    }
                    else {
                        PreviousFalseImageValue = null;
                    }

                    OnPropertyUpdate(FalseImagePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Last of the previous-value setters: it unregisters the old remembered false image,
        /// records the change, stores the new one, registers it and then notifies.
        /// </summary>
        private void SetPreviousFalseImageValue(PreviousValue value, SetReason reason) {
            if (_previousFalseImageValue != value) {
                EnterWriteLock();

                try {
                    if (_previousFalseImageValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousFalseImageValue);
                    }

                    Operations.CreateChangeField(this,
                        _previousFalseImageValueGetter,
                        _previousFalseImageValueSetter,
                        PreviousFalseImageValuePropertyDescriptor.PropertyCSharpType);
                    _previousFalseImageValue = value;

                    if (_previousFalseImageValue != null) {
                        // Register is skipped for null, so clearing leaves no named reference for
                        // the false image.
                        OwnerESpace.RegisterNamedReference(this, _previousFalseImageValue);
                    }

                    OnPropertyUpdate(PreviousFalseImageValuePropertyMetadata);
                }

                finally {
                    ExitWriteLock();
                }
            }
        }

        #endregion
    }
}
