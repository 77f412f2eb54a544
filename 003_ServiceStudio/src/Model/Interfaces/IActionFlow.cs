namespace ServiceStudio.Model.Interfaces
{
    public interface IActionFlow
    {
    }
}
