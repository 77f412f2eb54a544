/*
 * Reports which collection metadata belongs to the Validate script node's kind by overriding
 * Collections, and leaves the Task node's kind with only an empty region. The getter is an
 * iterator, so its two entries come out lazily, in a fixed order, each time a caller enumerates
 * it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class Validate : AbstractNode, IObjectWithWritableLabel
        {
            #region Supporting Types

            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                #region IDatabaseCollectionDescriptorProvider Members

                /// <summary>
                /// Overrides the base kind's sequence so that Validate nodes report exactly two
                /// collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        // Links comes first and metadata second, and every enumeration yields them
                        // in that order.
                        yield return LinksCollectionMetadata;
                        // Each value is read as the sequence is walked, not when the property is
                        // fetched, because an iterator body runs only during enumeration.
                        yield return MetadataCollectionMetadata;
                    }
                }

                #endregion

                #region IDatabasePropertyDescriptorProvider Members

                #endregion
            }

            #endregion
        }

        public sealed partial class Task : Nodes.AbstractContentNode
        {
            #region Supporting Types

            public sealed partial class Kind : Nodes.AbstractContentNodeKind<Kind>
            {
                #region IDatabasePropertyDescriptorProvider Members

                #endregion
            }

            #endregion
        }
    }
}
