/*
 * Handles child objects for an ExcelToRecordList node and exposes its one referenced type,
 * `_type`, to action-flow traversal. Metadata children go into the `Metadata` collection, which is
 * passed through `Collections.Initialize` before each add. All other children go to the base node.
 * Removal finds the slot from the child's recorded collection and index. The same `_type` field
 * feeds the visible-children list, `Servers` and `RecordDefinitions`, so setting or clearing it
 * changes all three together.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using IntNamespace = ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class ExcelToRecordList : AbstractNode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, IExcelToRecordListNode {

            
            /// <summary>
            /// Describes the Metadata child collection, whose elements are AbstractMetadata. `new`
            /// hides a base member of the same name. `RemoveChild` compares a child's collection
            /// against this instance by reference, so children must be added through `AddChild` to
            /// be found again.
            /// </summary>
            public new static readonly CollectionMetadata
                MetadataCollectionMetadata = new CollectionMetadata(typeof(AbstractMetadata), "Metadata", 20720);

            #region Metadata

            /// <summary>
            /// Any AbstractMetadata is appended to `Metadata`. Every other kind of child is left to
            /// the base class. The collection is passed through `Collections.Initialize` with this
            /// node and the metadata descriptor before each add, so `Metadata` is not assumed to
            /// exist beforehand.
            /// </summary>
            public override void AddChild(ServiceStudio.Model.AbstractObject child) {
                if ((child) is AbstractMetadata) {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    // The result of `Add` goes through `DebugExtensions.AndCheckResult`.
                    DebugExtensions.AndCheckResult(Metadata.Add(((AbstractMetadata)(child))));
                }
                else
                    base.AddChild(child);
            }

            /// <summary>
            /// Removes a child from its slot rather than by searching for it. `indexInParent` must
            /// still match the child's position in `Metadata` when this runs.
            /// </summary>
            public override void RemoveChild(ServiceStudio.Model.AbstractObject child, bool unregisterChild) {
                ParentDependentChild parent = (child).ParentDependentChild;
                // A child with no ParentDependentChild record, or one recorded in another
                // collection, falls through to the base removal.
                if (parent!=null) {
                    BridaNia.Model.ObjectCollectionMetadata collectionMetadata = parent.CollectionMetadata;
                    int indexInParent = parent.IndexInParent;
                    if (collectionMetadata == MetadataCollectionMetadata) {
                        // The removal uses the position, so with two metadata children at indices
                        // 0 and 1, removing the one recorded at 1 drops only that slot. In this
                        // path `unregisterChild` is not passed on.
                        Metadata.RemoveAt(indexInParent);
                        return;
                    }
                }
                base.RemoveChild(child, unregisterChild);
            }

            /// <summary>
            /// The base children come first, then `_type` is appended when it is set. A node
            /// without a type shows only the base children.
            /// </summary>
            protected override void AddVisibleChildren(IList<AbstractObject> children) {
                base.AddVisibleChildren(children);
                if (_type!=null) {
                    children.Add(_type);
                }
            }
                        #endregion

            #region Properties



            /// <summary>
            /// Yields at most one name: the earlier name recorded on `PreviousTypeValue`, or
            /// nothing when that value is null.
            /// </summary>
            public override IEnumerable<string> GetPreviousNames() {
                if (PreviousTypeValue != null) {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
            #endregion
        }

    }

    public static partial class Nodes {

        [System.Reflection.Obfuscation(Feature = "Apply to type * when class or struct or enum or interface: renaming")]
        public sealed partial class ExcelToRecordList : AbstractNode {
            #region ActionFlow traversal
            /// <summary>
            /// The getter returns null, not an empty sequence, so callers must check for null
            /// before enumerating the clients of this node.
            /// </summary>
            public IEnumerable<ServiceStudio.Model.ActionFlow.Nodes.IFlowNodeWithClients> Clients {
                get {
                    return null;
                }
            }

            /// <summary>
            /// Re-exposes `ServersOrNull` as flow nodes. Each element is cast directly, so a
            /// `_type` that does not implement IFlowNode throws InvalidCastException during
            /// enumeration.
            /// </summary>
            public IEnumerable<ServiceStudio.Model.ActionFlow.Nodes.IFlowNode> Servers {
                get {
                    IEnumerable<AbstractObject> servers = this.ServersOrNull;
                    if (servers == null) {
                        yield break;
                    }
                    else {
                        foreach (AbstractObject s in servers) {
                            yield return ((ServiceStudio.Model.ActionFlow.Nodes.IFlowNode)(s));
                        }
                    }
                }
            }

            /// <summary>
            /// Yields `_type` when it is set and nothing otherwise. This node therefore has zero or
            /// one server.
            /// </summary>
            private IEnumerable<AbstractObject> ServersOrNull {
                get {
                    if (_type != null) {
                        yield return _type;
                    }
                }
            }

            /// <summary>
            /// Keeps only the servers that are RecordDefinition instances. It yields `_type` when
            /// that is a RecordDefinition, and nothing when `_type` is unset or of another type.
            /// </summary>
            public IEnumerable<ServiceStudio.Model.ActionFlow.Nodes.Multi.RecordDefinition> RecordDefinitions {
                get {
                    IEnumerable<AbstractObject> servers = this.ServersOrNull;
                    if (servers == null) {
                        yield break;
                    }
                    else {
                        foreach (AbstractObject s in servers) {
                            if ((s) is ServiceStudio.Model.ActionFlow.Nodes.Multi.RecordDefinition) {
                                yield return ((ServiceStudio.Model.ActionFlow.Nodes.Multi.RecordDefinition)(s));
                            }
                        }
                    }
                }
            }
            
            #endregion
        }
    }
}
