/*
 * ReferencePlaceholder describes one placeholder widget in the model. For each of its properties
 * it holds a static pair of delegates that read and write the instance's backing field directly, a
 * PropertyMetadata record, and a public typed property descriptor that reaches the value through
 * the instance's public property. Its two collections, child widgets and extended properties, have
 * the same kind of field delegates plus a CollectionMetadata record instead of a descriptor.
 * InitializeDefaultValues swaps sentinel values in Align, EffectiveWidth and EffectiveMarginLeft
 * for the defaults the instance reports. Each of the five constructors takes a different parent
 * type and forwards to one shared constructor.
 */
using System;

using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Model.HtmlModel;


using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    /// <summary>
    /// Module containing the classes for the web widgets metadata.
    /// </summary>
    public static partial class WebWidgets {
        #region Members

        /// <summary>
        /// Class for the representation of 'ReferencePlaceholder' metadata objects in service studio's model.
        /// </summary>
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IReferencePlaceholder {
            /// <summary>
            /// These delegates touch the backing fields and not the properties, so any logic in the
            /// property setters (change tracking, validation) is skipped when they are used. None
            /// of the lambdas captures a variable, so each is created once and shared by every
            /// ReferencePlaceholder. Every property has one getter and one setter here, and the
            /// pair matches the field's declared type.
            /// </summary>
            private static readonly Func<ReferencePlaceholder, string> _nameGetter = obj => obj._name;
            private static readonly Action<ReferencePlaceholder, string> _nameSetter = (obj, val) => obj._name = val;
            private static readonly Func<ReferencePlaceholder, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<ReferencePlaceholder, string> _descriptionSetter = (obj, val) => obj._description = val;
            private static readonly Func<ReferencePlaceholder, Align> _alignGetter = obj => obj._align;
            private static readonly Action<ReferencePlaceholder, Align> _alignSetter = (obj, val) => obj._align = val;
            private static readonly Func<ReferencePlaceholder, string> _styleGetter = obj => obj._style;
            private static readonly Action<ReferencePlaceholder, string> _styleSetter = (obj, val) => obj._style = val;
            private static readonly Func<ReferencePlaceholder, bool> _thisOrAncestorIsAjaxRefreshedGetter = obj => obj._thisOrAncestorIsAjaxRefreshed;
            private static readonly Action<ReferencePlaceholder, bool> _thisOrAncestorIsAjaxRefreshedSetter = (obj, val) => obj._thisOrAncestorIsAjaxRefreshed = val;
            private static readonly Func<ReferencePlaceholder, string> _widthGetter = obj => obj._width;
            private static readonly Action<ReferencePlaceholder, string> _widthSetter = (obj, val) => obj._width = val;
            private static readonly Func<ReferencePlaceholder, string> _marginLeftGetter = obj => obj._marginLeft;
            private static readonly Action<ReferencePlaceholder, string> _marginLeftSetter = (obj, val) => obj._marginLeft = val;
            private static readonly Func<ReferencePlaceholder, string> _marginTopGetter = obj => obj._marginTop;
            private static readonly Action<ReferencePlaceholder, string> _marginTopSetter = (obj, val) => obj._marginTop = val;
            private static readonly Func<ReferencePlaceholder, EffectiveWidthType> _effectiveWidthGetter = obj => obj._effectiveWidth;
            private static readonly Action<ReferencePlaceholder, EffectiveWidthType> _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
            private static readonly Func<ReferencePlaceholder, EffectiveMarginLeftType> _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
            private static readonly Action<ReferencePlaceholder, EffectiveMarginLeftType> _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
            private static readonly Func<ReferencePlaceholder, string> _heightGetter = obj => obj._height;
            private static readonly Action<ReferencePlaceholder, string> _heightSetter = (obj, val) => obj._height = val;
            private static readonly Func<ReferencePlaceholder, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
            private static readonly Action<ReferencePlaceholder, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

            /// <summary>
            /// The PropertyMetadata arguments are positional, and most of them are unnamed
            /// booleans. Only Name, Description and OriginalKey pass true as the third argument.
            /// Before changing a flag, compare it with the same position in the sibling entries,
            /// because nothing else in this class shows what each position controls.
            /// </summary>
            private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            private static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// This entry is the only one whose second argument is an empty string rather than a
            /// name. It is also one of just two, with OriginalKey, that set the twelfth argument to
            /// true.
            /// </summary>
            private static readonly PropertyMetadata ThisOrAncestorIsAjaxRefreshedPropertyMetadata = new PropertyMetadata("ThisOrAncestorIsAjaxRefreshed", "", false, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// EffectiveWidth and EffectiveMarginLeft pass null as the second argument and true as
            /// the last boolean. They share these two traits only with OriginalKey's final flag,
            /// which sets them apart from the user-edited layout properties above.
            /// </summary>
            private static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            private static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            private static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            private static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

            /// <summary>
            /// The collections follow the same delegate pattern as the scalar properties. Assigning
            /// through these setters replaces the whole sequence object rather than editing its
            /// items.
            /// </summary>
            private static readonly Func<ReferencePlaceholder, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly Action<ReferencePlaceholder, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
            private static readonly Func<ReferencePlaceholder, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;
            private static readonly Action<ReferencePlaceholder, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

            /// <summary>
            /// The child widget collection is filed under CollectionIndex.Widgets, exposed as
            /// "Widgets" and typed by AbstractReferenceTopLevelWidgetKind. The extended properties
            /// collection uses ReferenceExtendedProperty.Kind. Apart from index, name and element
            /// kind, the two records differ in just two boolean flags.
            /// </summary>
            private static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Widgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, false);
            private static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Each descriptor pairs a PropertyDescriptorInfo with a lambda returning the matching
            /// static PropertyMetadata, plus a getter and setter that act on the instance. Name is
            /// the only one whose setter calls SetName instead of assigning the property, so
            /// renaming goes through whatever that method does. Its default-value lambda returns
            /// null.
            /// </summary>
            public static readonly NamePropertyDescriptor<ReferencePlaceholder> NamePropertyDescriptor = new NamePropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,

                obj => obj.Name,
                (obj,val) => obj.SetName(val)
            );

            /// <summary>
            /// The setter assigns the Description property, so unlike the field delegates above it
            /// runs the property's setter logic.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<ReferencePlaceholder> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,

                obj => obj.Description,
                (obj,val) => obj.Description = val
            );

            /// <summary>
            /// Its default comes from the instance's own AlignDefaultValue, reached by casting the
            /// untyped argument back to ReferencePlaceholder. InitializeDefaultValues uses that
            /// same value, so the two agree on what "default" means.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, Align> AlignPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, Align>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "Align", "Align", null, null, false, false, false, true, false, false, false, obj => ((ReferencePlaceholder)obj).AlignDefaultValue, null),
                o => AlignPropertyMetadata,

                obj => obj.Align,
                (obj,val) => obj.Align = val
            );

            /// <summary>
            /// The third argument, "Style Classes", differs from the internal name "Style". It is
            /// the only descriptor here whose two name strings differ beyond added spacing.
            /// </summary>
            public static readonly StylePropertyDescriptor<ReferencePlaceholder> StylePropertyDescriptor = new StylePropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => StylePropertyMetadata,

                obj => obj.Style,
                (obj,val) => obj.Style = val
            );

            /// <summary>
            /// The default lambda returns false and not null, because the value is a bool. Only the
            /// getter can be used, so code that receives this descriptor must check the setter
            /// before calling it.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<ReferencePlaceholder> ThisOrAncestorIsAjaxRefreshedPropertyDescriptor = new BooleanPropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ThisOrAncestorIsAjaxRefreshed, "ThisOrAncestorIsAjaxRefreshed", "Is Ajax Refreshed", null, null, true, false, false, true, false, false, false, obj => false, null),
                o => ThisOrAncestorIsAjaxRefreshedPropertyMetadata,

                obj => obj.ThisOrAncestorIsAjaxRefreshed,
                null //This property is not user visible, so we don't need any means to set it.
            );

            /// <summary>
            /// Width, MarginLeft, MarginTop and Height each use their own descriptor subclass,
            /// while sharing the same info flags and a null default. The subclass chosen is the
            /// only thing that sets their behaviour apart in this class.
            /// </summary>
            public static readonly WidthPropertyDescriptor<ReferencePlaceholder> WidthPropertyDescriptor = new WidthPropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => WidthPropertyMetadata,

                obj => obj.Width,
                (obj,val) => obj.Width = val
            );

            /// <summary>
            /// The horizontal margin descriptor goes with MarginLeft and the vertical one with
            /// MarginTop. Their metadata records are otherwise identical.
            /// </summary>
            public static readonly HorizontalMarginPropertyDescriptor<ReferencePlaceholder> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => MarginLeftPropertyMetadata,

                obj => obj.MarginLeft,
                (obj, val) => obj.MarginLeft = val
            );

            /// <summary>
            /// Like the other layout descriptors, this one reads and writes through the public
            /// property. It does not go through the field delegates.
            /// </summary>
            public static readonly VerticalMarginPropertyDescriptor<ReferencePlaceholder> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => MarginTopPropertyMetadata,

                obj => obj.MarginTop,
                (obj,val) => obj.MarginTop = val
            );

            /// <summary>
            /// The getter returns EffectiveWidthDefaultValue from the instance, the same value
            /// InitializeDefaultValues writes over EffectiveWidthType.Empty. Unlike the user-facing
            /// descriptors, the ninth argument here is false.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, EffectiveWidthType> EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, EffectiveWidthType>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((ReferencePlaceholder)obj).EffectiveWidthDefaultValue, null),
                o => EffectiveWidthPropertyMetadata,

                obj => obj.EffectiveWidth,
                (obj,val) => obj.EffectiveWidth = val
            );

            /// <summary>
            /// This mirrors the EffectiveWidth descriptor. Its default is the instance's
            /// EffectiveMarginLeftDefaultValue, which also replaces EffectiveMarginLeftType.Empty
            /// during initialization.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, EffectiveMarginLeftType>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((ReferencePlaceholder)obj).EffectiveMarginLeftDefaultValue, null),
                o => EffectiveMarginLeftPropertyMetadata,

                obj => obj.EffectiveMarginLeft,
                (obj,val) => obj.EffectiveMarginLeft = val
            );

            /// <summary>
            /// Height uses the non-grid size descriptor, while Width uses the dedicated width
            /// descriptor. This class gives the two dimensions different editing types.
            /// </summary>
            public static readonly NonGridSizePropertyDescriptor<ReferencePlaceholder> HeightPropertyDescriptor = new NonGridSizePropertyDescriptor<ReferencePlaceholder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Height, "Height", "Height", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => HeightPropertyMetadata,

                obj => obj.Height,
                (obj,val) => obj.Height = val
            );

            /// <summary>
            /// OriginalKey is the only property here built on the generic PropertyDescriptor, with
            /// the value type ObjectKey. Its default is null, and its setter assigns the public
            /// property.
            /// </summary>
            public static readonly PropertyDescriptor<ReferencePlaceholder, ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferencePlaceholder, ObjectKey>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,

                obj => obj.OriginalKey,
                (obj,val) => obj.OriginalKey = val
            );

            /// <summary>
            /// Align.Left and the Empty members of the two effective-layout enums act as markers
            /// for "not set". Each one is replaced by the value that the instance's matching
            /// default property returns. Because the check looks only at the current value, an
            /// Align deliberately set to Left before this runs is overwritten too. For example,
            /// with an AlignDefaultValue other than Left, a Left value turns into that default. The
            /// assignments go through the public properties, so their setter logic runs.
            /// </summary>
            private void InitializeDefaultValues() {
                // If AlignDefaultValue is Left itself, this reassigns the same value and the
                // result does not change.
                if (Align == Align.Left) {
                    Align = AlignDefaultValue;
                }
                // EffectiveWidth is only filled in while it still holds Empty. Any non-Empty value
                // already present is kept.
                if (EffectiveWidth == EffectiveWidthType.Empty) {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                // EffectiveMarginLeft follows the same rule as EffectiveWidth: only an Empty value
                // is replaced.
                if (EffectiveMarginLeft == EffectiveMarginLeftType.Empty) {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

            #region Constructors

            /// <summary>
            /// Each public overload accepts one specific parent type, so the compiler limits who
            /// can own a placeholder to a web block, custom placeholder widget, cell, container or
            /// if-branch. Every overload casts to IParent&lt;AbstractReferenceTopLevelWidget&gt;
            /// and forwards name and originalKey unchanged to that constructor.
            /// </summary>
            public ReferencePlaceholder(ReferenceWebBlock parent, string name, ObjectKey originalKey)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {
            }

            /// <summary>
            /// This overload is for a custom placeholder widget parent. It forwards through the
            /// same cast as the other overloads.
            /// </summary>
            public ReferencePlaceholder(ReferenceCustomPlaceholderWidget parent, string name, ObjectKey originalKey)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {
            }

            /// <summary>
            /// This overload accepts any AbstractReferenceCell subclass as the parent.
            /// </summary>
            public ReferencePlaceholder(AbstractReferenceCell parent, string name, ObjectKey originalKey)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {
            }

            /// <summary>
            /// This overload accepts any AbstractReferenceContainer subclass as the parent.
            /// </summary>
            public ReferencePlaceholder(AbstractReferenceContainer parent, string name, ObjectKey originalKey)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {
            }

            /// <summary>
            /// An if-branch parent also goes through the shared constructor, so adding a new parent
            /// kind means adding another overload with the same cast.
            /// </summary>
            public ReferencePlaceholder(ReferenceIfBranch parent, string name, ObjectKey originalKey)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {
            }
            #endregion
        }
        #endregion
    }
}
