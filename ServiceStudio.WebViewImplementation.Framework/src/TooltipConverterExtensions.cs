/*
 * Extension methods that map plugin tooltip data onto the view's tooltip model. A TooltipData is
 * converted block by block: each block gets a one-element attribute array and a mapped type, and
 * its value is copied unchanged. A plain string becomes one text block with an empty attribute
 * array. Unknown attribute or block-type values throw InvalidOperationException instead of being
 * passed through.
 */
using System.Linq;

using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public static class TooltipConverterExtensions
    {
        public static ViewTooltipData ConvertToViewTooltipData(this TooltipData tooltipData)
        {
            return new ViewTooltipData
            {
                blocks = ConvertToViewTooltipBlocks(tooltipData.blocks)
            };
        }

        /// <summary>
        /// Used for plain-text tooltips. The text is placed as is, so a null string gives a block
        /// with a null value.
        /// </summary>
        public static ViewTooltipData ConvertToViewTooltipData(this string tooltipText)
        {
            return new ViewTooltipData()
            {
                blocks = new ViewTooltipBlock[] {
                    new ViewTooltipBlock() { attributes=new ViewTooltipAttribute[0], type=ViewTooltipBlockType.Text, value=tooltipText }
                }
            };
        }

        private static ViewTooltipBlock[] ConvertToViewTooltipBlocks(this TooltipBlock[] tooltipBlocks)
        {
            // Block order is kept, and a null array throws from Select.
            return tooltipBlocks.Select(b => b.ConvertToViewTooltipBlock()).ToArray();
        }

        private static ViewTooltipBlock ConvertToViewTooltipBlock(this TooltipBlock tooltipBlock)
        {
            return new ViewTooltipBlock
            {
                attributes = new ViewTooltipAttribute[] { tooltipBlock.attribute.ConvertToViewTooltipAttribute() },
                type = tooltipBlock.type.ConvertToViewTooltipBlockType(),
                value = tooltipBlock.value
            };
        }

        private static ViewTooltipAttribute ConvertToViewTooltipAttribute(this TooltipAttribute tooltipAttribute)
        {
            // Only Regular and Bold are mapped. Any other value, including an undefined integer
            // cast to the enum, reaches the default branch and throws.
            switch (tooltipAttribute)
            {
                case TooltipAttribute.Regular:
                    return ViewTooltipAttribute.Regular;
                case TooltipAttribute.Bold:
                    return ViewTooltipAttribute.Bold;
                default:
                    throw new System.InvalidOperationException("Invalid TooltipAttribute");
            }
        }

        private static ViewTooltipBlockType ConvertToViewTooltipBlockType(this TooltipBlockType tooltipBlockType)
        {
            // Text is the only block type mapped here, so every other TooltipBlockType throws.
            switch (tooltipBlockType)
            {
                case TooltipBlockType.Text:
                    return ViewTooltipBlockType.Text;
                default:
                    throw new System.InvalidOperationException("Invalid TooltipBlockType");
            }
        }
    }
}
