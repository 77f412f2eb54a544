using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.HubEdition.RuntimePlatform;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ModelEnum = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Abstract Table Widget

        /// <summary>
        /// This widget is abstract, and defines the structure of:
        /// * Table Widget (Client Side)
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractTable : AbstractTopLevelWidget, IAbstractTable, IBuiltinWidget
        {
            #region Common to AbstractTable instances

            /// <summary>
            /// Specifies the height for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            private string _cellHeight;

            /// <summary>
            /// This property specifies the space between cell borders , in pixel.
            /// </summary>
            private int? _cellSpacing;

            /// <summary>
            /// Specifies the initial width for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            private string _width;

            /// <summary>
            /// Width of the empty space to the left of this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            private string _marginLeft;

            /// <summary>
            /// Height of the empty space above this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            private string _marginTop;

            /// <summary>
            /// Side that the widgets will be aligned on.
            /// </summary>
            private ModelEnum.EffectiveWidthType _effectiveWidth = (ModelEnum.EffectiveWidthType)_effectiveWidthDefaultValue.EnumValue;

            /// <summary>
            /// Side that the widgets will be aligned on.
            /// </summary>
            private ModelEnum.EffectiveMarginLeftType _effectiveMarginLeft = (ModelEnum.EffectiveMarginLeftType)_effectiveMarginLeftDefaultValue.EnumValue;

            /// <summary>
            /// Additional properties defined edited in the 'Extended Properties' dialog.
            /// </summary>
            private ISSSequence<ExtendedProperty> _extendedProperties;

            /// <summary>
            /// Specifies the height for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Specifies the height for the cell. If you edit this widget it is best to leave this property blank.",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string CellHeight
            {
                // Layout values are free-form strings; every change triggers change notifications
                // and a table layout cache invalidation.
                get { return _cellHeight; }
                set
                {
                    if (_cellHeight != value)
                    {
                        this.WidgetWillChange();
                        _cellHeight = value;
                        InvalidateTableLayoutCache();
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// This property specifies the space between cell borders , in pixel.
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "This property specifies the space between cell borders , in pixel.",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public int? CellSpacing
            {
                get { return _cellSpacing; }
                set
                {
                    // Comparison uses the nullable value, so changing from null to 0 counts as a
                    // change.
                    if (_cellSpacing != value)
                    {
                        this.WidgetWillChange();
                        _cellSpacing = value;
                        InvalidateTableLayoutCache();
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// Specifies the initial width for the cell. If you edit this widget it is best to leave this property blank.
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Specifies the initial width for the cell. If you edit this widget it is best to leave this property blank.",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string Width
            {
                get { return _width; }
                set
                {
                    if (_width != value)
                    {
                        // The order matters: the containing widget is told about the resize and
                        // the proportional width is updated before caches are dropped and
                        // WidgetChanged fires.
                        this.WidgetWillChange();
                        _width = value;
                        ContainingWidgetResized(this);
                        UpdateProportionalWidth();
                        InvalidateTableLayoutCache();
                        // Exact widths are only used by the indented label/value layout, so other
                        // layouts skip this invalidation.
                        if (Layout == WidgetLayout.IndentedLabelValue)
                        {
                            InvalidateExactWidths();
                        }
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// Width of the empty space to the left of this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Width of the empty space to the left of this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string MarginLeft
            {
                get { return _marginLeft; }
                set
                {
                    if (_marginLeft != value)
                    {
                        this.WidgetWillChange();
                        _marginLeft = value;
                        // A new left margin changes the space the widget takes, so the container
                        // is told it resized.
                        ContainingWidgetResized(this);
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// Height of the empty space above this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Height of the empty space above this widget. Can be a percentage or a pixel value, followed by a unit (for example, 10 px). Pixel, Percentage, Cm,  Mm,  In,  Pt,  Pc,  Em,  Ex  and  Px units are supported.",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string MarginTop
            {
                get { return _marginTop; }
                set
                {
                    if (_marginTop != value)
                    {
                        this.WidgetWillChange();
                        _marginTop = value;
                        ContainingWidgetResized(this);
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// Effective Width property
            /// </summary>
            [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = (int)ModelEnum.EffectiveWidthType.Explicit)]
            public ModelEnum.EffectiveWidthType EffectiveWidth
            {
                // Derived value: no change notifications, only cache invalidation and layout
                // updates.
                get { return _effectiveWidth; }
                set
                {
                    if (_effectiveWidth != value)
                    {
                        _effectiveWidth = value;
                        InvalidateSelfVerifyCache();
                        // Inside a tab page the enclosing form's layout depends on this width, so
                        // the tab page is asked to invalidate it.
                        if(_parent is AbstractTabPage abstractTabPage)
                        {
                            abstractTabPage.InvalidateParentFormLayout();
                        }
                        // The proportional width is recomputed last, after the caches are dropped.
                        UpdateProportionalWidth();
                    }
                }
            }


            /// <summary>
            /// Effective MarginLeft property
            /// </summary>
            [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = (int)ModelEnum.EffectiveMarginLeftType.Explicit)]
            public ModelEnum.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set
                {
                    if (_effectiveMarginLeft != value)
                    {
                        _effectiveMarginLeft = value;
                        InvalidateSelfVerifyCache();
                    }
                }
            }

            /// <summary>
            /// Additional properties defined edited in the 'Extended Properties' dialog.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                // Starts out unset; AddExtendedProperty creates the collection on first use.
                get { return _extendedProperties; }
                private set { _extendedProperties = value; }
            }
            #endregion

            #region Common to AbstractTable children: AbstractTable, AbstractRecords

            /// <summary>
            /// Scope cache for tables; it adds no entries beyond those of its base.
            /// </summary>
            protected class AbstractTableScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private AbstractTable Owner { get { return (AbstractTable)owner; } }

                public AbstractTableScopeCache(AbstractTable owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractTableScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private AbstractTable Owner { get { return (AbstractTable)OwnerObject; } }

                public AbstractTableScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTable owner) : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Table scope entries expose the base children plus the runtime properties below.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Exposes a read-only Text runtime property named "Id" for the table in
                    // expressions.
                    yield return new RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }
            }

            public override void AddExtendedProperty(ExtendedProperty child)
            {
                // Creates the collection lazily on the first add and keeps it if it already
                // exists.
                ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                // The property records this table as its owner before it is added.
                child.MyRemovableContent = this;

                // The add result is checked in debug builds through AndCheckResult.
                DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)ExtendedProperties).Add(child));
            }

            public override void RemoveExtendedProperty(ExtendedProperty extendedProperty)
            {
                // Removal is by the property's position in its parent, so IndexInParent must match
                // its place in this table's collection.
                int indexInParent = extendedProperty.IndexInParent;
                ((C5.IList<ExtendedProperty>)ExtendedProperties).RemoveAt(indexInParent);
            }
            #endregion
        }
        #endregion
    }
}
