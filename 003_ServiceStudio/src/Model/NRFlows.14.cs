using System.Drawing;
using BridaNia.Model;
using BridaNia.Model.DependencyAnalysis;
using BridaNia.Model.Implementation;
using BridaNia.Model.Traceability;
using BridaNia.Model.UI;
using BridaNia.Model.V1;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DependencyAnalysis;
using ServiceStudio.DragDrop;
using ServiceStudio.DragDrop.DragInformations;
using ServiceStudio.Events;
using ServiceStudio.Import;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Flows.Nodes;
using ServiceStudio.Model.FlowValidator;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.NRImplementation;
using ServiceStudio.NRLoader;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization.Read;
using ServiceStudio.Services;
using ServiceStudio.Services.JsBridge;
using ServiceStudio.Services.JSCompiler;
using ServiceStudio.Services.JSCompiler.Sanitizer;
using ServiceStudio.Services.JSCompiler.SanitizerRenderer;
using ServiceStudio.Services.JSCompiler.SanitizerVisitor;
using ServiceStudio.Services.JSCompiler.Template;
using ServiceStudio.Services.JSCompiler.Template.Parser;
using ServiceStudio.Services.JSCompiler.Template.Parser.TemplateLargeExpressionOperatorVisitors;
using ServiceStudio.Services.JSCompiler.Template.Visitor;
using ServiceStudio.Settings;
using ServiceStudio.Undo;
using ServiceStudio.Util;
using ServiceStudio.Utils;
using ServiceStudio.WeakReferences;
using ServiceStudio.Searching;
using ServiceStudio.Model.Flows.Nodes.DataSetUtils;
using ServiceStudio.Model.Flows.StartFlowSecurity;
using ServiceStudio.Model.Flows.StartFlowSecurity.ValidationContainer;
using ServiceStudio.Model.FlowValidator.Decorators;
using ServiceStudio.Services.ExpressionConstants;
using static Model.Flows.Nodes.Node;
using static Model.NRFlows;
using ServiceStudio.Model.Flows.Nodes.ForEach;
using ServiceStudio.FindUsages;
using ServiceStudio.FindUsages.FUDataProviders;
using ServiceStudio.Model.Flows.Nodes.DataSetUtils.Async;
using ServiceStudio.Model.Flows.Nodes.DataSetUtils.Async.Base;
using ServiceStudio.Model.Interfaces.FindUsages;
using ServiceStudio.Model.Interfaces.Asyncs;
using ServiceStudio.Model.Flows.NetworkConstraints;
using ServiceStudio.Common;
using ServiceStudio.Model.Flows.Nodes.FilterNode;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class WebFlow : AbstractScreenFlow, ServiceStudio.Model.Interfaces.IWebFlow
        {
            /// <summary>
            /// Kind descriptor for UI flows. It supplies the tag, display name and icon, and builds
            /// a WebFlow for a given object key when loading or merging.
            /// </summary>
            public sealed class Kind : AbstractScreenFlowKind<WebFlow.Kind>
            {
                #region Implementation specific members

                /// <summary>
                /// This tag identifies the kind by name, so changing the string changes how stored
                /// elements of this kind are matched.
                /// </summary>
                public override string TagName { get { return "NRFlows.WebFlow"; } }
                public override string DisplayName { get { return "UI Flow"; } }
                /// <summary>
                /// The same shared icon instance is returned on every call. Callers should not
                /// dispose it.
                /// </summary>
                public override Icon Icon { get { return _icon; } }
                /// <summary>
                /// Both the loader path and the merge path build a plain WebFlow from the key. Any
                /// per-path setup has to happen after construction, not here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new WebFlow(key); }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new WebFlow(key); }
                #endregion
            }
        }
    }
}
