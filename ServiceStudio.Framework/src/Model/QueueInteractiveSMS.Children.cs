/*
 * Extends the child enumeration of the queue interactive SMS node. It yields every child the base
 * node reports, then adds the node's own interactive SMS object last when one is set.
 */
using System.Collections.Generic;
using ServiceStudio.Scope;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Internal.Db;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS : AbstractNode, IBreakpointable
        {
            public override IEnumerable<AbstractObject> Children
            {
                get
                {
                    foreach (AbstractObject child in base.Children)
                    {
                        yield return child;
                    }

                    // A node without an interactive SMS yields only the base children, so
                    // consumers never receive a null child.
                    if (_interactiveSMS != null)
                    {
                        yield return _interactiveSMS;
                    }
                }
            }
        }
    }
}
