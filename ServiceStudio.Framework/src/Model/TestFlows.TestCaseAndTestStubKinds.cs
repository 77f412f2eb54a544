#nullable enable

namespace ServiceStudio.Model
{
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using System.Collections.Generic;

    public static partial class TestFlows
    {
        public sealed partial class TestCase : TestFlows.AbstractTestCase, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// Kind metadata for a test case that is not inside a folder. Its collections are the
            /// same as TestCaseInsideFolder's, and its properties add Folder after the rest. Keep
            /// the two lists aligned when a shared entry is added or removed.
            /// </summary>
            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                #endregion
            }
        }

        public sealed partial class TestCaseInsideFolder : TestFlows.AbstractTestCase
        {
            /// <summary>
            /// Kind metadata for a test case that sits inside a folder. It matches TestCase.Kind
            /// entry for entry, except that it has no Folder property.
            /// </summary>
            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                #endregion
            }
        }

        public sealed partial class TestStub : TestFlows.AbstractTestFlow, ITestableAction, ITestableObject, IInputParametersProvider, IReferedByName, IObjectWithPropertiesReferedByName, IReferer, IObjectWithModelFolder
        {
            /// <summary>
            /// Kind metadata for a test stub. It derives from AbstractTestFlowKind rather than
            /// AbstractTestCaseKind, so it has no Setup or TearDown collections and no Name
            /// property. It has input and output parameters and an Action reference instead.
            /// </summary>
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                #endregion
            }
        }
    }
}
