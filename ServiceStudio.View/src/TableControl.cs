/*
 * Defines data grid shapes. Columns carry a width with its type and sort, search, edit and
 * sensitivity settings. Footer buttons can hold a labelled option list with a selected entry. A
 * footer message is split into text before, a clickable part and text after, with an icon and a
 * horizontal alignment.
 */
namespace ServiceStudio.View
{
    public struct DataGridViewColumn
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// A numeric width read together with widthType.
        /// </summary>
        public double width { get; set; }
        public WidthType widthType { get; set; }
        public bool isSortable { get; set; }
        public bool isSearchable { get; set; }
        public NullableBoolean isEditable { get; set; }
        public bool isSensitiveInformation { get; set; }
    }

    public struct DataGridFooterButton
    {
        public string id { get; set; }
        public string label { get; set; }
        public bool isEnabled { get; set; }
        public bool isVisible { get; set; }
        public DatagridFooterButtonOptions options { get; set; }
    }

    public struct DatagridFooterButtonOptions
    {
        public string label { get; set; }
        public string[] list { get; set; }
        public string selectedOption { get; set; }
    }

    public struct DataGridFooterMessage
    {
        public string iconUrl { get; set; }
        public string previousText { get; set; }
        public string clickableText { get; set; }
        public string followingText { get; set; }
        public DataGridFooterMessageHorizontalAlignType horizontalAligmentType { get; set; }
    }
}
