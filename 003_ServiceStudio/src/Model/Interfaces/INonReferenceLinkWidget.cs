namespace ServiceStudio.Model.Interfaces
{
    public interface INonReferenceLinkWidget
    {
    }
}
