/*
 * Describes the Raise Exception node to the model. Its nested Kind supplies the tag, display name,
 * icons, factories, property list and child collections used to create, load and show the node.
 * Kind admits the node only inside action flows and points both the default and the navigation
 * property at the exception reference. The scope cache and scope entry classes add nothing of
 * their own and hand their work to the terminal-node base classes.
 */
#region Auto generated

namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using GoldParser;
    using BridaNia.Internal.Db;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Properties;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Serialization;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Scope;
    using ServiceStudio.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using RuntimeNodes = BridaNia.Model.Logic.Nodes;

    public static partial class Nodes {
        public sealed partial class RaiseError : AbstractTerminalNode, RuntimeNodes.IRaiseExceptionNode, IBreakpointable, IReferer {

            #region OBJECT KIND

            public sealed partial class Kind : AbstractTerminalNodeKind<RaiseError.Kind> {

                #region PROPERTIES

                /// <summary>
                /// A fixed tag string that identifies this kind, separate from the DisplayName
                /// shown to users.
                /// </summary>
                public override string TagName {
                    get { return "Nodes.RaiseError"; }
                }

                public override string DisplayName {
                    get { return "Raise Exception"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// Both this and NavigationProperty return the exception descriptor, so the default
                /// property and navigation always target the same reference.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
                    get { return ExceptionPropertyDescriptor; }
                }
                #endregion

                #region ICON

                /// <summary>
                /// The loader and merge factories rebuild a node from an existing key, while
                /// CreateInstanceInParent creates a new node attached to the given parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Nodes.RaiseError(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new RaiseError(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new Nodes.RaiseError(parent);
                }

                /// <summary>
                /// Both checks must pass: the base rules, and a parent kind that is an action flow
                /// kind. Any other parent kind is refused.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind;
                }

                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty {
                    get { return ExceptionPropertyDescriptor; }
                }

                #endregion

                #region PROPERTIES

                /// <summary>
                /// Pairs each descriptor with its metadata: the X and Y position, the disabled
                /// flag, then message and exception. The last two are the metadata objects that
                /// ParseProperty checks by reference.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.RaiseError.MessagePropertyDescriptor, Nodes.RaiseError.MessagePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.RaiseError.ExceptionPropertyDescriptor, Nodes.RaiseError.ExceptionPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }
                #endregion
                #region CHILDREN

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Links come before terminal-node metadata.
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                    }
                }
                #endregion

                #region DESIGN

                public override bool IsAdvanced {
                    get { return true; }
                }

                public override bool AutoOpenOnCreateByDrop {
                    get { return true; }
                }

                /// <summary>
                /// Loaded once into a static field and shared by every instance. GetIconForObject
                /// substitutes a client icon where needed.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/RaiseException.ico");

                public override int HelpId { get { return 12001; } }

                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName { get { return "RaiseError"; } }

                public override Icon GetIconForObject(AbstractObject sourceObject, Boolean isForObjectKind = false) {
                    // Objects inside client-side logic get the client icon, which is loaded anew
                    // on each call. All others use the base icon, and the caller's isForObjectKind
                    // flag is replaced by false.
                    if (sourceObject.IsInsideClientSide) {
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/RaiseExceptionClient.ico");
                    }
                    return base.GetIconForObject(sourceObject, false);
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return SoftwareUnitClass.RaiseException;
                    }
                }

                #endregion

            }
            #endregion

            #region KINDDECLARATIONHANDLER
            /// <summary>
            /// AddEntries only runs the base step, so this node adds no scope entries of its own.
            /// Owner casts the stored owner back to RaiseError.
            /// </summary>
            private class RaiseErrorScopeCache : AbstractTerminalNodeScopeCache {
                private RaiseError Owner {
                    get { return (RaiseError)owner; }
                }

                public RaiseErrorScopeCache(RaiseError owner) : base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Owner casts OwnerObject to RaiseError; the constructor passes parent, context and
            /// owner straight to the base entry.
            /// </summary>
            private class RaiseErrorScopeEntry : AbstractTerminalNodeScopeEntry {
                private RaiseError Owner {
                    get { return (RaiseError)OwnerObject; }
                }

                public RaiseErrorScopeEntry(ScopeEntry parent, AbstractObject context, RaiseError owner) : base(parent, context, owner) {
                }
            }
            #endregion

            /// <summary>
            /// Always false, whatever the node's state.
            /// </summary>
            public bool IsBpCondition() { return false; }

            #region MODEL SPECIFIC CODE
            #endregion

        }
    }
}
#endregion
