/*
 * Describes the ExecuteAction node type to the model framework and gives it scope-lookup classes.
 * The nested Kind supplies the tag name, display name, icon, help ids, the ordered property list
 * and the child collections. Nodes of this kind are built along three factory paths: loading,
 * merging and creating inside a parent, and each path constructs a new ExecuteAction. Kind also
 * decides which targets accept this node by running the client-action check and inverting it. The
 * scope cache and entry classes add nothing of their own and pass their owner to the shared
 * execute-action scope base types.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ServiceStudio.Properties;
using IntNamespace = ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        #region Metadata summary
        //@ObjectKind
        //Nodes.ExecuteAction

        //@ObjectName
        //ExecuteAction

        //@SoftwareUnitClass
        //389

        //@Icon
        //Action.ico

        //@PropertyHelpId
        //30107

        //@HelpId
        //30109

        //@Children
        //Links
        //Arguments
        //Metadata
        #endregion
        public sealed partial class ExecuteAction : AbstractExecuteAction, IObjectWithWritableName, IExecuteServerActionNode {

            #region Kind

            public sealed partial class Kind : AbstractExecuteActionKind<Kind> {
                /// <summary>
                /// Loaded once by the static constructor and shared by every Kind instance.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// Retrieves the UniqueName which is used as an element's TagName when it is stored in a file.
                /// </summary>
                /// <returns></returns>
                public override string TagName {
                    // Serves as the element tag name in stored files, so changing it affects
                    // reading previously saved elements.
                    get { return "Nodes.ExecuteAction"; }
                }

                public override string DisplayName {
                    get { return "Run Server Action"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// Runs before first use of Kind, so `Icon` never observes an unloaded field unless
                /// `ToIcon` itself returns null.
                /// </summary>
                static Kind(){
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
                }

                /// <summary>
                /// Loading and merging both rebuild the node from its existing object key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServiceStudio.Model.Nodes.ExecuteAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServiceStudio.Model.Nodes.ExecuteAction(key);
                }

                /// <summary>
                /// Creates a new node inside the given parent and passes a null name.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    return new ServiceStudio.Model.Nodes.ExecuteAction(parent, (string)null);
                }

                public override int PropertyHelpId {
                    get {
                        return 30107;
                    }
                }

                public override int HelpId {
                    get {
                        return 30109;
                    }
                }

                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get {
                        return "ExecuteAction";
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.ActionNode; }
                }

                /// <summary>
                /// Yields nine descriptor/metadata pairs in a fixed order. The three base-node
                /// entries come first: position X, position Y and the disabled flag. They are
                /// followed by the name entries, then animation effect, timeout and the target
                /// action. Consumers enumerating the properties see them in this order.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.Nodes.ExecuteAction.AnimationEffectPropertyDescriptor, ServiceStudio.Model.Nodes.ExecuteAction.AnimationEffectPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.Nodes.ExecuteAction.TimeoutPropertyDescriptor, ServiceStudio.Model.Nodes.ExecuteAction.TimeoutPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ActionPropertyDescriptor, ActionPropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind declares no runtime properties, so the sequence is always empty.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>(); 
                    }
                }

                /// <summary>
                /// The three child collections, in order, are links, arguments and metadata,
                /// matching the children summary above the class.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// A server-action node fits exactly those targets where a client-action node does
                /// not. For any target, one of the two checks is true and the other false.
                /// </summary>
                public override bool IsValidForTarget(IExecuteActionTarget target) { 
                    return !NRNodes.ExecuteClientAction.IsValidForTarget(target);
                }

            }
            #endregion

            #region Scope

            /// <summary>
            /// The scope cache for this node type. `Owner` casts the base `owner` field back to
            /// ExecuteAction.
            /// </summary>
            private class ExecuteActionScopeCache : AbstractExecuteActionScopeCache {
                private ExecuteAction Owner {
                    get {
                        return (ExecuteAction)(this.owner);
                    }
                }

                public ExecuteActionScopeCache(ExecuteAction owner) : base(owner) { }

                /// <summary>
                /// Adds no entries beyond those the base cache provides.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// The scope entry for this node type. `Owner` casts the base `OwnerObject` to
            /// ExecuteAction, and the constructor hands parent, context and owner unchanged to the
            /// base entry.
            /// </summary>
            private class ExecuteActionScopeEntry : AbstractExecuteActionScopeEntry {
                private ExecuteAction Owner {
                    get {
                        return (ExecuteAction)(this.OwnerObject);
                    }
                }

                public ExecuteActionScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ExecuteAction owner) : base(parent, context, owner) { }
            }
            #endregion
        }

    }
}
