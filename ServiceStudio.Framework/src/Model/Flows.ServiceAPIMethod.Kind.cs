using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
namespace ServiceStudio.Model {
    public static partial class Flows {
        /// <summary>
        /// Concrete service API method; it declares no collections or core properties of its own.
        /// </summary>
        public sealed partial class ServiceAPIMethod
            : ServiceStudio.Model.Flows.AbstractServiceAPIMethod
        {
            /// <summary>
            /// Empty Kind: every bit of metadata comes from the generic base. Hiding Kind still
            /// gives this type a distinct kind bound to itself.
            /// </summary>
            public new sealed partial class Kind
                : ServiceStudio.Model.Flows.AbstractServiceAPIMethodKind<ServiceStudio.Model.Flows.ServiceAPIMethod.Kind>
            {
            }
        }
    }
}
