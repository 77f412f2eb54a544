/*
 * Mirror of the 844 conversion: it takes a plain test case to a test case inside a folder. Source
 * and target are both AbstractTestCaseKind instances over different nested Kind types.
 */
using ServiceStudio.Conversions;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromTestFlows_TestCaseToTestFlows_TestCaseInsideFolder : ServiceStudio.Import.AutoRegistryKindConversion<ConversionFromTestFlows_TestCaseToTestFlows_TestCaseInsideFolder>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractTestCaseKind<ServiceStudio.Model.TestFlows.TestCase.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractTestCaseKind<ServiceStudio.Model.TestFlows.TestCaseInsideFolder.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 843 is one below the 844 of the reverse direction.
                return 843;
            }
        }
    }
}
