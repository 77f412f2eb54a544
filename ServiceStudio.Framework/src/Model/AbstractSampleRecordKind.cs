/*
 * Sample records may go only under non-static entities, except during the CreateObjects merge
 * step, and they don't count as referers; the parent must be an AbstractEntity.
 */
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
	public abstract class AbstractSampleRecordKind : AbstractPredefinedRecordKind
	{
        protected AbstractSampleRecordKind()
        {
        }
        public override bool IsAllowedIn(AbstractObject parent)
		{
			return base.IsAllowedIn(parent) && (parent.MergeStep == MergeStep.CreateObjects || !((AbstractEntity)parent).IsStaticEntity);
		}

        public override bool CountAsReferer { get { return false; } }
	}
}
