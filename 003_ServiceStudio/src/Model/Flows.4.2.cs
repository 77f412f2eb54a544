using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Formatters;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Uids;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.ESpaceTree;
using ServiceStudio.Model.References;
using ServiceStudio.ShortcutKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.IntegrationStudio;
using ServiceStudio.Model.Validations;
using ServiceStudio.MetadataStore;
using BridaNia.MetaModel;
using ServiceStudio.MetadataStore.CrossMetadata;
using System.Windows.Forms;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
using ServiceStudio.Model.ChangeLog;
namespace ServiceStudio.Model {
    public static partial class Flows {
        /// <summary>
        /// Concrete service API method; it declares no collections or core properties of its own.
        /// </summary>
        public sealed class ServiceAPIMethod
            : ServiceStudio.Model.Flows.AbstractServiceAPIMethod
        {
            /// <summary>
            /// Empty Kind: every bit of metadata comes from the generic base. Hiding Kind still
            /// gives this type a distinct kind bound to itself.
            /// </summary>
            public new sealed class Kind
                : ServiceStudio.Model.Flows.AbstractServiceAPIMethodKind<ServiceStudio.Model.Flows.ServiceAPIMethod.Kind>
            {
            }
        }
    }
}
