using System.Linq;
using C5;
using BridaNia.Internal.Db;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.TextResources;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
namespace ServiceStudio.Model
{
public static partial class Nodes
{
    /// <summary>
    /// <see cref="AbstractNode"/>
    /// </summary>
    public sealed partial class Start : BridaNia.Model.Logic.Nodes.IStartNode, IBreakpointable
    {
        /// <summary>
        /// Kind descriptor for the flow start node. It creates Start instances when a node is
        /// loaded and when one is merged.
        /// </summary>
        public sealed partial class Kind : AbstractNodeKind<Start.Kind>
        {
            private static readonly Icon _icon;
            /// <summary>
            /// For general purposes within the Studio, the tag allows for a quick comparison to distinguish an AbstractObject
            /// by its underlying type. (some cases where this is done: worker thread start, preview)
            /// Don't use this when trying to check if an object inherits from a certain type for one of the following reasons:
            /// * Inherited types with different tags won't be found
            /// * Weird behaviors of this could arise when changing that tag
            /// Even if this value is the same between 2 different objects, it doesn't mean they're from the same type.
            /// Some notable cases of this are preview and remote flows. There is no relation between actions, flows and the
            /// server. A server flow is different from a backend action.
            /// </summary>
            public override string TagName
            {
                // This tag is used for quick type checks by tag, so changing it breaks every
                // comparison that uses "Nodes.Start".
                get { return "Nodes.Start"; }
            }

            public override string DisplayName
            {
                get { return "Start"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            /// <summary>
            /// Loading and merging both build a plain Start from the key; no other state is set
            /// here.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Start(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Start(key);
            }
        }
    }
}
}
