/*
 * Sets up the shared model plumbing of AbstractReferenceContainer: how an instance starts, how it
 * is written to and read back from a binary stream, and how its nine properties and three
 * collections are described to the rest of the model. A static constructor runs once for the type
 * and builds four things: getter and setter delegates that read and write the backing fields
 * directly, PropertyMetadata and CollectionMetadata records, and property descriptors that go
 * through the public properties instead. Instance constructors start both child collections as
 * empty sequences. The constructors that take a parent also fill Undefined enum values with their
 * defaults under the write lock. Serialize and the IUndoDeserializer constructor must handle the
 * fields in the same order.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceContainer
        {
            /// <summary>
            /// Field-level getters, one per backing field, assigned in the static constructor. Each
            /// lambda reads the private field itself, so it skips any logic in the matching public
            /// property.
            /// </summary>
            private static readonly System.Func<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.Align> _alignGetter;
            private static readonly System.Func<AbstractReferenceContainer, string> _styleGetter;
            private static readonly System.Func<AbstractReferenceContainer, string> _widthGetter;
            private static readonly System.Func<AbstractReferenceContainer, string> _marginLeftGetter;
            private static readonly System.Func<AbstractReferenceContainer, string> _marginTopGetter;
            private static readonly System.Func<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly System.Func<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly System.Func<AbstractReferenceContainer, string> _heightGetter;
            private static readonly System.Func<AbstractReferenceContainer, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter;
            private static readonly System.Func<AbstractReferenceContainer, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            private static readonly System.Func<AbstractReferenceContainer, AbstractExpression> _displayGetter;
            /// <summary>
            /// Field-level setters that pair with the getters above. They assign the private field
            /// directly, whereas the descriptors below assign through the public properties.
            /// </summary>
            private static readonly System.Action<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.Align> _alignSetter;
            private static readonly System.Action<AbstractReferenceContainer, string> _styleSetter;
            private static readonly System.Action<AbstractReferenceContainer, string> _widthSetter;
            private static readonly System.Action<AbstractReferenceContainer, string> _marginLeftSetter;
            private static readonly System.Action<AbstractReferenceContainer, string> _marginTopSetter;
            private static readonly System.Action<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly System.Action<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly System.Action<AbstractReferenceContainer, string> _heightSetter;
            private static readonly System.Action<AbstractReferenceContainer, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter;
            private static readonly System.Action<AbstractReferenceContainer, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            private static readonly System.Action<AbstractReferenceContainer, AbstractExpression> _displaySetter;
            /// <summary>
            /// Public descriptors, one per editable or stored property, all built in the static
            /// constructor. The editor reaches values through them, and each one pairs a
            /// PropertyDescriptorInfo with a metadata lookup and property-based accessors.
            /// </summary>
            public static readonly EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.Align> AlignPropertyDescriptor;
            public static readonly StylePropertyDescriptor<AbstractReferenceContainer> StylePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<AbstractReferenceContainer> DisplayPropertyDescriptor;
            public static readonly WidthPropertyDescriptor<AbstractReferenceContainer> WidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<AbstractReferenceContainer> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<AbstractReferenceContainer> MarginTopPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly NonGridSizePropertyDescriptor<AbstractReferenceContainer> HeightPropertyDescriptor;

            static AbstractReferenceContainer()
            {
                _alignGetter = obj => obj._align;
                _alignSetter = (obj, val) => obj._align = val;
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                _widthGetter = obj => obj._width;
                _widthSetter = (obj, val) => obj._width = val;
                _marginLeftGetter = obj => obj._marginLeft;
                _marginLeftSetter = (obj, val) => obj._marginLeft = val;
                _marginTopGetter = obj => obj._marginTop;
                _marginTopSetter = (obj, val) => obj._marginTop = val;
                _effectiveWidthGetter = obj => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
                _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
                _heightGetter = obj => obj._height;
                _heightSetter = (obj, val) => obj._height = val;

                // Nine PropertyMetadata records, one per property. Align differs from the others
                // in its fifth argument (false rather than true).
                AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                DisplayPropertyMetadata = new PropertyMetadata("Display", "Display", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The two Effective* records pass null where the others repeat the property name,
                // and they set the last boolean flag to true, which no other record in this class
                // does.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // The collection fields get the same direct getter and setter pairs as the scalar
                // fields.
                _childWidgetsGetter = obj => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                _extendedPropertiesGetter = obj => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

                // Widgets and ExtendedProperties collections, keyed by CollectionIndex and
                // restricted to the listed kind types. The two records differ only in their kind
                // type, their index and name, and the eighth argument, which is true for Widgets
                // alone.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Widgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(WebWidgets.AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

                _displayGetter = obj => obj._display;
                _displaySetter = (obj, val) => obj._display = val;

                // Display is also registered as a collection, holding expressions of
                // AbstractExpressionKind, under CollectionIndex.Display. The Display descriptor
                // refers to this same index.
                DisplayCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Display, "Display", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // Align is an enumeration whose default comes from the instance's
                // AlignDefaultValue, reached by casting the untyped object. The metadata is
                // returned lazily through a lambda, so the record only has to exist when the
                // descriptor is used.
                AlignPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.Align>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "Align", "Align", null, null, false, false, false, true, false, false, false,
                        obj => ((AbstractReferenceContainer)obj).AlignDefaultValue, null),
                    o => AlignPropertyMetadata,
                    obj => obj.Align,
                    (obj, val) => obj.Align = val);

                // Style, Width, the margins and Height all use a default lambda that returns null,
                // and they all carry the same flag pattern. They differ only in their descriptor
                // subclass, their PropertyType and their display label, for example "Style
                // Classes".
                StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => StylePropertyMetadata,
                    obj => obj.Style,
                    (obj, val) => obj.Style = val);

                DisplayPropertyDescriptor = new ExpressionPropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Display", "Display", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => DisplayPropertyMetadata,
                    obj => obj.Display,
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.Display,
                    DisplayPropertyMetadata,
                    false);

                WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val);

                MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => MarginLeftPropertyMetadata,
                    obj => obj.MarginLeft,
                    (obj, val) => obj.MarginLeft = val);

                MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => MarginTopPropertyMetadata,
                    obj => obj.MarginTop,
                    (obj, val) => obj.MarginTop = val);

                // The Effective* descriptors set the fourth boolean after the two nulls to false,
                // where every other descriptor here sets it true. Their defaults come from
                // EffectiveWidthDefaultValue and EffectiveMarginLeftDefaultValue.
                EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false,
                        obj => ((AbstractReferenceContainer)obj).EffectiveWidthDefaultValue, null),
                    o => EffectiveWidthPropertyMetadata,
                    obj => obj.EffectiveWidth,
                    (obj, val) => obj.EffectiveWidth = val);

                EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<AbstractReferenceContainer, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false,
                        obj => ((AbstractReferenceContainer)obj).EffectiveMarginLeftDefaultValue, null),
                    o => EffectiveMarginLeftPropertyMetadata,
                    obj => obj.EffectiveMarginLeft,
                    (obj, val) => obj.EffectiveMarginLeft = val);

                HeightPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<AbstractReferenceContainer>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Height, "Height", "Height", null, null, false, false, false, true, false, true, false,
                        obj => null, null),
                    o => HeightPropertyMetadata,
                    obj => obj.Height,
                    (obj, val) => obj.Height = val);
            }

            /// <summary>
            /// Replaces only the enum values that are still Undefined, so a value that is already
            /// set survives. For example, if Align is still Undefined it becomes AlignDefaultValue,
            /// while an Align that already holds another value is left alone. It assigns through
            /// the properties, not the fields, and the shown callers always hold the write lock
            /// when they call it.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Align == BridaNia.Model.Implementation.Enumerations.Align.Undefined)
                {
                    Align = AlignDefaultValue;
                }

                if (EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Undefined)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }

                if (EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Undefined)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

            /// <summary>
            /// One constructor per accepted parent type. Each casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general
            /// constructor, so callers can only pass one of these ten types while all of them share
            /// one initialization path.
            /// </summary>
            protected AbstractReferenceContainer(ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
            protected AbstractReferenceContainer(ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}

            /// <summary>
            /// The general parent constructor lets the base class attach the parent, then empties
            /// both collections, then applies enum defaults.
            /// </summary>
            protected AbstractReferenceContainer(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent)
                : base(parent) {
#pragma warning disable 612
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                // InitializeDefaultValues writes through the properties, so it runs inside the
                // write lock. The finally block releases the lock even if setting a default
                // throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }

#pragma warning restore 612
            }

            /// <summary>
            /// The key-only constructor empties the collections but does not call
            /// InitializeDefaultValues. The three enum fields are therefore left as they are,
            /// Undefined or not, until other code sets them.
            /// </summary>
            protected AbstractReferenceContainer(ObjectKey key)
                : base(key) {
#pragma warning disable 612
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
#pragma warning restore 612
            }

            /// <summary>
            /// Combines a parent and a key. It follows the same steps as the parent-only
            /// constructor: empty collections first, then defaults under the write lock.
            /// </summary>
            protected internal AbstractReferenceContainer(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, ObjectKey key)
                : base(parent, key) {
#pragma warning disable 612
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
#pragma warning restore 612

                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores an instance from an undo stream. The collections are emptied first, and
            /// then every field is read from the stream. InitializeDefaultValues is not called, so
            /// the enum values come from the stream as written.
            /// </summary>
            protected AbstractReferenceContainer(IUndoDeserializer reader)
                : base(reader) {
#pragma warning disable 612
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
#pragma warning restore 612
                // The read order (Align, Style, Display, Width, MarginLeft, MarginTop,
                // EffectiveWidth, EffectiveMarginLeft, Height, ChildWidgets, ExtendedProperties)
                // must match the write order in Serialize. Swapping two reads would load each
                // value into the wrong field.
                reader.Read(out _align);
                reader.Read(out _style);
                reader.Read(out _display);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _height);
                reader.Read(out _childWidgets);

                // A collection read back as null is replaced by an empty sequence, which keeps the
                // same never-null rule as the other constructors.
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                }
                reader.Read(out _extendedProperties);

                if (_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            /// <summary>
            /// Writes the base state first, then each field in the same order the deserializing
            /// constructor reads them. Each write is guarded by ShouldSerialize on that field's
            /// metadata record, so the writer decides per property whether it goes into the stream.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(AlignPropertyMetadata))
                {
                    writer.Write(_align);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(DisplayPropertyMetadata))
                {
                    writer.Write(_display);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write(_effectiveMarginLeft);
                }
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                {
                    writer.Write(_height);
                }
                // The collections are written through the ChildWidgets and ExtendedProperties
                // properties, whereas the scalar values above are written from their fields.
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write<WebWidgets.AbstractReferenceTopLevelWidget>(ChildWidgets);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write<ReferenceExtendedProperty>(ExtendedProperties);
                }
            }

            #region Property Descriptors

            /// <summary>
            /// Assigned only in the static constructor. Serialize passes these records to
            /// ShouldSerialize, and the descriptors return them from their metadata lambdas.
            /// </summary>
            internal static readonly PropertyMetadata AlignPropertyMetadata;

            internal static readonly PropertyMetadata StylePropertyMetadata;

            internal static readonly PropertyMetadata DisplayPropertyMetadata;

            internal static readonly PropertyMetadata WidthPropertyMetadata;

            internal static readonly PropertyMetadata MarginLeftPropertyMetadata;

            internal static readonly PropertyMetadata HeightPropertyMetadata;

            internal static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;

            internal static readonly PropertyMetadata EffectiveWidthPropertyMetadata;

            internal static readonly PropertyMetadata MarginTopPropertyMetadata;

            /// <summary>
            /// Describe the Widgets and ExtendedProperties collections. Serialize checks them
            /// before writing each collection.
            /// </summary>
            internal static readonly CollectionMetadata ChildWidgetsCollectionMetadata;

            internal static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;

            /// <summary>
            /// Describes the Display expression as a collection under CollectionIndex.Display. It
            /// is built alongside DisplayPropertyMetadata, which covers the same value as a
            /// property.
            /// </summary>
            internal static readonly CollectionMetadata DisplayCollectionMetadata;

            #endregion
        }
    }
}
