/*
 * Self-descriptor for data sets that, when matching, uses the data set's table rather than the
 * data set itself.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class SelfPropertyDataSetDescriptor : SelfPropertyDescriptor
    {
        public SelfPropertyDataSetDescriptor(AbstractObject obj, MergeContext mergeContext) : base(obj, mergeContext, StringResources.LookupString(200637))
        {
        }

        public override Match GetMatchObject(AbstractObject obj)
        {
            // Uses the table's forced match when present through ForcedMatchOrMatch, and gives
            // null when the data set has no table.
            return (obj as AbstractDataSet).Table?.ForcedMatchOrMatch;
        }
    }
}
