/*
 * Encodes IRecordable values to strings and back, decoding against an owner object and presenter;
 * EventRecordingType offers key or path recording.
 */
namespace ServiceStudio.Framework.Recorder
{
    public enum EventRecordingType
    {
        ByKey,
        ByPath
    }

    public interface IRecordableSerializer
    {
        bool AppliesTo(IRecordable recordable);
        IRecordable Decode(ServiceStudio.Model.AbstractObject owner, ServiceStudio.Presenter.IPresenter forPresenter, string recorded);
        string Encode(IRecordable recordable);
    }
}
