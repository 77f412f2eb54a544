#region Auto-generated classes for GoToWebDestination

// This code is automatically generated.
// You should not modify this code as your changes will be lost when
// the code is regenerated.

using System.Collections.Generic;

using BridaNia.C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Common;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.Services;
using BridaNia.Model.Db;
using BridaNia.MetaModel.Commands;
using BridaNia.MetaModel.Export;
using BridaNia.Exceptions;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Exceptions;
using ServiceStudio.Exceptions.Localization;
using ServiceStudio.Exceptions.BL;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Repository;
using ServiceStudio.UserSettings.SettingKeys;
using ServiceStudio.Utilities;
using ServiceStudio.WeakReferences;
// We add references to interfaces that are going be used for loading old model versions
using IWebFlowNode10 = ServiceStudio.Model.V10.Nodes.IWebFlowNode;
using IWebFlowNode11 = ServiceStudio.Model.V11.Nodes.IWebFlowNode;
using IWebFlowNode13 = ServiceStudio.Model.V13.Nodes.IWebFlowNode;
using IUIFlowNode9 = BridaNia.Model.V9.UI.IUIFlowNode;
using AbstractGoToDestinationNode10 = ServiceStudio.Model.V10.Nodes.AbstractGoToDestinationNode;
using AbstractGoToDestinationNode11 = ServiceStudio.Model.V11.Nodes.AbstractGoToDestinationNode;
using AbstractGoToDestinationNode13 = ServiceStudio.Model.V13.Nodes.AbstractGoToDestinationNode;
using AbstractGoToDestinationNode22 = ServiceStudio.Model.V22.Nodes.AbstractGoToDestinationNode;
using AbstractGoToDestinationNode24 = ServiceStudio.Model.V24.Nodes.AbstractGoToDestinationNode;
using ServiceStudio.DataTypes;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
        public static partial class Nodes 
        {

            public sealed partial class GoToWebDestination
            {

                /// <summary>
                /// Enumerates this node's children for any code that walks the object tree:
                /// everything the base class lists, then the destination. Nothing is skipped or
                /// reordered, so the order of children from the base is kept.
                /// </summary>
                protected override IEnumerable<AbstractObject> GetSubObjects() {
                    foreach (AbstractObject o in base.GetSubObjects()) yield return o;
                    // No destination set is the empty case. Then only the base children are listed
                    // and no null entry is produced, so callers never receive a null child.
                    if ( (_destination != null) ) {
                        // The destination is listed as a child by way of its AbstractObject view,
                        // so tree walks reach it like any other sub-object.
                        yield return _destination.AsAbstractObject;
                    }
                }

            } // class GoToWebDestination
        } // Nodes
} // ServiceStudio.Model
#endregion
