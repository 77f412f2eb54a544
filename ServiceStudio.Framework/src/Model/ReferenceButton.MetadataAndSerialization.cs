/*
 * Defines a button widget's property metadata, construction, persistence and grid-layout hooks.
 * The static constructor builds accessor delegates, metadata and descriptors once per type.
 * Serialization code then uses that metadata in three ways: binary writes with a matching
 * undo-reader constructor, XML attributes, and the Label expression, which goes to XML either as
 * an attribute or as a child element. Public constructors fill in the enum layout defaults while
 * holding the write lock. Layout changes from moves and removals are passed to GridLayout, which
 * also supplies the cached effective width and left margin.
 */
using System;
using System.Diagnostics;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceButton : AbstractReferenceSubmitWidget, BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature, Interfaces.WebWidgetInterfaces.IButton, Interfaces.IGridChildWidgetWithHeight
        {
            /// <summary>
            /// Delegate pairs that read and write the backing fields directly, without going
            /// through the public properties and their setter logic.
            /// </summary>
            private static readonly Func<ReferenceButton, Expressions.AbstractExpression> _labelGetter;
            private static readonly Action<ReferenceButton, Expressions.AbstractExpression> _labelSetter;
            private static readonly Func<ReferenceButton, string> _exampleGetter;
            private static readonly Action<ReferenceButton, string> _exampleSetter;
            private static readonly Func<ReferenceButton, string> _widthGetter;
            private static readonly Action<ReferenceButton, string> _widthSetter;
            private static readonly Func<ReferenceButton, string> _marginLeftGetter;
            private static readonly Action<ReferenceButton, string> _marginLeftSetter;
            private static readonly Func<ReferenceButton, string> _marginTopGetter;
            private static readonly Action<ReferenceButton, string> _marginTopSetter;
            private static readonly Func<ReferenceButton, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Action<ReferenceButton, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Func<ReferenceButton, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Action<ReferenceButton, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Func<ReferenceButton, string> _heightGetter;
            private static readonly Action<ReferenceButton, string> _heightSetter;

            /// <summary>
            /// One metadata object per persisted property, shared by all instances; the binary,
            /// undo and XML paths pass these to the writer, loader and saver to identify each
            /// value.
            /// </summary>
            public static readonly PropertyMetadata LabelPropertyMetadata;
            public static readonly PropertyMetadata ExamplePropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            public static readonly PropertyMetadata HeightPropertyMetadata;

            /// <summary>
            /// Ties Label to its child collection slot, typed by expression kind, so an
            /// element-form Label can be loaded and saved as a child.
            /// </summary>
            public static readonly CollectionMetadata LabelCollectionMetadata;

            /// <summary>
            /// Editor-facing descriptors; each wraps a descriptor info, a metadata lookup and the
            /// public property accessors, so edits go through the public properties rather than the
            /// raw fields.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ReferenceButton> LabelPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceButton> ExamplePropertyDescriptor;
            public static readonly PropertyDescriptors.WidthPropertyDescriptor<ReferenceButton> WidthPropertyDescriptor;
            public static readonly PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceButton> MarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceButton> MarginTopPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceButton, EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceButton, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceButton> HeightPropertyDescriptor;

            /// <summary>
            /// All metadata must be assigned before the descriptors below, because
            /// LabelPropertyDescriptor takes LabelPropertyMetadata by value; reordering would hand
            /// it null.
            /// </summary>
            static ReferenceButton()
            {
                _exampleGetter = obj => obj._example;
                _exampleSetter = (obj, val) => obj._example = val;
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

                // Label, Width, MarginLeft, MarginTop and Height share one flag pattern. Example
                // passes false in the fifth slot and true in the ninth. The two Effective entries
                // pass null as their second name and true in the last boolean slot.
                LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ExamplePropertyMetadata = new PropertyMetadata("Example", "Example", false, string.Empty, false,
                    false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The Effective entries store cached layout results computed by GridLayout (see
                // InvalidateLayoutCacheProperties), not values typed in by the user.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // Assigned after the metadata, unlike the other accessors; the order has no effect
                // because nothing above reads these delegates.
                _labelGetter = obj => obj._label;
                _labelSetter = (obj, val) => obj._label = val;

                // The Label collection index given here is the same one LabelPropertyDescriptor
                // carries, which InnerLoadChildren and SaveChildren use to place the Label
                // element.
                LabelCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Label, "Label",
                    false, false, false, true, false, false, false, null, null, false, typeof(Expressions.AbstractExpressionKind),
                    false, false, false, false, false, false, false, false, false, false);

                // The only descriptor built with no setter (the two nulls after the getter), and
                // the only one also given the collection index and the metadata object directly.
                LabelPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Label", "Label", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => LabelPropertyMetadata,
                    obj => obj.Label,
                    null, null,
                    BridaNia.Model.Implementation.CollectionIndex.Label,
                    LabelPropertyMetadata,
                    true);
                // Example, Width, margin and Height descriptors return null from their
                // default-value lambda and forward reads and writes to the public properties.
                ExamplePropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Example", "Example", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => ExamplePropertyMetadata,
                    obj => obj.Example,
                    (obj, val) => obj.Example = val,
                    false);
                WidthPropertyDescriptor = new PropertyDescriptors.WidthPropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val);
                MarginLeftPropertyDescriptor = new PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => MarginLeftPropertyMetadata,
                    obj => obj.MarginLeft,
                    (obj, val) => obj.MarginLeft = val);
                MarginTopPropertyDescriptor = new PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginTop, "MarginTop", "Margin Top", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => MarginTopPropertyMetadata,
                    obj => obj.MarginTop,
                    (obj, val) => obj.MarginTop = val);
                // The effective-layout descriptors compute their default per instance from
                // EffectiveWidthDefaultValue or EffectiveMarginLeftDefaultValue, casting the
                // untyped argument back to ReferenceButton.
                EffectiveWidthPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceButton, EffectiveWidthType>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null,
                        false, false, false, false, false, false, false, obj => ((ReferenceButton)obj).EffectiveWidthDefaultValue, null),
                    obj => EffectiveWidthPropertyMetadata,
                    obj => obj.EffectiveWidth,
                    (obj, val) => obj.EffectiveWidth = val);
                EffectiveMarginLeftPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceButton, EffectiveMarginLeftType>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null,
                        false, false, false, false, false, false, false, obj => ((ReferenceButton)obj).EffectiveMarginLeftDefaultValue, null),
                    obj => EffectiveMarginLeftPropertyMetadata,
                    obj => obj.EffectiveMarginLeft,
                    (obj, val) => obj.EffectiveMarginLeft = val);
                HeightPropertyDescriptor = new PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceButton>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Height, "Height", "Height", null, null,
                        false, false, false, true, false, true, false, obj => null, null),
                    obj => HeightPropertyMetadata,
                    obj => obj.Height,
                    (obj, val) => obj.Height = val);
            }

            /// <summary>
            /// Replaces only values still equal to default(T), the enum's zero value. A new
            /// instance starts at zero (see the field initializers), so it receives
            /// EffectiveWidthDefaultValue; a value already set to anything non-zero is kept.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // A zero value that was set on purpose can't be told apart from an unset one, so
                // it is overwritten here too.
                if (EffectiveWidth == default(EffectiveWidthType))
                    EffectiveWidth = EffectiveWidthDefaultValue;
                if (EffectiveMarginLeft == default(EffectiveMarginLeftType))
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
            }

            /// <summary>
            /// Each typed overload casts its parent to the shared parent interface and chains to
            /// the constructor below, so every parent kind gets the same initialization.
            /// </summary>
            public ReferenceButton(ReferenceWebBlock parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferenceCustomPlaceholderWidget parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(AbstractReferenceCell parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(AbstractReferenceContainer parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferenceIfBranch parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferenceListRecords parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferenceLink parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferenceEmailLink parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferencePlaceholder parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceButton(ReferencePlaceholderArgument parent) : this((Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent) { }
            /// <summary>
            /// Runs the base setup, then applies defaults and calls OnAfterInit inside the write
            /// lock; the finally block releases the lock even if either call throws.
            /// </summary>
            public ReferenceButton(Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                : base(parent)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: it skips InitializeDefaultValues and OnAfterInit, so the
            /// fields keep their initializer values until something else fills them.
            /// </summary>
            private ReferenceButton(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Same sequence as the public parent constructor, with the object key supplied by the
            /// caller instead of generated by the base.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceButton(Interfaces.IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads all eight fields in the same order that Serialize writes them, so adding or
            /// reordering a field means changing both methods together. Values go straight into the
            /// fields, bypassing setters and defaults.
            /// </summary>
            public ReferenceButton(Undo.IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out this._label);
                reader.Read(out this._example);
                reader.Read(out this._width);
                reader.Read(out this._marginLeft);
                reader.Read(out this._marginTop);
                reader.Read(out this._effectiveWidth);
                reader.Read(out this._effectiveMarginLeft);
                reader.Read(out this._height);
            }

            /// <summary>
            /// Base data is written first, so this type's fields follow the base fields in the
            /// stream. Each field is written only when the writer accepts its metadata.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(LabelPropertyMetadata))
                    writer.Write(_label);
                if (writer.ShouldSerialize(ExamplePropertyMetadata))
                    writer.Write(_example);
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                    writer.Write(_width);
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                    writer.Write(_marginLeft);
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                    writer.Write(_marginTop);
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                    writer.Write(_effectiveWidth);
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                    writer.Write(_effectiveMarginLeft);
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                    writer.Write(_height);
            }

            /// <summary>
            /// The string and enum attributes are assigned straight to the fields. Label is read
            /// here only when the loader does not treat it as an element.
            /// </summary>
            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                this._example = loader.GetString(ExamplePropertyMetadata);
                this._width = loader.GetString(WidthPropertyMetadata);
                this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                this._marginTop = loader.GetString(MarginTopPropertyMetadata);
                this._effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                this._effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                this._height = loader.GetString(HeightPropertyMetadata);

                // In attribute form, the Label text is parsed through SetLabel and deferred with
                // ExecuteDuringLoadOrImport rather than run at once. In element form,
                // InnerLoadChildren loads it instead.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                    ExecuteDuringLoadOrImport(() => SetLabel(loader.GetString(LabelPropertyMetadata)));
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes: each attribute is added only when ShouldSave allows
            /// it for this instance.
            /// </summary>
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, ExamplePropertyMetadata))
                    saver.AddAttribute(ExamplePropertyMetadata, _example);
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                if (saver.ShouldSave(this, HeightPropertyMetadata))
                    saver.AddAttribute(HeightPropertyMetadata, _height);

                // Label becomes an attribute only when it is not saved as an element. SaveChildren
                // checks the opposite condition, so Label is written in at most one form.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata) && saver.ShouldSave(this, LabelPropertyMetadata))
                    saver.AddAttribute(LabelPropertyMetadata, _label);
            }

            /// <summary>
            /// Counterpart of the attribute branch in LoadPropertyAttributes: an element-form Label
            /// is loaded into the Label collection index from the descriptor.
            /// </summary>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                    loader.LoadChildren(this, LabelPropertyDescriptor.CollectionIndex);
            }

            /// <summary>
            /// Runs after the base children are saved, and writes the Label expression as a child
            /// element only in element mode and when ShouldSave allows it.
            /// </summary>
            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata) && saver.ShouldSave(this, LabelPropertyMetadata))
                    saver.SaveChild(LabelPropertyMetadata, LabelPropertyDescriptor.CollectionIndex, Label);
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for ReferenceButton is chosen here. The
            /// method is sealed, so subclasses can't change the dispatch.
            /// </summary>
            [DebuggerNonUserCode()]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the visitor's enter result unchanged, so the visitor decides how traversal
            /// continues for this widget.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook for recursive visitors, paired with CallOnEnterOfVisitor.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Initial values: no Label expression, empty strings for the text and size fields, and
            /// zero enums that InitializeDefaultValues later replaces in the public constructors.
            /// </summary>
            private Expressions.AbstractExpression _label = null;
            private string _example = string.Empty;
            private string _width = String.Empty;
            private string _marginLeft = String.Empty;
            private string _marginTop = String.Empty;
            private EffectiveWidthType _effectiveWidth = default(EffectiveWidthType);
            private EffectiveMarginLeftType _effectiveMarginLeft = default(EffectiveMarginLeftType);
            private string _height = String.Empty;

            /// <summary>
            /// The widget always reports the HTML input tag, whatever its property values.
            /// </summary>
            [DebuggerNonUserCode()]
            public override string HtmlTag
            {
                [DebuggerNonUserCode()]
                get { return "input"; }
            }

            /// <summary>
            /// Fills one dictionary in a fixed order: base widget properties, then grid-layout
            /// properties, then the Height value converted to CSS and parsed.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                this.GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                HtmlModel.CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
            }

            /// <summary>
            /// May run only during an upgrade or a merge; otherwise it throws
            /// InvalidOperationException. It refreshes both cached layout values from GridLayout
            /// through the public setters, not the raw fields.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging)
                    throw new InvalidOperationException();

                this.EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                this.EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// Base handling runs first, then GridLayout receives the old and new indices so it can
            /// update layout state that depends on position.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// After the base removal logic, GridLayout is told which index the widget left, so it
            /// can adjust its remaining layout.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
        }
    }
}
