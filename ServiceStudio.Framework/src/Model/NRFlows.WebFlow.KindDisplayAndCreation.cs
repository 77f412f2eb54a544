/*
 * Describes the WebFlow kind: its tag and display name, its icon, and how new WebFlow objects are
 * built from an object key during loading and merging.
 */
using System.Drawing;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Common;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class WebFlow : AbstractScreenFlow, ServiceStudio.Model.Interfaces.IWebFlow
        {
            public sealed partial class Kind : AbstractScreenFlowKind<WebFlow.Kind>
            {
                #region Implementation specific members

                /// <summary>
                /// Both names are fixed strings, the same on every call; the tag carries the
                /// NRFlows prefix.
                /// </summary>
                public override string TagName { get { return "NRFlows.WebFlow"; } }
                public override string DisplayName { get { return "UI Flow"; } }
                /// <summary>
                /// Returns the stored _icon field rather than creating an icon on each call.
                /// </summary>
                public override Icon Icon { get { return _icon; } }
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new WebFlow(key); }
                /// <summary>
                /// Merging builds a WebFlow exactly as loading does, from the given key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new WebFlow(key); }
                #endregion
            }
        }
    }
}
