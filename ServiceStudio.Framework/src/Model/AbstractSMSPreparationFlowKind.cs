/*
 * SMS preparation flows keep all inherited preparation behaviour except scripting metadata, which
 * they switch off by returning false.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractSMSPreparationFlowKind : AbstractPreparationFlowKind
        {
            public override bool GenerateScriptingMetadata
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
