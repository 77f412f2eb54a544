using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {


        public sealed partial class EntityDiagram : global::ServiceStudio.Model.AbstractFlow, IObjectWithChangeTracking, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
        {
#line default
#line hidden
            /// <summary>
            /// Describes which properties an entity diagram exposes. The base kind is parameterized
            /// by this nested type itself, so each flow kind supplies its own metadata lists.
            /// </summary>
            public sealed partial class Kind : AbstractFlowKind<Kind>
            {
#line default
#line hidden
#line default
#line hidden
            }
#line default
#line hidden
        }


        /// <summary>
        /// Describes the child collections and tracked properties of an activity node.
        /// </summary>
        public sealed partial class Activity : AbstractActivityNodeAction
        {
#line default
#line hidden
            public sealed partial class Kind : AbstractActivityNodeActionKind<Kind>
            {
#line default
#line hidden
#line default
#line hidden
#line default
#line hidden
            }
#line default
#line hidden
        }


        /// <summary>
        /// Describes a preparation flow for SMS that is not queued.
        /// </summary>
        public sealed partial class NonQueueSMSPreparation : Flows.AbstractSMSPreparationFlow
        {
#line default
#line hidden
            public sealed partial class Kind : AbstractSMSPreparationFlowKind<Kind>
            {
#line default
#line hidden
#line default
#line hidden
#line default
#line hidden
            }
#line default
#line hidden
        }


        public sealed partial class OnSubmitAction : Flows.AbstractContentNodeActionFlow, IObjectWithDescription, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature
        {
#line default
#line hidden
            /// <summary>
            /// For a submit action, only the collections are overridden here. The property list
            /// comes from AbstractContentNodeActionFlowKind, even though the class implements
            /// IObjectWithDescription.
            /// </summary>
            public sealed partial class Kind : AbstractContentNodeActionFlowKind<Kind>
            {
#line default
#line hidden
            }
#line default
#line hidden
        }
#line default
#line hidden
    }
}
