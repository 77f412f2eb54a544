namespace ServiceStudio.Model.Interfaces
{
    public interface IChildrenMatcher
    {
    }
}
