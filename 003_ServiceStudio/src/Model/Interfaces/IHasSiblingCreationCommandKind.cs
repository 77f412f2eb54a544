namespace ServiceStudio.Model.Interfaces
{
    public interface IHasSiblingCreationCommandKind
    {
    }
}
