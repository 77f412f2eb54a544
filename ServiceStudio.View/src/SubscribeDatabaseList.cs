/*
 * Describes a list of databases, each with id, name, description and whether it is current,
 * together with caption, note link and message texts.
 */
namespace ServiceStudio.View
{
    public struct DatabaseList
    {
        public DatabaseEntry[] databasesList { get; set; }
        public DatabasesMessages messages { get; set; }
    }

    public struct DatabaseEntry
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Marks the entry that is currently in use.
        /// </summary>
        public bool isCurrent { get; set; }
    }

    public struct DatabasesMessages
    {
        public string captionMessage { get; set; }
        public string noteLinkPlaceHolder { get; set; }
        public string noteLink { get; set; }
        public string message { get; set; }

    }
}
