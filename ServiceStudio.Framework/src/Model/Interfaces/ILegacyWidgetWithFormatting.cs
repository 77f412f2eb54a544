/*
 * Legacy widget that carries its formatting as a settable Style string.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ILegacyWidgetWithFormatting : IWidget
    {
        string Style { get; set; }
    }
}
