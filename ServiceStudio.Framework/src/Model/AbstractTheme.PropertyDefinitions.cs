/*
 * Holds the backing fields of a theme model object and builds, once per class, the static
 * definitions that let generic property code read and write each persisted property. Each property
 * gets a pair of private static delegates that touch the raw field, a PropertyMetadata record, and
 * a typed descriptor whose getter and setter go through the instance's public members instead.
 * Each reference to another theme, web block or image is paired with a PreviousValue field, and
 * the descriptor for that companion is handed the main descriptor object. Static initializers run
 * in the order they appear, so a descriptor that receives another descriptor must be declared
 * after it.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Drawing;
    using Newtonsoft.Json;
    using BridaNia.Model;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Plugins;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Undo;
    using ServiceStudio.PluginAPI.DragDrop;
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;


    public abstract partial class AbstractTheme : AbstractObject,
        BridaNia.Model.UI.IThemeSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.UI.Web.IWebThemeSignature,
        ServiceStudio.PluginAPI.Model.UI.ITheme,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IReferedByName,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.Model.Interfaces.ITheme,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer,
        ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithThemeValues,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithModelFolder
    {
        /// <summary>
        /// A mutable public static rather than a const or readonly field, so any assignment changes
        /// the value for every caller in the process; it starts at 100.
        /// </summary>
        public static int MaxGridValue = 100;

        #region Fields

        // The raw storage of the persisted properties; the setters, the serializers and the
        // reference handling work on these fields directly.
        private string _name;
        /// <summary>
        /// Like every field here, starts at default(T) when an instance is built: null for strings
        /// and references, false for _mobile, 0 for the ints and null for the nullable widths.
        /// </summary>
        private string _description;
        private bool _mobile;
        private AbstractTheme _baseTheme;
        /// <summary>
        /// Companion slot for _baseTheme. Each reference field in this list is followed by one of
        /// these, and both are reached through the same reference descriptor's four accessor
        /// lambdas.
        /// </summary>
        private PreviousValue _previousBaseThemeValue;
        /// <summary>
        /// Starts at the enum member whose underlying value is 0 until something assigns it; the
        /// "GridType.Inherited" text in UseGridPropertyMetadata is only a constructor argument and
        /// does not set this field.
        /// </summary>
        private BridaNia.Model.Implementation.Enumerations.GridType _useGrid;
        /// <summary>
        /// Starts at 0, not 12. The "12" in GridColumnsPropertyMetadata is a string passed to the
        /// metadata and is never written into this field by anything in these definitions.
        /// </summary>
        private int _gridColumns;
        private int _columnWidth;
        private int _gutterWidth;
        /// <summary>
        /// Backing value for the read-only "Total Width" descriptor, which is built with a null
        /// setter, so property-grid edits can't reach it; only code that writes the field or the
        /// property directly changes it.
        /// </summary>
        private int _gridWidth;
        private int _gutterPercentage;
        /// <summary>
        /// Nullable so that "no value" stays distinct from 0; the matching descriptors use
        /// PropertyType.Number_Integer_Allow_Empty and a default lambda that returns null.
        /// </summary>
        private System.Nullable<int> _minWidth;
        private System.Nullable<int> _maxWidth;
        /// <summary>
        /// Layout and block references are stored through the IServerWebBlock interface, so any
        /// implementing type can be held here without a cast.
        /// </summary>
        private ServiceStudio.Model.Interfaces.IServerWebBlock _normalPageLayout;
        private PreviousValue _previousNormalPageLayoutValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _infoBalloonPageLayout;
        private PreviousValue _previousInfoBalloonPageLayoutValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _popupEditorPageLayout;
        private PreviousValue _previousPopupEditorPageLayoutValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _emailLayout;
        private PreviousValue _previousEmailLayoutValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _headerWebBlock;
        private PreviousValue _previousHeaderWebBlockValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _menuWebBlock;
        private PreviousValue _previousMenuWebBlockValue;
        private ServiceStudio.Model.Interfaces.IServerWebBlock _footerWebBlock;
        private PreviousValue _previousFooterWebBlockValue;
        /// <summary>
        /// Image references use AbstractImage, a concrete base type, unlike the web block fields
        /// above, which are typed by interface.
        /// </summary>
        private AbstractImage _trueImage;
        private PreviousValue _previousTrueImageValue;
        private AbstractImage _falseImage;
        private PreviousValue _previousFalseImageValue;
        private AbstractImage _infoBalloonImage;
        private PreviousValue _previousInfoBalloonImageValue;
        /// <summary>
        /// The only reference field without a PreviousValue companion; its descriptor is built with
        /// just a getter and a setter.
        /// </summary>
        private AbstractModelFolder _folder;

        #endregion

        #region PropertyDefinition

        #region Name

        /// <summary>
        /// Reads the backing field directly, skipping whatever logic the public Name property has;
        /// the descriptor below uses obj.Name instead.
        /// </summary>
        private static Func<AbstractTheme, string> _nameGetter = obj => obj._name;

        /// <summary>
        /// Writes the field directly; unlike NamePropertyDescriptor's setter it does not go through
        /// SetName, so any side effects of SetName are skipped.
        /// </summary>
        private static Action<AbstractTheme, string> _nameSetter = (obj, val) => obj._name = val;

        /// <summary>
        /// Built once for the class and returned by the descriptor's lambda for every instance. The
        /// long run of booleans is positional, so adding, removing or reordering a PropertyMetadata
        /// parameter silently shifts every flag in every definition here.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name",
			true,
            string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

        /// <summary>
        /// The named arguments here mark the positions used by every other PropertyDescriptorInfo
        /// call: type, name, display name, an unnamed null, group, then isReadOnly. Its setter
        /// calls SetName rather than assigning a Name property, and its default lambda always
        /// returns null.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractTheme> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(
			PropertyType.Text,
			name: "Name",
			displayName: "Name",
			null,
			group: null,
			isReadOnly: false,
			false,
			false,
			true,
			true,
			false,
			false,
			obj => null ),
			(o) => NamePropertyMetadata,
			obj => obj.Name,
			(obj, val) => obj.SetName(val) );

        #endregion

        #region Description

        /// <summary>
        /// Direct field access, as with the Name delegates; it bypasses the Description property
        /// that the descriptor uses.
        /// </summary>
        private static Func<AbstractTheme, string> _descriptionGetter = obj => obj._description;

        private static Action<AbstractTheme, string> _descriptionSetter = (obj, val) => obj._description = val;

        /// <summary>
        /// Same shape as NamePropertyMetadata but with different values in several boolean
        /// positions; compare the rows column by column before copying one as a template.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description",
			true,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Written without named arguments, so position alone decides meaning: the fifth value is
        /// the group (null) and the sixth is isReadOnly (false), matching the named layout in
        /// NamePropertyDescriptor.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<AbstractTheme> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null),
			(o) => DescriptionPropertyMetadata,
			obj => obj.Description,
			(obj, val) => obj.Description = val );

        #endregion

        #region Mobile

        /// <summary>
        /// Reads _mobile without going through the Mobile property.
        /// </summary>
        private static Func<AbstractTheme, bool> _mobileGetter = obj => obj._mobile;

        /// <summary>
        /// Stores into _mobile directly, bypassing the Mobile property setter.
        /// </summary>
        private static Action<AbstractTheme, bool> _mobileSetter = (obj, val) => obj._mobile = val;

        /// <summary>
        /// The only metadata row in this file with true in the twelfth boolean position; every
        /// other row has false there.
        /// </summary>
        public static readonly PropertyMetadata MobilePropertyMetadata = new PropertyMetadata("Mobile", "Mobile",
			true,
            string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, false, null);

        /// <summary>
        /// Its default lambda returns the constant false for every instance, unlike the grid
        /// descriptors, whose defaults are read from each instance.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<AbstractTheme> MobilePropertyDescriptor = new BooleanPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.Boolean, "Mobile", "Mobile", null, null, false, false, false, true, true, false, false, obj => false),
			(o) => MobilePropertyMetadata,
			obj => obj.Mobile,
			(obj, val) => obj.Mobile = val );

        #endregion

        #region BaseTheme

        /// <summary>
        /// The property's type is AbstractTheme itself, so one theme holds a reference to another
        /// theme through this field.
        /// </summary>
        private static Func<AbstractTheme, AbstractTheme> _baseThemeGetter = obj => obj._baseTheme;

        /// <summary>
        /// Assigns _baseTheme without touching _previousBaseThemeValue; the descriptor keeps the
        /// pair in step through its separate previous-value lambdas.
        /// </summary>
        private static Action<AbstractTheme, AbstractTheme> _baseThemeSetter = (obj, val) => obj._baseTheme = val;

        public static readonly PropertyMetadata BaseThemePropertyMetadata = new PropertyMetadata("BaseTheme", "BaseTheme",
			true,
            string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Reference descriptors take four lambdas: value getter, value setter, previous-value
        /// getter and previous-value setter, all routed through public properties rather than
        /// through the raw delegates above.
        /// </summary>
        public static readonly ThemePropertyDescriptor<AbstractTheme> BaseThemePropertyDescriptor = new ThemePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.Reference, "BaseTheme", "Base Theme", null, null, false, false, false, true, true, true, false, obj => null),
			(o) => BaseThemePropertyMetadata,
			obj => obj.BaseTheme,
			(obj, val) => obj.BaseTheme = val,
			obj => obj.PreviousBaseThemeValue,
			(obj, val) => obj.PreviousBaseThemeValue = val );

        #endregion

        #region PreviousBaseThemeValue

        /// <summary>
        /// Reads the companion slot without using the PreviousBaseThemeValue property.
        /// </summary>
        private static Func<AbstractTheme, PreviousValue> _previousBaseThemeValueGetter = obj => obj._previousBaseThemeValue;

        private static Action<AbstractTheme, PreviousValue> _previousBaseThemeValueSetter = (obj, val) => obj._previousBaseThemeValue = val;

        /// <summary>
        /// Every Previous…Value metadata row matches this one: an empty display string, false as
        /// the third argument and true in the last boolean position, which sets them apart from the
        /// value rows.
        /// </summary>
        public static readonly PropertyMetadata PreviousBaseThemeValuePropertyMetadata = new PropertyMetadata("PreviousBaseThemeValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Built with isReadOnly true and no setter; its last argument is
        /// BaseThemePropertyDescriptor itself. That field is declared earlier, so it is already
        /// built when this initializer runs; moving this declaration above it would pass null.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousBaseThemeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousBaseThemeValue", "PreviousBaseThemeValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousBaseThemeValuePropertyMetadata,
			obj => obj.PreviousBaseThemeValue,
			BaseThemePropertyDescriptor );

        #endregion

        #region UseGrid

        /// <summary>
        /// The declared field type spells the enum with global:: while the constructor call below
        /// does not; both name the same type.
        /// </summary>
        private static Func<AbstractTheme, global::BridaNia.Model.Implementation.Enumerations.GridType> _useGridGetter = obj => obj._useGrid;

        private static Action<AbstractTheme, global::BridaNia.Model.Implementation.Enumerations.GridType> _useGridSetter = (obj, val) => obj._useGrid = val;

        /// <summary>
        /// The value rows from here to MaxWidth pass null as the second string and false as the
        /// third argument, unlike Name, Description, Mobile, BaseTheme and Folder, which pass their
        /// own name and true.
        /// </summary>
        public static readonly PropertyMetadata UseGridPropertyMetadata = new PropertyMetadata("UseGrid", null,
			false,
            "GridType.Inherited", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The default lambda casts its argument to AbstractTheme and reads UseGridDefaultValue
        /// from that instance, so the default can differ per theme; passing an object of another
        /// type throws InvalidCastException.
        /// </summary>
        public static readonly EnumPropertyDescriptor<AbstractTheme, global::BridaNia.Model.Implementation.Enumerations.GridType> UseGridPropertyDescriptor = new EnumPropertyDescriptor<AbstractTheme, BridaNia.Model.Implementation.Enumerations.GridType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "UseGrid", "Grid Type", null, "Grid", false, false, false, true, true, false, false, obj => { return ((AbstractTheme)obj).UseGridDefaultValue;}),
			(o) => UseGridPropertyMetadata,
			obj => obj.UseGrid,
			(obj, val) => obj.UseGrid = val );

        #endregion

        #region GridColumns

        /// <summary>
        /// Reads the raw column count without going through GridColumns.
        /// </summary>
        private static Func<AbstractTheme, int> _gridColumnsGetter = obj => obj._gridColumns;

        private static Action<AbstractTheme, int> _gridColumnsSetter = (obj, val) => obj._gridColumns = val;

        /// <summary>
        /// The fourth argument is the text "12"; like the other grid rows it is a string, so the
        /// int field is not typed to match it.
        /// </summary>
        public static readonly PropertyMetadata GridColumnsPropertyMetadata = new PropertyMetadata("GridColumns", null,
			false,
            "12", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Shown as "Columns" in the "Grid" group. Its default comes from GridColumnsDefaultValue
        /// on the instance, through the same cast as UseGrid's.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GridColumnsPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.NumberInteger, "GridColumns", "Columns", null, "Grid", false, false, false, true, true, false, false, obj => { return ((AbstractTheme)obj).GridColumnsDefaultValue;}),
			(o) => GridColumnsPropertyMetadata,
			obj => obj.GridColumns,
			(obj, val) => obj.GridColumns = val );

        #endregion

        #region ColumnWidth

        /// <summary>
        /// Reads _columnWidth straight from the field.
        /// </summary>
        private static Func<AbstractTheme, int> _columnWidthGetter = obj => obj._columnWidth;

        private static Action<AbstractTheme, int> _columnWidthSetter = (obj, val) => obj._columnWidth = val;

        /// <summary>
        /// Carries the text "60" in the fourth position; otherwise identical to
        /// GridColumnsPropertyMetadata.
        /// </summary>
        public static readonly PropertyMetadata ColumnWidthPropertyMetadata = new PropertyMetadata("ColumnWidth", null,
			false,
            "60", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Listed as "Column Width" under "Grid"; its per-instance default is
        /// ColumnWidthDefaultValue.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> ColumnWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.NumberInteger, "ColumnWidth", "Column Width", null, "Grid", false, false, false, true, true, false, false, obj => { return ((AbstractTheme)obj).ColumnWidthDefaultValue;}),
			(o) => ColumnWidthPropertyMetadata,
			obj => obj.ColumnWidth,
			(obj, val) => obj.ColumnWidth = val );

        #endregion

        #region GutterWidth

        /// <summary>
        /// Reads _gutterWidth straight from the field.
        /// </summary>
        private static Func<AbstractTheme, int> _gutterWidthGetter = obj => obj._gutterWidth;

        private static Action<AbstractTheme, int> _gutterWidthSetter = (obj, val) => obj._gutterWidth = val;

        /// <summary>
        /// Carries the text "20"; the remaining arguments match the other grid rows.
        /// </summary>
        public static readonly PropertyMetadata GutterWidthPropertyMetadata = new PropertyMetadata("GutterWidth", null,
			false,
            "20", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Displayed as "Gutter Width", the same text GutterPercentagePropertyDescriptor uses, so
        /// in the "Grid" group only the name tells the two apart.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GutterWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.NumberInteger, "GutterWidth", "Gutter Width", null, "Grid", false, false, false, true, true, false, false, obj => { return ((AbstractTheme)obj).GutterWidthDefaultValue;}),
			(o) => GutterWidthPropertyMetadata,
			obj => obj.GutterWidth,
			(obj, val) => obj.GutterWidth = val );

        #endregion

        #region GridWidth

        /// <summary>
        /// Reads _gridWidth directly; this is the only way these definitions read the raw total
        /// without the GridWidth property.
        /// </summary>
        private static Func<AbstractTheme, int> _gridWidthGetter = obj => obj._gridWidth;

        private static Action<AbstractTheme, int> _gridWidthSetter = (obj, val) => obj._gridWidth = val;

        /// <summary>
        /// Unlike its grid neighbours, the fourth argument is string.Empty rather than a number in
        /// text.
        /// </summary>
        public static readonly PropertyMetadata GridWidthPropertyMetadata = new PropertyMetadata("GridWidth", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Built with isReadOnly true, true in the eighth position and null for the setter, so
        /// edits through the descriptor are not possible. Its default lambda returns the constant 0
        /// instead of reading a per-instance value.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GridWidthPropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.NumberInteger, "GridWidth", "Total Width", null, "Grid", true, false, true, true, true, false, false, obj => { return 0;}),
			(o) => GridWidthPropertyMetadata,
			obj => obj.GridWidth,
			null );

        #endregion

        #region GutterPercentage

        /// <summary>
        /// Reads _gutterPercentage straight from the field.
        /// </summary>
        private static Func<AbstractTheme, int> _gutterPercentageGetter = obj => obj._gutterPercentage;

        private static Action<AbstractTheme, int> _gutterPercentageSetter = (obj, val) => obj._gutterPercentage = val;

        /// <summary>
        /// Carries the text "30"; this and the other grid rows differ only in that fourth string.
        /// </summary>
        public static readonly PropertyMetadata GutterPercentagePropertyMetadata = new PropertyMetadata("GutterPercentage", null,
			false,
            "30", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Same display text as GutterWidth. Its default comes from GutterPercentageDefaultValue on
        /// the instance.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractTheme> GutterPercentagePropertyDescriptor = new IntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.NumberInteger, "GutterPercentage", "Gutter Width", null, "Grid", false, false, false, true, true, false, false, obj => { return ((AbstractTheme)obj).GutterPercentageDefaultValue;}),
			(o) => GutterPercentagePropertyMetadata,
			obj => obj.GutterPercentage,
			(obj, val) => obj.GutterPercentage = val );

        #endregion

        #region MinWidth

        /// <summary>
        /// Returns the nullable field as is, so callers see null when no minimum was stored.
        /// </summary>
        private static Func<AbstractTheme, int?> _minWidthGetter = obj => obj._minWidth;

        private static Action<AbstractTheme, int?> _minWidthSetter = (obj, val) => obj._minWidth = val;

        /// <summary>
        /// Same argument pattern as the grid rows, with string.Empty in the fourth position.
        /// </summary>
        public static readonly PropertyMetadata MinWidthPropertyMetadata = new PropertyMetadata("MinWidth", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// NullableIntegerPropertyDescriptor over Number_Integer_Allow_Empty, with true in the
        /// eleventh position where GridColumns has false; its default lambda returns null.
        /// </summary>
        public static readonly NullableIntegerPropertyDescriptor<AbstractTheme> MinWidthPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.Number_Integer_Allow_Empty, "MinWidth", "Min. Width", null, "Grid", false, false, false, true, true, true, false, obj => null),
			(o) => MinWidthPropertyMetadata,
			obj => obj.MinWidth,
			(obj, val) => obj.MinWidth = val );

        #endregion

        #region MaxWidth

        /// <summary>
        /// Returns the nullable maximum as stored, null when empty.
        /// </summary>
        private static Func<AbstractTheme, int?> _maxWidthGetter = obj => obj._maxWidth;

        private static Action<AbstractTheme, int?> _maxWidthSetter = (obj, val) => obj._maxWidth = val;

        public static readonly PropertyMetadata MaxWidthPropertyMetadata = new PropertyMetadata("MaxWidth", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Mirrors MinWidthPropertyDescriptor in every argument except name and display text, "Max.
        /// Width".
        /// </summary>
        public static readonly NullableIntegerPropertyDescriptor<AbstractTheme> MaxWidthPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.Number_Integer_Allow_Empty, "MaxWidth", "Max. Width", null, "Grid", false, false, false, true, true, true, false, obj => null),
			(o) => MaxWidthPropertyMetadata,
			obj => obj.MaxWidth,
			(obj, val) => obj.MaxWidth = val );

        #endregion

        #region NormalPageLayout

        /// <summary>
        /// Reads the layout reference through the IServerWebBlock-typed field.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _normalPageLayoutGetter = obj => obj._normalPageLayout;

        private static Action<AbstractTheme, IServerWebBlock> _normalPageLayoutSetter = (obj, val) => obj._normalPageLayout = val;

        /// <summary>
        /// The same row pattern is reused for every web block and image reference down to
        /// InfoBalloonImage.
        /// </summary>
        public static readonly PropertyMetadata NormalPageLayoutPropertyMetadata = new PropertyMetadata("NormalPageLayout", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Its generic argument is IServerWebBlock, not AbstractTheme as in
        /// ReferedByNamePropertyDescriptor, so it is a different generic instantiation from the
        /// header and footer descriptors, although its lambdas still read obj.NormalPageLayout.
        /// Shown as "Layout" in the "Web Blocks" group.
        /// </summary>
        public static readonly LayoutWebBlockPropertyDescriptor<IServerWebBlock> NormalPageLayoutPropertyDescriptor = new LayoutWebBlockPropertyDescriptor<IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "NormalPageLayout", "Layout", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => NormalPageLayoutPropertyMetadata,
			obj => obj.NormalPageLayout,
			(obj, val) => obj.NormalPageLayout = val,
			obj => obj.PreviousNormalPageLayoutValue,
			(obj, val) => obj.PreviousNormalPageLayoutValue = val );

        #endregion

        #region PreviousNormalPageLayoutValue

        /// <summary>
        /// Reads the companion slot for the normal page layout directly.
        /// </summary>
        private static Func<AbstractTheme, PreviousValue> _previousNormalPageLayoutValueGetter = obj => obj._previousNormalPageLayoutValue;

        private static Action<AbstractTheme, PreviousValue> _previousNormalPageLayoutValueSetter = (obj, val) => obj._previousNormalPageLayoutValue = val;

        public static readonly PropertyMetadata PreviousNormalPageLayoutValuePropertyMetadata = new PropertyMetadata("PreviousNormalPageLayoutValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Receives NormalPageLayoutPropertyDescriptor, which is declared just above, so the
        /// reference is non-null when this static initializer runs.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousNormalPageLayoutValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousNormalPageLayoutValue", "PreviousNormalPageLayoutValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousNormalPageLayoutValuePropertyMetadata,
			obj => obj.PreviousNormalPageLayoutValue,
			NormalPageLayoutPropertyDescriptor );

        #endregion

        #region InfoBalloonPageLayout

        /// <summary>
        /// Reads the info balloon layout reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _infoBalloonPageLayoutGetter = obj => obj._infoBalloonPageLayout;

        private static Action<AbstractTheme, IServerWebBlock> _infoBalloonPageLayoutSetter = (obj, val) => obj._infoBalloonPageLayout = val;

        public static readonly PropertyMetadata InfoBalloonPageLayoutPropertyMetadata = new PropertyMetadata("InfoBalloonPageLayout", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Same LayoutWebBlockPropertyDescriptor shape as NormalPageLayout, with display text "Info
        /// Balloon".
        /// </summary>
        public static readonly LayoutWebBlockPropertyDescriptor<IServerWebBlock> InfoBalloonPageLayoutPropertyDescriptor = new LayoutWebBlockPropertyDescriptor<IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "InfoBalloonPageLayout", "Info Balloon", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => InfoBalloonPageLayoutPropertyMetadata,
			obj => obj.InfoBalloonPageLayout,
			(obj, val) => obj.InfoBalloonPageLayout = val,
			obj => obj.PreviousInfoBalloonPageLayoutValue,
			(obj, val) => obj.PreviousInfoBalloonPageLayoutValue = val );

        #endregion

        #region PreviousInfoBalloonPageLayoutValue

        private static Func<AbstractTheme, PreviousValue> _previousInfoBalloonPageLayoutValueGetter = obj => obj._previousInfoBalloonPageLayoutValue;

        private static Action<AbstractTheme, PreviousValue> _previousInfoBalloonPageLayoutValueSetter = (obj, val) => obj._previousInfoBalloonPageLayoutValue = val;

        public static readonly PropertyMetadata PreviousInfoBalloonPageLayoutValuePropertyMetadata = new PropertyMetadata("PreviousInfoBalloonPageLayoutValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Linked to InfoBalloonPageLayoutPropertyDescriptor; like every previous-value descriptor
        /// it is read-only and has no setter lambda.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousInfoBalloonPageLayoutValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousInfoBalloonPageLayoutValue", "PreviousInfoBalloonPageLayoutValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousInfoBalloonPageLayoutValuePropertyMetadata,
			obj => obj.PreviousInfoBalloonPageLayoutValue,
			InfoBalloonPageLayoutPropertyDescriptor );

        #endregion

        #region PopupEditorPageLayout

        /// <summary>
        /// Reads the pop-up editor layout reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _popupEditorPageLayoutGetter = obj => obj._popupEditorPageLayout;

        private static Action<AbstractTheme, IServerWebBlock> _popupEditorPageLayoutSetter = (obj, val) => obj._popupEditorPageLayout = val;

        public static readonly PropertyMetadata PopupEditorPageLayoutPropertyMetadata = new PropertyMetadata("PopupEditorPageLayout", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Third layout descriptor, shown as "Pop-up Editor"; all four of its accessor lambdas go
        /// through the public properties.
        /// </summary>
        public static readonly LayoutWebBlockPropertyDescriptor<IServerWebBlock> PopupEditorPageLayoutPropertyDescriptor = new LayoutWebBlockPropertyDescriptor<IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "PopupEditorPageLayout", "Pop-up Editor", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => PopupEditorPageLayoutPropertyMetadata,
			obj => obj.PopupEditorPageLayout,
			(obj, val) => obj.PopupEditorPageLayout = val,
			obj => obj.PreviousPopupEditorPageLayoutValue,
			(obj, val) => obj.PreviousPopupEditorPageLayoutValue = val );

        #endregion

        #region PreviousPopupEditorPageLayoutValue

        private static Func<AbstractTheme, PreviousValue> _previousPopupEditorPageLayoutValueGetter = obj => obj._previousPopupEditorPageLayoutValue;

        private static Action<AbstractTheme, PreviousValue> _previousPopupEditorPageLayoutValueSetter = (obj, val) => obj._previousPopupEditorPageLayoutValue = val;

        public static readonly PropertyMetadata PreviousPopupEditorPageLayoutValuePropertyMetadata = new PropertyMetadata("PreviousPopupEditorPageLayoutValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Tied to PopupEditorPageLayoutPropertyDescriptor, declared above it, so static
        /// initialization order is respected.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousPopupEditorPageLayoutValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousPopupEditorPageLayoutValue", "PreviousPopupEditorPageLayoutValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousPopupEditorPageLayoutValuePropertyMetadata,
			obj => obj.PreviousPopupEditorPageLayoutValue,
			PopupEditorPageLayoutPropertyDescriptor );

        #endregion

        #region EmailLayout

        /// <summary>
        /// Reads the email layout reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _emailLayoutGetter = obj => obj._emailLayout;

        private static Action<AbstractTheme, IServerWebBlock> _emailLayoutSetter = (obj, val) => obj._emailLayout = val;

        public static readonly PropertyMetadata EmailLayoutPropertyMetadata = new PropertyMetadata("EmailLayout", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Last of the LayoutWebBlockPropertyDescriptor instances in this file, shown as "Email" in
        /// "Web Blocks".
        /// </summary>
        public static readonly LayoutWebBlockPropertyDescriptor<IServerWebBlock> EmailLayoutPropertyDescriptor = new LayoutWebBlockPropertyDescriptor<IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "EmailLayout", "Email", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => EmailLayoutPropertyMetadata,
			obj => obj.EmailLayout,
			(obj, val) => obj.EmailLayout = val,
			obj => obj.PreviousEmailLayoutValue,
			(obj, val) => obj.PreviousEmailLayoutValue = val );

        #endregion

        #region PreviousEmailLayoutValue

        private static Func<AbstractTheme, PreviousValue> _previousEmailLayoutValueGetter = obj => obj._previousEmailLayoutValue;

        private static Action<AbstractTheme, PreviousValue> _previousEmailLayoutValueSetter = (obj, val) => obj._previousEmailLayoutValue = val;

        public static readonly PropertyMetadata PreviousEmailLayoutValuePropertyMetadata = new PropertyMetadata("PreviousEmailLayoutValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Receives EmailLayoutPropertyDescriptor; moving this declaration above it would pass
        /// null, because static initializers run top to bottom.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousEmailLayoutValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousEmailLayoutValue", "PreviousEmailLayoutValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousEmailLayoutValuePropertyMetadata,
			obj => obj.PreviousEmailLayoutValue,
			EmailLayoutPropertyDescriptor );

        #endregion

        #region HeaderWebBlock

        /// <summary>
        /// Reads the header block reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _headerWebBlockGetter = obj => obj._headerWebBlock;

        private static Action<AbstractTheme, IServerWebBlock> _headerWebBlockSetter = (obj, val) => obj._headerWebBlock = val;

        public static readonly PropertyMetadata HeaderWebBlockPropertyMetadata = new PropertyMetadata("HeaderWebBlock", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Header and Footer use ReferedByNamePropertyDescriptor with AbstractTheme as the owner
        /// type, while the layouts and the menu use their own descriptor classes.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, IServerWebBlock> HeaderWebBlockPropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "HeaderWebBlock", "Header", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => HeaderWebBlockPropertyMetadata,
			obj => obj.HeaderWebBlock,
			(obj, val) => obj.HeaderWebBlock = val,
			obj => obj.PreviousHeaderWebBlockValue,
			(obj, val) => obj.PreviousHeaderWebBlockValue = val );

        #endregion

        #region PreviousHeaderWebBlockValue

        private static Func<AbstractTheme, PreviousValue> _previousHeaderWebBlockValueGetter = obj => obj._previousHeaderWebBlockValue;

        private static Action<AbstractTheme, PreviousValue> _previousHeaderWebBlockValueSetter = (obj, val) => obj._previousHeaderWebBlockValue = val;

        public static readonly PropertyMetadata PreviousHeaderWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousHeaderWebBlockValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Linked to HeaderWebBlockPropertyDescriptor; read-only, with no setter.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousHeaderWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousHeaderWebBlockValue", "PreviousHeaderWebBlockValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousHeaderWebBlockValuePropertyMetadata,
			obj => obj.PreviousHeaderWebBlockValue,
			HeaderWebBlockPropertyDescriptor );

        #endregion

        #region MenuWebBlock

        /// <summary>
        /// Reads the menu block reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _menuWebBlockGetter = obj => obj._menuWebBlock;

        private static Action<AbstractTheme, IServerWebBlock> _menuWebBlockSetter = (obj, val) => obj._menuWebBlock = val;

        public static readonly PropertyMetadata MenuWebBlockPropertyMetadata = new PropertyMetadata("MenuWebBlock", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The only MenuWebBlockPropertyDescriptor here; like the layout descriptors, its generic
        /// argument is the referenced type, IServerWebBlock.
        /// </summary>
        public static readonly MenuWebBlockPropertyDescriptor<IServerWebBlock> MenuWebBlockPropertyDescriptor = new MenuWebBlockPropertyDescriptor<IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "MenuWebBlock", "Menu", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => MenuWebBlockPropertyMetadata,
			obj => obj.MenuWebBlock,
			(obj, val) => obj.MenuWebBlock = val,
			obj => obj.PreviousMenuWebBlockValue,
			(obj, val) => obj.PreviousMenuWebBlockValue = val );

        #endregion

        #region PreviousMenuWebBlockValue

        private static Func<AbstractTheme, PreviousValue> _previousMenuWebBlockValueGetter = obj => obj._previousMenuWebBlockValue;

        private static Action<AbstractTheme, PreviousValue> _previousMenuWebBlockValueSetter = (obj, val) => obj._previousMenuWebBlockValue = val;

        public static readonly PropertyMetadata PreviousMenuWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousMenuWebBlockValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Receives MenuWebBlockPropertyDescriptor, declared above, so it is already built.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousMenuWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousMenuWebBlockValue", "PreviousMenuWebBlockValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousMenuWebBlockValuePropertyMetadata,
			obj => obj.PreviousMenuWebBlockValue,
			MenuWebBlockPropertyDescriptor );

        #endregion

        #region FooterWebBlock

        /// <summary>
        /// Reads the footer block reference directly.
        /// </summary>
        private static Func<AbstractTheme, IServerWebBlock> _footerWebBlockGetter = obj => obj._footerWebBlock;

        private static Action<AbstractTheme, IServerWebBlock> _footerWebBlockSetter = (obj, val) => obj._footerWebBlock = val;

        public static readonly PropertyMetadata FooterWebBlockPropertyMetadata = new PropertyMetadata("FooterWebBlock", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Same ReferedByNamePropertyDescriptor form as Header, shown as "Footer".
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, IServerWebBlock> FooterWebBlockPropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, IServerWebBlock>(new PropertyDescriptorInfo(PropertyType.Reference, "FooterWebBlock", "Footer", null, "Web Blocks", false, false, false, true, true, true, false, obj => null),
			(o) => FooterWebBlockPropertyMetadata,
			obj => obj.FooterWebBlock,
			(obj, val) => obj.FooterWebBlock = val,
			obj => obj.PreviousFooterWebBlockValue,
			(obj, val) => obj.PreviousFooterWebBlockValue = val );

        #endregion

        #region PreviousFooterWebBlockValue

        private static Func<AbstractTheme, PreviousValue> _previousFooterWebBlockValueGetter = obj => obj._previousFooterWebBlockValue;

        private static Action<AbstractTheme, PreviousValue> _previousFooterWebBlockValueSetter = (obj, val) => obj._previousFooterWebBlockValue = val;

        public static readonly PropertyMetadata PreviousFooterWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousFooterWebBlockValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Linked to FooterWebBlockPropertyDescriptor; same read-only companion pattern as the
        /// other previous-value descriptors.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousFooterWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousFooterWebBlockValue", "PreviousFooterWebBlockValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousFooterWebBlockValuePropertyMetadata,
			obj => obj.PreviousFooterWebBlockValue,
			FooterWebBlockPropertyDescriptor );

        #endregion

        #region TrueImage

        /// <summary>
        /// Reads the true image reference directly.
        /// </summary>
        private static Func<AbstractTheme, AbstractImage> _trueImageGetter = obj => obj._trueImage;

        private static Action<AbstractTheme, AbstractImage> _trueImageSetter = (obj, val) => obj._trueImage = val;

        public static readonly PropertyMetadata TrueImagePropertyMetadata = new PropertyMetadata("TrueImage", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The image descriptors reuse ReferedByNamePropertyDescriptor with AbstractImage as the
        /// referenced type and sit in the "Images" group.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage> TrueImagePropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage>(new PropertyDescriptorInfo(PropertyType.Reference, "TrueImage", "True Image", null, "Images", false, false, false, true, true, true, false, obj => null),
			(o) => TrueImagePropertyMetadata,
			obj => obj.TrueImage,
			(obj, val) => obj.TrueImage = val,
			obj => obj.PreviousTrueImageValue,
			(obj, val) => obj.PreviousTrueImageValue = val );

        #endregion

        #region PreviousTrueImageValue

        private static Func<AbstractTheme, PreviousValue> _previousTrueImageValueGetter = obj => obj._previousTrueImageValue;

        private static Action<AbstractTheme, PreviousValue> _previousTrueImageValueSetter = (obj, val) => obj._previousTrueImageValue = val;

        public static readonly PropertyMetadata PreviousTrueImageValuePropertyMetadata = new PropertyMetadata("PreviousTrueImageValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Receives TrueImagePropertyDescriptor, which is initialized just above.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousTrueImageValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTrueImageValue", "PreviousTrueImageValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousTrueImageValuePropertyMetadata,
			obj => obj.PreviousTrueImageValue,
			TrueImagePropertyDescriptor );

        #endregion

        #region FalseImage

        /// <summary>
        /// Reads the false image reference directly.
        /// </summary>
        private static Func<AbstractTheme, AbstractImage> _falseImageGetter = obj => obj._falseImage;

        private static Action<AbstractTheme, AbstractImage> _falseImageSetter = (obj, val) => obj._falseImage = val;

        public static readonly PropertyMetadata FalseImagePropertyMetadata = new PropertyMetadata("FalseImage", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Same shape as TrueImagePropertyDescriptor, shown as "False Image".
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage> FalseImagePropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage>(new PropertyDescriptorInfo(PropertyType.Reference, "FalseImage", "False Image", null, "Images", false, false, false, true, true, true, false, obj => null),
			(o) => FalseImagePropertyMetadata,
			obj => obj.FalseImage,
			(obj, val) => obj.FalseImage = val,
			obj => obj.PreviousFalseImageValue,
			(obj, val) => obj.PreviousFalseImageValue = val );

        #endregion

        #region PreviousFalseImageValue

        private static Func<AbstractTheme, PreviousValue> _previousFalseImageValueGetter = obj => obj._previousFalseImageValue;

        private static Action<AbstractTheme, PreviousValue> _previousFalseImageValueSetter = (obj, val) => obj._previousFalseImageValue = val;

        public static readonly PropertyMetadata PreviousFalseImageValuePropertyMetadata = new PropertyMetadata("PreviousFalseImageValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Tied to FalseImagePropertyDescriptor; declared after it, as the static initialization
        /// order requires.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousFalseImageValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousFalseImageValue", "PreviousFalseImageValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousFalseImageValuePropertyMetadata,
			obj => obj.PreviousFalseImageValue,
			FalseImagePropertyDescriptor );

        #endregion

        #region InfoBalloonImage

        /// <summary>
        /// Reads the info balloon image reference directly.
        /// </summary>
        private static Func<AbstractTheme, AbstractImage> _infoBalloonImageGetter = obj => obj._infoBalloonImage;

        private static Action<AbstractTheme, AbstractImage> _infoBalloonImageSetter = (obj, val) => obj._infoBalloonImage = val;

        public static readonly PropertyMetadata InfoBalloonImagePropertyMetadata = new PropertyMetadata("InfoBalloonImage", null,
			false,
            string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Last reference with a previous-value pair; shown as "Info Balloon Image" under "Images".
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage> InfoBalloonImagePropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractTheme, AbstractImage>(new PropertyDescriptorInfo(PropertyType.Reference, "InfoBalloonImage", "Info Balloon Image", null, "Images", false, false, false, true, true, true, false, obj => null),
			(o) => InfoBalloonImagePropertyMetadata,
			obj => obj.InfoBalloonImage,
			(obj, val) => obj.InfoBalloonImage = val,
			obj => obj.PreviousInfoBalloonImageValue,
			(obj, val) => obj.PreviousInfoBalloonImageValue = val );

        #endregion

        #region PreviousInfoBalloonImageValue

        private static Func<AbstractTheme, PreviousValue> _previousInfoBalloonImageValueGetter = obj => obj._previousInfoBalloonImageValue;

        private static Action<AbstractTheme, PreviousValue> _previousInfoBalloonImageValueSetter = (obj, val) => obj._previousInfoBalloonImageValue = val;

        public static readonly PropertyMetadata PreviousInfoBalloonImageValuePropertyMetadata = new PropertyMetadata("PreviousInfoBalloonImageValue", "",
			false,
            string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Receives InfoBalloonImagePropertyDescriptor; this is the last descriptor in the file
        /// that depends on another static field.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTheme> PreviousInfoBalloonImageValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractTheme>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousInfoBalloonImageValue", "PreviousInfoBalloonImageValue", null, null, true, false, false, false, false, false, false, obj => null),
			(o) => PreviousInfoBalloonImageValuePropertyMetadata,
			obj => obj.PreviousInfoBalloonImageValue,
			InfoBalloonImagePropertyDescriptor );

        #endregion

        #region Folder

        /// <summary>
        /// Reads _folder straight from the field, bypassing the Folder property.
        /// </summary>
        private static Func<AbstractTheme, AbstractModelFolder> _folderGetter = obj => obj._folder;

        private static Action<AbstractTheme, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

        /// <summary>
        /// Its third argument is true and its last boolean is true, a combination no other value
        /// row here has; the Previous…Value rows also end in true but pass false as the third
        /// argument.
        /// </summary>
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder",
			true,
            string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// ModelObjectPropertyDescriptor with named arguments like Name's, group null and
        /// isReadOnly false; positions eight and nine are false where Name has true. It takes only
        /// a getter and a setter, with no previous-value lambdas, matching the lone _folder field.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractTheme, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractTheme, AbstractModelFolder>(new PropertyDescriptorInfo(
			PropertyType.Reference,
			name: "Folder",
			displayName: "Folder",
			null,
			group: null,
			isReadOnly: false,
			false,
			false,
			false,
			false,
			true,
			false,
			obj => null ),
			(o) => FolderPropertyMetadata,
			obj => obj.Folder,
			(obj, val) => obj.Folder = val );

        #endregion
        #endregion


    }
}
