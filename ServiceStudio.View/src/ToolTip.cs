
/*
 * Describes tooltip content as an ordered array of blocks, each with a type, a text value and
 * attributes.
 */
namespace ServiceStudio.View
{
    public struct ViewTooltipBlock
    {
        public ViewTooltipBlockType type { get; set; }
        public string value { get; set; }
        public ViewTooltipAttribute[] attributes { get; set; }
    }

    public struct ViewTooltipData
    {
        public ViewTooltipBlock[] blocks { get; set; }
    }
}
