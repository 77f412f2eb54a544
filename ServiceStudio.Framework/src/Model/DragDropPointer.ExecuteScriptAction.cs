/*
 * Describes a script-flow node that runs a script action: how the model creates it, where it may
 * be placed, and how it appears in the scope tree. An empty partial declaration for a
 * drag-and-drop pointer sits alongside it. The nested Kind gives the model the node's tag, label,
 * icon, factories, allowed parents, and the ordered properties and child collections that define
 * its shape. The scope cache and scope entry connect the node to scope lookup. The entry files the
 * node under "Locals" and lists the visible output parameters of the referenced script action as
 * its children.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Internal;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Processes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        #region Drag and Drop
        #region DragDropPointer
        #region DragDropPointer:Debug

        #endregion
        #region DragDropPointer:Initialization

        public sealed partial class DragDropPointer : AbstractPointer
        {
        }
        #endregion
        #endregion
        #region ExecuteScriptAction
        #region ExecuteScriptAction:Debug

        #endregion
        #region ExecuteScriptAction:Initialization

        public sealed partial class ExecuteScriptAction : AbstractNode
                                                            ,ServiceStudio.Model.Interfaces.IReferedInScope
                                                            ,ServiceStudio.Model.Interfaces.IReferedByName

        {
            #region ExecuteScriptAction:Kind
            public sealed partial class Kind : AbstractNodeKind<ExecuteScriptAction.Kind>
            {
                private static readonly Icon _icon;
                /// <summary>
                /// The static constructor loads the icon once for the Kind type, so every use of
                /// the Icon property returns the same instance.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
                }

                public override string TagName
                {
                    get { return "ScriptNodes.ExecuteScriptAction";}
                }

                public override string DisplayName 
                { 
                    get { return "Execute Script Action"; }
                }
                #region Icon

                public override Icon Icon 
                { 
                    get { return _icon; }
                }
                #endregion
                /// <summary>
                /// Returning true keeps this kind out of the generated automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc 
                { 
                    get { return true; }
                }
                /// <summary>
                /// The loader and merge factories both rebuild a node from an existing ObjectKey,
                /// so loaded and merged nodes keep their identity.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ExecuteScriptAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ExecuteScriptAction(key);
                }

                /// <summary>
                /// Unlike the key-based factories, this one builds a new node under the given
                /// parent and passes null as the second constructor argument.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new ExecuteScriptAction(parent, null);
                }

                /// <summary>
                /// All three conditions must hold. The base check must pass, and the parent kind
                /// must be a script action flow kind. A parent that is also a task flow kind is
                /// still rejected, even if it derives from AbstractScriptActionFlowKind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && parentKind is ScriptFlows.AbstractScriptActionFlowKind
                        && !(parentKind is ScriptFlows.AbstractTaskFlowKind);
                }

                /// <summary>
                /// Returning true means a node created by dropping it opens straight away.
                /// </summary>
                public override bool AutoOpenOnCreateByDrop
                {
                    get     { return true; }
                }
                public override bool StoresTextResources
                {
                    get     { return false; }
                }
                public override bool GenerateScriptingMetadata
                {
                    get     { return false; }
                }

                public override bool UsesDefaultPropertyIcon
                {
                    get { return true; }
                }

                /// <summary>
                /// Returning true places this node's scope entry at the top level of the scope tree
                /// rather than under another entry.
                /// </summary>
                public override bool IsTopLevelScopeEntry
                {
                    get { return true; }
                }

                /// <summary>
                /// The default property and the navigation property both resolve to the
                /// ScriptAction descriptor, so the referenced action serves as both.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    get { return ExecuteScriptAction.ScriptActionPropertyDescriptor; }
                }

                public sealed override PropertyDescriptor NavigationProperty
                {
                    get { return ExecuteScriptAction.ScriptActionPropertyDescriptor; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.ScriptNodes;
                    }
                }

                /// <summary>
                /// This yields the descriptor and metadata pairs lazily, in a fixed order: X and Y
                /// position, disabled flag, name, referenced script action, custom name, and the
                /// flag for whether the custom name is a suffix. Each enumeration starts over from
                /// the first pair.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get 
                    {
                        yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ScriptActionPropertyDescriptor, ScriptActionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// The empty sequence means this kind declares no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// There are four child collections: the links inherited from AbstractNode, then
                /// this node's own arguments, callback and metadata collections, in that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ExecuteScriptAction.ArgumentsCollectionMetadata;
                        yield return ExecuteScriptAction.CallbackCollectionMetadata;
                        yield return ExecuteScriptAction.MetadataCollectionMetadata;
                    }
                }
            }
            #endregion
            #region ExecuteScriptAction:Scope

            /// <summary>
            /// Scope cache for the node. AddEntries only delegates to the base class, so the node
            /// adds no cache entries of its own.
            /// </summary>
            private class ExecuteScriptActionScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor accepts an ExecuteScriptAction as
                /// the owner.
                /// </summary>
                private ExecuteScriptAction Owner => (ExecuteScriptAction)owner;

                public ExecuteScriptActionScopeCache(ExecuteScriptAction owner) 
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that represents this node in the scope tree and adds the referenced
            /// action's outputs below it.
            /// </summary>
            private class ExecuteScriptActionScopeEntry : AbstractNodeScopeEntry
            {
                private ExecuteScriptAction Owner => (ExecuteScriptAction)OwnerObject;

                public ExecuteScriptActionScopeEntry(ScopeEntry parent, AbstractObject context, ExecuteScriptAction owner)
                    : base(parent, context, owner)
                { }

                public override string ScopeTreeFolder
                {
                    get { return "Locals"; }
                }

                /// <summary>
                /// The children are built from the ScriptAction referenced at the time of the call,
                /// with this entry as parent and the current context. Changing the referenced
                /// action therefore changes which output parameters show up here.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    return Owner.ScriptAction.OutputParameters.VisibleScopeEntries(this, context);
                }
            }
            #endregion
        }
        #endregion
        #endregion
        #endregion
    }
}
