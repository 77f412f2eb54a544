/*
 * Defines the per-kind descriptions for two flow nodes, Assign and AttachEmailContent, each as a
 * nested Kind class inside a partial node class. Each Kind gives the node's tag and display names
 * and an icon loaded once in its static constructor. It also supplies factories that build the
 * node from a key during loading or merging, or directly inside a parent, along with the rule for
 * which parent kinds may hold the node. It lists, in order, the editable properties and child
 * collections. Each node also gets scope cache and scope entry subclasses that pass construction
 * to their bases, and whose AddEntries only calls the base.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    #region Expressions Nodes

    public static partial class Nodes
    {
        public sealed partial class Assign : AbstractNode, BridaNia.Model.Logic.Nodes.IAssignNode
        {
            #region Kind

            public sealed partial class Kind : AbstractNodeKind<Assign.Kind>
            {
                /// <summary>
                /// Filled once by the static constructor, so every read of Icon returns the same
                /// instance instead of loading the resource again.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ServiceStudio.Model.ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Assign.ico");
                }

                public override string TagName                                       { get { return "Nodes.Assign"; } }
                public override string DisplayName                                   { get { return "Assign"; } }
                public override Icon Icon                                            { get { return _icon; } }

                /// <summary>
                /// Loading and merging both build the node from an existing object key, while
                /// CreateInstanceInParent below builds it from its parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new Assign(key);  }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new Assign(key);  }
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) { return new Assign(parent); }

                /// <summary>
                /// True only when the base check passes and the parent is an action flow kind or a
                /// script action flow kind that is not also a task flow kind. A task flow kind that
                /// matches the script action check therefore reaches the negation below and gets
                /// false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    if (BaseIsAllowedInKind(parentKind))
                    {
                        if (parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind)
                        {
                            // This negation is the only thing separating script action flows from
                            // task flows, since both can pass the type test above.
                            return !(parentKind is ScriptFlows.AbstractTaskFlowKind);
                        }
                    }

                    // Reached when the base check fails or the parent is neither kind of action
                    // flow.
                    return false;
                }

                public override int PropertyHelpId                                     { get { return 7001; } }
                public override int HelpId                                             { get { return 17099; } }

                public override string DocName                                         { get { return "Assign"; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.LogicAction; } }

                /// <summary>
                /// The enumerator is rebuilt on each read and yields four pairs in a fixed order:
                /// position X, position Y, the disabled flag, then the node's own Label.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create(XPropertyDescriptor as PropertyDescriptor, XPropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(YPropertyDescriptor as PropertyDescriptor, YPropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(IsDisabledPropertyDescriptor as PropertyDescriptor, IsDisabledPropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(Assign.LabelPropertyDescriptor as PropertyDescriptor, Assign.LabelPropertyMetadata as PropertyMetadata);
                    }
                }

                /// <summary>
                /// Assign exposes no runtime properties, so callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Yields the shared links collection, then the assignment list, then the metadata
                /// collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Assign.AssignmentsCollectionMetadata;
                        yield return Assign.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Nodes inside client-side logic get a separate icon, loaded on each call. All
                /// other nodes fall back to the base lookup.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    if (sourceObject.IsInsideClientSide)
                    {
                        return ServiceStudio.Model.ModelExtensions.ToIcon("ServiceStudio.Framework/Images/AssignClient.ico");
                    }

                    return base.GetIconForObject(sourceObject);
                }
            }

            /// <summary>
            /// Gives Assign its own scope cache type, though for now AddEntries adds nothing beyond
            /// what the base node cache provides.
            /// </summary>
            private class AssignScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// Casts the base owner reference back to Assign, which the constructor guarantees
                /// by accepting only an Assign.
                /// </summary>
                private Assign Owner => (Assign)owner;

                public AssignScopeCache(Assign owner) : base(owner)
                {

                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for an Assign node. It adds only the typed Owner view over OwnerObject.
            /// </summary>
            private class AssignScopeEntry : AbstractNodeScopeEntry
            {

                private Assign Owner => (Assign)OwnerObject;

                public AssignScopeEntry(ScopeEntry parent, AbstractObject context, Assign owner) : base(parent, context, owner)
                {
                }
            }

            #endregion

#pragma warning restore 1591
        }

        public sealed partial class AttachEmailContent : AbstractNode, BridaNia.Model.Logic.Nodes.IAttachFileNode
        {
            #region Kind

            public sealed partial class Kind : AbstractNodeKind<AttachEmailContent.Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor, just as the Assign icon is.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ServiceStudio.Model.ModelExtensions.ToIcon("ServiceStudio.Framework/Images/AttachEmailContent.ico");
                }

                public override string TagName { get { return "Nodes.AttachEmailContent"; } }
                /// <summary>
                /// The display name differs from the tag and class name, so anything shown to users
                /// reads "Attach File".
                /// </summary>
                public override string DisplayName { get { return "Attach File"; } }
                public override Icon Icon { get { return _icon; } }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new AttachEmailContent(key);  }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new AttachEmailContent(key);  }

                /// <summary>
                /// The null is cast to string so the call resolves to the two-argument constructor
                /// overload taking a string. The node starts with that value unset.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) { return new AttachEmailContent(parent, (string)null); }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Compares by reference against the single Instance of the EmailPreparation
                    // screen preparation flow kind. Every other parent kind fails even when the
                    // base check passes, so this node only appears in email preparation flows.
                    return BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractScreenPreparationFlowKind<Flows.EmailPreparation.Kind>.Instance;
                }

                /// <summary>
                /// Marks this kind as a software unit of class DataSelector, whereas Assign's kind
                /// reports LogicAction.
                /// </summary>
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "AttachFile"; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.DataSelector; } }

                /// <summary>
                /// Yields seven pairs in this fixed order: the three shared position and disabled
                /// entries, then Name, Filename, Content and MimeType.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create(XPropertyDescriptor       as PropertyDescriptor, XPropertyMetadata       as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(YPropertyDescriptor       as PropertyDescriptor, YPropertyMetadata       as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(IsDisabledPropertyDescriptor as PropertyDescriptor, IsDisabledPropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(AttachEmailContent.NamePropertyDescriptor as PropertyDescriptor, AttachEmailContent.NamePropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(AttachEmailContent.FilenamePropertyDescriptor as PropertyDescriptor, AttachEmailContent.FilenamePropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(AttachEmailContent.ContentPropertyDescriptor as PropertyDescriptor, AttachEmailContent.ContentPropertyMetadata as PropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(AttachEmailContent.MimeTypePropertyDescriptor as PropertyDescriptor, AttachEmailContent.MimeTypePropertyMetadata as PropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are exposed, so an empty sequence is returned.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Holds only links and metadata; unlike Assign, there is no assignments
                /// collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AttachEmailContent.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Scope cache for AttachEmailContent, built from the owning node and adding no entries
            /// of its own beyond the base.
            /// </summary>
            private class AttachEmailContentScopeCache : AbstractNodeScopeCache
            {
                private AttachEmailContent Owner => (AttachEmailContent)owner;

                public AttachEmailContentScopeCache(AttachEmailContent owner) : base(owner)
                {

                }
                /// <summary>
                /// Calls only the base, so scope contents match those of a plain node.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry whose only addition is the Owner accessor, cast from OwnerObject.
            /// </summary>
            private class AttachEmailContentScopeEntry : AbstractNodeScopeEntry
            {

                private AttachEmailContent Owner => (AttachEmailContent)OwnerObject;

                public AttachEmailContentScopeEntry(ScopeEntry parent, AbstractObject context, AttachEmailContent owner) : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

#pragma warning restore 1591
    }

    #endregion
}
