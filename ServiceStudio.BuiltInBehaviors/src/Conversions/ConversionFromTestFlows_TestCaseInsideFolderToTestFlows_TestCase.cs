/*
 * Moves a test case that sits inside a folder to a plain test case, with both kinds expressed
 * through AbstractTestCaseKind. It is the reverse of the conversion whose Order is 843.
 */
using ServiceStudio.Conversions;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromTestFlows_TestCaseInsideFolderToTestFlows_TestCase : ServiceStudio.Import.AutoRegistryKindConversion<ConversionFromTestFlows_TestCaseInsideFolderToTestFlows_TestCase>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return AbstractTestCaseKind<ServiceStudio.Model.TestFlows.TestCaseInsideFolder.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return AbstractTestCaseKind<ServiceStudio.Model.TestFlows.TestCase.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 844 is one above its reverse conversion, so the two directions keep adjacent but
                // different values.
                return 844;
            }
        }
    }
}
