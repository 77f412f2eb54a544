/*
 * Encodes a presenter to a recorded string and decodes it back; AppliesTo picks the serializer
 * that fits a presenter.
 */
using ServiceStudio.Presenter;

namespace ServiceStudio.Framework.Recorder
{
    public interface IPresenterSerializer
    {
        bool AppliesTo(IPresenter presenter);
        IPresenter Decode(IBaseAggregatorPresenter aggregator, ServiceStudio.Model.ESpace activeESpace, string recorded);
        string Encode(IPresenter presenter);
    }
}
