/*
 * One entry for the messages view: a title, its text and an error flag.
 */
namespace ServiceStudio.Plugin.REST.UI
{
    public struct Message
    {
        public string title { get; set; }
        public string message { get; set; }
        public bool isError { get; set; }
    }
}
