/*
 * Test case folder names must be unique among all test case folders of the eSpace. The eSpace is
 * reached through the parent argument.
 */
using System.Collections.Generic;


namespace ServiceStudio.Model.NameClashing {
    public sealed class TestCaseFolderHandler : UniqueObjectNameOfSameTypeAbstractHandler<TestCaseFolderHandler, TestCaseFolder> {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(TestCaseFolder clashAgainst, AbstractObject parent) {
            return parent.OwnerESpace.TestCaseFolders.AsAbstractObjectEnumerable;
        }
    }
}
