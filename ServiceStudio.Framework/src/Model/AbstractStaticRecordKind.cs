/*
 * Static records may go only under static entities, except during the CreateObjects merge step.
 * They appear in the tree under the Records folder, which the base constructor maps to the kind's
 * tab.
 */
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public abstract class AbstractStaticRecordKind : AbstractPredefinedRecordKind
    {
        protected AbstractStaticRecordKind()
        {
        }
        public override bool IsAllowedIn(AbstractObject parent)
        {
            return base.IsAllowedIn(parent) && (parent.MergeStep == MergeStep.CreateObjects || ((AbstractEntity)parent).IsStaticEntity);
        }

        protected override string ESpaceTreeFolder => ModelFrameworkConstants.ESpaceTreeFoldersConstants.Records;

        public override bool IsShownInESpaceTree => true;

        public override int HelpId { get { return 17060; } }

        public override string DocName { get { return "StaticRecord"; } }
    }
}
