/*
 * Makes test case names unique within an eSpace. The base class compares the name against every
 * AbstractTestCase in the test case's eSpace, including the test case itself.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractTestCaseHandler : UniqueObjectNameOfSameTypeAbstractHandler<AbstractTestCaseHandler, TestFlows.AbstractTestCase>
    {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(TestFlows.AbstractTestCase clashAgainst, AbstractObject parent)
        {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<TestFlows.AbstractTestCase>().Cast<AbstractObject>();
        }
    }
}
