using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CopyPaste;
using Resources = ServiceStudio.Properties.Resources;
using ServiceStudio;
using BridaNia.RuntimeCommon.Helpers;
using ServiceStudio.Expressions;
using ServiceStudio.Model.CodeModelBuilders;
using ServiceStudio.Model.CodeModelBuilders.XmlSerialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.RefactoringTool;
using ServiceStudio.Interfaces;
using ServiceStudio.Messages;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Data;
    using BridaNia.Model.Data.Aggregates;
    using BridaNia.Model.Data.SqlScripts;
    using BridaNia.Model.Helpers;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Logic.Nodes.Processing;
    using BridaNia.Model.Logic.Nodes.Processing.AggregationSQL;
    using BridaNia.Model.Security;
    using BridaNia.Model.Service.Rest;
    using BridaNia.Model.Service.Soap;
    using BridaNia.Model.Service.BusinessComponents;
    using BridaNia.Model.Web;
    using BridaNia.Model.Wsdl;
    using BridaNia.Model.WAF;
    using BridaNia.Model.UI.ElementsSA;
    using BridaNia.Model.Extensions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Validators;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Tags;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
#if !FEATURE_56721_REMOVEMETHODTAG
#pragma warning disable 618
#endif
    using OSKeys = BridaNia.Model.Implementation.Keys;
    using CreationOSKeys = BridaNia.Model.Implementation.Keys.Modification;
    using ModificationOSKeys = BridaNia.Model.Implementation.Keys.Modification;
    
    public static partial class Nodes
    {
        public sealed class ExecuteAction : AbstractExecuteAction, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExecuteServerActionNode, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
        {
		} // ExecuteAction
    } // Nodes
}
