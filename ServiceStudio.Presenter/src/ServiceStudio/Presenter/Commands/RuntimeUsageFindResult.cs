/*
 * Wraps an object as a find result whose location always reads as the runtime report. The object
 * fills three of the base constructor's slots, and the rest get null, zero or false.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.ModelExtensions;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

namespace ServiceStudio.Presenter.Commands
{
    public sealed class RuntimeUsageFindResult : FindResult
    {
        public RuntimeUsageFindResult(AbstractObject referer) : base(null, referer, referer, null, referer, null, null, null, null, 0, null, null, false)
        {
        }

        public override string LocationName => "Runtime report";
    }
}
