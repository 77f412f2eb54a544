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
                /// Validate stores exactly two collections, its links and its metadata; a
                /// collection not yielded here is not described to the database layer.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                #endregion

                #region IDatabasePropertyDescriptorProvider Members

                /// <summary>
                /// Each pair ties a property descriptor to the metadata used to store it; a
                /// property left out of this list is not described as stored for this node kind.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Position and disabled state come first in both node kinds, so any change
                        // to this shared block should be made in Task as well.
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                        // Label backs IObjectWithWritableLabel, and Condition holds the expression
                        // this step checks.
                        yield return Pair.Create((PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ConditionPropertyDescriptor, ConditionPropertyMetadata);
                    }
                }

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

                /// <summary>
                /// Task declares no Collections override here, so it stores whatever collections
                /// AbstractContentNodeKind lists; only Validate names its collections explicitly.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The cast to PropertyDescriptor gives every pair the same element type,
                        // so the typed descriptors fit IEnumerable<Pair<PropertyDescriptor,
                        // PropertyMetadata>>.
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                        // Task-specific properties follow the shared block: name, title,
                        // auto-advance and the two task-list display flags.
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TitlePropertyDescriptor, TitlePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)AutoAdvancePropertyDescriptor, AutoAdvancePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ShowInTaskListPropertyDescriptor, ShowInTaskListPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ShowAsInfoTaskPropertyDescriptor, ShowAsInfoTaskPropertyMetadata);
                    }
                }

                #endregion
            }

            #endregion
        }
    }
}
