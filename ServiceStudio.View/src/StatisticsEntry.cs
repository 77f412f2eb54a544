/*
 * One statistics entry: a name, a display color, a total and a percent value.
 */
namespace ServiceStudio.View
{
    public struct StatisticsEntry
    {
        public string name { get; set; }
        public string color { get; set; }
        public double total { get; set; }
        public double percent { get; set; }
    }
}
