/*
 * Declares two process node types, a human activity and a send-email activity, each carrying a
 * nested Kind class derived from the shared named-activity kind base. The send-email Kind
 * overrides OutputParameters to describe one output as a lazily produced sequence, while the human
 * activity's Kind and scope entry add no members here.
 */
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        [SuppressMessage("Microsoft.MSInternal", "CA913:AvoidImplementingInternalExtensionInterfaces", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible", Justification = "Generated code.")]
        public sealed partial class HumanActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IHumanActivityNode, ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner {

            [Kind(true)]
            public new sealed partial class Kind : AbstractNamedProcessActivityKind<HumanActivity.Kind> {
            }

            private partial class HumanActivityScopeEntry : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeEntry {

                #region Scope

                #endregion
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA913:AvoidImplementingInternalExtensionInterfaces", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible", Justification = "Generated code.")]
        public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.ISendEmailNode, ServiceStudio.Model.Interfaces.IReferedInScope {

            [Kind(true)]
            public new sealed partial class Kind : AbstractNamedProcessActivityKind<SendEmailActivity.Kind> {

                /// <summary>
                /// Iterator override: nothing runs until a caller enumerates, and each new
                /// enumeration starts again from the top, creating fresh tuple instances.
                /// </summary>
                protected override IEnumerable<Tuple<string, BridaNia.RuntimeCommon.Triplet<string, bool, string>>> OutputParameters() {
                    // The only entry pairs the key "true" with the triplet ("SentMailAddress",
                    // false, "Text").
                    yield return Tuple.Create("true", BridaNia.RuntimeCommon.Triplet.Create("SentMailAddress", false, "Text"));
                    // Ends the sequence, so every enumeration yields exactly one element.
                    yield break;
                }
            }
        }
    }
}
