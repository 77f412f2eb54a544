/*
 * Its single member, Text, is also the enum's default value.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum TooltipBlockType
    {
        Text
    }
}
