/*
 * An entry in a predefined-value list with a label, an icon, value strings, and category and
 * real-value flags.
 */
namespace ServiceStudio.View
{
    public struct PredefinedValue
    {
        public string label { get; set; }
        public bool isCategory { get; set; }
        public ViewIcon icon { get; set; }
        public string value { get; set; }
        public bool isRealValue { get; set; }
        public string optionValue { get; set; }
    }
}
