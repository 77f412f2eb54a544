namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithMandatory
    {
    }
}
