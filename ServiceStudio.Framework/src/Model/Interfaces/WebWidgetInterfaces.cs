/*
 * Declares the shared base interfaces of the web widget model, nested in the same static partial
 * class as the concrete widget interfaces, so each one is named as WebWidgetInterfaces.X. Cells
 * build up in steps, from IAbstractCell to column span to column and row span. Rows expose cells,
 * tables expose rows, and the concrete widgets take these bases. Every member is a getter or a
 * parameterless method, so the interfaces give read-only access and hold no state or logic.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        #region IAbstractCell

        /// <summary>
        /// Base of every cell type here. Width is a GetWidth method at this level, while ITableCell
        /// and IAbstractTableRecordsCell also add a Width property.
        /// </summary>
        public interface IAbstractCell : ILegacyWidgetWithFormatting,
            IHtmlElementWidget,
            IObjectWithExtendedProperties,
            IAbstractServerWebWidget,
            IObjectWithWidgets
        {
            string Height
            {
                get;
            }

            VerticalAlignment VerticalAlignment
            {
                get;
            }

            string Style
            {
                get;
            }

            string GetWidth();
            /// <summary>
            /// Plain int spans, beside the nullable ColumnSpan and RowSpan on the subinterfaces; an
            /// implementation must return an int here even when those are null.
            /// </summary>
            int ColumnSpanIntValue { get; }
            int RowSpanIntValue { get;  }
        }
        #endregion

        #region IAbstractCellWithColumnSpan

        public interface IAbstractCellWithColumnSpan : IAbstractCell
        {
            /// <summary>
            /// Nullable, so a cell may leave its column span unset.
            /// </summary>
            int? ColumnSpan
            {
                get;
            }
        }
        #endregion

        #region IAbstractCellWithColumnAndRowSpan

        public interface IAbstractCellWithColumnAndRowSpan : IAbstractCellWithColumnSpan
        {
            /// <summary>
            /// Row span exists only from this level down; IAbstractTableRecordsCell stops at column
            /// span and has no RowSpan.
            /// </summary>
            int? RowSpan
            {
                get;
            }
        }
        #endregion

        #region IAbstractContainer
        /// <summary>
        /// Gathers the visibility, formatting, size and grid-with-height bases for containers, and
        /// adds alignment, style and layout values.
        /// </summary>
        public interface IAbstractContainer : IHtmlElementWidget, IAbstractTopLevelWidget,
            IContainerWidget,
            ILegacyWidgetWithFormatting,
            IWidgetWithVisibility,
            IObjectWithExtendedProperties,
            IObjectWithSizeProperties,
            IGridChildWidgetWithHeight
        {
            Align Align
            {
                get;
            }

            string Style
            {
                get;
            }

            /// <summary>
            /// Layout values are strings. Only width and left margin have effective enum forms;
            /// MarginTop has none.
            /// </summary>
            string Width
            {
                get;
            }

            string MarginLeft
            {
                get;
            }

            string MarginTop
            {
                get;
            }

            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }

            string Height
            {
                get;
            }
        }
        #endregion

        #region IAbstractInput
        /// <summary>
        /// IInput derives from this interface, while ICheckBox, IComboBox, IInputFilename and
        /// IRadioButton repeat similar members without deriving from it.
        /// </summary>
        public interface IAbstractInput : ISubmittableWidget, IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
            ILegacyWidgetWithFormatting,
            IWidgetWithMandatory,
            IObjectWithSizeProperties,
            IGridChildWidget
        {
            string Width
            {
                get;
            }
            string MarginLeft
            {
                get;
            }

            string MarginTop
            {
                get;
            }

            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }
        }
        #endregion

        #region IAbstractRow
        /// <summary>
        /// Cells is typed as IAbstractCell, so callers see only base cell members unless they cast.
        /// </summary>
        public interface IAbstractRow : IHtmlElementWidget, IObjectWithExtendedProperties,
            IAbstractServerWebWidget
        {
            IEnumerable<WebWidgetInterfaces.IAbstractCell> Cells
            {
                get;
            }
        }

        #endregion

        #region IAbstractSingleRecordCell
        /// <summary>
        /// IAbstractCellWithColumnSpan is listed again although IAbstractCellWithColumnAndRowSpan
        /// already extends it; the repeat adds no members.
        /// </summary>
        public interface IAbstractSingleRecordCell : IAbstractCellWithColumnAndRowSpan,
            IAbstractCellWithColumnSpan
        {
            SingleRecordCellType Type
            {
                get;
            }
        }
        #endregion

        #region IAbstractSingleRecordRow
        /// <summary>
        /// Same shape as ITableRow, a formatted row with a Style string, but a separate type that
        /// ITableRow does not derive from.
        /// </summary>
        public interface IAbstractSingleRecordRow : ILegacyWidgetWithFormatting,
            IAbstractRow
        {
            string Style
            {
                get;
            }
        }
        #endregion

        #region IAbstractSingleRecordTable
        /// <summary>
        /// Base of IEditRecord and IShowRecord: display columns, plus caption and value widths,
        /// each given as a string and as an effective value.
        /// </summary>
        public interface IAbstractSingleRecordTable : IAbstractTable
        {
            DisplayColumns DisplayColumns
            {
                get;
            }

            string CaptionWidth
            {
                get;
            }

            EffectiveWidthType EffectiveCaptionWidth
            {
                get;
            }

            string ValueWidth
            {
                get;
            }

            EffectiveWidthType EffectiveValueWidth
            {
                get;
            }

            /// <summary>
            /// Methods for the default styles, declared beside the DefaultCaptionStyle and
            /// DefaultValueStyle properties that IEditRecord and IShowRecord add.
            /// </summary>
            string GetDefaultCaptionStyle();
            string GetDefaultValueStyle();
        }
        #endregion

        #region IAbstractSubmitWidget
        /// <summary>
        /// Base of IButton. Every other base listed here is already a base of
        /// IAbstractTopLevelWidgetWithParentEditRecord, which also supplies Style; IsDefault is the
        /// only member added.
        /// </summary>
        public interface IAbstractSubmitWidget : ILegacyWidgetWithFormatting, IWidgetWithVisibility,
            IAbstractTopLevelWidgetWithParentEditRecord,
            IWidgetWithParentEditRecord,
            IAbstractTopLevelWidget
        {
            bool IsDefault
            {
                get;
            }
        }
        #endregion

        #region IAbstractTable
        /// <summary>
        /// Base of ITable, ITableRecords and IAbstractSingleRecordTable. Rows holds IAbstractRow
        /// values, while ITableRecords also gives its header and data rows as typed members.
        /// </summary>
        public interface IAbstractTable : IHtmlElementWidget, IAbstractTopLevelWidget,
            IObjectWithExtendedProperties,
            IObjectWithSizeProperties,
            IGridChildWidget
        {
            string CellHeight
            {
                get;
            }

            /// <summary>
            /// A nullable int, while CellHeight above is a string.
            /// </summary>
            int? CellSpacing
            {
                get;
            }

            string Width
            {
                get;
            }

            string MarginLeft
            {
                get;
            }

            string MarginTop
            {
                get;
            }

            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }

            IEnumerable<WebWidgetInterfaces.IAbstractRow> Rows
            {
                get;
            }
        }
        #endregion

        #region IAbstractTableRecordsCell
        public interface IAbstractTableRecordsCell : IAbstractCellWithColumnSpan,
            IObjectWithWidgets
        {
            string Width
            {
                get;
            }
        }
        #endregion

        #region IAbstractTopLevelWidgetWithParentEditRecord
        /// <summary>
        /// Supplies Style, visibility and the parent edit record link to IButton (through
        /// IAbstractSubmitWidget), IInputFilename and IRadioButton.
        /// </summary>
        public interface IAbstractTopLevelWidgetWithParentEditRecord : IHtmlElementWidget,
                                                                   ILegacyWidgetWithFormatting,
                                                                   IWidgetWithVisibility,
                                                                   IObjectWithExtendedProperties,
                                                                   IWidgetWithParentEditRecord,
                                                                   IAbstractTopLevelWidget
        {
            string Style
            {
                get;
            }
        }
        #endregion

        #region IAbstractWebBlockInstance
        /// <summary>
        /// Exposes a SourceWebBlock typed IServerWebBlock and a DesignMode; IWebBlockInstance
        /// derives from it without adding members.
        /// </summary>
        public interface IAbstractWebBlockInstance : IServerWebBlockInstanceWidget, IAbstractTopLevelWidget
        {
            IServerWebBlock SourceWebBlock { get; }
            /// <summary>
            /// Written with its full namespace, although that namespace is imported above; both
            /// forms name the same enum.
            /// </summary>
            BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode { get; }
        }
        #endregion

        #region IIfBranch
        /// <summary>
        /// Branch of an If widget; the visitors treat it as a plain server web widget.
        /// </summary>
        public interface IIfBranch : IAbstractServerWebWidget
        {
        }
        #endregion

        #region IWebBlockInstance
        /// <summary>
        /// Placed instance of a web block; the visitors treat it as any web block instance.
        /// </summary>
        public interface IWebBlockInstance : IAbstractWebBlockInstance
        {
        }
        #endregion
    }
}
