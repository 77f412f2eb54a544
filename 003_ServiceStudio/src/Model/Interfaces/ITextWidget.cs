namespace ServiceStudio.Model.Interfaces
{
    public interface ITextWidget : IWidget
    {
    }
}
