/*
 * Property bag holding a message's rich content about one file: its icon, name, directory and
 * placeholder text.
 */
namespace ServiceStudio.Framework.Messages
{
    public class FileDetailsMessageRichContent : IMessageRichContent
    {
        public string FileIcon { get; set; }
        public string FileName { get; set; }
        public string FileDirectory { get; set; }
        public string Placeholder { get; set; }
    }
}
