namespace ServiceStudio.Framework.Recorder
{
    public interface IRecordable
    {
        void Delete();
    }
}
