/*
 * Holds one button-group filter option: a numeric id with its display text.
 */
namespace ServiceStudio.View
{
    public struct ButtonGroupFilter
    {
        public double id { get; set; }
        public string text { get; set; }
    }
}
