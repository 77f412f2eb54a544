#region Auto-generated classes for If

// This code is automatically generated.
// You should not modify this code as your changes will be lost when
// the code is regenerated.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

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
using System.ComponentModel;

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
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
// We add references to interfaces that are going be used for loading old model versions
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
        public static partial class Nodes 
        {
            
            public sealed partial class If
            {

            public sealed partial class Kind : ServiceStudio.Model.AbstractNodeKind<Nodes.If.Kind>
            {
                /// <summary>
                /// Gets the icon to represent this if.
                /// </summary>
                /// <param name="sourceObject">Object to get the icon</param>
                /// <param name="isForObjectKind">The icon is for an object kind?</param>
                /// <returns>ServiceStudio.Model.Icon</returns>
                public override ServiceStudio.Model.Icon GetIconForObject(ServiceStudio.Model.AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    // A node placed inside client-side logic gets its own client icon, loaded from
                    // its resource path on each call; any other node falls back to the kind's
                    // default icon resolution in the base class.
                    if (sourceObject.IsInsideClientSide)
                    { 
                     return "ServiceStudio.Framework/Images/IfClient.ico".ToIcon();
                    }
                    else
                    {
                        return base.GetIconForObject(sourceObject);
                    }                               
                }
                /// <summary>
                /// TagName carries the "Nodes." prefix, while DisplayName and DocName are the bare
                /// word "If".
                /// </summary>
                public override string TagName { get { return "Nodes.If"; } }
                public override string DisplayName { get { return "If"; } }
                /// <summary>
                /// Icon returns the shared static _icon below, whereas the icon for a particular
                /// object comes from GetIconForObject above.
                /// </summary>
                public override ServiceStudio.Model.Icon Icon { get { return _icon; } }
                /// <summary>
                /// The loader path and the merge path both build the node from an existing
                /// ObjectKey, so they produce the same kind of instance; only
                /// CreateInstanceInParent builds from a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new ServiceStudio.Model.Nodes.If(key); }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new ServiceStudio.Model.Nodes.If(key); }

                /// <summary>
                /// Used when a new If is created directly under a parent rather than restored from
                /// a key.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new ServiceStudio.Model.Nodes.If(parent);
                }
                /// <summary>
                /// The parent kind must pass the base check and be either an action flow kind or a
                /// script action flow kind; task flow kinds are then rejected inside that branch.
                /// </summary>
                public override bool IsAllowedInKind(ServiceStudio.Model.AbstractObjectKind parentKind)
                {
                    if (base.BaseIsAllowedInKind(parentKind) && (parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind)) 
                    {
                        // This test runs only after the broader one has passed, so a task flow
                        // kind that also qualifies as a script action flow kind still ends up with
                        // false here, while any other script action flow kind reaches the true
                        // below.
                        if (parentKind is ScriptFlows.AbstractTaskFlowKind)
                        {
                            return false;
                        }
                        return true;
                    }
                    return false; 
                }
                /// <summary>
                /// The kind reports two allowed outgoing links.
                /// </summary>
                public override int AllowedOutLinks { get { return 2; } }
                public override int HelpId { get { return 7005; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "If"; } }
                /// <summary>
                /// The Condition descriptor is the one this kind treats as its default property.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
                {
                    get { return Nodes.If.ConditionPropertyDescriptor; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.IfNode; } }
                /// <summary>
                /// Yields descriptor and metadata pairs in a fixed order: the three shared node
                /// properties X, Y and IsDisabled first, then the If's own Label and Condition. As
                /// an iterator, the sequence is produced anew on each enumeration.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties 
                {
                    get 
                    { 
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.AbstractNode.XPropertyDescriptor, ServiceStudio.Model.AbstractNode.XPropertyMetadata); 
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.AbstractNode.YPropertyDescriptor, ServiceStudio.Model.AbstractNode.YPropertyMetadata); 
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.AbstractNode.IsDisabledPropertyDescriptor, ServiceStudio.Model.AbstractNode.IsDisabledPropertyMetadata); 
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.If.LabelPropertyDescriptor, Nodes.If.LabelPropertyMetadata); 
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.If.ConditionPropertyDescriptor, Nodes.If.ConditionPropertyMetadata);     
                    }
                }
                
                /// <summary>
                /// The If has no runtime properties, so an empty sequence is returned rather than
                /// null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get 
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Two child collections: the links collection shared by all nodes, then the If's
                /// own metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children 
                {
                    get 
                    {
                        yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata; 
                        yield return Nodes.If.MetadataCollectionMetadata; 
                    }
                }
                /// <summary>
                /// Loaded once when the class is initialized and shared by every If object that
                /// uses the kind's default icon.
                /// </summary>
                public static ServiceStudio.Model.Icon _icon = "ServiceStudio.Framework/Images/If.ico".ToIcon();
            }
            #region Scope Runtime Types

            /// <summary>
            /// The cache adds no entries of its own: AddEntries only calls the base, so an If
            /// contributes exactly what the shared node scope cache adds.
            /// </summary>
            private class IfScopeCache : ServiceStudio.Model.AbstractNode.AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast back to Nodes.If holds because the constructor only accepts an If as
                /// owner.
                /// </summary>
                private Nodes.If Owner { get { return (Nodes.If)this.owner; } }

                public IfScopeCache(Nodes.If owner) : base(owner) { }
                protected override void AddEntries() { base.AddEntries();}
            }

            private class IfScopeEntry : ServiceStudio.Model.AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// As with the cache, the cast holds because the constructor takes a Nodes.If as
                /// owner.
                /// </summary>
                private Nodes.If Owner { get { return (Nodes.If)this.OwnerObject; } }
                public IfScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, Nodes.If owner) : base(parent, context, owner) { }
            }
            #endregion
            } // class If
        } // Nodes
} // ServiceStudio.Model
#endregion
