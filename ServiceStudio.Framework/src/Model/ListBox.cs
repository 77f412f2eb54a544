/*
 * Holds the designer data of a list box widget. Backing fields store the name, the
 * SourceRecordList expression, the source and selection attributes with their parents and previous
 * values, the selection mode, the size and margin strings, and two effective-value enums. Each
 * field has a static getter and setter delegate that touch it directly, a PropertyMetadata entry,
 * and a property descriptor that ties a display name, that metadata and the instance accessors
 * (the properties, or SetName for the name) together. Both attribute-parent descriptors resolve
 * from SourceRecordList. Each attribute descriptor is built from the record-list descriptor and
 * its parent descriptor, and is then handed to a previous-value descriptor, so the textual order
 * of these static initializers is part of how the class works.
 */
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ListBox : WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IWebWidget, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListBox
        {
            /// <summary>
            /// The string fields start as empty strings, not null. Code reading them can treat
            /// empty as "not set" without a null check.
            /// </summary>
            internal System.String _name = string.Empty;
            /// <summary>
            /// Both attribute references and their previous values start as null until the designer
            /// binds them.
            /// </summary>
            internal ServiceStudio.Model.AbstractAttribute _sourceAttributeParent = null;
            /// <summary>
            /// SourceAttributePropertyDescriptor reads and writes this field through the
            /// SourceAttribute property. It is built from SourceAttributeParentPropertyDescriptor,
            /// which works on _sourceAttributeParent. So the parent and child are handled by
            /// separate descriptors that know about each other, while each field keeps its own
            /// storage.
            /// </summary>
            internal ServiceStudio.Model.AbstractAttribute _sourceAttribute = null;
            /// <summary>
            /// This holds the prior source attribute value. It is exposed through
            /// PreviousSourceAttributeValuePropertyDescriptor and paired with the source attribute
            /// descriptor.
            /// </summary>
            internal ServiceStudio.Model.PreviousValue _previousSourceAttributeValue = null;
            // The start values of the fields below, the same as the instance defaults (SelectionModeDefaultValue, ...).
            private const BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode ListBoxSelectionModeDefaultValue = BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode.SingleSelectReverseChoice;
            /// <summary>
            /// EffectiveWidthTypeDefaultValue and the margin constant below are both NotApplicable.
            /// As private consts they are substituted into the _effectiveWidth and
            /// _effectiveMarginLeft initializers at compile time.
            /// </summary>
            private const BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthTypeDefaultValue = BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.NotApplicable;
            /// <summary>
            /// Only width and left margin have an effective-value constant and field. Top margin
            /// and height have no matching effective member anywhere in this class.
            /// </summary>
            private const BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftTypeDefaultValue = BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NotApplicable;
            /// <summary>
            /// A new ListBox starts in SingleSelectReverseChoice mode through this initializer.
            /// SelectionModePropertyDescriptor takes its default from a separate instance member,
            /// so a change to the starting mode should be checked in both places.
            /// </summary>
            internal BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode _selectionMode = ListBoxSelectionModeDefaultValue;
            /// <summary>
            /// The selection attribute parent is null until bound, like its source counterpart.
            /// SelectionAttributeParentPropertyDescriptor reads and writes it through the
            /// SelectionAttributeParent property and resolves it from SourceRecordList.
            /// </summary>
            internal ServiceStudio.Model.AbstractAttribute _selectionAttributeParent = null;
            /// <summary>
            /// SelectionAttributePropertyDescriptor reads and writes this through the
            /// SelectionAttribute property. Its earlier value is kept in
            /// _previousSelectionAttributeValue through the second accessor pair handed to that
            /// same descriptor.
            /// </summary>
            internal ServiceStudio.Model.AbstractAttribute _selectionAttribute = null;
            /// <summary>
            /// This holds the prior selection attribute value. It is paired with
            /// SelectionAttributePropertyDescriptor in the same way as the source attribute's
            /// previous value.
            /// </summary>
            internal ServiceStudio.Model.PreviousValue _previousSelectionAttributeValue = null;
            /// <summary>
            /// Width is kept as a string, not a number. Nothing here parses it;
            /// WidthPropertyDescriptor and WidthPropertyMetadata are what the designer uses to
            /// handle it.
            /// </summary>
            internal System.String _width = string.Empty;
            /// <summary>
            /// The left margin has a companion _effectiveMarginLeft enum. No code here derives one
            /// from the other, so each is set through its own property and delegates.
            /// </summary>
            internal System.String _marginLeft = string.Empty;
            /// <summary>
            /// The top margin has no effective counterpart. It is edited through
            /// VerticalMarginPropertyDescriptor, whereas the left margin uses
            /// HorizontalMarginPropertyDescriptor.
            /// </summary>
            internal System.String _marginTop = string.Empty;
            /// <summary>
            /// These two effective values start at their static defaults rather than being derived
            /// from _width and _marginLeft here.
            /// </summary>
            internal BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth = EffectiveWidthTypeDefaultValue;
            /// <summary>
            /// This starts at NotApplicable through EffectiveMarginLeftTypeDefaultValue.
            /// EffectiveMarginLeftPropertyDescriptor takes its default from the instance member
            /// EffectiveMarginLeftDefaultValue instead.
            /// </summary>
            internal BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft = EffectiveMarginLeftTypeDefaultValue;
            /// <summary>
            /// Height is a string like Width but is paired with NonGridSizePropertyDescriptor. It
            /// has no effective-value field.
            /// </summary>
            internal System.String _height = string.Empty;
            /// <summary>
            /// These static delegates read and write the backing fields directly. They bypass the
            /// public property setters and SetName, so any logic in those setters does not run
            /// through them. There is one getter and setter pair per field.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, System.String> _nameGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                // Returns the field as stored. NamePropertyDescriptor reads the Name property
                // instead.
                return obj._name;
            };
            /// <summary>
            /// A null val is stored as null. For example, writing null here and then calling
            /// _nameGetter returns null, not string.Empty, so readers of _name cannot rely on the
            /// empty-string start value after this setter runs.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, System.String> _nameSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, System.String val) =>
            {
                obj._name = val;
            };
            /// <summary>
            /// Returns the parent attribute reference, which is null until one is assigned.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _sourceAttributeParentGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._sourceAttributeParent;
            };
            /// <summary>
            /// This assigns only the parent. _sourceAttribute and _previousSourceAttributeValue
            /// keep their values, because each field of that trio has its own setter.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _sourceAttributeParentSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.AbstractAttribute val) =>
            {
                obj._sourceAttributeParent = val;
            };
            /// <summary>
            /// Reads the field directly. SourceAttributePropertyDescriptor goes through the
            /// SourceAttribute property instead.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _sourceAttributeGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._sourceAttribute;
            };
            /// <summary>
            /// Setting the source attribute here does not record the old one in
            /// _previousSourceAttributeValue. That field is written separately through
            /// _previousSourceAttributeValueSetter.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _sourceAttributeSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.AbstractAttribute val) =>
            {
                obj._sourceAttribute = val;
            };
            /// <summary>
            /// Gives the stored PreviousValue, which is null for a new ListBox.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.PreviousValue> _previousSourceAttributeValueGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._previousSourceAttributeValue;
            };
            /// <summary>
            /// Stores the PreviousValue exactly as passed.
            /// PreviousSourceAttributeValuePropertyDescriptor reads the same field through the
            /// PreviousSourceAttributeValue property.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.PreviousValue> _previousSourceAttributeValueSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.PreviousValue val) =>
            {
                obj._previousSourceAttributeValue = val;
            };
            /// <summary>
            /// Returns the selection mode field. For a fresh instance this is
            /// SingleSelectReverseChoice.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> _selectionModeGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._selectionMode;
            };
            /// <summary>
            /// The enum is assigned without a range check. Any integer cast to ListBoxSelectionMode
            /// is stored, even one that names no member.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> _selectionModeSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode val) =>
            {
                obj._selectionMode = val;
            };
            /// <summary>
            /// Reads the selection attribute parent directly. It is null until bound.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _selectionAttributeParentGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._selectionAttributeParent;
            };
            /// <summary>
            /// Assigns only the parent. _selectionAttribute and its previous value are left as they
            /// were.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _selectionAttributeParentSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.AbstractAttribute val) =>
            {
                obj._selectionAttributeParent = val;
            };
            /// <summary>
            /// Reads the selection attribute field directly, bypassing the SelectionAttribute
            /// property.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _selectionAttributeGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._selectionAttribute;
            };
            /// <summary>
            /// Setting the selection attribute here does not copy the old value into
            /// _previousSelectionAttributeValue. That is a separate write.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.AbstractAttribute> _selectionAttributeSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.AbstractAttribute val) =>
            {
                obj._selectionAttribute = val;
            };
            /// <summary>
            /// Gives the stored previous selection value, which is null until something sets it.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Model.PreviousValue> _previousSelectionAttributeValueGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._previousSelectionAttributeValue;
            };
            /// <summary>
            /// Stores the PreviousValue as passed.
            /// PreviousSelectionAttributeValuePropertyDescriptor reads the same field through its
            /// property.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Model.PreviousValue> _previousSelectionAttributeValueSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Model.PreviousValue val) =>
            {
                obj._previousSelectionAttributeValue = val;
            };
            /// <summary>
            /// Returns the raw width string. It is empty for a fresh ListBox.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, System.String> _widthGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._width;
            };
            /// <summary>
            /// Writing Width here leaves _effectiveWidth unchanged. Nothing in this class
            /// recomputes the effective value from the new string.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, System.String> _widthSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, System.String val) =>
            {
                obj._width = val;
            };
            /// <summary>
            /// Returns the raw left margin string.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, System.String> _marginLeftGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._marginLeft;
            };
            /// <summary>
            /// Like _widthSetter, this does not update the matching effective value, here
            /// _effectiveMarginLeft.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, System.String> _marginLeftSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, System.String val) =>
            {
                obj._marginLeft = val;
            };
            /// <summary>
            /// Returns the raw top margin string.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, System.String> _marginTopGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._marginTop;
            };
            /// <summary>
            /// Assigns the top margin. It has no effective value to keep in step.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, System.String> _marginTopSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, System.String val) =>
            {
                obj._marginTop = val;
            };
            /// <summary>
            /// Returns the effective width enum, which is NotApplicable for a new instance.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._effectiveWidth;
            };
            /// <summary>
            /// The enum is stored as given. It is never checked against the _width string.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) =>
            {
                obj._effectiveWidth = val;
            };
            /// <summary>
            /// Returns the effective left margin enum, which is NotApplicable for a new instance.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._effectiveMarginLeft;
            };
            /// <summary>
            /// The enum is stored as given. It is never checked against the _marginLeft string.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) =>
            {
                obj._effectiveMarginLeft = val;
            };
            /// <summary>
            /// Returns the raw height string.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, System.String> _heightGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._height;
            };
            /// <summary>
            /// Assigns the height string. A null val is stored as null rather than the empty start
            /// value.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, System.String> _heightSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, System.String val) =>
            {
                obj._height = val;
            };
            /// <summary>
            /// Each metadata entry is referenced lazily by its descriptor through a "(o) =&gt;"
            /// lambda. The exception is SourceRecordListPropertyMetadata, which is also passed
            /// eagerly to SourceRecordListPropertyDescriptor and so must be declared before it.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata NamePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            /// <summary>
            /// The second, third and fourth flags after string.Empty are true only in this entry.
            /// Every other metadata instance leaves all three false.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SourceRecordListPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SourceRecordList", "SourceRecordList", false, string.Empty, true, true, true, true, false, true, true, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The last flag before the trailing null is true here. It is also true in the other
            /// attribute-parent entry, both previous-value entries and both effective-value
            /// entries; all remaining entries leave it false.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SourceAttributeParentPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SourceAttributeParent", "SourceAttributeParent", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// This has the same flags as the parent entry except that final flag. Apart from the
            /// names, it is identical to SelectionAttributePropertyMetadata.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SourceAttributePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SourceAttribute", "SourceAttribute", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The second argument is an empty string here and for PreviousSelectionAttributeValue.
            /// It is null for the two effective-value entries. Keep these as they are when adding
            /// entries of the same kind.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata PreviousSourceAttributeValuePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("PreviousSourceAttributeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// This is the only metadata entry whose fourteen flags are all false.
            /// SelectionModePropertyDescriptor reaches it through this static field.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SelectionModePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SelectionMode", "SelectionModel", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// This matches SourceAttributeParentPropertyMetadata flag for flag; only the names
            /// differ.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SelectionAttributeParentPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SelectionAttributeParent", "SelectionAttributeParent", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// This mirrors SourceAttributePropertyMetadata, so the selection attribute is
            /// described exactly like the source attribute.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata SelectionAttributePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("SelectionAttribute", "SelectionAttribute", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The flag set is identical to PreviousSourceAttributeValuePropertyMetadata. The fifth
            /// flag after string.Empty is true only in these two previous-value entries.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata PreviousSelectionAttributeValuePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("PreviousSelectionAttributeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Width, MarginLeft, MarginTop and Height share one flag pattern: only the first flag
            /// after string.Empty is true.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata WidthPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// This has the same flags as Width. The left and top margins differ only in name and
            /// in their descriptor classes.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata MarginLeftPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The top margin metadata has the same flags as MarginLeft.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata MarginTopPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The second argument is null rather than a name. The final flag is true, as it is for
            /// the parent and previous-value entries.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata EffectiveWidthPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// This has the same shape as EffectiveWidthPropertyMetadata: a null second argument
            /// and a true final flag.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata EffectiveMarginLeftPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// This has the same flags as Width, so the metadata does not tell height from width.
            /// That difference comes from HeightPropertyDescriptor's class.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata HeightPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// This ties the SourceRecordList expression to its collection slot. Its kind is typed
            /// as AbstractExpressionKind. The index must match the one passed to
            /// SourceRecordListPropertyDescriptor.
            /// </summary>
            public static readonly ServiceStudio.Model.CollectionMetadata SourceRecordListCollectionMetadata = new ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.SourceRecordList, "SourceRecordList", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, true, true, false, false, false, false, false);
            /// <summary>
            /// This stays null until an expression is assigned. Both attribute-parent descriptors
            /// read it to resolve their attributes.
            /// </summary>
            internal ServiceStudio.Expressions.AbstractExpression _sourceRecordList = null;
            /// <summary>
            /// Gives the stored expression, which is null until one is assigned. The two
            /// attribute-parent descriptors reach it through the SourceRecordList property instead.
            /// </summary>
            internal static readonly System.Func<WebWidgets.ListBox, ServiceStudio.Expressions.AbstractExpression> _sourceRecordListGetter = (ServiceStudio.Model.WebWidgets.ListBox obj) =>
            {
                return obj._sourceRecordList;
            };
            /// <summary>
            /// SourceRecordListPropertyDescriptor passes null for its setter arguments. A write to
            /// this field therefore comes through this delegate or through other code, not through
            /// that descriptor.
            /// </summary>
            internal static readonly System.Action<WebWidgets.ListBox, ServiceStudio.Expressions.AbstractExpression> _sourceRecordListSetter = (ServiceStudio.Model.WebWidgets.ListBox obj, ServiceStudio.Expressions.AbstractExpression val) =>
            {
                obj._sourceRecordList = val;
            };
            /// <summary>
            /// Writes go through SetName instead of plain assignment. Any checks or side effects of
            /// renaming apply here, but not to _nameSetter, which assigns the field directly.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Name,
                    "Name",
                    "Name",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // Returning null means no default value is supplied for this property.
                        // Only the enum descriptors provide defaults.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.NamePropertyMetadata,
                (obj) => obj.Name, (obj, val) => obj.SetName(val)
            );

            /// <summary>
            /// The setter arguments are null, so this descriptor offers no direct write path. The
            /// expression is stored in _sourceRecordList and is registered under
            /// CollectionIndex.SourceRecordList, the same index used by
            /// SourceRecordListCollectionMetadata. Keep the index and metadata in step with the
            /// collection entry.
            /// </summary>
            public static readonly ServiceStudio.Model.ExpressionPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> SourceRecordListPropertyDescriptor = new ServiceStudio.Model.ExpressionPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Expression,
                    "SourceRecordList",
                    "Source Record List",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // No default expression is supplied, which agrees with _sourceRecordList
                        // starting as null.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SourceRecordListPropertyMetadata,
                (obj) => obj.SourceRecordList, null, null, BridaNia.Model.Implementation.CollectionIndex.SourceRecordList, ServiceStudio.Model.WebWidgets.ListBox.SourceRecordListPropertyMetadata, false
            );

            /// <summary>
            /// The last lambda gives the expression the parent attribute is resolved from. It is
            /// SourceRecordList, so this value is only meaningful relative to the current source
            /// list.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> SourceAttributeParentPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.SourceAttribute,
                    "SourceAttributeParent",
                    "SourceAttributeParent",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // The source attribute parent has no default either. It starts as null,
                        // like its field.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SourceAttributeParentPropertyMetadata,
                (obj) => obj.SourceAttributeParent, (obj, val) => obj.SourceAttributeParent = val, (obj) => { return obj.SourceRecordList; }
            );

            /// <summary>
            /// This descriptor takes SourceRecordListPropertyDescriptor and
            /// SourceAttributeParentPropertyDescriptor as plain values, not lambdas. Static fields
            /// initialize in textual order, so both must stay declared above this one, or it
            /// receives null.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> SourceAttributePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.SourceAttribute,
                    "SourceAttribute",
                    "Source Attribute",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // There is no default source attribute. The old value is kept only through
                        // the previous-value getter and setter passed to this descriptor below.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SourceAttributePropertyMetadata,
                (obj) => obj.SourceAttribute, (obj, val) => obj.SourceAttribute = val, (obj) => obj.PreviousSourceAttributeValue, (obj, val) => obj.PreviousSourceAttributeValue = val, ServiceStudio.Model.WebWidgets.ListBox.SourceRecordListPropertyDescriptor, ServiceStudio.Model.WebWidgets.ListBox.SourceAttributeParentPropertyDescriptor, null
            );
            /// <summary>
            /// This takes SourceAttributePropertyDescriptor by value, so it must stay below that
            /// field or it receives null. Declaring it earlier would also break the pair, because
            /// the attribute descriptor reads and writes the previous value through its own
            /// accessors.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> PreviousSourceAttributeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                    "PreviousSourceAttributeValue",
                    "PreviousSourceAttributeValue",
                    null,
                    null,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // A previous value has no default. Until the attribute descriptor writes
                        // one, this property stays null.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.PreviousSourceAttributeValuePropertyMetadata,
                (obj) => obj.PreviousSourceAttributeValue, ServiceStudio.Model.WebWidgets.ListBox.SourceAttributePropertyDescriptor
            );

            /// <summary>
            /// The default value comes from the instance member SelectionModeDefaultValue. The cast
            /// to ListBox throws if the descriptor is ever asked about another object type. The
            /// field itself starts at the static ListBoxSelectionModeDefaultValue.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> SelectionModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                    "SelectionMode",
                    "Selection Mode",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (obj) => ((ServiceStudio.Model.WebWidgets.ListBox)obj).SelectionModeDefaultValue,
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SelectionModePropertyMetadata,
                (obj) => obj.SelectionMode, (obj, val) => obj.SelectionMode = val
            );
            /// <summary>
            /// The lookup lambda returns SourceRecordList, not a separate selection list. The
            /// selection attribute is resolved against the same record list as the source
            /// attribute, so changing the source list affects both.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> SelectionAttributeParentPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AttributeParentPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.SourceAttribute,
                    "SelectionAttributeParent",
                    "SelectionAttributeParent",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // The selection attribute parent has no default and starts as null, like
                        // the source parent.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SelectionAttributeParentPropertyMetadata,
                (obj) => obj.SelectionAttributeParent, (obj, val) => obj.SelectionAttributeParent = val, (obj) => { return obj.SourceRecordList; }
            );

            /// <summary>
            /// This is the same ordering rule as for the source attribute:
            /// SourceRecordListPropertyDescriptor and SelectionAttributeParentPropertyDescriptor
            /// are read eagerly here and must be declared above.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> SelectionAttributePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.SourceAttributePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.SourceAttribute,
                    "SelectionAttribute",
                    "Selection Attribute",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // There is no default selection attribute, the same as for the source
                        // attribute.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.SelectionAttributePropertyMetadata,
                (obj) => obj.SelectionAttribute, (obj, val) => obj.SelectionAttribute = val, (obj) => obj.PreviousSelectionAttributeValue, (obj, val) => obj.PreviousSelectionAttributeValue = val, ServiceStudio.Model.WebWidgets.ListBox.SourceRecordListPropertyDescriptor, ServiceStudio.Model.WebWidgets.ListBox.SelectionAttributeParentPropertyDescriptor, null
            );
            /// <summary>
            /// This reads SelectionAttributePropertyDescriptor eagerly, so it must remain declared
            /// after it.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> PreviousSelectionAttributeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                    "PreviousSelectionAttributeValue",
                    "PreviousSelectionAttributeValue",
                    null,
                    null,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // There is no default previous selection value; the field starts as null.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.PreviousSelectionAttributeValuePropertyMetadata,
                (obj) => obj.PreviousSelectionAttributeValue, ServiceStudio.Model.WebWidgets.ListBox.SelectionAttributePropertyDescriptor
            );

            /// <summary>
            /// Width, the margins and Height each use a dedicated descriptor type:
            /// WidthPropertyDescriptor, Horizontal/VerticalMarginPropertyDescriptor and
            /// NonGridSizePropertyDescriptor. Swapping the type changes how the designer treats the
            /// value, even though all of them read and write plain strings.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Width,
                    "Width",
                    "Width",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // Width supplies no default value even though its field starts as the
                        // empty string, so the descriptor's default and the field's start value
                        // are separate things.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.WidthPropertyMetadata,
                (obj) => obj.Width, (obj, val) => obj.Width = val
            );

            /// <summary>
            /// The descriptor-info flags of Width, MarginLeft, MarginTop and Height are identical.
            /// Only the PropertyType, names, descriptor class and accessors set them apart.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft,
                    "MarginLeft",
                    "Margin Left",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // The left margin supplies no default value.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.MarginLeftPropertyMetadata,
                (obj) => obj.MarginLeft, (obj, val) => obj.MarginLeft = val
            );

            /// <summary>
            /// The top margin is tagged PropertyType.MarginTop and uses the vertical descriptor
            /// class, while the left margin uses the horizontal one.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.MarginTop,
                    "MarginTop",
                    "Margin Top",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // The top margin supplies no default value.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.MarginTopPropertyMetadata,
                (obj) => obj.MarginTop, (obj, val) => obj.MarginTop = val
            );

            /// <summary>
            /// As with SelectionMode, the default comes from the instance's
            /// EffectiveWidthDefaultValue through a cast to ListBox. The visible flags here are all
            /// false, unlike the user-facing properties.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                    "EffectiveWidth",
                    "EffectiveWidth",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (obj) => ((ServiceStudio.Model.WebWidgets.ListBox)obj).EffectiveWidthDefaultValue,
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.EffectiveWidthPropertyMetadata,
                (obj) => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val
            );
            /// <summary>
            /// The default comes from EffectiveMarginLeftDefaultValue on the instance. The same
            /// cast rule applies: only a ListBox may be passed in.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                    "EffectiveMarginLeft",
                    "EffectiveMarginLeft",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    (obj) => ((ServiceStudio.Model.WebWidgets.ListBox)obj).EffectiveMarginLeftDefaultValue,
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.EffectiveMarginLeftPropertyMetadata,
                (obj) => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val
            );

            /// <summary>
            /// Height uses NonGridSizePropertyDescriptor rather than the width descriptor type.
            /// Keep it distinct when editing the size properties.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox> HeightPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<ServiceStudio.Model.WebWidgets.ListBox>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Height,
                    "Height",
                    "Height",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) =>
                    {
                        // Height supplies no default value, so every non-enum descriptor in this
                        // class returns null here.
                        return null;
                    },
                    null
                ),
                (o) => ServiceStudio.Model.WebWidgets.ListBox.HeightPropertyMetadata,
                (obj) => obj.Height, (obj, val) => obj.Height = val
            );
        }
    }
}
