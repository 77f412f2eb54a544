/*
 * Describes the Width property of grid child widgets, adding width rules on top of the inherited
 * horizontal margin descriptor. Predefined values come in a fixed order: a wrap-content entry for
 * top-level parents, tables and buttons, then column sizes when the grid layout supports widths in
 * columns, then a fill-parent entry when the widget's grid supports a left margin. Input widgets
 * also accept the char unit. A value set on a single record cell is applied to the cell's parent
 * table instead.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// A property descriptor to be used only in the Width property of widgets that specify their width directly,
    /// and not those whose width is inherited from their grids.
    /// </summary>
    /// <typeparam name="ObjectType"></typeparam>
    public class WidthPropertyDescriptor<ObjectType> : HorizontalMarginPropertyDescriptor<ObjectType>, ISizePropertyDescriptor
        where ObjectType : AbstractObject, IGridChildWidget {
        /// <summary>
        /// GetStringRepresentation recognises FillParent's Object value and returns its
        /// StringRepresentation instead of the base formatting.
        /// </summary>
        public static readonly PredefinedValue FillParent = new PredefinedValue("Fill", Icon.Empty, "(fill parent)", true, false, null);
        /// <summary>
        /// WrapContent passes null where FillParent passes "Fill" and its label.
        /// </summary>
        public static readonly PredefinedValue WrapContent = new PredefinedValue(null, Icon.Empty, null, true, false, null);

        /// <summary>
        /// This is static, so one regex is shared by every descriptor of the same closed
        /// ObjectType. The Regex override below reads and writes only this field.
        /// </summary>
        private static Regex validationRegex;

        public WidthPropertyDescriptor(
            PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, string> propertyGetter,
            Action<ObjectType, string> propertySetter
        ) : base(info, metadataGetter, propertyGetter, propertySetter) { }

        protected override Regex Regex {
            get { return validationRegex; }
            set { validationRegex = value; }
        }

        /// <summary>
        /// Fill parent is offered only when both hold: this descriptor's Name differs from the
        /// single record table's caption width descriptor, and the widget's supported grid
        /// dimensions include MarginLeft.
        /// </summary>
        private bool HasFillParentPredefinedValue(ObjectType obj) {
            return Name != AbstractSingleRecordTable.CaptionWidthPropertyDescriptor.Name && Dimension.MarginLeft.IsSetIn(obj.SupportedGridDimensions);
        }

        /// <summary>
        /// Covers the fill parent and column cases. The WrapContent entry yielded for tables,
        /// buttons and top-level parents is not counted here.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
            return HasFillParentPredefinedValue(obj) || obj.GridLayout.SupportsWidthInCols;
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue,
            bool withExtraInfo) {
            if (Equals(propValue, FillParent.Object))
                return FillParent.StringRepresentation;

            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        /// <summary>
        /// Yields WrapContent first, then the column sizes, then FillParent. The column sizes come
        /// from GetPredefinedColumns over the owner grid's column count and are formatted with the
        /// "col" unit.
        /// </summary>
        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
            if (obj is ITopLevelWebWidgetParent || obj is global::ServiceStudio.Model.WebWidgets.AbstractTable || obj is Button)
                yield return WrapContent;

            if (obj.GridLayout.SupportsWidthInCols) {
                var columns = GetPredefinedColumns(obj.GridLayout.GetOwnerGridColumns());
                foreach (var value in GetSizeUnitPredefinedValues(columns, "col"))
                    yield return value;
            }

            if (HasFillParentPredefinedValue(obj))
                yield return FillParent;
        }

        protected override bool AllowAdaptive(ObjectType obj) {
            return false;
        }

        protected override bool CheckGridDimensionsOverflow {
            get { return false; }
        }

        /// <summary>
        /// The check is on the generic ObjectType, not on the runtime type of obj, so the result is
        /// fixed for each closed descriptor type.
        /// </summary>
        protected override IEnumerable<string> AllowedIntegerUnits(ObjectType obj) {
            var objType = typeof(ObjectType);

            // When ObjectType is an AbstractInput, or is the InputFilename class, we're applying the WidthPropertyDescriptor to an
            // InputFilename, which is not an IAbstractInput and therefore is not matched by `IsAssignableFrom`
            if (objType.IsAssignableFrom(typeof(global::ServiceStudio.Model.WebWidgets.AbstractInput)) || objType == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename))
                return base.AllowedIntegerUnits(obj).Concat("char");

            return base.AllowedIntegerUnits(obj);
        }

        /// <summary>
        /// The maximum is the owner grid's column count, the same number used to build the column
        /// suggestions.
        /// </summary>
        protected override int GetMaxColumns(IGridChildWidget widget) {
            return widget.GridLayout.GetOwnerGridColumns();
        }

        protected override bool InnerIsReadOnly(IObject obj) {
            // Always read/write, when we have the base property descriptor (it will only be set if in a timeline)
            return false;
        }

        protected override string GetDescriptionSuffix(bool isInsideGrid) {
            if (isInsideGrid)
                return " Styles may have to be applied to the widget to obtain the expected result.";

            return base.GetDescriptionSuffix(isInsideGrid);
        }

        public override CommandResult SetValue(IObject obj, object propValue) {
            // If we've split a table into cells, and the user sets a cell's width, we should instead update the column width of the table
            if (obj is global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordCell cell)
                obj = cell.GetParentTable();

            // The base setter then applies the value to the table instead of the cell.
            return base.SetValue(obj, propValue);
        }

        /// <summary>
        /// Always yields 1 and 2, then tries a quarter, a third, a half, two thirds and three
        /// quarters of gridCols, each only when gridCols divides evenly. For 12 columns this gives
        /// 1, 2, 3, 4, 6 and 8; three quarters (9) is dropped by the cap. For 10 columns only the
        /// half divides, giving 1, 2, 5. Values can repeat: 8 columns gives 1, 2, 2, 4, 6.
        /// </summary>
        private static IEnumerable<int> GetPredefinedColumns(int gridCols) {
            // Always suggest 1 and 2 columns
            yield return 1;
            yield return 2;

            // The cap counts only the fractional suggestions, not the fixed 1 and 2.
            const int maxSuggestions = 4;
            var count = 0;
            var canSplitIn4 = gridCols % 4 == 0;
            var canSplitIn3 = gridCols % 3 == 0;
            var canSplitIn2 = gridCols % 2 == 0;

            if (canSplitIn4 && count < maxSuggestions) {
                yield return gridCols / 4;
                count++;
            }

            if (canSplitIn3 && count < maxSuggestions) {
                yield return gridCols / 3;
                count++;
            }

            if (canSplitIn2 && count < maxSuggestions) {
                yield return gridCols / 2;
                count++;
            }

            if (canSplitIn3 && count < maxSuggestions) {
                yield return 2 * gridCols / 3;
                count++;
            }

            // There is no count++ here because this is the last check. It can pass only when
            // gridCols is not divisible by 3, since divisibility by 4 and 3 already uses all four
            // slots.
            if (canSplitIn4 && count < maxSuggestions) {
                yield return 3 * gridCols / 4;
            }
        }
    }
}
