/*
 * Describes the Execute Process node to the framework and supplies the base of its scope cache.
 * The nested Kind gives the tag, display name and icon, and factories for the loader, merge and
 * parent paths. It also gives the ordered lists of editable properties, runtime properties and
 * child collections. Unlike End, this kind reports the node as a Usage software unit and routes
 * both its default property and its navigation through the Process property.
 * ExecuteProcessScopeCache adds only typed access to its owner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Processes;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using BridaNia;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class ExecuteProcess : AbstractNamedProcessActivity, IExecuteProcessNode, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer
        {
            public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
                /// <summary>
                /// Set once in the static constructor before any member of Kind is used, so every
                /// read of Icon returns the same instance.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Process.ico");
                }

                /// <summary>
                /// TagName is a fixed identifier string for this kind, kept separate from the
                /// human-readable DisplayName.
                /// </summary>
                public override string TagName { get { return "ProcessNodes.ExecuteProcess"; } }
                public override string DisplayName { get { return "Execute Process"; } }
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// The loader and merge paths both rebuild an existing node from its key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return (new ExecuteProcess(key)); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return (new ExecuteProcess(key)); }
                /// <summary>
                /// A node created inside a parent gets null as its second constructor argument.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return (new ExecuteProcess(parent, null));
                }

                public override bool IsShownInESpaceDiffTree { get { return true; } }
                public override int HelpId { get { return 17014; } }

                public override bool IsSoftwareUnit { get { return true; } }
                public override bool UsesDefaultPropertyIcon { get { return true; } }
                public override string DocName { get { return "ExecuteProcess"; } }
                public override bool DocSummary { get { return true; } }

                /// <summary>
                /// The default property and the navigation property are both the Process property,
                /// so one descriptor serves both lookups.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind { get { return ExecuteProcess.ProcessPropertyDescriptor; } }
                public sealed override PropertyDescriptor NavigationProperty { get { return ProcessPropertyDescriptor; } }
                /// <summary>
                /// Reported as Usage, whereas the End kind reports Process.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Usage; } }

                /// <summary>
                /// Fourteen pairs in fixed order: position and disabled flag from AbstractNode,
                /// then the five audit fields from AbstractProcessActivity. Description and label
                /// from the named activity come next, and last the node's own Name, Process,
                /// CustomName and CustomNameIsSuffix.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties  {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessPropertyDescriptor, ProcessPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// Two runtime properties, ClosedInstant and ActivityId, both with true as the
                /// second element; ClosedInstant is typed DateTime and ActivityId's third element
                /// is empty.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return Triplet.Create("ClosedInstant", true, "DateTime");
                        yield return Triplet.Create("ActivityId", true, "");
                    }
                }

                /// <summary>
                /// Links and metadata as on End, plus the Arguments collection that only this node
                /// declares.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractProcessActivity.MetadataCollectionMetadata;
                        yield return ExecuteProcess.ArgumentsCollectionMetadata;
                    }
                }
            }


            private partial class ExecuteProcessScopeCache : AbstractNamedProcessActivity.AbstractNamedProcessActivityScopeCache
            {
                /// <summary>
                /// Casts the inherited owner back to ExecuteProcess; the constructor accepts only
                /// that type.
                /// </summary>
                private ExecuteProcess Owner { get { return (ExecuteProcess)owner; } }

                /// <summary>
                /// Passes the owner to the base cache and adds no setup of its own.
                /// </summary>
                public ExecuteProcessScopeCache(ExecuteProcess owner)
                    : base(owner)
                {
                }
            }
        }

    }
}
