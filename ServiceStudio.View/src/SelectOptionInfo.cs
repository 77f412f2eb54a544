/*
 * One choosable option: its description text and an icon given as a string.
 */
namespace ServiceStudio.View
{
    public struct SelectOptionInfo
    {
        public string description { get; set; }
        public string icon { get; set; }
    }
}
