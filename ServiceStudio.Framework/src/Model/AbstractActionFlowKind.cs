#nullable enable

using System;

using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;

using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractActionFlowKind : AbstractFlowWithScopeKind
        {
            /// <summary>
            /// Rejects imported children that would not fit this flow's client or server context,
            /// then defers to the base rules.
            /// </summary>
            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                if (childKind is Nodes.AbstractDataSetKind)
                {
                    var dataSetAdditionalData = DataSetAdditionalData.Get(childAdditionalDataGetter);

                    if (dataSetAdditionalData != null)
                    {
                        var importedDataSetIsClientSide = dataSetAdditionalData.IsClientSide;
                        // The target flow must be a node parent here, because the client-side
                        // check runs against the local nodes.
                        var localContextIsClientSide    = Nodes.DataSet.CalculateIsClientSide((IParent<AbstractNode>)self);

                        // A data set imported from a client-side context into a server-side flow,
                        // or the reverse, is rejected.
                        return importedDataSetIsClientSide == localContextIsClientSide;
                    }
                }
                else if (childKind is Nodes.ExecuteAction.Kind && self.IsInsideClientSide)
                {
                    var executeActionAdditionalData = AbstractExecuteActionAdditionalData.Get(childAdditionalDataGetter);

                    // If the Execute Action had been exported from a server session it will have the ServerActionKey set, which will make
                    // the format exporter to ignore other settings, this may cause an existing refference that will ot be able to be used in a client-side context
                    // Thus, we must ignore imports of Execute Actions that reference server-only actions and are inside client-side contexts
                    if (executeActionAdditionalData != null
                     && executeActionAdditionalData.ServerBuiltinActionKey != null)
                    {
                        return false;
                    }
                }

                // When the additional data is missing, the import falls through to the base rules
                // rather than being refused.
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter);
            }
        }
    }
}
