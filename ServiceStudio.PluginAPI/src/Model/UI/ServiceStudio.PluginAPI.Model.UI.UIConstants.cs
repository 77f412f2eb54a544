/*
 * Groups UI constants in nested static classes: a custom attribute name, CSS size unit suffixes,
 * default widget values, grid layout markers with their CSS classes, and style class names.
 * Everything is const, so callers read it directly.
 */
namespace ServiceStudio.PluginAPI.Model.UI
{
    public static class UIConstants
    {
        public static class Attributes
        {
            public const string ShowRecord = "servicestudio-showRecord";
        }

        public static class CssSizeUnits
        {
            public const string SizeUnitPx = "px";
            public const string SizeUnitMm = "mm";
            public const string SizeUnitCm = "cm";
            public const string SizeUnitIn = "in";
            public const string SizeUnitPt = "pt";
            public const string SizeUnitPc = "pc";
            public const string SizeUnitEm = "em";
            public const string SizeUnitEx = "ex";
            public const string SizeUnitCol = "col";
            public const string SizeUnitChr = "char";
            public const string Percentage = "%";
        }

        public static class DefaultValues
        {
            /// <summary>
            /// Null values are expression literals wrapped in # signs; the datetime form is the
            /// date form plus a midnight time.
            /// </summary>
            public const string InputNullValueForDateTime = "#1900-01-01 00:00:00#";
            public const string InputNullValueForDate = "#1900-01-01#";
            public const string ComboBoxSpecialListEntryForEntityIdentifiersLabel = "-";
            /// <summary>
            /// The special entry's value is the text "0", not an integer.
            /// </summary>
            public const string ComboBoxSpecialListEntryForEntityIdentifiersValue = "0";
            /// <summary>
            /// Widths pair a number with a CssSizeUnits suffix: "2 col" puts a space before
            /// SizeUnitCol, while "140px" joins SizeUnitPx directly.
            /// </summary>
            public const string MediumInputWidth = "140px";
            public const string MediumInputWidthInFixedCols = "2 col";
            public const string MediumInputWidthInFluidCols = "6 col";
            public const string MediumLabelWidthInFluidCols = "4 col";
            public const int MultilineInputAttributeLengthThreshold = 500;
            public const int InputMaxLengthForNonText = 20;
        }

        public static class GridLayout
        {
            public const string FillParent = "(fill parent)";
            /// <summary>
            /// Null rather than text, so code comparing sizes must allow null, and calling string
            /// methods on it throws.
            /// </summary>
            public const string WrapContent = null;
            public const string Adaptive = "Adaptive";

            public static class CssClasses
            {
                /// <summary>
                /// Class names applied for sizing; FillParent here differs from
                /// GridLayout.FillParent, the text marker, so qualify which one is meant.
                /// </summary>
                public const string FillParent = "OSFillParent";
                public const string InlineBlock = "OSInline";
            }
        }

        public static class Styles
        {
            public const string ButtonPrimaryClassName = "btn-primary";
            public const string ListItemActionPrimaryClassName = "list-item-action-primary";
            public const string ListItemActionDefaultClassName = "list-item-action-default";
            public const string ListChildClassName = "list-group-item";
            public const string ImageContainerClassName = "image-container";
            public const string RoundImageClassName = "img-circle";
            public const string Bold = "bold";
            public const string Card = "card";
            public const string CheckBoxToggle = "Toggle";
            public const string RecordPicture = "RecordPicture";
        }
    }
}
