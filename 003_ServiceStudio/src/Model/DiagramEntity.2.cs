using System.Diagnostics.CodeAnalysis;

#region System
using System.Collections;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic; 
#endregion

#region ServiceStudio
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
#endregion
namespace ServiceStudio.Model
{
    partial class Nodes
    {
        // this node represents the Dr Information Inspector node
        public sealed partial class DiagramEntity : AbstractNode, ISyntheticObject
        {
            /// <summary>
			/// Get the definition of the node kind that corresponds to this type of flow.
			/// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
            }
        }
    }
}
