/*
 * Exception handling flow kinds use "OnException" as their documentation name and set DocSummary
 * to true. The server-side subclass adds its own icon, runtime kind and help ids.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractExceptionHandlingFlowKind : AbstractStandaloneActionFlowKind
        {
            public override string DocName
            {
                get
                {
                    return "OnException";
                }
            }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
