using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
       
       
        #region TestStub

        public sealed partial class TestStub : AbstractTestFlow, ITestableAction
        {
            /// <summary>
            /// Passes itself as the generic argument, so all kind behavior comes from
            /// AbstractTestFlowKind unchanged.
            /// </summary>
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {   
            }
        }

        #endregion
    }
}
