using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Xml.Schema;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model {
    public static partial class Links {

        /// <summary>
        /// Otherwise derives from AbstractSwitchLink rather than AbstractLink, so its Kind builds
        /// on AbstractSwitchLinkKind.
        /// </summary>
        public sealed partial class Otherwise : AbstractSwitchLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractSwitchLinkKind<Kind> {
            }
        }

        public sealed partial class Relationship : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector, IReferer {
            public sealed partial class Kind : AbstractLinkKind<Kind> {
            }
        }

        public sealed partial class Sequence : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractLinkKind<Kind> {
            }
        }

        /// <summary>
        /// True keeps the same metadata as Sequence: one metadata collection and the target node.
        /// </summary>
        public sealed partial class True : AbstractLink, IConnector, global::BridaNia.Model.IObject, IObjectSignature, IActionConnector, IProcessConnector {
            public sealed partial class Kind : AbstractLinkKind<Kind> {
            }
        }
    }
}
