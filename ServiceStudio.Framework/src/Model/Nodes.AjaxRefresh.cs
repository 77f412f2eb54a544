/*
 * Defines the model node that refreshes a widget or web block inside a screen action flow. Its
 * nested Kind supplies the metadata the framework queries: how instances are built when loaded,
 * merged or created under a parent, which parent kinds may hold the node, its runtime kind, icon
 * and help id, and which properties and child collections it exposes. The scope cache and scope
 * entry classes link the node into scope handling with no behaviour beyond their bases.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;
using Flows = ServiceStudio.Model.Flows;
using Resources = ServiceStudio.Properties.Resources;
using SystemModels = ServiceStudio.Model.SystemStructure;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using Properties = ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class AjaxRefresh :
            AbstractNode,
            IAjaxRefreshNode,
            IActionNode
        {
            #region Kind

            public new sealed partial class Kind : AbstractNodeKind<AjaxRefresh.Kind>
            {
                /// <summary>
                /// Runs once per type before Kind is first used, so the icon is resolved a single
                /// time and shared by every node of this kind.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/AjaxRefresh.ico");
                }

                #region Instance creation methods

                /// <summary>
                /// Loading and merging both rebuild the node from an existing key, while
                /// CreateInstanceInParent builds a new node attached to the given parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new AjaxRefresh(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new AjaxRefresh(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new AjaxRefresh(parent);
                }

                #endregion

                #region Hierarchy

                /// <summary>
                /// Both checks must pass: a parent kind the base rule accepts is still rejected
                /// unless it is the web screen action flow kind, so the node cannot be dropped into
                /// any other flow.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return
                        BaseIsAllowedInKind(parentKind) &&
                        parentKind == Flows.WebScreenAction.Kind.Instance;
                }

                #endregion

                #region Model features

                /// <summary>
                /// The flags are OR-ed together, so the kind reports all three runtime kinds at
                /// once.
                /// </summary>
                public override RuntimeKind RuntimeKind { get { return RuntimeKind.ServerOnly | RuntimeKind.SynchronousServerOnly | RuntimeKind.ScreenOnly; } }

                public override bool AutoOpenOnCreateByDrop { get { return true; } }

                public override int HelpId { get { return 17007; } }

                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName { get { return "AjaxRefresh"; } }

                /// <summary>
                /// Default and navigation properties share one descriptor, so selecting the node
                /// and navigating from it both lead to its widget or web block target.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind { get { return WidgetOrWebBlockPropertyDescriptor; } }

                public sealed override PropertyDescriptor NavigationProperty { get { return WidgetOrWebBlockPropertyDescriptor; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Nodes_AjaxRefresh; } }

                /// <summary>
                /// The yield order sets the order of the kind's properties: position and disabled
                /// flag first, then the refresh-specific target, row number and animation effect.
                /// Each enumeration re-runs this iterator.
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidgetOrWebBlockPropertyDescriptor, WidgetOrWebBlockPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RowNumberPropertyDescriptor, RowNumberPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AnimationEffectPropertyDescriptor, AnimationEffectPropertyMetadata);
                    }
                }

                /// <summary>
                /// An empty sequence rather than null, so callers can iterate it without a check.
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return
                            Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Links and metadata are the only child collections this kind declares.
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
                #endregion
            }

            #endregion Kind

            #region CacheEntries
            
            /// <summary>
            /// Owner casts the base owner field, so the cache assumes it was built for an
            /// AjaxRefresh.
            /// </summary>
            private class AjaxRefreshScopeCache : AbstractNodeScopeCache
            {
                private new AjaxRefresh Owner { get { return (AjaxRefresh)owner; } }

                public AjaxRefreshScopeCache(AjaxRefresh owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only base entries are added; any refresh-specific entries would belong after
                /// this call so that base entries stay first.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region Scope

            /// <summary>
            /// Owner casts OwnerObject to AjaxRefresh; reading it throws InvalidCastException if
            /// the entry was built with another owner type.
            /// </summary>
            private class AjaxRefreshScopeEntry : AbstractNodeScopeEntry
            {
                private new AjaxRefresh Owner { get { return (AjaxRefresh)OwnerObject; } }

                public AjaxRefreshScopeEntry(ScopeEntry parent, AbstractObject context, AjaxRefresh owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
