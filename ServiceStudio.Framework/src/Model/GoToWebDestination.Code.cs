#region Auto-generated classes for GoToWebDestination

// This code is automatically generated.
// You should not modify this code as your changes will be lost when
// the code is regenerated.

using System.Collections.Generic;

using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
// We add references to interfaces that are going be used for loading old model versions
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
