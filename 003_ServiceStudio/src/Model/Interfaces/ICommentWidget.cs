namespace ServiceStudio.Model.Interfaces
{
    public interface ICommentWidget
    {
    }
}
