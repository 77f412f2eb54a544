/*
 * Describes a horizontal margin property for grid-child widgets, reusing the vertical margin
 * descriptor for everything it does not override. The predefined list is built in a fixed order:
 * "(Auto)" when AllowAdaptive allows it, then "0", then column suggestions inside a grid or pixel
 * suggestions outside one. NormalizeValue turns any casing of the adaptive text into its canonical
 * form. Validation runs the base checks first. When the value is in "col" units, it then checks
 * the range against the owner grid and checks whether left margin plus width overflow it. The
 * property becomes read-only when base says so or when the grid layout fills the parent width.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class HorizontalMarginPropertyDescriptor<ObjectType> : VerticalMarginPropertyDescriptor<ObjectType>,
        ISizePropertyDescriptor where ObjectType : AbstractObject, IGridChildWidget
    {
        /// <summary>
        /// Shown as "(Auto)"; GetStringRepresentation maps a stored "Adaptive" value back to this
        /// display text.
        /// </summary>
        private static readonly PredefinedValue Adaptive = new PredefinedValue("(Auto)", Icon.Empty, "Adaptive",
            false);

        /// <summary>
        /// Used outside a grid and paired with the "px" unit.
        /// </summary>
        private static readonly int[] DefaultPxValues = { 10, 20, 30 };
        /// <summary>
        /// Filtered by GetColumnSuggestions: with a 3-column owner grid the maximum is 2, so only 1
        /// and 2 are offered.
        /// </summary>
        private static readonly int[] DefaultColumnValues = { 1, 2, 3 };

        /// <summary>
        /// Static, so the regex assigned through the Regex property is shared by every descriptor
        /// of the same closed ObjectType.
        /// </summary>
        private static Regex validationRegex;

        public HorizontalMarginPropertyDescriptor(PropertyDescriptorInfo info,
            Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, string> propertyGetter,
            Action<ObjectType, string> propertySetter) : base(info, metadataGetter, propertyGetter, propertySetter) {}

        /// <summary>
        /// Lazily yields the defaults in order, skipping any that exceed maxCols; a maximum of 0
        /// yields nothing.
        /// </summary>
        private IEnumerable<int> GetColumnSuggestions(int maxCols)
        {
            foreach (var c in DefaultColumnValues)
            {
                if (c <= maxCols)
                    yield return c;
            }
        }

        protected override Regex Regex
        {
            get { return validationRegex; }
            set { validationRegex = value; }
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) => true;

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (Equals(propValue, "Adaptive"))
            {
                return Adaptive.StringRepresentation;
            }

            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            if (AllowAdaptive(obj))
            {
                yield return Adaptive;
            }
            yield return new PredefinedValue("0", Model.Icon.Empty, "0", true);
            var isInsideGrid = obj.GridLayout.IsInsideGrid();
            // One isInsideGrid flag picks both the number list and the unit, so column numbers are
            // never paired with "px".
            foreach (var item in GetSizeUnitPredefinedValues(isInsideGrid ? this.GetColumnSuggestions(this.GetMaxColumns(obj)) : DefaultPxValues, isInsideGrid ? "col" : "px"))
            {
                yield return item;
            }
        }

        protected override string NormalizeValue(ObjectType obj, string value)
        {
            value = base.NormalizeValue(obj, value);
            // Matching ignores case, so "adaptive" or "ADAPTIVE" become the canonical text; empty
            // values pass through unchanged.
            if (!StringUtils.IsEmpty(value) && StringUtils.EqualsIgnoreCase(value, Adaptive.Object.ToString()))
            {
                return Adaptive.Object.ToString();
            }
            else
            {
                return value;
            }
        }

        protected override IEnumerable<string> AllowedIntegerUnits(ObjectType obj)
        {
            var allowedUnits = base.AllowedIntegerUnits(obj);
            var gridWidget = obj as IGridChildWidget;
            // "col" becomes an allowed unit only when the grid layout supports widths in columns.
            if (gridWidget != null && gridWidget.GridLayout.SupportsWidthInCols)
            {
                allowedUnits = allowedUnits.Concat(new[] { "col" });
            }
            return allowedUnits;
        }

        protected virtual bool CheckGridDimensionsOverflow
        {
            get { return true; }
        }

        protected override bool InnerValidateValue(ObjectType obj, Action<VerifyMessage> addMessage)
        {
            if (!base.InnerValidateValue(obj, addMessage))
            {
                return false;
            }
            double value;
            string unit;
            // The column checks below apply only when the value parses and its unit is "col";
            // other units return true here.
            if (this.ParseValueAndUnits(obj, out value, out unit) && StringUtils.EqualsIgnoreCase(unit, "col"))
            {
                // Example: in a 12-column owner grid the maximum is 11, so "12col" or "0col" add
                // GridSingleDimensionOverflow and make the value invalid.
                if (value > GetMaxColumns(obj) || value < 1)
                {
                    addMessage(new VerifyMessage(obj, this, VerifyMessageId.GridSingleDimensionOverflow,
                        new string[] { this.GetDisplayName(obj), GetMaxColumns(obj).ToString() }));
                    return false;
                }
                // This overflow only adds a message and still returns true. Example: 12 columns,
                // MarginLeft 4col and Width 9col sum to 13, which is more than 12. The check needs
                // both measures in "col".
                if (this.CheckGridDimensionsOverflow && Dimension.Width.IsSetIn(obj.SupportedGridDimensions))
                {
                    int columns = obj.GridLayout.GetOwnerGridColumns();
                    if (AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(obj.MarginLeft, "col") &&
                        AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(obj.Width, "col") &&
                        (AbstractGridLayoutHelper.GetMeasureValue(obj.MarginLeft, "col") + AbstractGridLayoutHelper.GetMeasureValue(obj.Width, "col")) > columns)

                        addMessage(new VerifyMessage(obj, this, VerifyMessageId.GridDimensionsOverflow,
                            new string[] { columns.ToString() }));
                }
            }
            return true;
        }

        protected virtual int GetMaxColumns(IGridChildWidget widget)
        {
            // A margin can take at most all but one column of the owner grid.
            return widget.GridLayout.GetOwnerGridColumns() - 1;
        }

        protected virtual bool InnerIsReadOnly(IObject obj)
        {
            // Expects obj to implement IGridChildWidget; the direct cast throws otherwise.
            return ((IGridChildWidget)obj).GridLayout.IsWidthFillParent();
        }

        public override bool IsReadOnly(IObject obj) {
            return base.IsReadOnly(obj) || this.InnerIsReadOnly(obj);
        }
    }
}
