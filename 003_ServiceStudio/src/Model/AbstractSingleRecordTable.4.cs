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
        public abstract partial class AbstractSingleRecordTable : AbstractTable, IAbstractSingleRecordTable
        {
            #region Common to AbstractSingleRecordTable instances

            /// <summary>
            /// The amount of horizontal space maintained between the left and right edges of the content. In the 
            /// case of indented label/value layout, the width of the captions column
            /// </summary>
            private string _captionWidth;

            /// <summary>
            /// Effective caption width
            /// </summary>
            private ModelEnum.EffectiveWidthType _effectiveCaptionWidth = (ModelEnum.EffectiveWidthType)_effectiveWidthDefaultValue.EnumValue;

            /// <summary>
            /// Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)
            /// </summary>
            private WidgetLayout _layout;

            /// <summary>
            /// The amount of horizontal space maintained between the left and right edges of the content. In the 
            /// case of indented label/value layout, the width of the captions column
            /// </summary>
            private string _valueWidth;

            /// <summary>
            /// Effective value width
            /// </summary>
            private ModelEnum.EffectiveWidthType _effectiveValueWidth = (ModelEnum.EffectiveWidthType)_effectiveWidthDefaultValue.EnumValue;

            /// <summary>
            /// Display number of columns on a form
            /// </summary>
            private ModelEnum.DisplayColumns _displayColumns;

            /// <summary>
            /// The amount of horizontal space maintained between the left and right edges of the content. In the 
            /// case of indented label/value layout, the width of the captions column
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "The amount of horizontal space maintained between the left and right edges of the content. In the case of indented label/value layout, the width of the captions column",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string CaptionWidth
            {
                // Caption width is stored only while Layout is IndentedLabelValue; in any other
                // layout a new value is dropped and a problem is reported instead, so the old
                // value stays.
                get { return _captionWidth; }
                set
                {
                    // Assigning the same string is a no-op: no change notifications fire and no
                    // problem is reported, even when the layout would reject the value.
                    if (_captionWidth != value)
                    {
                        if(Layout == WidgetLayout.IndentedLabelValue)
                        {
                            // WidgetWillChange is called before the field is written and
                            // WidgetChanged after the exact widths are invalidated, so observers
                            // see the whole change as one step.
                            this.WidgetWillChange();
                            _captionWidth = value;
                            // Exact widths depend on the caption column in the indented layout, so
                            // they are recomputed after this change.
                            InvalidateExactWidths();
                            this.WidgetChanged();
                        } 
                        else
                        {
                            // The rejected value is reported rather than thrown, so callers such
                            // as page transformations carry on with the old width.
                            ReportProblemPropertyIgnored($"Table Layout is not \"{WidgetLayout.IndentedLabelValue.GetPrettyPrintFriendlyName()}\"");
                        } }
                }
            }

            /// <summary>
            /// Effective caption width 
            /// </summary>
            [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = (int)ModelEnum.EffectiveWidthType.Explicit)]
            public ModelEnum.EffectiveWidthType EffectiveCaptionWidth
            {
                // Effective widths are derived values: their setters skip the change notifications
                // and only drop the self-verify cache.
                get { return _effectiveCaptionWidth; }
                set
                {
                    // Like CaptionWidth, this only applies in the indented label/value layout; in
                    // other layouts the assignment is silently ignored, with no problem reported.
                    if (_effectiveCaptionWidth != value)
                    {
                        if(Layout == WidgetLayout.IndentedLabelValue)
                        {
                            _effectiveCaptionWidth = value;
                            InvalidateSelfVerifyCache();
                        }
                    }
                }
            }

            /// <summary>
            /// Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Layout of a widget: Two columns (default layout) or Region between caption and value containing the five regions (advanced layout)",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public WidgetLayout Layout
            {
                // Layout gates CaptionWidth, ValueWidth and their effective values, so set Layout
                // first when applying several properties at once.
                get { return _layout; }
                set
                {
                    if (_layout != value)
                    {
                        this.WidgetWillChange();
                        _layout = value;
                        // Switching layout changes how the widths are laid out, so cached exact
                        // widths are invalidated; the stored caption and value widths are kept.
                        InvalidateExactWidths();
                        this.WidgetChanged();
                    }
                }
            }

            /// <summary>
            /// The amount of horizontal space maintained between the left and right edges of the content. In the 
            /// case of indented label/value layout, the width of the captions column
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "The amount of horizontal space maintained between the left and right edges of the content. In the case of indented label/value layout, the width of the captions column",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public string ValueWidth
            {
                // Same rule as CaptionWidth: stored only in the IndentedLabelValue layout,
                // otherwise reported as ignored and left unchanged.
                get { return _valueWidth; }
                set
                {
                    if (_valueWidth != value)
                    {
                        if(Layout == WidgetLayout.IndentedLabelValue)
                        {
                            this.WidgetWillChange();
                            // The field is written between the will-change and changed
                            // notifications, then exact widths are dropped before WidgetChanged.
                            _valueWidth = value;
                            InvalidateExactWidths();
                            this.WidgetChanged();
                        } 
                        else
                        {
                            ReportProblemPropertyIgnored($"Table Layout is not \"{WidgetLayout.IndentedLabelValue.GetPrettyPrintFriendlyName()}\"");
                        }
                    }
                }
            }

            /// <summary>
            /// Effective value width
            /// </summary>
            [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = (int)ModelEnum.EffectiveWidthType.Explicit)]
            public ModelEnum.EffectiveWidthType EffectiveValueWidth
            {
                get { return _effectiveValueWidth; }
                set
                {
                    // Ignored silently outside the IndentedLabelValue layout, like
                    // EffectiveCaptionWidth.
                    if (_effectiveValueWidth != value)
                    {
                        if(Layout == WidgetLayout.IndentedLabelValue)
                        {
                            _effectiveValueWidth = value;
                            InvalidateSelfVerifyCache();
                        }
                    }
                }
            }

            /// <summary>
            /// Display number of columns on a form
            /// </summary>
            [TransformationPropertyDefinition(
                Description = "Display number of columns on a form",
                Category = TransformationPropertyType.Layout,
                AppliesToPreview = true,
                AppliesToPageTransformations = true)]
            public ModelEnum.DisplayColumns DisplayColumns
            {
                // Changing the column count only raises change notifications; no width caches are
                // invalidated here.
                get { return _displayColumns; }
                set
                {
                    if (_displayColumns != value)
                    {
                        this.WidgetWillChange();
                        _displayColumns = value;
                        this.WidgetChanged();
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
