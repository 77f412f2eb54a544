#pragma warning disable 0067

using ServiceStudio.Attributes;
using ServiceStudio.Collections;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Resources;
using System.Collections;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.Exceptions;
using BridaNia.Serialization;
using BridaNia.Model.Implementation;
using System.Collections.Immutable;
using BridaNia.SOAP.Introspection;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
#pragma warning disable 1591
        public sealed partial class SendEmail : AbstractNode, IReferedInScope, IReferedByName, ISendEmailNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.SendEmail.Kind>
            {
                /// <summary>
                /// Lists the scalar properties a SendEmail node exposes, each paired with its
                /// metadata; the shared X, Y and IsDisabled entries come first, followed by the
                /// email-specific ones.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ChildProperties
                {
                    get
                    {
                        {
                            // The descriptors are cast to the base PropertyDescriptor so that
                            // every pair has the same element type, whatever concrete descriptor
                            // class each property uses.
                            yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.NamePropertyDescriptor, Nodes.SendEmail.NamePropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.FromPropertyDescriptor, Nodes.SendEmail.FromPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.ToPropertyDescriptor, Nodes.SendEmail.ToPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.CCPropertyDescriptor, Nodes.SendEmail.CCPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.BCCPropertyDescriptor, Nodes.SendEmail.BCCPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.StoreContentPropertyDescriptor, Nodes.SendEmail.StoreContentPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.EmailScreenPropertyDescriptor, Nodes.SendEmail.EmailScreenPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.CustomNamePropertyDescriptor, Nodes.SendEmail.CustomNamePropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.SendEmail.CustomNameIsSuffixPropertyDescriptor, Nodes.SendEmail.CustomNameIsSuffixPropertyMetadata);
                        }
                    }
                }

                /// <summary>
                /// Each triplet gives a side-effect name, a boolean flag and a string; this node
                /// yields one entry, "EmailId", with false and "" as its other two values.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> SideEffects
                {
                    get
                    {
                        {
                            // "EmailId" has to match the name yielded by
                            // SendEmailScopeEntry.Children, because both describe the same value
                            // that later steps can use.
                            yield return Triplet.Create("EmailId", false, "");
                        }
                    }
                }
            }

            private partial class SendEmailScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// The "new" modifier hides the base Children member rather than overriding it, so
                /// this list is returned only when the entry is accessed through a
                /// SendEmailScopeEntry reference.
                /// </summary>
                new public IEnumerable<ServiceStudio.Scope.ScopeEntry> Children
                {
                    get
                    {
                        {
                            // The type is supplied through a local function rather than as an
                            // evaluated value, which lets RuntimeProperty ask Owner for the
                            // EmailId type when it needs it.
                            AbstractType EmailIdLocalType() { return Owner.GetEmailIdType(context); }

                            // Declares the EmailId runtime value in this node's scope, with false
                            // passed in the same position as in the matching side-effect triplet.
                            yield return new RuntimeProperty(this, context, "EmailId", false, EmailIdLocalType);
                        }
                    }
                }
            }
        }

        public sealed partial class Start : AbstractNode, IStartNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Start.Kind>
            {
                /// <summary>
                /// A Start node has only the shared position and disabled-state properties and
                /// carries no properties of its own.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ChildProperties
                {
                    get
                    {
                        {
                            yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        }
                    }
                }

                /// <summary>
                /// Lists the child collections in order: the outgoing links first, then the node's
                /// own metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        {
                            yield return LinksCollectionMetadata;
                            yield return Nodes.Start.MetadataCollectionMetadata;
                        }
                    }
                }
            }
        }

        public sealed partial class Switch : AbstractNode, ISwitchNode, IObjectWithWritableLabel
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Switch.Kind>
            {
                /// <summary>
                /// Switch adds Label to the shared properties, which is what its
                /// IObjectWithWritableLabel interface edits.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ChildProperties
                {
                    get
                    {
                        {
                            yield return Pair.Create((PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                            yield return Pair.Create((PropertyDescriptor)Nodes.Switch.LabelPropertyDescriptor, Nodes.Switch.LabelPropertyMetadata);
                        }
                    }
                }

                /// <summary>
                /// Lists the collections in order: links, then the conditions to branch on, then
                /// metadata. Switch and Start both put LinksCollectionMetadata first.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        {
                            yield return LinksCollectionMetadata;
                            yield return Nodes.Switch.ConditionsCollectionMetadata;
                            yield return Nodes.Switch.MetadataCollectionMetadata;
                        }
                    }
                }
            }

            private partial class ConditionsSequence : ISequence<ISwitchCondition>, IEnumerable<ISwitchCondition>
            {
            }
        }
#pragma warning restore 1591
    }
}
