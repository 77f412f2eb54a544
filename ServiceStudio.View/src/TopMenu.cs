/*
 * One top menu entry: a string id with a title.
 */
namespace ServiceStudio.View
{
    public struct TopMenu
    {
        public string id { get; set; }
        public string title { get; set; }
    }
}
