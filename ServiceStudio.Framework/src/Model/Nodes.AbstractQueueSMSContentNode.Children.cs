using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Abstract node of a queue SMS content.
        /// </summary>
        public abstract partial class AbstractQueueSMSContentNode : AbstractSMSContentNode
        {
            /// <summary>
            /// Scope cache for queue SMS content, which is isolated from the surrounding scope and
            /// exposes no collection entries.
            /// </summary>
                {
                }
            }

            /// <summary>
            /// Extends the base children with the large account object when one is set, so
            /// traversals over children also reach it.
            /// </summary>
            public override IEnumerable<AbstractObject> Children
            {
                get
                {
                    foreach (AbstractObject child in base.Children)
                    {
                        yield return child;
                    }
                    // A null large account is skipped rather than yielded, so consumers never see
                    // a null child.
                    if (_largeAccount != null)
                        yield return _largeAccount;
                }
            }
        }
    }
}
