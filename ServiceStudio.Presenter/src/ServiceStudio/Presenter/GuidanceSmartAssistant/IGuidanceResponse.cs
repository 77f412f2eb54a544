/*
 * Guidance results from GuidanceService plus a settable cancellation flag.
 */
using System.Collections.Generic;

namespace ServiceStudio.Presenter.GuidanceSmartAssistant
{
    public interface IGuidanceResponse
    {
        IList<GuidanceService.Result> Results { get; }
        bool IsCanceled { get; set; }
    }
}
