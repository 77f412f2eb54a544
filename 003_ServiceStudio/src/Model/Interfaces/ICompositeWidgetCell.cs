namespace ServiceStudio.Model.Interfaces
{
    public interface ICompositeWidgetCell
    {
    }
}
